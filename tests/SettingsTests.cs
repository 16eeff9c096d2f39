/*
 * Tests cover settings and save handling: the PC settings window and key rebinding saved when it
 * closes, and a progress reset that keeps the name, achievements, purchases and DLC. They also
 * cover conversion of old one-value-per-line saves, the cloud save round trip, and the filling-in
 * of settings written with fewer keys. SavedSettings reads the settings back from their file, so
 * each assertion sees what was written rather than what was still in memory. Click invokes a
 * button's onClick directly instead of simulating a pointer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs: the PC settings screen and key rebinding, kept in the saved settings; reset of progress; old text saves
// converted on start; the cloud save container.
public class SettingsTests
{
    static SaveDataSettings SavedSettings()
    {
        // Creating new settings before loading means values missing from the file keep their
        // defaults, as the last test's KeyCode.S at index 1 shows.
        SavesManager.Instance.CreateSettings();
        SavesManager.Instance.LoadSettings();
        return SavesManager.Instance.Settings;
    }

    static void Click(Transform button) => button.GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void SettingsChangedOnThePcScreenAreSavedWhenItCloses()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        H_Settings screen = H_Settings.singletone;
        Transform window = screen.SettingsWindow.transform;
        Click(H_Menu.singletone.Menu.transform.Find("Settings_btn"));
        Assert.True(screen.SettingsWindow.activeSelf);

        // Setting the controls directly stands in for clicks; the values are checked only after
        // the close button, whose click saves them.
        window.Find("Wheel").GetComponent<Toggle>().isOn = true;      // as clicked
        window.Find("Difficult/Difficult2").GetComponent<Toggle>().isOn = true;
        window.Find("WaterQ/WaterQ0").GetComponent<Toggle>().isOn = true;
        window.Find("Mus").GetComponent<Slider>().value = 0.2f;
        Click(window.Find("CloseSettings_btn"));

        Assert.False(screen.SettingsWindow.activeSelf);
        SaveDataSettings saved = SavedSettings();
        Assert.True(saved.wheelEnabled);
        // The Difficult2 toggle gives difficulty 1.4, and the WaterQ0 toggle gives GraphicsQuality
        // 0.
        Assert.Equal(1.4f, saved.difficulty);
        Assert.Equal(0, saved.GraphicsQuality);
        Assert.Equal(0.2f, saved.musicVolume);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void KeyReboundAndPadPresetAreSaved()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        H_Settings screen = H_Settings.singletone;
        // Clicking KeyTitle3 listens for key 3, so the next press, K, is bound there.
        Click(screen.SettingsWindow.transform.Find("KeyTitle3")); // the key's button
        StandIn.Press(KeyCode.K);
        StandIn.Frame();
        screen.ListenKey(4);          // Escape leaves the key as it was
        StandIn.Press(KeyCode.Escape);
        StandIn.Frame();
        // The Xbox preset is expected to set gamepadMap[0] to 6, and CloseSettings then saves
        // everything.
        H_input.singletone.Gamepad_PresetXbox();
        screen.CloseSettings();

        SaveDataSettings saved = SavedSettings();
        Assert.Equal(KeyCode.K, saved.keys[3]);
        Assert.Equal(KeyCode.Space, saved.keys[4]);
        Assert.Equal(6, saved.gamepadMap[0]);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ResetStartsANewProfileKeepingNameAchievementsPurchasesAndDlc()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        SaveDataProfile old = SavesManager.Profile;
        old.playerName = "Drake";
        old.ChangePiastres(500);
        old.achievements.achievementValues[2] = 7;
        old.purchases.fullVersionPurchased = 1;
        old.dlcTown = true;
        // An empty map save file is written so the test can check that the reset deletes it.
        string map = SaveLoadUtils.GetPersistentFilePath("nw_save10.save");
        File.WriteAllText(map, "");

        Click(H_Settings.singletone.ResetSaves_btn.transform);
        Click(H_Message.singletone.Btns[0].transform);   // yes
        StandIn.Frames(30);                 // the black screen falls, then the reset runs

        // Loading the profile from disk shows what the reset actually saved, not the object still
        // in memory.
        SavesManager.Instance.LoadProfile();
        SaveDataProfile profile = SavesManager.Profile;
        Assert.Equal(0, profile.piastresAmount.Get());
        Assert.Equal("Drake", profile.playerName);
        Assert.Equal(7, (int)profile.achievements.achievementValues[2]);
        Assert.Equal(1, profile.purchases.fullVersionPurchased.Get());
        Assert.True(profile.dlcTown);
        Assert.False(File.Exists(map));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void OldTextSavesAreConvertedOnStartAndDeleted()
    {
        if (FreshGame.Outside(this)) return;
        StandIn.Reset();
        // Removing the whole persistent folder leaves only the old files written next for the
        // start to convert.
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        // nw_settings.save as the old game wrote it, a line a value: name, language, camera, volumes, ... difficulty 1.4,
        // ... 40 keys, stereo 3D, anti-aliasing and network
        var old = new List<string> { "Drake", "1", "0.3", "40", "False", "0.5", "0.2", "0.7", "True", "True", "False", "1.4",
            "False", "False", "False", "False", "False", "1", "-150", "False", "True", "False" };
        old.AddRange(Enumerable.Repeat("107", 40));  // every key K
        old.AddRange(new[] { "False", "0.01", "0.35", "2", "False", "False", "True", "0" });
        string oldSettings = SaveLoadUtils.GetPersistentFilePath("nw_settings.save");
        File.WriteAllLines(oldSettings, old);
        File.WriteAllText(SaveLoadUtils.GetPersistentFilePath("nw_p1.save"), "chptd1\n");   // the DLC bought
        File.WriteAllText(SaveLoadUtils.GetPersistentFilePath("nw_save0.save"), "1.5\n2.5\n0\n"); // the respawn point, cut short
        GameScene.Start(keepSaves: true);

        // The old settings file is gone after conversion. Its difficulty "1.4" and its second line
        // "1" come through as 1.4 and Russian.
        Assert.False(File.Exists(oldSettings));
        SaveDataSettings saved = SavedSettings();
        Assert.Equal(1.4f, saved.difficulty);
        Assert.Equal(GameLanguage.Russian, saved.language);
        Assert.Equal(KeyCode.K, saved.keys[0]);
        SavesManager.Instance.LoadProfile();
        Assert.Equal("Drake", SavesManager.Profile.playerName);
        Assert.Equal(1, SavesManager.Profile.purchases.dlc_unlock.Get());
        // The first two lines of the shortened save land in respawnPosX and respawnPosY.
        Assert.Equal((1.5f, 2.5f), (SavesManager.Profile.respawnPosX, SavesManager.Profile.respawnPosY));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void CloudSaveLoadsBackOnlyWhenItIsNotOlder()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        SaveDataSettings settings = SavesManager.Instance.Settings;
        settings.timeInGame = TimeSpan.FromHours(2);
        SavesManager.Profile.ChangePiastres(300);
        int piastres = SavesManager.Profile.piastresAmount.Get();
        string map = SaveLoadUtils.GetPersistentFilePath("nw_save10.save");
        // a map save: version 1, the ship's x and z, then a 2x2 fog
        using (var w = new BinaryWriter(File.Create(map))) { w.Write(1); w.Write(0.3f); w.Write(0.4f); w.Write(2); w.Write(4); w.Write(new byte[4]); }
        // The cloud save is a string taken at two hours played, with 300 more piastres and the map
        // file present.
        string cloud = SavesManager.Instance.CreateCloudSave();

        settings.timeInGame = TimeSpan.FromHours(3);     // this device played longer: the cloud save is older
        // Three hours on this device beats the save's two, so loading is refused. At one hour it
        // is accepted, undoing the later −100 and restoring the deleted map file.
        Assert.False(SavesManager.Instance.LoadCloudSave(cloud));
        SavesManager.Profile.ChangePiastres(-100);
        File.Delete(map);
        settings.timeInGame = TimeSpan.FromHours(1);
        Assert.True(SavesManager.Instance.LoadCloudSave(cloud));

        Assert.Equal(piastres, SavesManager.Profile.piastresAmount.Get());
        Assert.Equal(TimeSpan.FromHours(2), settings.timeInGame);
        // The map file's two floats become x and z of the ship point, with y at 0.
        Assert.Equal(new Vector3(0.3f, 0f, 0.4f), NewGlobalMap.singletone.ShipPointVirtual);   // its map file came back
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void SettingsOfAnOlderVersionGetTheNewKeysAndAValidWaterQuality()
    {
        StandIn.Reset();
        new GameObject("SavesManager").AddComponent<SavesManager>();
        // The file holds "TSF" on its own line, then JSON with a single key and water quality 3.
        File.WriteAllText(SaveLoadUtils.GetPersistentFilePath("settings.tsf", "Settings"), "TSF\n{\"keys\":[107],\"waterQuality\":3}");

        SaveDataSettings settings = SavedSettings();

        // The key array is filled out to 44 entries, index 0 keeping K. Water quality 3 is out of
        // range and becomes 2, the highest of three.
        Assert.Equal(44, settings.keys.Length);
        Assert.Equal(KeyCode.K, settings.keys[0]);
        Assert.Equal(KeyCode.S, settings.keys[1]);       // the rest take their defaults
        Assert.Equal(2, settings.GraphicsQuality);       // three water qualities
    }
}
