using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job: switch the language in the settings window (Settings_mobile's language dropdown).
public class LanguageTests
{
    // A dropdown as the scene holds it: its entries and the label that shows the chosen one.
    static void Entries(Dropdown dropdown, params string[] texts)
    {
        dropdown.options = texts.Select(t => new Dropdown.OptionData { text = t }).ToList();
        dropdown.captionText = new GameObject("Label").AddComponent<Text>();
    }

    [Fact]
    public void RussianPickedInSettingsShowsRussianTextsAndIsSaved()
    {
        // No game scene here: only the saves, the localization and the window are set up.
        StandIn.Reset();
        new GameObject("SavesManager").AddComponent<SavesManager>();
        SavesManager saves = SavesManager.Instance;
        saves.CreateSettings();
        // The new settings show English, so the texts before the switch are English.
        H_Localization.SetLang(saves.Settings.language);   // as loading the settings applies them
        var go = new GameObject("Settings");
        // Inactive while the component is added and its dropdowns filled, so its Awake and
        // OnEnable run only at SetActive(true), with the entries in place.
        go.SetActive(false);
        Settings_mobile window = go.AddComponent<Settings_mobile>();
        StandIn.Blank(window);
        Entries(window.Language, "English", "Русский");
        Entries(window.WaterQ, "Low", "Medium", "High");
        Entries(window.Difficulty, "Low", "Medium", "High");
        go.SetActive(true);
        window.Open();
        Assert.Equal("Available in#7 days", H_Localization.GetTextLang("BecomeIn"));

        // The entries are listed in GameLanguage's order, so the enum's value is the entry's
        // index.
        window.Language.value = (int)GameLanguage.Russian;   // the player picks Russian; the dropdown's event calls:
        // Nothing listens to the dropdown here, so the handler is called directly.
        window.SetLanguage();

        Assert.Equal("Доступно через#7 дн.", H_Localization.GetTextLang("BecomeIn"));
        Assert.Equal("Низкий", window.WaterQ.options[0].text);   // the open window relabels itself
        // An unknown key reads back as the key itself.
        Assert.Equal("NoSuchKey", H_Localization.GetTextLang("NoSuchKey"));
        saves.SaveSettings();
        // CreateSettings resets to the defaults, so Russian after the load can only come from the
        // saved file.
        saves.CreateSettings();
        saves.LoadSettings();
        Assert.Equal(GameLanguage.Russian, saves.Settings.language);
    }
}
