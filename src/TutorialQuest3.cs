/*
 * Runs a scripted tutorial in the hold screens: the player buys an item from the market category
 * at index 7, moves it from the ship to storage, and then sells it, all on a temporary profile
 * with 5000 piastres. Launch caches the UI singletons and builds that profile. While the current
 * script command is WaitForNextScriptStep, LateUpdate calls QuestLogic, which switches on State.
 * Each Prepare state locks the other controls, enables and highlights one control, registers a
 * one-shot listener and moves to its Wait state. The listener's callback advances state again and
 * flags the listener for removal on the next QuestLogic call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuest3 : AbstractQuest
{
    int curr_exe;
    SaveDataProfile profile;
    TaskWindow task_wnd;
    M_Event_ResultWin ev_result;
    HighlightInterface highlight;
    ConfigPanel config_panel;
    NEW_UI_aditional new_ui;
    int counter;
    Trum_managment_new trum;
    UI_Hold hold;
    /// <summary>
    /// Steps advance with state++, so the declared order is the tutorial order. Inserting or
    /// reordering members changes which case runs next, and it also changes the numbers written to
    /// PlayerPrefs. Start is -1 so that the first case's double increment lands on PrepareClickTrum
    /// (1).
    /// </summary>
    private enum State
    {
        Start = -1,
        WaitForExitQuestWindow = 0,
        PrepareClickTrum = 1,
        WaitForClickTrum,
        PrepareGoToMarket,
        WaitForGoToMarket,
        PrepareSelectCanonBuy,
        WaitForSelectCanonBuy,
        PrepareSelectX10Buy,
        WaitForSelectX10Buy,
        PrepareSelectBuy,
        WaitForSelectBuy,
        PrepareExitMarket,
        WaitForExitMarket,
        PrepareStorageNote,
        WaitForStorageNote,
        PrepareGoToShip,
        WaitForGoToShip,
        PrepareSelectCanonToStorage,
        WaitForSelectCanonToStorage,
        PrepareSelectX10ToStorage,
        WaitForSelectX10ToStorage,
        PrepareSelectToStorage,
        WaitForSelectToStorage,
        PrepareSellNote,
        WaitForSellNote,
        PrepareGoToShip2,
        WaitForGoToShip2,
        WaitOneFrame,
        PrepareSelectCanonToSell,
        WaitForSelectCanonToSell,
        PrepareSelectX1ToSell,
        WaitForSelectX1ToSell,
        PrepareSelectToSell,
        WaitForSelectToSell,
        PrepareExitShip,
        WaitForExitShip,
        Final
    }


    State state = State.Start;
    /// <summary>
    /// Starts unequal to Start so that LateUpdate sees a change on its first frame; that first
    /// change only sets last_state to Start and writes nothing.
    /// </summary>
    State last_state = State.Final;

    public override void Launch()
    {
        // These flags stay set until FinalizeQuestLogic clears them.
        // isLockedIntestitialAdsInTutorial, isDisabledBackButton and isDisabledMenuSettings are
        // also cleared in OnDestroy.
        isDisabledSave = true;
        isDisabledHintHP = true;
        isDisabledHintMorale = true;
        isLockedIntestitialAdsInTutorial = true;
        isDisabledBackButton = true;
        isDisabledMenuSettings = true;
		// Paired with the Unsubsribe in OnDestroy.
		InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);
        curr_exe = (int)currentEvent.EXE;
		new_ui = NEW_UI_aditional.singletne;
		task_wnd = new_ui.taskWindow;
		ev_result = M_Event_ResultWin.singletone;
		highlight = new_ui.highlightInterface;
		config_panel = ConfigPanel.Singleton;
        // Builds the temporary profile before any state runs; the Start case hands it to
        // config_panel.
        CreateFakeProfile();
		trum = Trum_managment_new.singletone;
        hold = UI_Hold.singletne;
        // Resets both fields so a relaunch begins with the same first-frame change as a fresh
        // object.
        state = State.Start;
        last_state = State.Final;
    }

    public void LateUpdate()
    {
        // Once EXE passes the last script command, the quest ends instead of running the state
        // machine.
        if (currentEvent.EXE < currentEvent.SCR.Count)
        {
            if (state != last_state)
            {
                // Writes progress for the step just left, last_state, and skips the start-up
                // transitions. For example, moving from WaitForClickTrum (2) to PrepareGoToMarket
                // stores "03_02_WaitForClickTrum". The first record is "03_01_PrepareClickTrum",
                // because the Start to PrepareClickTrum change happens while last_state is Start.
                if (state != State.Start && state != State.WaitForExitQuestWindow && last_state != State.Start)
				{
					string state_num = ((int)last_state).ToString();
					// Left-pads the number to two digits; 2 becomes "02", while 10 and above are
					// kept as they are.
					while (state_num.Length < 2)
					{
						state_num = "0" + state_num;
					}
					string curr_tutorial_step = string.Concat(state_num, "_", last_state);
					PlayerPrefs.SetString("_current_academy_quest", "t_quest_3");
					PlayerPrefs.SetString("_current_academy_quest_step", "03_" + curr_tutorial_step);
					PlayerPrefs.Save();
				}
                // Each state change is recorded on the frame after QuestLogic makes it, because
                // this check runs before QuestLogic.
                last_state = state;
            }
            // The state machine is paused while the script runs any other command type, so
            // listeners that fire in that time only queue increments.
            if (currentEvent.SCR[currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
            {
                QuestLogic();
            }
        }
        else
        {
            EndQuest();
        }
    }

    /// <summary>
    /// Set by the button and slider callbacks; QuestLogic acts on it before the next Prepare state
    /// replaces the tracked control.
    /// </summary>
    bool need_remove_listener_one_time = false;

    private void QuestLogic()
    {
        // Removal must happen before the switch. If the next Prepare case overwrote
        // listenering_button or listenering_slider first, the old listener would stay attached and
        // later clicks on it would advance state again.
        if (need_remove_listener_one_time)
        {
            RemoveListenerOneTime();
        }

        switch (state)
        {
            // Swaps in the temporary profile, hides the quest buttons and calls Call_BACK. The two
            // increments go from -1 to 1, skipping WaitForExitQuestWindow.
            case State.Start:
                config_panel.SetSpecialProfile(profile);
                SetActiveAllQuestButtons(false);
                config_panel.Call_BACK();
                state++;
                state++;
                break;

            // Поставновка на Трюм
            case State.PrepareClickTrum:
                {
                    // Shows the quest buttons again, then turns off the general buttons, leaving
                    // the hold button as the only one enabled.
                    SetActiveAllQuestButtons(true);
                    SetActiveAllButtons(false);
                    SetInteractibleButton(btnTrum.gameObject, true);
                    highlight.Set(true, btnTrum.transform, true);
                    AddListenerOneTime(btnTrum);
                    state++;
                }
                break;
            // Ждем нажатия на трюм
            case State.WaitForClickTrum:
                {
                }
                break;

            // Постановка на кнопку перехода в Рынок
            case State.PrepareGoToMarket:
                {
                    // Disables every category button, then re-enables only the market entry at
                    // index 7. It uses enabled rather than interactable, matching how
                    // SetActiveAllButtonsInTradeWindow turned it off.
                    SetActiveAllButtonsInTradeWindow(false);
                    btnMarketCannonballs.enabled = true;
                    AddListenerOneTime(btnMarketCannonballs);
                    highlight.Set(true, btnMarketCannonballs.transform, true);
                    state++;
                }
                break;
            // Ждем нажатия на перейти в Рынок
            case State.WaitForGoToMarket:
                {
                }
                break;
            case State.PrepareSelectCanonBuy:
                {
                    SetActiveAllButtonsInTradeWindow(false);
                    SetActiveAllButtonsInContentWindow(false);
                    // Child 0 of the list is skipped both here and in
                    // SetActiveAllButtonsInContentWindow; index 1 is the first item entry, so the
                    // list needs at least two children.
                    GameObject canonBuy = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;
                    SetEnabledButton(canonBuy, true);
                    AddListenerOneTime(canonBuy.GetComponent<Button>());
                    highlight.Set(true, canonBuy.transform, true);
                    state++;
                }
                break;
            case State.WaitForSelectCanonBuy:
                {
                }
                break;
            case State.PrepareSelectX10Buy:
                {
                    // Any change to the slider's value advances the state, because
                    // NextState_Slider ignores the value. The tutorial does not check which amount
                    // is chosen.
                    SetActiveAllButtonsInContentWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);
                    AddListenerOneTime(new_ui.FF_ProgressbarSlider);
                    highlight.Set(true, new_ui.FF_ProgressbarSlider.transform, true);
                    state++;
                }
                break;
            case State.WaitForSelectX10Buy:
                {
                }
                break;
            case State.PrepareSelectBuy:
                {
                    SetActiveAllButtonsInDescriptionWindow(false);
                    // SetActiveAllButtonsInDescriptionWindow just set this to false, so the buy
                    // button is switched back on by itself.
                    btnBuy.interactable = true;
                    highlight.Set(true, btnBuy.transform, true);
                    AddListenerOneTime(btnBuy);
                    state++;
                }
                break;
            case State.WaitForSelectBuy:
                {
                }
                break;
            case State.PrepareExitMarket:
                {
                    // Turning off the content window also deactivates the close object, so it is
                    // reactivated here. The listener goes on the Button of its first child, not on
                    // the object itself.
                    SetActiveAllButtonsInContentWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);
                    GameObject exit_btn = config_panel.ItemsPredlog_LIST.parent.parent.Find("COSE UNCLICK PC").gameObject;
                    exit_btn.SetActive(true);
                    highlight.Set(true, exit_btn.transform, true);
                    AddListenerOneTime(exit_btn.transform.GetChild(0).GetComponent<Button>());
                    state++;
                }
                break;
            case State.WaitForExitMarket:
                {
                }
                break;
            case State.PrepareStorageNote:
                {
                    // Text-window steps register no listener, so they advance through
                    // NextState_WithoutListener, which leaves the removal flag untouched.
                    highlight.Set(false, null, false, 1f);
                    task_wnd.SetCurrentTask("");
                    ev_result.ShowTutorialTextWindowMobile("t_quest_3_storage_note", null, null, "",
                        currentEvent.NAME, NextState_WithoutListener);
                    state++;
                }
                break;
            case State.WaitForStorageNote:
                {
                }
                break;
            case State.PrepareGoToShip:
                {
                    // Opens the hold view before reaching into Trum_Categories, whose entry at
                    // index 7 is then given both interactable and enabled.
                    config_panel.Call_Trum_Store_Storage();
                    SetActiveAllButtonsInTradeWindow(false);
                    btnShipCannonballs.interactable = true;
                    btnShipCannonballs.enabled = true;
                    AddListenerOneTime(btnShipCannonballs);
                    highlight.Set(true, btnShipCannonballs.transform, true);
                    state++;
                }
                break;
            case State.WaitForGoToShip:
                {
                }
                break;
            case State.PrepareSelectCanonToStorage:
                {
                    SetActiveAllButtonsInTradeWindow(false);
                    SetActiveAllButtonsInContentWindow(false);
                    GameObject canonBuy = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;
                    SetEnabledButton(canonBuy, true);
                    AddListenerOneTime(canonBuy.GetComponent<Button>());
                    highlight.Set(true, canonBuy.transform, true);
                    state++;
                }
                break;
            case State.WaitForSelectCanonToStorage:
                {
                }
                break;
            case State.PrepareSelectX10ToStorage:
                {
                    SetActiveAllButtonsInContentWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);
                    AddListenerOneTime(new_ui.FF_ProgressbarSlider);
                    highlight.Set(true, new_ui.FF_ProgressbarSlider.transform, true);
                    state++;
                }
                break;
            case State.WaitForSelectX10ToStorage:
                {
                }
                break;
            case State.PrepareSelectToStorage:
                {
                    SetActiveAllButtonsInDescriptionWindow(false);
                    // Reverses the interactable=false set a line earlier, leaving the to-storage
                    // button as the only action available in the details window.
                    btnToStorage.interactable = true;
                    highlight.Set(true, btnToStorage.transform, true);
                    AddListenerOneTime(btnToStorage);
                    state++;
                }
                break;
            case State.WaitForSelectToStorage:
                {
                }
                break;
            case State.PrepareSellNote:
                {
					// Closes the equipment dialog left open by the transfer step before the sell
					// note is shown.
					config_panel.HideEquipmentDialog();
                    highlight.Set(false, null, false, 1f);
                    task_wnd.SetCurrentTask("");
                    ev_result.ShowTutorialTextWindowMobile("t_quest_3_sell_note", null, null, "",
                        currentEvent.NAME, NextState_WithoutListener);
                    state++;
                }
                break;
            case State.WaitForSellNote:
                {
                }
                break;
            case State.PrepareGoToShip2:
                {
                    SetActiveAllButtonsInTradeWindow(false);
                    btnShipCannonballs.interactable = true;
                    btnShipCannonballs.enabled = true;
                    AddListenerOneTime(btnShipCannonballs);
                    highlight.Set(true, btnShipCannonballs.transform, true);
                    state++;
                }
                break;
            case State.WaitForGoToShip2:
                {
                }
                break;
            // Spends one QuestLogic call with no action, so the item list is read on a later frame
            // than the ship-category click.
            case State.WaitOneFrame:
                {
                    state++;
                }
                break;
            case State.PrepareSelectCanonToSell:
                {
                    SetActiveAllButtonsInTradeWindow(false);
                    SetActiveAllButtonsInContentWindow(false);
                    GameObject canonBuy = config_panel.ItemsPredlog_LIST.GetChild(1).gameObject;
                    SetEnabledButton(canonBuy, true);
                    AddListenerOneTime(canonBuy.GetComponent<Button>());
                    highlight.Set(true, canonBuy.transform, true);
                    state++;
                }
                break;
            case State.WaitForSelectCanonToSell:
                {
                }
                break;
            case State.PrepareSelectX1ToSell:
                {
                    SetActiveAllButtonsInContentWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);
                    AddListenerOneTime(new_ui.FF_ProgressbarSlider);
                    highlight.Set(true, new_ui.FF_ProgressbarSlider.transform, true);
                    state++;
                }
                break;
            case State.WaitForSelectX1ToSell:
                {
                }
                break;
            case State.PrepareSelectToSell:
                {
                    SetActiveAllButtonsInDescriptionWindow(false);
                    btnSell.interactable = true;
                    highlight.Set(true, btnSell.transform, true);
                    AddListenerOneTime(btnSell);
                    state++;
                }
                break;
            case State.WaitForSelectToSell:
                {
                }
                break;
            case State.PrepareExitShip:
                {
                    SetActiveAllButtonsInContentWindow(false);
                    SetActiveAllButtonsInDescriptionWindow(false);
                    GameObject exit_btn = config_panel.ItemsPredlog_LIST.parent.parent.Find("COSE UNCLICK PC").gameObject;
                    exit_btn.SetActive(true);
                    highlight.Set(true, exit_btn.transform, true);
                    AddListenerOneTime(exit_btn.transform.GetChild(0).GetComponent<Button>());
					// Returns to the saved profile before the final click. FinalizeQuestLogic, and
					// OnResetProgress through the same call, then refresh the piastres view of
					// SavesManager.Profile rather than the temporary one.
					config_panel.SetSpecialProfile(null);
					profile = SavesManager.Profile;
                    state++;
                }
                break;
            case State.WaitForExitShip:
                {

                }
                break;
            // Конец квеста. Окно награды.
            case State.Final:
                {
                    // Incrementing past Final reaches a value with no case, so later QuestLogic
                    // calls do nothing and the reward window is shown only once.
                    FinalizeQuestLogic();
                    state++;
                    ShowRewardWindow();
                }
                break;
        }
    }

    void FinalizeQuestLogic()
    {
        // Undoes every lock set during the quest; SetActiveAllButtons(true) also clears
        // isDisabledShipSails and isDisabledShipRotation. It dereferences profile, so profile must
        // already be the real one when this is called.
        task_wnd.SetCurrentTask(null);
        highlight.Set(false, null, false, 1f);
        SetActiveAllButtons(true);
        SetActiveAllButtonsInTradeWindow(true);
        SetActiveAllButtonsInContentWindow(true);
        SetActiveAllButtonsInDescriptionWindow(true);
        isDisabledSave = false;
        isDisabledHintHP = false;
        isDisabledHintMorale = false;
        isDisabledBackButton = false;
        isDisabledMenuSettings = false;
		profile.RefreshPiastresView();
        config_panel.Call_BACK_All();
    }

    IEnumerator Wait(float t)
    {
        yield return new WaitForSeconds(t);
        state++;
    }

    /// <summary>
    /// Follows the same order as the normal finish: first the real profile, then finalization, then
    /// a state past Final so that no case runs before EndQuest.
    /// </summary>
    protected override void OnResetProgress(object obj)
    {
        config_panel.SetSpecialProfile(null);
        profile = SavesManager.Profile;
        FinalizeQuestLogic();
        state = State.Final;
        state++;
        EndQuest();
    }

    void OnDestroy()
    {
        isLockedIntestitialAdsInTutorial = false;
        isDisabledBackButton = false;
        isDisabledMenuSettings = false;
		InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
    }

    Button listenering_button;
    /// <summary>
    /// Only one button is tracked at a time, so each listener must be removed before the next one
    /// is added.
    /// </summary>
    void AddListenerOneTime(Button btn)
    {
        listenering_button = btn;
        btn.onClick.AddListener(NextState);
    }

    Slider listenering_slider;
    void AddListenerOneTime(Slider slider)
    {
        listenering_slider = slider;
        slider.onValueChanged.AddListener(NextState_Slider);
    }

    /// <summary>
    /// Clears the flag first, then removes whichever control is tracked. If both fields were set,
    /// only the button would be detached on this call.
    /// </summary>
    void RemoveListenerOneTime()
    {
        need_remove_listener_one_time = false;
        if (listenering_button != null)
        {
            listenering_button.GetComponent<Button>().onClick.RemoveListener(NextState);
            listenering_button = null;
        }
        else if (listenering_slider != null)
        {
            listenering_slider.GetComponent<Slider>().onValueChanged.RemoveListener(NextState_Slider);
            listenering_slider = null;
        }
    }

    /// <summary>
    /// Shares the deferred-removal path with NextState; the listener is not removed here.
    /// </summary>
    void NextState_Slider(float f)
    {
        need_remove_listener_one_time = true;
        state++;
    }

    void NextState()
    {
        need_remove_listener_one_time = true;
        state++;
    }

    void NextStateAndUnlockAllButton()
    {
        NextState();
    }

    void NextState_WithoutListener()
    {
        state++;
    }

    void SetActiveAllButtonsInContentWindow(bool active)
    {
        // Starts at 1, leaving child 0 unchanged. Turning off a Button component stops it from
        // responding to clicks without changing its interactable look.
        int childs = config_panel.ItemsPredlog_LIST.childCount;
        for (int i = 1; i < childs; i ++)
        {
            config_panel.ItemsPredlog_LIST.GetChild(i).gameObject.GetComponent<Button>().enabled = active;
        }
        Transform predlog_content = config_panel.ItemsPredlog_LIST.parent.parent;
        predlog_content.Find("Prev").GetComponent<Button>().enabled = active;
        predlog_content.Find("Next").GetComponent<Button>().enabled = active;
        predlog_content.Find("COSE UNCLICK PC").gameObject.SetActive(active);
    }

    void SetActiveAllButtonsInDescriptionWindow(bool active)
    {
        // Turns off the Button and Escape_key components on the details background together with
        // the three action buttons. Each Prepare step then re-enables just one of them.
        GameObject detailwindow = new_ui.UI_slot_details_BG;
        detailwindow.GetComponent<Button>().enabled = active;
        detailwindow.GetComponent<Escape_key>().enabled = active;
        btnBuy.interactable = active;
        btnSell.interactable = active;
        btnToStorage.interactable = active;
    }

    void SetActiveAllButtonsInTradeWindow(bool active)
    {
        // Covers all three category lists plus the two bulk-transfer buttons, and also shows or
        // hides UI_RepairServ.
        foreach (GameObject item in trum.Trum_Categories)
            item.GetComponent<Button>().enabled = active;
        foreach (GameObject item in trum.Storage_Categories)
            item.GetComponent<Button>().enabled = active;
        foreach (GameObject item in trum.Market_Categories)
            item.GetComponent<Button>().enabled = active;
        trum.buttonAllToShip.GetComponent<Button>().enabled = active;
        trum.buttonAllToStorage.GetComponent<Button>().enabled = active;

        new_ui.UI_RepairServ.SetActive(active);
    }

    void SetActiveAllButtons(bool active)
    {
        // Besides setting the interactable state of the listed buttons and the config buttons,
        // this sets both ship-control flags to the inverse of active.
        btnFractionChange.interactable = active;
        btnSwitchToMap.interactable = active;
        btnJournal.interactable = active;
        btnSails.interactable = active;
        
        SetInteractibleButton(btnBack.gameObject, active);
        SetInteractibleButton(btnBackMobile.gameObject, active);
        SetInteractibleButton(btnPause.gameObject, active);
        foreach (var item in config_panel.buttonsCONFIG)
        {
            SetInteractibleButton(item, active);
        }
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
    }

    void GetQuestReward(SaveDataProfile profile_)
    {
    }

    void CreateFakeProfile()
    {
        // CheckValues fills in defaults before the balance is set to 5000. This profile stands in
        // for SavesManager.Profile from Start until PrepareExitShip.
        profile = new SaveDataProfile();
        profile.CheckValues();
        profile.piastresAmount = 5000;
        profile.RefreshPiastresView();
    }




    public Button btnMarketCannonballs
    {
        get
        {
            // Uses a fixed index 7, so Market_Categories must have at least eight entries; the
            // same applies to the other two category lists below.
            return trum.Market_Categories[7].GetComponent<Button>();
        }
    }

    public Button btnShipCannonballs
    {
        get
        {
            return trum.Trum_Categories[7].GetComponent<Button>();
        }
    }

    public Button btnStorageCannonballs
    {
        get
        {
            return trum.Storage_Categories[7].GetComponent<Button>();
        }
    }

    public Button btnBuy
    {
        get
        {
            return new_ui.FF_BuySimple.GetComponent<Button>();
        }
    }

    public Button btnSell
    {
        get
        {
            return new_ui.FF_Sell.GetComponent<Button>();
        }
    }

    public Button btnToStorage
    {
        get
        {
            return new_ui.FF_ToStorage.GetComponent<Button>();
        }
    }
}
