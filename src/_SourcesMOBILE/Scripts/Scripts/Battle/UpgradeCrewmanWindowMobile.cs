/*
 * Previews and applies a crew member upgrade between two crewman views. Show clones both views as
 * display-only avatars and fills in the XP cost. It adds one stats row per parameter, showing the
 * first value and the change to the second, then activates the window; enabling also registers a
 * mobile back action that hides it. UpgradeButtonClick spends the XP, swaps one profile item of
 * the first crewman's rank for one of the second's, and hides the window. OnDisable then destroys
 * the clones and rows and reports through the close callback whether an upgrade happened.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UpgradeCrewmanWindowMobile : BaseMonoBehaviour
{
    [SerializeField]
    private RectTransform avatarPos1;
    [SerializeField]
    private RectTransform avatarPos2;
    [SerializeField]
    private Text avatarText1;
    [SerializeField]
    private Text avatarText2;

    [SerializeField]
    private Text xpPointsCountText;

    [SerializeField]
    private RectTransform statsPanel;
    [SerializeField]
    private CrewmanUpgradeStatsPanelMobile statPanelPrefab;

    private CrewmanShipMobile crewman1;
    private CrewmanShipMobile crewman2;
    /// <summary>
    /// State of the first original view, kept because the clones are switched to Upgrading; it
    /// picks which index table the upgrade uses.
    /// </summary>
    private CrewmanShipMobile.States origState;

    private Action<bool> onCloseAction;
    /// <summary>
    /// Passed to onCloseAction on close and reset afterwards, so a window closed without upgrading
    /// reports false.
    /// </summary>
    private bool wasUpgrade = false;

    public void Show(CrewmanShipMobile crewmanOrig1, CrewmanShipMobile crewmanOrig2, Action<bool> onCloseAction = null)
    {
        origState = crewmanOrig1.State;

        crewman1 = Instantiate(crewmanOrig1);
        crewman1.gameObject.SetActive(true);
        crewman1.State = CrewmanShipMobile.States.Upgrading;

        crewman2 = Instantiate(crewmanOrig2);
        crewman2.gameObject.SetActive(true);
        crewman2.State = CrewmanShipMobile.States.Upgrading;

        crewman1.HideControls();
        crewman2.HideControls();

        // The clones are display-only copies: controls hidden, input disabled, rank shown and
        // centred in their avatar slots.
        crewman1.RectTransform.MakeNonInteractable(true);
        crewman2.RectTransform.MakeNonInteractable(true);
        crewman1.ShowRank = crewman2.ShowRank = true;
        crewman1.RectTransform.anchoredPosition = crewman2.RectTransform.anchoredPosition = Vector2.zero;

        crewman1.transform.SetParent(avatarPos1, false);
        crewman2.transform.SetParent(avatarPos2, false);

        xpPointsCountText.text = crewman1.XpPointsForUpgrade.ToString();

        this.onCloseAction = onCloseAction;

        // Tables are indexed by Rank - 1, so rank 1 reads entry 0. Names, sail efficiency and
        // _ParuHP use the Paru table, _TeamHP uses the Aboard table and the case values use the
        // Canon table, for every origState.
        Tovar t1 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuTovars[crewman1.Rank - 1];
        Tovar t2 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuTovars[crewman2.Rank - 1];

        Tovar t3 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardTovars[crewman1.Rank - 1];
        Tovar t4 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardTovars[crewman2.Rank - 1];

        Tovar t5 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonTovars[crewman1.Rank - 1];
        Tovar t6 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonTovars[crewman2.Rank - 1];
        
        avatarText1.text = H_Localization.GetTextLang(t1._ID, "");
        avatarText2.text = H_Localization.GetTextLang(t2._ID, "");

        // Efficiency values come from OfficersWindowMobile.GetEfficiency, applied to each item's
        // _TeamXP with the sail or case requirement table.
        int valSail11 = OfficersWindowMobile.GetEfficiency(t1._TeamXP, ConfigPanel.__ReqEffect_pars);
        int valSail22 = OfficersWindowMobile.GetEfficiency(t2._TeamXP, ConfigPanel.__ReqEffect_pars);

        int valCase1 = OfficersWindowMobile.GetEfficiency(t5._TeamXP, ConfigPanel.__ReqEffect_case);
        int valCase2 = OfficersWindowMobile.GetEfficiency(t6._TeamXP, ConfigPanel.__ReqEffect_case);
        
        Dictionary<string, KeyValuePair<int, int>> charsess = new Dictionary<string, KeyValuePair<int, int>>
        {
            { "efficiency_sail", new KeyValuePair<int, int>(valSail11, valSail22)},

            { "efficiency_case", new KeyValuePair<int, int>(valCase1, valCase2)},

            { "_ParuHP", new KeyValuePair<int, int>(t1._ParuHP, t2._ParuHP)},

            { "_TeamHP", new KeyValuePair<int, int>(t3._TeamHP, t4._TeamHP)},

            { "_CaseHP", new KeyValuePair<int, int>(t5._CaseHP, t6._CaseHP)}
        };

        foreach (var pair in charsess)
        {
            CrewmanUpgradeStatsPanelMobile statsPanel = Instantiate(statPanelPrefab);
            statsPanel.transform.SetParent(this.statsPanel, false);

            bool isPercent = (pair.Key == "efficiency_sail") || (pair.Key == "efficiency_case"); // Если название параметра соответствует названию Эффективности ( для Управления )

            // Each row shows the first value and the difference to the second: a _ParuHP of 50 and
            // 70 gives Set(name, 50, 20, false).
            statsPanel.Set(H_Localization.GetTextLang(pair.Key, ""), pair.Value.Key, pair.Value.Value - pair.Value.Key, isPercent);
        }

        gameObject.SetActive(true);
    }

    void OnEnable()
    {
        // Registers back handling while the window is open; the back action only hides the window,
        // which runs OnDisable.
        ConfigPanel.Singleton.PushBackActionMobile(() =>
        {
            gameObject.SetActive(false);
        });
    }

    void OnDisable()
    {
        Destroy(crewman1.gameObject);
        Destroy(crewman2.gameObject);

        // Destroy takes effect at frame end, so counting up by index against childCount still
        // reaches every row.
        for (int i = 0; i < statsPanel.childCount; i++)
        {
            Destroy(statsPanel.GetChild(i).gameObject);
        }

        if (onCloseAction != null)
        {
            onCloseAction(wasUpgrade);
        }

        wasUpgrade = false;
    }

    public void UpgradeButtonClick()
    {
        // The cost is the first crewman's XpPointsForUpgrade, the same number Show displays.
        SavesManager.Profile.ChangeXpPoints(-crewman1.XpPointsForUpgrade, true);

        // Both stay -1 if origState is none of Paru, Aboard or Canon, and are passed on as they
        // are.
        int tovarIndex1 = -1;
        int tovarIndex2 = -1;

        switch (origState)
        {
            case CrewmanShipMobile.States.Paru:
                tovarIndex1 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[crewman1.Rank - 1];
                tovarIndex2 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[crewman2.Rank - 1];
                break;

            case CrewmanShipMobile.States.Aboard:
                tovarIndex1 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[crewman1.Rank - 1];
                tovarIndex2 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[crewman2.Rank - 1];
                break;

            case CrewmanShipMobile.States.Canon:
                tovarIndex1 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[crewman1.Rank - 1];
                tovarIndex2 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[crewman2.Rank - 1];
                break;
        }

        // Removes one item for the first crewman's rank and adds one for the second's.
        SavesManager.Profile.DecTowarUNIVERSAL(tovarIndex1, 1, 0);
        SavesManager.Profile.AddTovarUNIVERSAL(tovarIndex2, 1, 0, false, true);

        wasUpgrade = true;

        // The back action is popped here because this close doesn't go through it; hiding the
        // window then fires OnDisable with wasUpgrade true.
        ConfigPanel.Singleton.PopBackActionMobile();
        gameObject.SetActive(false);
    }
}
