/*
 * Fills and shows a popup describing a crewman. It shows the localized name and description of the
 * crewman's rank and state item, with the count visible only above 1. It rebuilds the stat rows
 * for the crewman's state and adds the hire price for ranks below 5. Each time it is enabled it
 * registers a back action that hides it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CrewmanInfoWindowMobile : BaseMonoBehaviour
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Transform statsPanel;
    [SerializeField]
    private StatPanelMobile statPanelPrefab;

    public void Show(CrewmanShipMobile crewman)
    {
        var tovar = ConfigTeamMobile.Instance.GetCrewmanTovar(crewman);

        titleText.text = H_Localization.GetTextLang(tovar._ID, "");
        var count = crewman.Count;
        countText.text = count.ToString();
        countText.gameObject.SetActive(count > 1);

        // '#' becomes a line break and braces become orange color tags, so "Gain {10} HP" shows 10
        // in orange.
        var descriptionTextRaw = H_Localization.GetTextLang(tovar._Desc, "").Replace('#', '\n');
        descriptionTextRaw = descriptionTextRaw.Replace("{", "<color=#ff6400ff>");
        descriptionTextRaw = descriptionTextRaw.Replace("}", "</color>");
        descriptionText.text = descriptionTextRaw;

        // Clears the old stat rows before building new ones; Destroy removes them at the end of
        // the frame.
        for (int childI = 0; childI < statsPanel.childCount; childI++)
        {
            Destroy(statsPanel.GetChild(childI).gameObject);
        }
        var stats = new Dictionary<string, string>();
        switch (crewman.State)
        {
            case CrewmanShipMobile.States.Paru:
                // Efficiency compares the item's team XP against ConfigPanel's requirement for
                // this group.
                var paruEfficiency = OfficersWindowMobile.GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_pars);
                stats.Add("efficiency_sail", "+" + paruEfficiency + "%");
                stats.Add("_ParuHP", "+" + tovar._ParuHP);
                break;
            case CrewmanShipMobile.States.Aboard:
                stats.Add("_TeamHP", "+" + tovar._TeamHP);
                break;
            case CrewmanShipMobile.States.Canon:
                var canonEfficiency = OfficersWindowMobile.GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_case);
                stats.Add("efficiency_case", "+" + canonEfficiency + "%");
                stats.Add("_CaseHP", "+" + tovar._CaseHP);
                break;
            default:
                break;
        }
        // HirePrices has no rank 5 entry, so rank 5 shows no price; rank 1 shows 0.
        if (crewman.Rank != 5)
        {
            stats.Add("_PriceBuy", ConfigTeamMobile.Instance.HirePrices[crewman.Rank - 1].Get().ToString());
        }
        // Each entry becomes one prefab row under statsPanel, with its key localized as the row
        // title.
        foreach (var stat in stats)
        {
            var statPanel = Instantiate(statPanelPrefab);
            statPanel.transform.SetParent(statsPanel, false);
            statPanel.Set(H_Localization.GetTextLang(stat.Key, ""), stat.Value);
        }

        gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        // Every enable pushes a new back action, so each opening is closed by one back step.
        ConfigPanel.Singleton.PushBackActionMobile(() => gameObject.SetActive(false));
    }
}
