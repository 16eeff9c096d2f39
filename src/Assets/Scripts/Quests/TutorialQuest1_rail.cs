/*
 * Runs a short tutorial that points the player at the quest button and then at the first entry in
 * the quest window, before restoring the interface and ending. It runs only while the event's
 * current script command is WaitForNextScriptStep, and it ends once the script index passes the
 * command count. Clicks on a highlighted control advance the state by one through a listener. That
 * listener is removed on the next logic pass, so progress depends on the numeric order of State.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuest1_rail : AbstractQuest
{
    /// <summary>
    /// Values are consecutive because listeners and the coroutine advance with state++; for
    /// example, a click in WaitClickQuests (1) leads to PrepareSelectQuest (2).
    /// </summary>
    enum State 
    {
        Start               = -1,
        PrepareClickQuests  =  0,
        WaitClickQuests     =  1,
        PrepareSelectQuest  =  2,
        WaitSelectQuest     =  3,
        WaitBeforeFinal     =  4,
        Final               =  5
    }

    State state = State.Start;
    /// <summary>
    /// Starts at Final so it differs from the initial state on the first frame.
    /// </summary>
    State last_state = State.Final;
    int curr_exe;

    TaskWindow task_wnd;
    M_Event_ResultWin ev_result;
    HighlightInterface highlight;
    ConfigPanel config_panel;
    NEW_UI_aditional new_ui;
    QWEST_window quest_wnd;

    /// <summary>
    /// Set by the click handlers; it tells the next QuestLogic call to detach the listener that
    /// just fired.
    /// </summary>
    bool need_remove_listener_one_time = false;
    Button listenering_button;
    Slider listenering_slider;

    public override void Launch()
    {
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);

        curr_exe    = (int)currentEvent.EXE;
        new_ui      = NEW_UI_aditional.singletne;
        task_wnd    = new_ui.taskWindow;
        ev_result   = M_Event_ResultWin.singletone;
        highlight   = new_ui.highlightInterface;
        config_panel= ConfigPanel.Singleton;
        quest_wnd   = QWEST_window.singletone;
        state       = State.Start;
        last_state  = State.Final;
    }

    public void LateUpdate()
    {
        // EXE indexes SCR, so the command is checked only while the index is in range; otherwise
        // the quest ends.
        if ((int)currentEvent.EXE < currentEvent.SCR.Count)
        {
            if (state != last_state)
            {
                last_state = state;
            }

            if (currentEvent.SCR[(int)currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
            {
                QuestLogic();
            }
        }
        else
        {
            EndQuest();
        }
    }

    void QuestLogic()
    {
        // Listener removal runs here rather than inside the click handler, one pass after the
        // click.
        if (need_remove_listener_one_time)  RemoveListenerOneTime();

        switch (state)
        {
            case State.Start:
                {
                    state = State.PrepareClickQuests;
                }
                break;
                
            case State.PrepareClickQuests:
                {
                    // Disables the interface and then re-enables only the quest button, so the
                    // highlighted control is the only one that can advance the step.
                    SetActiveAllButtons(false);

                    SetInteractibleButton(btnQuest.gameObject, true);
                    highlight.Set(true, btnQuest.transform, true, 1.0f);

                    AddListenerOneTime(btnQuest);

                    state = State.WaitClickQuests;
                }
                break;
            case State.PrepareSelectQuest:
                {
                    SetActiveAllButtons(false);

                    // Only entry 0 of the quest window's buttons is highlighted and listened to.
                    highlight.Set(true, quest_wnd.qwests_buttons[0].transform, true, 1.0f);

                    AddListenerOneTime(quest_wnd.qwests_buttons[0]);

                    state = State.WaitSelectQuest;
                }
                break;
            case State.WaitBeforeFinal:
                {
                    highlight.Set(false);
                    task_wnd.SetCurrentTask(null);
                    state = State.Final;
                }
                break;
            case State.Final:
                {
                    FinalizeQuestLogic();
                    // Moves past Final to a value no case matches, so finalization runs only once.
                    state++;
                }
                break;
        }
    }

    /// <summary>
    /// Clears the task and highlight and re-enables the interface before ending.
    /// </summary>
    void FinalizeQuestLogic()
    {
        task_wnd.SetCurrentTask(null);
        highlight.Set(false);
        SetActiveAllButtons(true);

        EndQuest();
    }

    protected override void OnResetProgress(object obj)
    {
        FinalizeQuestLogic();
        EndQuest();
    }
    private void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
    }

    /// <summary>
    /// Advances the state by one after t seconds.
    /// </summary>
    IEnumerator Wait(float t)
    {
        yield return new WaitForSeconds(t);
        state++;
    }

    void AddListenerOneTime(Button btn)
    {
        listenering_button = btn;
        btn.onClick.AddListener(NextState);
    }
    void AddListenerOneTime(Slider slider)
    {
        listenering_slider = slider;
        slider.onValueChanged.AddListener(NextState_Slider);
    }
    /// <summary>
    /// A stored button takes precedence: the slider is detached only when no button is stored.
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
    void NextState_WithoutListener()
    {
        need_remove_listener_one_time = true;
        state++;
    }
    /// <summary>
    /// false disables the HUD and config buttons, locks sails, rotation, hints and the back and
    /// settings actions, and hides the repair service panel; true reverses all of this.
    /// </summary>
    void SetActiveAllButtons(bool active)
    {
        btnFractionChange.interactable = active;
        btnSwitchToMap.interactable = active;
        btnJournal.interactable = active;
        btnSails.interactable = active;

        SetInteractibleButton(btnBack.gameObject, active);
        SetInteractibleButton(btnBackMobile.gameObject, active);
        SetInteractibleButton(btnPause.gameObject, active);


        foreach (GameObject btn in config_panel.buttonsCONFIG)
        {
            SetInteractibleButton(btn, active);
        }

        if (btnFractionChange != null)      SetInteractibleButton(btnFractionChange.gameObject, active);
        if (btnJournal != null)             SetInteractibleButton(btnJournal.gameObject, active);
        if (btnSwitchToMap != null)       SetInteractibleButton(btnSwitchToMap.gameObject, active);
        if (btnSails != null)               SetInteractibleButton(btnSails.gameObject, active);

        isDisabledShipSails = !active;
        isDisabledShipRotation = !active;
        isDisabledHintMorale = !active;
        isDisabledHintHP = !active;
        isDisabledBackButton = !active;
        isDisabledMenuSettings = !active;

        new_ui.UI_RepairServ.SetActive(active);
    }

    void GetQuestReward(SaveDataProfile profile_)
    {

    }
}
