/*
 * Runs a mobile window that lists the officers of one slot type, shows the selected officer's
 * localized name, description and stat rows, and equips or unequips that officer in the saved
 * profile. Show must run before the window is enabled. It creates the selection marker that
 * OnDisable later destroys, fills the slot grid, and switches on one toggle.
 * OfficerSlotToggleOnChanged passes a slot to RefreshSelectedSlot, which records it as selected
 * and sets the action button's mode through RefreshAssignMode. ActionButtonOnClick then writes
 * SavesManager.Profile.allSlotsEqIndx, updates the officer's SlotIndex and asks the team view to
 * refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfficersWindowMobile : SingletonMonoBehaviour<OfficersWindowMobile>
{
    /// <summary>
    /// Show copies these four fields in. selectedEquipSlot and allEquipSlots decide where an
    /// assigned officer goes, and equippedOfficerData picks which slot starts selected.
    /// </summary>
    private EquipSlot_new selectedEquipSlot;
    private OfficerData equippedOfficerData;
    /// <summary>
    /// The slot most recently toggled on; ActionButtonOnClick acts on its officer.
    /// </summary>
    private OfficersWindowMobile.OfficerSlot selectedOfficerSlot;
    private EquipSlot_new[] allEquipSlots;
    
    [SerializeField]
    private TeamManageShipMobile teamManageShipMobile;
    [SerializeField]
    private Text windowTitleText;
    [SerializeField]
    public OfficersWindowMobile.OfficerSlot[] officerSlots;
    [SerializeField]
    private Text officerTitleText;
    [SerializeField]
    private Text officerDescriptionText;
    [SerializeField]
    private Transform statsPanel;
    [SerializeField]
    private StatPanelMobile statPanelPrefab;
    [SerializeField]
    public Text actionButtonText;
    /// <summary>
    /// True when the selected officer is unequipped, so the action button assigns; false when it
    /// unequips.
    /// </summary>
    private bool isAssignMode;
    /// <summary>
    /// Show makes this marker and OnDisable destroys it, so each showing gets a new one.
    /// </summary>
    private RectTransform selection;
    [SerializeField]
    private Color selectionColor;
    [SerializeField]
    private RectTransform selectionPrefab;
    [SerializeField]
    private ToggleGroup toggleGroup;
    
    /// <summary>
    /// Registers a back action, so the mobile back control hides this window, which then runs
    /// OnDisable.
    /// </summary>
    private void OnEnable() {
        ConfigPanel.Singleton.PushBackActionMobile((delegate
        {
            this.gameObject.SetActive(false);
        }));
    }

    /// <summary>
    /// Removes the marker that Show created, so Show must have run before the window was last
    /// enabled.
    /// </summary>
    private void OnDisable() {
        Object.Destroy(this.selection.gameObject);
    }

    /// <summary>
    /// Fills the grid for officersType and selects one slot, then shows the window;
    /// equippedOfficerData picks the starting slot when it is not null.
    /// </summary>
    public void Show(AWE_global.SlotType officersType, EquipSlot_new selectedEquipSlot, OfficerData equippedOfficerData, EquipSlot_new[] allEquipSlots) {
        this.selection = Object.Instantiate<RectTransform>(this.selectionPrefab);
        this.selectedEquipSlot = selectedEquipSlot;
        this.equippedOfficerData = equippedOfficerData;
        this.allEquipSlots = allEquipSlots;
        // Slot types other than these three leave the title text as it was.
        switch (officersType)
        {
            case AWE_global.SlotType.Officer_Parus:
                this.windowTitleText.text = H_Localization.GetTextLang("sail_officers", "");
                break;
            case AWE_global.SlotType.Officer_Abordage:
                this.windowTitleText.text = H_Localization.GetTextLang("top_deck_officers", "");
                break;
            case AWE_global.SlotType.Officer_Canon:
                this.windowTitleText.text = H_Localization.GetTextLang("gun_officers", "");
                break;
        }
        List<OfficerData> officersData = ConfigTeamMobile.Instance.GetOfficersData(officersType);
        // A SlotIndex of -1 means the officer is not placed in any equip slot.
        List<OfficerData> equippedOfficers = officersData.FindAll((System.Predicate<OfficerData>) (o => o.SlotIndex != -1));
        List<OfficerData> allUnequippedOfficers = officersData.FindAll((System.Predicate<OfficerData>) (o => o.SlotIndex == -1));
        // The counts split the slots between groups. Example: 6 slots, 2 equipped and 5 unequipped
        // give count1 = 2, count2 = Clamp(5, 0, 4) = 4 and count3 = Clamp(6, 0, 0) = 0, so one
        // unequipped officer is not listed.
        int count1 = Mathf.Clamp(equippedOfficers.Count, 0, this.officerSlots.Length);
        int count2 = Mathf.Clamp(allUnequippedOfficers.Count, 0, this.officerSlots.Length - count1);
        int count3 = Mathf.Clamp(this.officerSlots.Length, 0, this.officerSlots.Length - count1 - count2);
        int num = 0;
        // Slots fill in order: equipped officers first, then unequipped ones, then empty
        // placeholders, with num as the running slot position.
        for (int index = 0; index < count1; ++index)
        {
            OfficersWindowMobile.OfficerSlot officerSlot = this.officerSlots[num];
            officerSlot.Icon.sprite = equippedOfficers[index].Tovar.spriteIcon;
            officerSlot.Equipped = true;
            officerSlot.Toggle.interactable = true;
            officerSlot.OfficerData = equippedOfficers[index];
            ++num;
        }
        for (int index = 0; index < count2; ++index) {
            OfficersWindowMobile.OfficerSlot officerSlot = this.officerSlots[num];
            officerSlot.Icon.sprite = allUnequippedOfficers[index].Tovar.spriteIcon;
            officerSlot.Equipped = false;
            officerSlot.Toggle.interactable = true;
            officerSlot.OfficerData = allUnequippedOfficers[index];
            ++num;
        }
        for (int index = 0; index < count3; ++index) {
            OfficersWindowMobile.OfficerSlot officerSlot = this.officerSlots[num];
            officerSlot.Icon.sprite = ConfigTeamMobile.Instance.NoOfficerSprite;
            officerSlot.Equipped = false;
            // Empty slots can't be toggled, so they never become the selection.
            officerSlot.Toggle.interactable = false;
            officerSlot.OfficerData = (OfficerData) null;
            ++num;
        }
        OfficersWindowMobile.OfficerSlot officerSlot1 = (OfficersWindowMobile.OfficerSlot) null;
        // With an officer given, its slot is found by Tovar reference. Otherwise the first filled
        // unequipped slot is chosen, falling back to the first equipped one.
        if (this.equippedOfficerData != null)
        {
            officerSlot1 = System.Array.Find<OfficersWindowMobile.OfficerSlot>(this.officerSlots, (System.Predicate<OfficersWindowMobile.OfficerSlot>) (s => (object) s.OfficerData.Tovar == (object) this.equippedOfficerData.Tovar));
        }
        else
        {
            officerSlot1 = System.Array.Find<OfficersWindowMobile.OfficerSlot>(this.officerSlots, (System.Predicate<OfficersWindowMobile.OfficerSlot>) (s => !s.Equipped && s.OfficerData != null));
            if (officerSlot1 == null)
                officerSlot1 = System.Array.Find<OfficersWindowMobile.OfficerSlot>(this.officerSlots, (System.Predicate<OfficersWindowMobile.OfficerSlot>) (s => s.Equipped));
        }
        // Clearing every toggle first makes the final isOn = true a real change, since a Toggle
        // raises its change event only when the value differs.
        for (int index = 0; index < this.officerSlots.Length; ++index)
            this.officerSlots[index].Toggle.isOn = false;
        officerSlot1.Toggle.isOn = true;
        // Activating the window here runs OnEnable after the grid is filled.
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Receives the slot's array index and forwards both on and off changes.
    /// </summary>
    public void OfficerSlotToggleOnChanged(int index) {
        this.RefreshSelectedSlot(this.officerSlots[index]);
    }

    /// <summary>
    /// On a slot turning on, this moves the marker under it, tints its icon, refills the text and
    /// rebuilds the stat rows. On a slot turning off, it only resets the icon tint.
    /// </summary>
    private void RefreshSelectedSlot(OfficersWindowMobile.OfficerSlot officerSlot) {
        if (officerSlot.Toggle.isOn)
        {
            this.selectedOfficerSlot = officerSlot;
            this.selection.SetParent(officerSlot.CheckmarkPlace, false);
            this.selection.anchoredPosition = Vector2.zero;
            officerSlot.Icon.color = this.selectionColor;
            Tovar tovar = officerSlot.OfficerData.Tovar;
            this.officerTitleText.text = H_Localization.GetTextLang(tovar._ID, "");
            this.officerDescriptionText.text = H_Localization.GetTextLang(tovar._Desc, "");
            Dictionary<string, string> officerStats = this.GetOfficerStats(tovar);
            // Object.Destroy is deferred to the end of the frame, so childCount stays fixed during
            // this loop and every old row is removed.
            for (int index = 0; index < this.statsPanel.childCount; ++index)
                Object.Destroy((Object) this.statsPanel.GetChild(index).gameObject);
            // Makes one row per stat, labelled by localizing the stat's key.
            foreach (KeyValuePair<string, string> keyValuePair in officerStats)
            {
                StatPanelMobile statPanelMobile = Object.Instantiate<StatPanelMobile>(this.statPanelPrefab);
                statPanelMobile.transform.SetParent(this.statsPanel, false);
                statPanelMobile.Set(H_Localization.GetTextLang(keyValuePair.Key, ""), keyValuePair.Value);
            }
            this.RefreshAssignMode(officerSlot);
        }
        else
            officerSlot.Icon.color = Color.white;
    }

    /// <summary>
    /// An equipped officer gets an Unequip button; any other officer gets assign.
    /// </summary>
    private void RefreshAssignMode(OfficersWindowMobile.OfficerSlot officerSlot) {
        if (officerSlot.Equipped)
        {
            this.actionButtonText.text = H_Localization.GetTextLang("Unequip", "");
            this.isAssignMode = false;
        }
        else
        {
            this.actionButtonText.text = H_Localization.GetTextLang("assign", "");
            this.isAssignMode = true;
        }
    }

    /// <summary>
    /// In assign mode this places the selected officer in a free equip slot. Otherwise it removes
    /// the officer from the slot it holds. In both cases the button and team view are refreshed.
    /// </summary>
    public void ActionButtonOnClick() {
        if (this.isAssignMode)
        {
            int indx = -1;
            // A save entry of -1 marks an empty equip slot; the slot the window was opened from is
            // tried first.
            if (SavesManager.Profile.allSlotsEqIndx[this.selectedEquipSlot.Auto_InedxNumber].Get() == -1)
            {
                indx = this.selectedEquipSlot.Auto_InedxNumber;
            }
            else
            {
                // Otherwise the first empty slot in allEquipSlots array order is used.
                for (int index = 0; index < this.allEquipSlots.Length; ++index)
                {
                    if (SavesManager.Profile.allSlotsEqIndx[this.allEquipSlots[index].Auto_InedxNumber].Get() == -1)
                    {
                        indx = this.allEquipSlots[index].Auto_InedxNumber;
                        break;
                    }
                }
            }
            if (indx != -1)
            {
                // The save stores the officer's TovIndex, and the officer keeps the slot index so
                // that unequipping clears the same entry.
                SavesManager.Profile.allSlotsEqIndx[indx].Set(this.selectedOfficerSlot.OfficerData.TovIndex);
                this.selectedOfficerSlot.OfficerData.SlotIndex = indx;
                this.selectedOfficerSlot.Equipped = true;
                this.RefreshAssignMode(this.selectedOfficerSlot);
                this.RefreshTeam();
            }
            else
                H_Message.ShowMessage("full_team", "ok", (System.Action) null, (Transform) null);
        }
        else
        {
            // Clears the save entry the officer points to, then marks the officer as not placed.
            SavesManager.Profile.allSlotsEqIndx[this.selectedOfficerSlot.OfficerData.SlotIndex].Set(-1);
            this.selectedOfficerSlot.OfficerData.SlotIndex = -1;
            this.selectedOfficerSlot.Equipped = false;
            this.RefreshAssignMode(this.selectedOfficerSlot);
            this.RefreshTeam();
        }
    }

    private void RefreshTeam() {
        this.teamManageShipMobile.RefreshTeam();
    }

    /// <summary>
    /// Maps an officer id to its stats, each keyed by a localization id, with values formatted as
    /// signed strings. Some values get a percent sign or a localized seconds suffix (str1).
    /// </summary>
    private Dictionary<string, string> GetOfficerStats(Tovar tovar) {
        string str1 = " " + H_Localization.GetTextLang("sec", "");
        Dictionary<string, string> stringStringDictionary;
        switch (tovar._ID)
        {
            case "Off_P_1":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_ParuHP", this.GetStatValueWithPrefix(tovar._ParuHP));
                stringStringDictionary.Add("_Def_pars", this.GetStatValueWithPrefix(tovar._Def_pars));
                stringStringDictionary.Add("_Speed", this.GetStatValueWithPrefix(tovar._Speed));
                break;
            case "Off_P_2":
                stringStringDictionary = new Dictionary<string, string>();
                // The team XP value is shown as a share of a required effect. Example: _TeamXP 15
                // against a maximum of 60 gives 25, shown as "+25%".
                stringStringDictionary.Add("_TeamXP", this.GetStatValueWithPrefix(OfficersWindowMobile.GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_pars)) + "%");
                stringStringDictionary.Add("_Speed", this.GetStatValueWithPrefix(tovar._Speed));
                stringStringDictionary.Add("_Maneur", this.GetStatValueWithPrefix(tovar._Maneur));
                break;
            case "Off_P_3":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_Def_pars", this.GetStatValueWithPrefix(tovar._Def_pars));
                stringStringDictionary.Add("_Maneur", this.GetStatValueWithPrefix(tovar._Maneur));
                break;
            case "Off_P_4":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_TeamXP", this.GetStatValueWithPrefix(OfficersWindowMobile.GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_pars)) + "%");
                stringStringDictionary.Add("_Speed", this.GetStatValueWithPrefix(tovar._Speed));
                stringStringDictionary.Add("_ParusOpening", this.GetStatValueWithPrefix(tovar._ParusOpening));
                break;
            case "Off_P_5":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_ParuHP", this.GetStatValueWithPrefix(tovar._ParuHP));
                stringStringDictionary.Add("_ParusOpening", this.GetStatValueWithPrefix(tovar._ParusOpening));
                break;
            case "Off_A_1":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_LootSearching", this.GetStatValueWithPrefix(tovar._LootSearching) + "%");
                stringStringDictionary.Add("_AbordDamage_min", this.GetStatValueWithPrefix(tovar._AbordDamage_min));
                stringStringDictionary.Add("_AbordDamage_max", this.GetStatValueWithPrefix(tovar._AbordDamage_max));
                break;
            case "Off_A_2":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_AbordDamage_max", this.GetStatValueWithPrefix(tovar._AbordDamage_max));
                stringStringDictionary.Add("_AbordReload", this.GetStatValueWithPrefix(tovar._AbordDmg_shoot));
                stringStringDictionary.Add("_Def_team", this.GetStatValueWithPrefix(tovar._Def_team));
                break;
            case "Off_A_3":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_AbordDamage_min", this.GetStatValueWithPrefix(tovar._AbordDamage_min));
                stringStringDictionary.Add("_AbordDamage_max", this.GetStatValueWithPrefix(tovar._AbordDamage_max));
                stringStringDictionary.Add("_TeamHP", this.GetStatValueWithPrefix(tovar._TeamHP));
                break;
            case "Off_A_4":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_LootSearching", this.GetStatValueWithPrefix(tovar._LootSearching) + "%");
                stringStringDictionary.Add("_TeamHP", this.GetStatValueWithPrefix(tovar._TeamHP));
                stringStringDictionary.Add("_Def_team", this.GetStatValueWithPrefix(tovar._Def_team));
                break;
            case "Off_A_5":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_AbordReload", this.GetStatValueWithPrefix(tovar._AbordDmg_shoot));
                stringStringDictionary.Add("_TeamHP", this.GetStatValueWithPrefix(tovar._TeamHP));
                break;
            case "Off_C_1":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_Shoot_Precis", this.GetStatValueWithPrefix(tovar._Precision) + "%");
                stringStringDictionary.Add("_Def_case", this.GetStatValueWithPrefix(tovar._Def_case));
                break;
            case "Off_C_2":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_TeamXP", this.GetStatValueWithPrefix(OfficersWindowMobile.GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_case)) + "%");
                // A coef of 0.1 scales the raw int before display. Example: 25 gives "+2.5".
                stringStringDictionary.Add("_ShootZone_Wide", this.GetStatValueWithPrefix(tovar._ShootZone_Wide, 0.1f));
                stringStringDictionary.Add("_ShootZone_PrecisTime", this.GetStatValueWithPrefix(tovar._ShootZone_PrecisTime, 0.1f) + str1);
                stringStringDictionary.Add("_ReloadSpeed", this.GetStatValueWithPrefix(tovar._ReloadSpeed) + str1);
                break;
            case "Off_C_3":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_CaseHP", this.GetStatValueWithPrefix(tovar._CaseHP));
                stringStringDictionary.Add("_distance", this.GetStatValueWithPrefix(tovar._distance));
                stringStringDictionary.Add("_ShootZone_PrecisTime", this.GetStatValueWithPrefix(tovar._ShootZone_PrecisTime, 0.1f) + str1);
                break;
            case "Off_C_4":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_TeamXP", this.GetStatValueWithPrefix(OfficersWindowMobile.GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_case)) + "%");
                stringStringDictionary.Add("_ReloadSpeed", this.GetStatValueWithPrefix(tovar._ReloadSpeed) + str1);
                stringStringDictionary.Add("_ArtefMagicMax", this.GetStatValueWithPrefix(tovar._ArtefMagicMax));
                break;
            case "Off_C_5":
                stringStringDictionary = new Dictionary<string, string>();
                stringStringDictionary.Add("_CaseHP", this.GetStatValueWithPrefix(tovar._CaseHP));
                stringStringDictionary.Add("_Shoot_Precis", this.GetStatValueWithPrefix(tovar._Precision) + "%");
                break;
            // Unknown ids give an empty dictionary, so the stats panel is left empty.
            default:
                stringStringDictionary = new Dictionary<string, string>();
                break;
        }
        return stringStringDictionary;
    }

    /// <summary>
    /// Formats value, scaled by coef when coef is not 1, and adds "+" when the raw value is above
    /// zero. A zero shows as "0" and a negative keeps its own minus sign.
    /// </summary>
    private string GetStatValueWithPrefix(int value, float coef = 1f) {
        string str = (double) coef != 1.0 ? ((float) value * coef).ToString() : value.ToString();
        if (value > 0)
            return "+" + str;
        return str;
    }

    /// <summary>
    /// Returns value as a rounded percentage of MaxEfficiency. Example: 7 of 20 is 35.
    /// </summary>
    public static int GetEfficiency(int value, int MaxEfficiency) {
        return Mathf.RoundToInt((float) value / (float) MaxEfficiency * 100f);
    }

    /// <summary>
    /// One officer cell, wired in the inspector; Show fills its OfficerData at runtime.
    /// </summary>
    [System.Serializable]
    public class OfficerSlot
    {
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Transform checkmarkPlace;
        [SerializeField]
        private Image equippedMark;

        public Toggle Toggle
        {
            get
            {
                return this.toggle;
            }
        }

        public Image Icon
        {
            get
            {
                return this.icon;
            }
        }

        public Transform CheckmarkPlace
        {
            get
            {
                return this.checkmarkPlace;
            }
        }

        /// <summary>
        /// The equipped mark's visibility is the stored state, so reading and setting it both go
        /// through that GameObject.
        /// </summary>
        public bool Equipped
        {
            get
            {
                return this.equippedMark.gameObject.activeSelf;
            }
            set
            {
                this.equippedMark.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Set by Show; null for empty placeholder slots.
        /// </summary>
        public OfficerData OfficerData { get; set; }
    }
}
