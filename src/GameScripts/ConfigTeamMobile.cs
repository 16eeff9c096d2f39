/*
 * Tracks the player's crew for the team screen and gives other team widgets access to it. Crew is
 * stored in a save profile as one item per rank (1 to 5) for each of the Paru, Aboard, Canon and
 * Wounded groups. The profile comes from SavesManager through a subscription made in Awake, or
 * from SetSpecialProfile. Refresh recalculates ship parameters, totals each group over its five
 * rank items, writes the "team N/max" title and toggles the problem markers. GetCrewmanTovar and
 * GetCrewmanTovarIndex map a rank and state to that rank's item, and GetOfficersData scans the
 * profile's item arrays for in-stock officers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ConfigTeamMobile : SingletonMonoBehaviour<ConfigTeamMobile>
{
    private ConfigPanel cfg_panel;
    private SaveDataProfile profile;

    [SerializeField]
    public TeamManageShipMobile teamManageShip;

    [SerializeField]
    public TeamManageTavernMobile teamManageTavern;

    [SerializeField]
    private Sprite addSprite;

    [SerializeField]
    private Sprite noOfficerSprite;

    /// <summary>
    /// Ranks run from 1 to 5, matching the five entries in each rank array below.
    /// </summary>
    public const int MaxRank = 5;

    public SaveDataProfile Profile { get { return profile; } }

    private void OnProfileLoaded(object obj)
    {
        profile = SavesManager.Profile;
    }
    /// <summary>
    /// A non-null profile replaces the current one, while null falls back to SavesManager.Profile,
    /// exactly as a profile load does.
    /// </summary>
    public void SetSpecialProfile(SaveDataProfile profile_)
    {
        if (profile_ != null)
        {
            profile = profile_;
        }
        else
        {
            OnProfileLoaded(null);
        }
    }
    /// <summary>
    /// The subscription keeps profile current after every save load; cfg_panel is cached here
    /// because OnEnable, Refresh and GetOfficersData all read it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SavesManager.Subscribe(OnProfileLoaded);
        cfg_panel = ConfigPanel.Singleton;
    }

    /// <summary>
    /// These four totals are only recomputed by Refresh, so they are stale until it has run.
    /// </summary>
    public int ParuCount { get; private set; }
    public int AboardCount { get; private set; }
    public int CanonCount { get; private set; }
    public int WoundedCount { get; private set; }

    public int TotalCount { get { return ParuCount + AboardCount + CanonCount + WoundedCount; } }

    /// <summary>
    /// Read from the current profile on every access, so it follows profile changes without a
    /// Refresh.
    /// </summary>
    public int XpPoints { get { return profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0); } }

    public Sprite AddSprite { get { return addSprite; } }
    public Sprite NoOfficerSprite { get { return noOfficerSprite; } }

    /// <summary>
    /// Each getter builds a new array on every access, with index rank - 1: rank 3 in Paru gives
    /// TEAM_rank_P3 at index 2.
    /// </summary>
    public Tovar[] ParuTovars { get { return new Tovar[] { TowarListLoad.TEAM_rank_P1, TowarListLoad.TEAM_rank_P2, TowarListLoad.TEAM_rank_P3, TowarListLoad.TEAM_rank_P4, TowarListLoad.TEAM_rank_P5, }; } }
    public Tovar[] AboardTovars { get { return new Tovar[] { TowarListLoad.TEAM_rank_A1, TowarListLoad.TEAM_rank_A2, TowarListLoad.TEAM_rank_A3, TowarListLoad.TEAM_rank_A4, TowarListLoad.TEAM_rank_A5, }; } }
    public Tovar[] CanonTovars { get { return new Tovar[] { TowarListLoad.TEAM_rank_C1, TowarListLoad.TEAM_rank_C2, TowarListLoad.TEAM_rank_C3, TowarListLoad.TEAM_rank_C4, TowarListLoad.TEAM_rank_C5, }; } }
    public Tovar[] WoundedTovars { get { return new Tovar[] { TowarListLoad.TEAM_rank_Wund1, TowarListLoad.TEAM_rank_Wund2, TowarListLoad.TEAM_rank_Wund3, TowarListLoad.TEAM_rank_Wund4, TowarListLoad.TEAM_rank_Wund5, }; } }

    /// <summary>
    /// System indexes in the same rank order; Refresh uses them as profile item keys.
    /// </summary>
    public int[] ParuIndexes { get { return ParuTovars.Select(i => i._SysIndex).ToArray(); } }
    public int[] AboardIndexes { get { return AboardTovars.Select(i => i._SysIndex).ToArray(); } }
    public int[] CanonIndexes { get { return CanonTovars.Select(i => i._SysIndex).ToArray(); } }
    public int[] WoundedIndexes { get { return WoundedTovars.Select(i => i._SysIndex).ToArray(); } }

    /// <summary>
    /// Four entries indexed by rank - 1: rank 1 costs 0 and ranks 2 to 4 take the prices of C2 to
    /// C4; CrewmanInfoWindowMobile reads it only for ranks other than 5.
    /// </summary>
    public int_z[] HirePrices { get { return new int_z[] { new int_z(0), TowarListLoad.TEAM_rank_C2._Price, TowarListLoad.TEAM_rank_C3._Price, TowarListLoad.TEAM_rank_C4._Price }; } }

    public Tovar GetCrewmanTovar(CrewmanShipMobile crewman)
    {
        return GetCrewmanTovar(crewman.Rank, crewman.State);
    }

    /// <summary>
    /// Rank must be 1 to 5 or the array access throws; Wounded, InTavern, Hirable and Upgrading
    /// have no case, so they return null.
    /// </summary>
    public Tovar GetCrewmanTovar(int crewmanRank, CrewmanShipMobile.States crewmanState)
    {
        Tovar tovar = null;
        switch (crewmanState)
        {
            case CrewmanShipMobile.States.Paru:
                tovar = ParuTovars[crewmanRank - 1];
                break;
            case CrewmanShipMobile.States.Aboard:
                tovar = AboardTovars[crewmanRank - 1];
                break;
            case CrewmanShipMobile.States.Canon:
                tovar = CanonTovars[crewmanRank - 1];
                break;
        }
        return tovar;
    }

    /// <summary>
    /// Returns -1 when the crewman's state has no item, for example a Wounded crewman;
    /// DeckPanelMobile treats -1 as a move that cannot be made.
    /// </summary>
    public int GetCrewmanTovarIndex(CrewmanShipMobile crewman)
    {
        Tovar tovar = GetCrewmanTovar(crewman);
        if (tovar == null)
        {
            return -1;
        }
        return tovar._SysIndex;
    }

    public int GetCrewmanTovarIndex(int crewmanRank, CrewmanShipMobile.States crewmanState)
    {
        Tovar tovar = GetCrewmanTovar(crewmanRank, crewmanState);
        if (tovar == null)
        {
            return -1;
        }
        return tovar._SysIndex;
    }

    /// <summary>
    /// Refresh runs first so the counts and markers are current before the ship panel and the XP
    /// display become visible.
    /// </summary>
    private void OnEnable()
    {
        Refresh();
        
        teamManageShip.gameObject.SetActive(true);

        cfg_panel.XpPointsParent.gameObject.SetActive(true);
        cfg_panel.RefreshXpPointsView();
    }
    /// <summary>
    /// Hides the XP display and the top alert that OnEnable and Refresh may have turned on.
    /// </summary>
    private void OnDisable()
    {
        cfg_panel.XpPointsParent.gameObject.SetActive(false);

        NEW_UI_aditional.singletne.UI_top_alert.gameObject.SetActive(false);
    }

    public void Refresh()
    {
        ConfigPanel.CalculateShipParametrs(true, true);

        ParuCount = 0;
        AboardCount = 0;
        CanonCount = 0;
        WoundedCount = 0;
        // Sums ranks 1 to 5 for each group; the index getters rebuild their arrays on every
        // iteration.
        for (int i = 0; i < 5; i++)
        {
            var cp = profile.GetTowarCountUNIVERSAL(ParuIndexes[i], 0);
            ParuCount += cp;
            var ca = profile.GetTowarCountUNIVERSAL(AboardIndexes[i], 0);
            AboardCount += ca;
            var cc = profile.GetTowarCountUNIVERSAL(CanonIndexes[i], 0);
            CanonCount += cc;
            var cw = profile.GetTowarCountUNIVERSAL(WoundedIndexes[i], 0);
            WoundedCount += cw;
        }

        // ':' in the localized label becomes a space, so with 12 crew and a maximum of 20 the
        // title ends in "12/20".
        NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("team", "").Replace(':', ' ') + TotalCount + "/" + ConfigPanel.__TeamMAX);

        // True when the crew is below the maximum or anyone is wounded; a full 20/20 crew with 1
        // wounded still shows the markers.
        var availableTeamProblems = TotalCount < ConfigPanel.__TeamMAX || WoundedCount > 0;
        cfg_panel.AvailableTeamProblems.gameObject.SetActive(availableTeamProblems);

        var alert = NEW_UI_aditional.singletne.UI_top_alert;
        alert.gameObject.SetActive(availableTeamProblems);
        alert.RedMarkerMobile();

        Team_managment_new.singletone.Refresh();
    }

    /// <summary>
    /// Returns one entry per in-stock profile item whose type equals officerType, together with the
    /// slot it is equipped in, or -1.
    /// </summary>
    public List<OfficerData> GetOfficersData(AWE_global.SlotType officerType)
    {
        var list = new List<OfficerData>();

        for (int towIndex = 0; towIndex < profile.itemCount.Length; towIndex++)
        {
            var towProduct = (int)profile.itemProduct[towIndex];
            var towCount = (int)profile.itemCount[towIndex];
            var towWhere = (int)profile.itemWhere[towIndex];

            // Skips empty or unusable entries: a negative product, a count below 1, or a place
            // other than InStock.
            if (towProduct < 0 || towCount < 1 || towWhere != (byte)ProfileTovarData.UniversalTowarPlaces.InStock)
            {
                continue;
            }

            var tovar = cfg_panel.TowarListLoad.Tovars[towProduct];
            if (tovar._Type != officerType)
            {
                continue;
            }

            // A slot matches only if its equipped item index equals this entry's index and that
            // entry's product resolves to the same tovar; a slot holding -1 is empty.
            var slotIndexOfTovar = -1;
            for (int slotI = 0; slotI < cfg_panel.AllSlots_New.Length; slotI++)
            {
                var equippedTovIndex = profile.allSlotsEqIndx[slotI].Get();
                if (equippedTovIndex == -1)
                {
                    continue;
                }
                if (equippedTovIndex == towIndex && cfg_panel.TowarListLoad.Tovars[(int)profile.itemProduct[equippedTovIndex]] == tovar)
                {
                    slotIndexOfTovar = slotI;
                    break;
                }
            }

            list.Add(new OfficerData(tovar, towIndex, slotIndexOfTovar));
        }

        return list;
    }

    /// <summary>
    /// Runs the top back action from the ConfigPanel stack, which closes whatever popup registered
    /// it.
    /// </summary>
    public void ClosePopupWindow()
    {
        cfg_panel.PopBackActionMobile().Invoke();
    }
}
