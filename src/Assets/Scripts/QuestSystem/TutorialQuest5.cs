/*
 * Runs a scripted tutorial that walks the player through equipping a cannon and a cannon upgrade.
 * It is a state machine that LateUpdate advances once per frame, but only while the quest's
 * current script command is WaitForNextScriptStep. Launch locks saving and the menu buttons,
 * gathers the UI singletons and builds a throwaway profile. Start attaches that profile to the
 * config panel and clears its cannon slots. Each Prepare state disables the UI, then unlocks,
 * highlights and hooks exactly one control. The matching Wait state has no case, so the machine
 * idles until that control's click increments the state. The closing states detach the profile,
 * re-enable the UI and show the reward window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TutorialQuest5 : AbstractQuest
{
    /// <summary>
    /// Prefabs for the drag-and-drop hint animations, instantiated under the equip window by
    /// PrepareCannonDrag and PrepareUpgradeDrag.
    /// </summary>
    [SerializeField]
    private GameObject prefabEqipCannon;
    [SerializeField]
    private GameObject prefabEquipUpgrade;

    //------------------------------------------------

    enum State
    {
        /// <summary>
        /// The numeric values matter: the code moves forward with state++, and LateUpdate writes
        /// the number into the saved progress key. Wait states have no switch case, so they hold
        /// until a listener or callback increments the state.
        /// </summary>
        Start = -1,
        WaitForExitQuestWindow = 0,
        PrepareClickEquip = 1,
        WaitForClickEquip = 2,
        GoToMobile = 3,
        PrepareSelectCannonSlot = 4,
        WaitForSelectCannonSlot = 5,
        PrepareSelectCannon = 6,
        WaitForSelectCannon = 7,
        PrepareSelectCannonUse = 8,
        WaitForSelectCannonUse = 9,
        PrepareExitContentWindow = 10,
        WaitForExitContentWindow = 11,
        WaitFor__added = 12,
        PrepareMessageUpgradeNote = 13,
        WaitForMessageUpgradeNote = 14,
        PrepareSelectUpgradeSlot = 15,
        WaitForSelectUpgradeSlot = 16,
        PrepareSelectUpgrade = 17,
        WaitForSelectUpgrade = 18,
        PrepareSelectUpgradeUse = 19,
        WaitForSelectUpgradeUse = 20,
        GoToFinal = 21,
        PrepareCannonDrag = 22,
        WaitForCannonDrop = 23,
        PrepareUpgradeDrag= 24,
        WaitForUpgradeDrop = 25,
        FinalMobile = 26,
        PrepareExitContentWindow2 = 27,
        WaitForExitContentWindow2 = 28,
        Final = 29
    }

    //-----

    private State state = State.Start;
    /// <summary>
    /// Starts different from state, so the first LateUpdate sees a change and syncs last_state.
    /// </summary>
    private State last_state = State.Final;

    /// <summary>
    /// The hint animation currently on screen; it is destroyed before the next one is created and
    /// again in FinalMobile.
    /// </summary>
    private GameObject animation;
    private int curr_exe;

    //-----

    private SaveDataProfile profile;

    /// <summary>
    /// Cached in Launch from the singletons; QuestLogic relies on these being set before its first
    /// pass.
    /// </summary>
    private TaskWindow task_wnd;
    private M_Event_ResultWin ev_result;
    private HighlightInterface highlight;
    private ConfigPanel config_panel;
    private NEW_UI_aditional new_ui;
    /// <summary>
    /// Pinned to the cannon slot (Slots index 3) and the cannon extension slot (SlotsExtentions
    /// index 6). The getter looks the slot up on every access, so it follows equip_ui after
    /// GoToMobile re-reads the singleton.
    /// </summary>
    private int counter;

    //---

    private UI_Equip equip_ui;

    // Левая панель, маркет

    private UnityEngine.UI.Button btnCannonSlot { get { return equip_ui.Slots[3].GetComponent<Button>(); } }
    private UnityEngine.UI.Button btnCannonExtSlot { get { return equip_ui.SlotsExtentions[6].GetComponent<Button>(); } }

    //-----

    // Правая панель предметов, описание предмета

    private UnityEngine.UI.Button btnEquipUse { get { return new_ui.FF_Equip.GetComponent<Button>(); } }
    /// <summary>
    /// Action buttons of the item description panel. Enabling just one of them, through
    /// interactable, lets the tutorial accept only Equip.
    /// </summary>
    private UnityEngine.UI.Button btnUnequipUse { get { return new_ui.FF_Unequip.GetComponent<Button>(); } }
    private UnityEngine.UI.Button btnSellUse { get { return new_ui.FF_Sell.GetComponent<Button>(); } }

    // Правая панель предметов, список предметов и слотов

    private UnityEngine.UI.Button btnSlotM { get { return config_panel.Selector_M.transform.parent.GetComponent<Button>(); } }
    private UnityEngine.UI.Button btnSlotP1 { get { return config_panel.Selector_P1.transform.parent.GetComponent<Button>(); } }
    private UnityEngine.UI.Button btnSlotP2 { get { return config_panel.Selector_P2.transform.parent.GetComponent<Button>(); } }
    private UnityEngine.UI.Button btnSlotP3 { get { return config_panel.Selector_P3.transform.parent.GetComponent<Button>(); } }

    //-----

    public override void Launch()
    {
        // Subscribed here and unsubscribed in OnDestroy, so a progress reset while the quest is
        // alive forces the ending.
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);

        // These flags stay set until the Final state, or until OnResetProgress drives the quest
        // into Final. OnDestroy clears only the back-button and menu flags.
        isDisabledSave = true;
        isDisabledLiteVersionVerification = true;
        isDisabledBackButton = true;
        isDisabledMenuSettings = true;

        curr_exe = (int)currentEvent.EXE;

        new_ui = NEW_UI_aditional.singletne;
        task_wnd = new_ui.taskWindow;

        ev_result = M_Event_ResultWin.singletone;
        highlight = new_ui.highlightInterface;
        config_panel = ConfigPanel.Singleton;

        // Must run after config_panel is assigned, because CreateFakeProfile ends by calling
        // Refresh_Predlog_List on it.
        CreateFakeProfile();

        equip_ui = UI_Equip.singleton;

        //---

        state = State.Start;
        // Resetting both fields makes a relaunch start the state machine from the beginning.
        last_state = State.Final;
    }

    public void LateUpdate()
    {
        // When EXE reaches the end of the script command list, EndQuest is called instead. This
        // happens on every frame that the condition holds.
        if ((int)currentEvent.EXE < currentEvent.SCR.Count)
        {
            // Progress is written once per state change and describes the state just left. There
            // is no write when the new state is Start or WaitForExitQuestWindow, or when the state
            // left was Start or GoToMobile. The inner if has no braces of its own and is the whole
            // body of the outer one.
            if (state != last_state)
            {
                if (state != State.Start && state != State.WaitForExitQuestWindow)
                    if (last_state != State.Start && last_state != State.GoToMobile)
                {
                    //текущий квест, текущий прогресс квеста

                    string index = "" + (int)last_state;

                    // Pads the state number to two digits. Example: leaving PrepareSelectCannon
                    // (6) gives "06", so the step stored is "05_06_PrepareSelectCannon".
                    while (index.Length < 2)
                        index = "0" + index;

                    string last_state_string = index + "_" + last_state;

                    PlayerPrefs.SetString("_current_academy_quest", "t_quest_5");
                    PlayerPrefs.SetString("_current_academy_quest_step", "05_" + last_state_string);
                    PlayerPrefs.Save();
                }

                last_state = state;
            }

            // The tutorial only advances while the quest script waits on this step; other command
            // types pause the state machine.
            if (currentEvent.SCR[(int)currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
                QuestLogic();
        }
        else
            EndQuest();
    }

    //---

    void QuestLogic()
    {
        // Detaching happens here, on the pass after the click, and not inside NextState, which
        // runs while onClick is still invoking its listeners.
        if (need_remove_listener_one_time)
            RemoveListenerOneTime();

        //---

        switch (state)
        {
            case State.Start:
                {
                    // From here on the config panel shows the throwaway profile, and SaveEquip
                    // works on that same object.
                    config_panel.SetSpecialProfile(profile);

                    SaveEquip();

                    SetActiveAllQuestButtons(false);

                    config_panel.Call_BACK();   // Покинуть описание кампании

                    // Two increments take Start (-1) past WaitForExitQuestWindow (0) straight to
                    // PrepareClickEquip (1).
                    state++;
                    state++;
                }
                break;
            // Only btnEquip stays usable. Clicking it moves the state from WaitForClickEquip (2)
            // to GoToMobile (3).
            case State.PrepareClickEquip:
                {
                    SetActiveAllQuestButtons(true);
                    SetActiveAllButtons(false);
                    SetInteractibleButton(btnEquip.gameObject, true);    // btnEquip для выбора экипировки

                    highlight.Set(true, btnEquip.transform);

                    AddListenerOneTime(btnEquip);

                    state++;
                }
                break;
            case State.GoToMobile:
                {
                    // Re-reads the singleton once the equip window has opened, so the slot getters
                    // use the current instance.
                    equip_ui = UI_Equip.singleton;
                    state++;
                }
                break;
            case State.PrepareSelectCannonSlot:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);

                    // Uses enabled instead of interactable, which matches how
                    // SetActiveAllButtonsInEquipWindow switched these buttons off.
                    btnCannonSlot.enabled = true;

                    //-----

                    highlight.Set(true, btnCannonSlot.transform);

                    AddListenerOneTime(btnCannonSlot);

                    //-----

                    state++;
                }
                break;
            case State.PrepareSelectCannon:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);
                    SetActiveAllButtonsInContentWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);

                    // Child 0 of the list is not treated as an item (the content-window loop also
                    // starts at 1), so child 1 is the first offered item.
                    var first = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;
                    SetEnabledButton(first, true);         // Разрешить первую кнопку в списке
                    
                    AddListenerOneTime(first.GetComponent<UnityEngine.UI.Button>());

                    highlight.Set(true, first.transform);

                    //-----

                    state++;
                }
                break;
            case State.PrepareSelectCannonUse:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);
                    SetActiveAllButtonsInContentWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);

                    // The description window was just disabled as a whole; this re-opens only the
                    // Equip action.
                    btnEquipUse.interactable = true;          // Разрешить установить выбраный элемент

                    AddListenerOneTime(btnEquipUse);             // btnEquipUse для экипировки выбранного оружия после выбора

                    highlight.Set(true, btnEquipUse.transform);

                    //-----

                    state++;
                }
                break;
            case State.PrepareExitContentWindow:
                {
                    SetActiveAllButtonsInEquipWindow(false);

                    highlight.Set(false);

                    // The close control is a sibling branch two levels above the item list, found
                    // by name. Its first child holds the button that advances to WaitFor__added.
                    var go = config_panel.ItemsPredlog_LIST.parent.parent.Find("COSE UNCLICK PC").gameObject;
                    go.SetActive(true);

                    highlight.Set(true, go.transform);

                    AddListenerOneTime(go.transform.GetChild(0).GetComponent<UnityEngine.UI.Button>());

                    state++;
                }
                break;
            // A single pass that clears the highlight and moves on to the upgrade note.
            case State.WaitFor__added:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);

                    highlight.Set(false);

                    //-----

                    state++;
                }
                break;
            case State.PrepareMessageUpgradeNote:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);

                    // The synchronous state++ below moves to WaitForMessageUpgradeNote (14). The
                    // delegate runs when the tutorial window is closed and advances to
                    // PrepareSelectUpgradeSlot (15).
                    ev_result.ShowTutorialTextWindowMobile(
                        "t_quest_5_upgrade_note", null,
                        null,
                        "",
                        currentEvent.NAME,
                        delegate
                        {
                            state++;
                        }
                        , null
                        , null);

                    highlight.Set(false);

                    //-----

                    state++;
                }
                break;
            case State.PrepareSelectUpgradeSlot:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);

                    // The extension slot of the cannon is the only equip-window button enabled.
                    // The task text stays up until PrepareSelectUpgrade clears it.
                    btnCannonExtSlot.enabled = true;

                    highlight.Set(true, btnCannonExtSlot.transform, true, 0.7f);

                    task_wnd.SetCurrentTask("t_quest_5_upgrade_note");

                    AddListenerOneTime(btnCannonExtSlot);

                    //-----

                    state++;
                }
                break;
            case State.PrepareSelectUpgrade:
                {
                    task_wnd.SetCurrentTask(null);

                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);
                    SetActiveAllButtonsInContentWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);

                    // After the extension slot is chosen the list shows upgrades, so child 1 is
                    // again the first offered item.
                    var item = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;
                    
                    SetEnabledButton(item, true);
                    AddListenerOneTime(item.GetComponent<UnityEngine.UI.Button>());

                    highlight.Set(true, item.transform);

                    //-----

                    state++;
                }
                break;
            case State.PrepareSelectUpgradeUse:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);
                    SetActiveAllButtonsInContentWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);

                    // Same Equip action as for the cannon. Clicking it leads to GoToFinal (21).
                    btnEquipUse.interactable = true;          // Разрешить установить выбраное усиление на orudie

                    AddListenerOneTime(btnEquipUse);             // btnEquipUse для экипировки выбранного оружия после выбора

                    highlight.Set(true, btnEquipUse.transform);

                    //-----

                    state++;
                }
                break;
            case State.GoToFinal:
                {
                    // Jumps from 21 to 27, past the drag states 22–26.
                    state = State.PrepareExitContentWindow2;
                }
                break;
            case State.PrepareCannonDrag:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);

                    // Starts the cannon drag hint and clears the slot's Equiped flag, so the
                    // polling state below reacts only to a fresh drop.
                    animation = Instantiate(prefabEqipCannon, equip_ui.transform);
                    animation.SetActive(true);

                    btnCannonSlot.enabled = true;
                    highlight.Set(true, btnCannonSlot.transform, true, 1.2f);

                    var go = btnCannonSlot.gameObject;
                    var slot = go.GetComponent<EquipSlot_new>();

                    if (slot != null)
                        slot.Equiped = false;

                    // Switches off the collider of the third entry in the item list.
                    var go2 = equip_ui.ItemList.transform.GetChild(2);
                    var col = go2.GetComponent<CircleCollider2D>();
                    col.enabled = false;

                    //---

                    state++;
                }
                break;
            case State.WaitForCannonDrop:
                {
                    // Polled every frame, because no click listener is involved. If the slot has
                    // no EquipSlot_new component, the state never changes.
                    var go = btnCannonSlot.gameObject;
                    var slot = go.GetComponent<EquipSlot_new>();

                    if (slot != null)
                    {
                        if (slot.Equiped)
                        {
                            state++;
                        }
                    }
                }
                break;
            case State.PrepareUpgradeDrag:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);

                    // Replaces the cannon hint with the upgrade hint and clears the extension
                    // slot's Equiped flag for the next poll.
                    Destroy(animation);
                    animation = Instantiate(prefabEquipUpgrade, equip_ui.transform);
                    animation.SetActive(true);

                    highlight.Set(true, btnCannonExtSlot.transform, true, 0.7f);

                    var go = btnCannonExtSlot.gameObject;
                    var slot = go.GetComponent<EquipSlot_new>();

                    if (slot != null)
                        slot.Equiped = false;

                    //---

                    state++;
                }
                break;
            case State.WaitForUpgradeDrop:
                {
                    // Same polling as WaitForCannonDrop, applied to the extension slot.
                    var go = btnCannonExtSlot.gameObject;
                    var slot = go.GetComponent<EquipSlot_new>();

                    if (slot != null)
                    {
                        if (slot.Equiped)
                        {
                            state++;
                        }
                    }
                }
                break;
            case State.FinalMobile:
                {
                    // Removes the last hint animation before the exit step.
                    Destroy(animation);

                    //---

                    state++;
                }
                break;
            case State.PrepareExitContentWindow2:
                {
                    SetActiveAllButtons(false);
                    SetActiveAllButtonsInEquipWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);
                    SetActiveAllButtonsInContentWindow(false);

                    // Re-opens the close control and waits for its button. Meanwhile the saved
                    // slot indices are written back and the config panel returns to the live
                    // profile.
                    var go = config_panel.ItemsPredlog_LIST.parent.parent.Find("COSE UNCLICK PC").gameObject;
                    go.SetActive(true);

                    highlight.Set(true, go.transform);

                    AddListenerOneTime(go.transform.GetChild(0).GetComponent<UnityEngine.UI.Button>());
                    
                    RestoreEquip();

                    config_panel.SetSpecialProfile(null);
                    // From here on, profile points at the live profile and no longer at the
                    // throwaway one.
                    this.profile = SavesManager.Profile;

                    state++;
                }
                break;
            case State.Final:
                {
                    task_wnd.SetCurrentTask(null);

                    highlight.Set(false);

                    // Undoes every lock that the earlier states applied.
                    SetActiveAllButtons(true);
                    SetActiveAllButtonsInEquipWindow(true);
                    SetActiveAllButtonsInContentWindow(true);
                    SetActiveAllButtonsInDescriptionWindow(true);

                    isDisabledSave = false;
                    isDisabledLiteVersionVerification = false;
                    isDisabledBackButton = false;
                    isDisabledMenuSettings = false;

                    SavesManager.Profile.RefreshPiastresView();

                    // Moves past Final (29) to 30, a value with no case, so this block runs once
                    // before the reward window opens.
                    state++;

                    ShowRewardWindow(null, null, null);
                }
                break;
        }
    }
    
    /// <summary>
    /// Detaches the throwaway profile and forces Final, then runs it at once so the UI is unlocked
    /// before EndQuest.
    /// </summary>
    protected override void OnResetProgress(object obj)
    {
        config_panel.SetSpecialProfile(null);
        this.profile = SavesManager.Profile;
        state = State.Final;
        QuestLogic();
        EndQuest();
    }

    /// <summary>
    /// Clears the back-button and menu locks even when the quest is destroyed before reaching
    /// Final.
    /// </summary>
    void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);

        isDisabledBackButton = false;
        isDisabledMenuSettings = false;
    }

    //---

    System.Collections.IEnumerator Wait(float t)
    {
        yield return new WaitForSeconds(t);
        state++;
    }

    //---

    bool need_remove_listener_one_time = false;

    UnityEngine.UI.Button listenering_button;
    UnityEngine.UI.Slider listenering_slider;

    /// <summary>
    /// Remembers the button so that RemoveListenerOneTime can take NextState off it again. Only the
    /// most recent button is tracked.
    /// </summary>
    void AddListenerOneTime(UnityEngine.UI.Button btn)
    {
        listenering_button = btn;
        btn.onClick.AddListener(NextState);
    }

    void AddListenerOneTime(UnityEngine.UI.Slider slider)
    {
        listenering_slider = slider;
        slider.onValueChanged.AddListener(NextState_Slider);
    }

    /// <summary>
    /// If a button and a slider are both tracked, only the button is detached on this call. The
    /// slider waits for the next request.
    /// </summary>
    void RemoveListenerOneTime()
    {
        need_remove_listener_one_time = false;

        if (listenering_button != null)
        {
            listenering_button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(NextState);
            listenering_button = null;
            return;
        }

        if (listenering_slider != null)
        {
            listenering_slider.GetComponent<UnityEngine.UI.Slider>().onValueChanged.RemoveListener(NextState_Slider);
            listenering_slider = null;
            return;
        }
    }

    //---

    void NextState_Slider(float f)
    {
        need_remove_listener_one_time = true;
        state++;
    }

    /// <summary>
    /// Each listener callback, whatever its source, advances exactly one state and asks for
    /// detaching on the next QuestLogic pass.
    /// </summary>
    void NextState()
    {
        need_remove_listener_one_time = true;
        state++;
    }

    void NextState_WithoutListener()
    {
        need_remove_listener_one_time = true;
        state++;
    }

    //---

    int cannon_Idx = -2;
    int cannonSub1_Idx = -2;
    int cannonSub2_Idx = -2;

    bool saved_equip = false;

    /// <summary>
    /// Slots 36, 37 and 38 are the cannon and its two upgrade positions. Their indices are kept,
    /// then emptied, and their slot views are unequipped so the tutorial starts with a bare cannon.
    /// </summary>
    void SaveEquip()
    {
        cannon_Idx = profile.allSlotsEqIndx[36].Get();
        cannonSub1_Idx = profile.allSlotsEqIndx[37].Get();
        cannonSub2_Idx = profile.allSlotsEqIndx[38].Get();

        profile.allSlotsEqIndx[36].Set(-1);
        profile.allSlotsEqIndx[37].Set(-1);
        profile.allSlotsEqIndx[38].Set(-1);

        config_panel.AllSlots_New[36].Equiped = false;   // orudie
        config_panel.AllSlots_New[37].Equiped = false;   // orudie iten 1
        config_panel.AllSlots_New[38].Equiped = false;   // orudie iten 2
    }

    void RestoreEquip()
    {
        // The indices are written back only when saved_equip is true. Slot views are re-marked as
        // equipped wherever the saved index is not -1.
        if (saved_equip)
        {
            profile.allSlotsEqIndx[36].Set(cannon_Idx);
            profile.allSlotsEqIndx[37].Set(cannonSub1_Idx);
            profile.allSlotsEqIndx[38].Set(cannonSub1_Idx);

            config_panel.AllSlots_New[36].Equiped = (cannon_Idx == -1) ? false : true;   // orudie
            config_panel.AllSlots_New[37].Equiped = (cannonSub1_Idx == -1) ? false : true;   // orudie iten 1
            config_panel.AllSlots_New[38].Equiped = (cannonSub2_Idx == -1) ? false : true;   // orudie iten 2
        }
    }

    //---

    void SetActiveAllButtonsInContentWindow(bool active)
    {
        // The loop starts at child 1, leaving child 0 as it is. The Prev and Next paging buttons
        // and the close control are toggled as well.
        int count = config_panel.ItemsPredlog_LIST.childCount;

        for (int i = 1; i < count; i++)
        {
            var go = config_panel.ItemsPredlog_LIST.GetChild(i).gameObject;
            var btn = go.GetComponent<Button>();
            btn.enabled = active;
        }

        var pr = config_panel.ItemsPredlog_LIST.parent.parent;

        var prev = pr.Find("Prev");
        var btn2 = prev.GetComponent<Button>();
        btn2.enabled = active;

        var next = pr.Find("Next");
        var btn3 = next.GetComponent<Button>();
        btn3.enabled = active;

        var cosa = pr.Find("COSE UNCLICK PC");
        cosa.gameObject.SetActive(active);
    }

    void SetActiveAllButtonsInDescriptionWindow(bool active)
    {
        // Covers the description background, its three action buttons and the four slot selector
        // buttons.
        var go = new_ui.UI_slot_details_BG.GetComponent<Button>();
        go.enabled = active;

        btnEquipUse.interactable = active;
        btnUnequipUse.interactable = active;
        btnSellUse.interactable = active;

        btnSlotM.enabled = active;
        btnSlotP1.enabled = active;
        btnSlotP2.enabled = active;
        btnSlotP3.enabled = active;
    }

    void SetActiveAllButtonsInEquipWindow(bool active)
    {
        // Every slot and extension slot in the equip window is toggled through its Button's
        // enabled flag.
        foreach (var go in equip_ui.Slots)
        {
            var btn = go.GetComponent<Button>();
            btn.enabled = active;
        }

        foreach (var go in equip_ui.SlotsExtentions)
        {
            var btn = go.GetComponent<Button>();
            btn.enabled = active;
        }
    }

    void SetActiveAllButtons(bool active)
    {
        // Toggles the HUD and config buttons, then sets the ship-control and hint flags to the
        // inverse of active.
        btnFractionChange.interactable = active;
        btnSwitchToMap.interactable = active;
        btnJournal.interactable = active;
        btnSails.interactable = active;

        SetInteractibleButton(btnBack.gameObject, active);
        SetInteractibleButton(btnBackMobile.gameObject, active);
        SetInteractibleButton(btnPause.gameObject, active);

        foreach (var configSettingGO in config_panel.buttonsCONFIG)
            SetInteractibleButton(configSettingGO, active);

        if (btnFractionChange != null)
            SetInteractibleButton(btnFractionChange.gameObject, active);

        if (btnJournal != null)
            SetInteractibleButton(btnJournal.gameObject, active);

        if (btnSwitchToMap != null)
            SetInteractibleButton(btnSwitchToMap.gameObject, active);

        if (btnSails != null)
            SetInteractibleButton(btnSails.gameObject, active);
        
        isDisabledShipSails = !active;
        isDisabledShipRotation = !active;
        isDisabledHintHP = !active;
        isDisabledHintMorale = !active;
    }

    void GetQuestReward(SaveDataProfile profile_)
    {
    }

    void CreateFakeProfile()
    {
        // Builds a throwaway profile so the tutorial does not touch the player's real inventory.
        profile = new SaveDataProfile();                // Создать профиль с начальными параметрами
        profile.CheckValues();                          // Проверка

        profile.piastresAmount = (int_z)5000;           // Выставить кол - во пиастров
        profile.RefreshPiastresView();                  // Обновить кол - во пиастров в GUI

        //---

        var list = TowarListLoad.singletone;

        // Decrements one unit of the goods type whose number is one below Cannons02's, then adds
        // one Cannons02 and one Canon_prk_2. These are the cannon and upgrade the tutorial equips.
        profile.DecTowarUNIVERSAL(list.GetTypeByID("Cannons02") - 1, 1, 0);
        profile.AddTovarUNIVERSAL(list.GetTypeByID("Cannons02"), 1, 0, false, true);

        profile.AddTovarUNIVERSAL(list.GetTypeByID("Canon_prk_2"), 1, 0, false, true);

        //---

        config_panel.Refresh_Predlog_List();
    }
    
}
