/*
 * Fills a panel with one localized row per base parameter of a ship good, rebuilding the rows from
 * the prefab on each call; ChangeState only shows or hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

// Mobile customize screen: the base parameters of the ship shown or equipped.
public class InfoShipParamsMobile : BaseMonoBehaviour
{
    [SerializeField]
    private Transform statsPanel;
    [SerializeField]
    private StatPanelMobile statPanelPrefab;

    public void FillShipParameters(Tovar ship)
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed through this
        // loop and every old row is removed.
        for (int childI = 0; childI < statsPanel.childCount; childI++)
        {
            Destroy(statsPanel.GetChild(childI).gameObject);
        }
        // A null ship leaves the panel empty.
        if (ship == null)
        {
            return;
        }
        var stats = new Dictionary<string, string>
        {
            { "_CaseHP", ship._CaseHP.ToString() },
            { "_ParuHP", ship._ParuHP.ToString() },
            { "_TeamMAX", ship._TeamMAX.ToString() },
            { "_Speed", ship._Speed.ToString() },
            { "_Maneur", ship._Maneur.ToString() }
        };
        foreach (var stat in stats)
        {
            var statPanel = Instantiate(statPanelPrefab);
            // Passing false keeps the prefab's local layout under the panel instead of its world
            // position.
            statPanel.transform.SetParent(statsPanel, false);
            statPanel.Set(H_Localization.GetTextLang(stat.Key, ""), stat.Value);
        }
    }

    // Shows the parameters (true) or folds them away (false).
    public void ChangeState(bool opened)
    {
        statsPanel.gameObject.SetActive(opened);
    }
}
