/*
 * Runs a crew management tutorial as a state machine driven from LateUpdate. Each frame, while the
 * quest script is parked on a WaitForNextScriptStep command, it runs one QuestLogic branch for the
 * current State, and it ends the quest once the script's command index passes its command list.
 * Launch builds a separate in-memory SaveDataProfile with reduced crew and one wounded member. The
 * team manager and config panel are pointed at that profile, so deck and wounded counts are read
 * from it during the lesson. Steps advance by incrementing state, either in polling branches that
 * watch the UI or the tutorial profile, or through NextState handed to dialogs and buttons as a
 * callback. Final restores the real profile and normal UI, and KillThisThread re-enables saving
 * and opens the reward window with GetQuestReward, which promotes one crew member in the real
 * save.
 */
using System;
using System.Collections;
using static H_Core;
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuest2 : AbstractQuest
{
    /// <summary>
    /// Declaration order is the step order: state++ and NextState move to the next member, and the
    /// number of the step just left is written to PlayerPrefs, so inserting or reordering members
    /// shifts both. Members with no case in QuestLogic are passive waits, left only when a dialog
    /// or button callback calls NextState or a coroutine increments state.
    /// </summary>
    enum State 
    {
        /// <summary>
        /// Starting at -1 makes WaitExitQuestWindow 0, so recorded step numbers begin at 00.
        /// </summary>
        Start = -1,
        WaitExitQuestWindow,        // 0
        PrepareClickTeam,
        WaitClickTeam,

        PrepareSwipeToTavernNote,
        WaitAcceptSwipeToTavernNote,

        PrepareSwipeToTavern,
        WaitSwipeToTavern,

        PrepareRecruitPunksNote,
        WaitAccetpRecruitPunksNote,
        PrepareRecruitPunks,
        RecruitPunks,

        PrepareSwipeToShipNote,
        WaitAcceptSwipeToShipNote,

        PrepareSwipeToShip,
        WaitSwipeToShip,

        WaitAcceptDialogAllocation,
        PrepareMoveToSail,
        MoveToSail,

        PrepareMoveToDeckNote,
        WaitAcceptMoveToDeckNote,

        PrepareMoveToDeck,
        MoveToDeck,

        WaitAcceptDialogDeck,

        PrepareDialogHealNote,
        WaitAcceptDialogHealNote,
        PrepareHealing,
        Healing,

        PrepareOfficersNote,
        WaitAcceptOfficersNote,
        PrepareClickOfficerSlot,
        WaitClickOfficerSlot,
        WaitSelectOfficer,
        WaitUseOfficerMobile,
        WaitUseOfficer,

        /// <summary>
        /// The Wait coroutine started in WaitUseOfficer moves from here to Final after one second.
        /// </summary>
        WaitBeforeFinal,
        Final,
        /// <summary>
        /// Its branch increments state once more to a value with no case, so QuestLogic then does
        /// nothing until the script ends and LateUpdate calls EndQuest.
        /// </summary>
        KillThisThread,
    }

    /// <summary>
    /// Selects which rank-1 crew type GetTeamOnDeck counts in the profile.
    /// </summary>
    enum DeckType 
    {
        SAIL,
        BOARDING_DECK,
        GUN_DECK
    }

    private State state = State.Start;
    /// <summary>
    /// Starting at Final guarantees the first LateUpdate sees a change from Start; nothing is saved
    /// for that change, and last_state then catches up.
    /// </summary>
    private State last_state = State.Final;

    /// <summary>
    /// Target count of SAIL-rank crew; the task shows target minus current, e.g. 2 - 0 = 2, then 1,
    /// and the step ends at 0.
    /// </summary>
    private const int _MOVE_TO_SAIL = 2;
    private const int _MOVE_TO_GUN_DECK = 2;

    [SerializeField] private GameObject prefabMoveCrewmanDown;
    [SerializeField] private GameObject prefabMoveCrewmanUp;
    /// <summary>
    /// Swipe hints are instantiated under the team manager's transform while waiting for a swipe;
    /// the instance is kept in animation and destroyed once the target screen is reached.
    /// </summary>
    [SerializeField] private GameObject prefabSwipeRight;
    [SerializeField] private GameObject prefabSwipeLeft;

    private GameObject animation;

    private int curr_exe;
    /// <summary>
    /// Holds the tutorial profile from CreateFakeProfile until Final, which replaces it with
    /// SavesManager.Profile; GetTeamOnDeck and GetTeamWounded read whichever is current.
    /// </summary>
    private SaveDataProfile profile;
    private Team_managment_new tm;
    private TaskWindow task_wnd;
    private M_Event_ResultWin ev_result;
    private HighlightInterface highlight;
    private ConfigPanel config_panel;
    /// <summary>
    /// Last value seen by a polling step, so the task text is rewritten only when the watched count
    /// changes.
    /// </summary>
    private int counter;
    private GameObject tmpGO;
    /// <summary>
    /// Fifteen crew type indices filled by InitListTeamFields and walked by GetQuestReward.
    /// </summary>
    private int[] list_team_fields;

    public override void Launch()
    {
        // Saving, the back button and the settings menu stay disabled until KillThisThread
        // re-enables them.
        isDisabledSave = true;
        isDisabledBackButton = true;
        isDisabledMenuSettings = true;

        // The subscription is removed in OnDestroy.
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);

        curr_exe = (int)currentEvent.EXE;
        task_wnd = NEW_UI_aditional.singletne.taskWindow;
        ev_result = M_Event_ResultWin.singletone;
        highlight = NEW_UI_aditional.singletne.highlightInterface;
        config_panel = ConfigPanel.Singleton;
        InitListTeamFields();
        // The tutorial profile is built here but only handed to the team manager and config panel
        // in the PrepareSwipeToTavernNote step.
        CreateFakeProfile();
        tm = Team_managment_new.singletone;

        // Resetting both fields makes a relaunch start from the first step and still trigger the
        // change check on the next frame.
        state = State.Start;
        last_state = State.Final;
    }

    public void LateUpdate()
    {
        // Once the script's command index has passed its last command, the quest is ended instead
        // of stepping.
        if ((int) currentEvent.EXE < currentEvent.SCR.Count)
        {
            if (state != last_state)
            {
                // Records the step just left, since last_state is not yet updated; changes into
                // Start and PrepareClickTeam are not recorded.
                if (state != State.Start && state != State.PrepareClickTeam)
                {
                    // Pads to two digits: leaving WaitClickTeam (2) writes "02_02_WaitClickTeam"
                    // as the step; -1 already has two characters.
                    string str = ((int)last_state).ToString();
                    while (str.Length < 2) str = "0" + str;
                    string str2 = str + "_" + last_state;

                    PlayerPrefs.SetString("_current_academy_quest", "t_quest_2");
                    PlayerPrefs.SetString("_current_academy_quest_step", "02_" + str2);
                    PlayerPrefs.Save();
                }
                last_state = state;
            }
            // Steps run only while the current script command is WaitForNextScriptStep, so other
            // script commands pause the tutorial while the change check above still runs.
            if (currentEvent.SCR[(int) currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
            {
                QuestLogic();
            }
        }
        else
        {
            EndQuest();
        }
    }

    private void QuestLogic()
    {
        switch (state) 
        {
            case State.Start:
                // Дожидаемся закрытия описания квеста - сразу закрываем настройки команды
                SetActiveAllQuestButtons(false);
                config_panel.Call_BACK();
                // Incrementing twice skips WaitExitQuestWindow and goes straight to
                // PrepareClickTeam.
                state++;
                state++;
                break;

            case State.PrepareClickTeam:
                // Подсказка к кнопке "Команда"
                btnBack.onClick.RemoveListener(NextState);
                SetActiveAllQuestButtons(true);
                // All team controls are disabled first, then only the team button is made
                // interactable and highlighted.
                SetActiveAllButtons(false);

                SetInteractibleButton(btnTeam.gameObject, true);
                highlight.Set(true, btnTeam.transform, true);

                // Pressing the team button calls NextState, moving from WaitClickTeam to
                // PrepareSwipeToTavernNote.
                btnTeam.onClick.AddListener(NextState);

                state++;
                break;

            case State.PrepareSwipeToTavernNote:
                // Открыт экран команды - ожидаем нажатия кнопки команда и переходим
                config_panel.SetSpecialProfile(profile);

                // Устанавливаем фейковый профиль
                SetActiveAllButtons(false);
                highlight.Set(false);
                // The team manager switches to the tutorial profile and refreshes its views,
                // tavern and officer block before the first note; the note's callback moves from
                // WaitAcceptSwipeToTavernNote to PrepareSwipeToTavern.
                tm.SetSpecialProfile(profile);
                tm.Refresh();
                tm.RefreshTabern();
                tm.Refresh_Block_officerst_visiblity();

                ev_result.ShowTutorialTextWindowMobile("t_quest_2_recruit", null, null, "", currentEvent.NAME, NextState);
                state++;
                break;

            case State.PrepareSwipeToTavern:
                task_wnd.SetCurrentTask("t_quest_2_recruit_task");

                // Включаем анимацию swipe влево
                animation = Instantiate(prefabSwipeLeft, tm.transform);
                animation.SetActive(true);

                state++;
                break;

            case State.WaitSwipeToTavern:
                // Polled each frame; on arrival the hint is destroyed and swiping locked so the
                // player stays in the tavern while hiring.
                if (tm.InTabern())
                {
                    Destroy(animation);
                    tm.lock_swipe = true;
                    state++;
                }
                break;

            case State.PrepareRecruitPunksNote:
                SetActiveAllButtons(false);
                highlight.Set(false);
                task_wnd.SetCurrentTask(null);

                // Remaining hires are the team maximum minus the current crew total, e.g. a
                // maximum of 20 with 16 aboard gives 4.
                counter = GetTeamCount();
                int cnt = GetTeamCountMax() - counter;
                string str = task_wnd.GetFormattedString("t_quest_2_tavern", cnt.ToString());
                ev_result.ShowTutorialTextWindowMobile(str, null, null, "", currentEvent.NAME, NextState);
                state++;
                break;

            case State.PrepareRecruitPunks:
                SetActiveAllButtons(false);
                // Only the hire button is enabled and highlighted; needHireToAbordDeck stays set
                // on the config panel until hiring ends in RecruitPunks.
                tm.hire_salag.GetComponent<Button>().enabled = true;
                highlight.Set(true, tm.hire_salag.transform, true);

                counter = GetTeamCount();
                cnt = GetTeamCountMax() - counter;
                task_wnd.SetCurrentTask("t_quest_2_tavern_task", cnt.ToString());
                ConfigPanel.Singleton.needHireToAbordDeck = true;
                state++;
                break;

            case State.RecruitPunks:
                int new_val = GetTeamCount();
                int cnf = GetTeamCountMax() - new_val;
                // While hires remain, text and buttons are refreshed only when the total changes;
                // SetActiveAllButtons(false) runs again then, so the hire button is re-enabled
                // after it. Zero or fewer remaining ends hiring.
                if (cnf > 0)
                {
                    if (counter != new_val)
                    {
                        counter = new_val;

                        task_wnd.SetCurrentTask("t_quest_2_tavern_task", cnf.ToString());
                        SetActiveAllButtons(false);
                        tm.hire_salag.GetComponent<Button>().enabled = true;
                    }
                }
                else
                {
                    SetActiveAllButtons(false);
                    config_panel.needHireToAbordDeck = false;
                    highlight.Set(false);
                    state++;
                }
                break;

            case State.PrepareSwipeToShipNote:
                task_wnd.SetCurrentTask(null);
                ev_result.ShowTutorialTextWindowMobile("t_quest_2_to_team", null, null, "", currentEvent.NAME, NextState);
                state++;
                break;

            case State.PrepareSwipeToShip:
                // Swiping is unlocked so the player can go back to the ship screen, and the task
                // window moves to the bottom-left corner.
                tm.lock_swipe = false;
                task_wnd.SetCurrentTask("t_quest_2_to_team_task");
                task_wnd.SetNewPosition(null, PositionAnchor.LeftBottomCorner);
                // Включаем анимацию swipe вправо
                animation = Instantiate(prefabSwipeRight, tm.transform);
                animation.SetActive(true);
                state++;
                break;

            case State.WaitSwipeToShip:
                if (tm.InShip())
                {
                    Destroy(animation);
                    highlight.Set(false);
                    task_wnd.SetCurrentTask("");
                    SetActiveAllButtons(false);

                    // Выводим сообщение о размещении
                    string mess = "t_quest_2_allocation";
                    mess = H_Localization.GetTextLang(mess, "");
                    string mess_add = task_wnd.GetFormattedString("t_quest_2_sail", (_MOVE_TO_SAIL - GetTeamOnDeck(DeckType.SAIL)).ToString());
                    mess = mess + "\n" + mess_add;
                    ev_result.ShowTutorialTextWindowMobile(mess, null, null, "", currentEvent.NAME, NextState);

                    highlight.Set(false);
                    task_wnd.SetCurrentTask(null);

                    state++;
                }
                break;

            case State.PrepareMoveToSail:
                SetActiveAllButtons(false);
                task_wnd.SetCurrentTask("t_quest_2_sail_task", (_MOVE_TO_SAIL - GetTeamOnDeck(DeckType.SAIL)).ToString());

                // Swiping is locked again and only the first move button is made interactable and
                // highlighted.
                tm.lock_swipe = true;

                tm.MoveBtns[0].GetComponent<Button>().interactable = true;
                highlight.Set(true, tm.MoveBtns[0].transform, true);

                counter = GetTeamOnDeck(DeckType.SAIL);
                state++;
                break;

            case State.MoveToSail:
                // Same pattern as RecruitPunks: with 0 on SAIL the task shows 2, one move shows 1,
                // and a second move ends the step.
                if (GetTeamOnDeck(DeckType.SAIL) < _MOVE_TO_SAIL)
                {
                    if (counter != GetTeamOnDeck(DeckType.SAIL))
                    {
                        counter = GetTeamOnDeck(DeckType.SAIL);
                        task_wnd.SetCurrentTask("t_quest_2_sail_task", (_MOVE_TO_SAIL - GetTeamOnDeck(DeckType.SAIL)).ToString());
                    }
                }
                else
                {
                    SetActiveAllButtons(false);
                    highlight.Set(false);
                    task_wnd.SetCurrentTask(null);
                    state++;
                }
                break;

            case State.PrepareMoveToDeckNote:
                string str2 = task_wnd.GetFormattedString("t_quest_2_deck",(_MOVE_TO_GUN_DECK - GetTeamOnDeck(DeckType.GUN_DECK)).ToString());
                ev_result.ShowTutorialTextWindowMobile(str2, null, null, "", currentEvent.NAME, NextState);
                state++;
                break;

            case State.PrepareMoveToDeck:
                SetActiveAllButtons(false);
                task_wnd.SetCurrentTask("t_quest_2_deck_task", (_MOVE_TO_GUN_DECK - GetTeamOnDeck(DeckType.GUN_DECK)).ToString());
                // Only this move button is made interactable for the gun deck step.
                tm.MoveBtns[15].GetComponent<Button>().interactable = true;
                highlight.Set(true, tm.MoveBtns[15].transform, true);
                counter = GetTeamOnDeck(DeckType.GUN_DECK);
                state++;
                break;

            case State.MoveToDeck:
                // Ends once the tutorial profile holds at least _MOVE_TO_GUN_DECK rank-1 gunners,
                // updating the remainder on each change.
                if (GetTeamOnDeck(DeckType.GUN_DECK) < _MOVE_TO_GUN_DECK)
                {
                    if (counter != GetTeamOnDeck(DeckType.GUN_DECK))
                    {
                        counter = GetTeamOnDeck(DeckType.GUN_DECK);
                        task_wnd.SetCurrentTask("t_quest_2_deck_task", (_MOVE_TO_GUN_DECK - GetTeamOnDeck(DeckType.GUN_DECK)).ToString());
                    }
                }
                else
                {
                    SetActiveAllButtons(false);
                    // A clone of the team effect info object is placed under the same parent and
                    // shifted 25 units left, so the highlight is offset without moving the
                    // original; Destroy then removes the clone at the end of the frame.
                    GameObject origin = tm.___info_team_effect_1.gameObject;
                    tmpGO = Instantiate(origin, origin.transform.parent);
                    Transform copy = tmpGO.transform;
                    copy.position = new Vector3(copy.position.x - 25, copy.position.y, copy.position.z);
                    highlight.Set(true, copy, false, 1.2f);
                    Destroy(tmpGO);

                    task_wnd.SetCurrentTask("");
                    // The dialog callback moves from WaitAcceptDialogDeck to
                    // PrepareDialogHealNote.
                    ev_result.ShowTutorialTextWindowMobile("t_quest_2_deck_note", null, null, "", currentEvent.NAME, NextState);
                    state++;
                }
                break;   

            case State.PrepareDialogHealNote:
                SetActiveAllButtons(false);
                highlight.Set(false);
                task_wnd.SetCurrentTask(null);
                ev_result.ShowTutorialTextWindowMobile("t_quest_2_healing_note", null, null, "", currentEvent.NAME, NextState);
                state++;
                break;

            case State.PrepareHealing:
                SetActiveAllButtons(false);
                highlight.Set(true, btnHeal.gameObject.transform, true);
                SetEnabledButton(btnHeal.gameObject, true);
                // The wounded count is the TEAM_rank_Wund2 count in the tutorial profile, which
                // CreateFakeProfile raises by one.
                counter = GetTeamWounded();
                task_wnd.SetCurrentTask("t_quest_2_healing", GetTeamWounded().ToString());
                state++;
                break;

            case State.Healing:
                // Healing ends when that count reaches zero; until then the task text follows each
                // change.
                if (GetTeamWounded() > 0)
                {
                    if (counter != GetTeamWounded())
                    {
                        counter = GetTeamWounded();
                        task_wnd.SetCurrentTask("t_quest_2_healing", GetTeamWounded().ToString());
                    }
                }
                else
                {
                    SetActiveAllButtons(false);
                    highlight.Set(false);
                    task_wnd.SetCurrentTask((null));
                    state++;
                }
                break;

            case State.PrepareOfficersNote:
                string temp_id = "Off_P_1";
                // An officer item found by its ID string is added to the tutorial profile, and the
                // officer block visibility refreshed before the note.
                int officerID = TowarListLoad.singletone.GetTypeByID(temp_id);
                profile.AddTovarUNIVERSAL(officerID, 1);
                tm.Refresh_Block_officerst_visiblity();

                SetActiveAllButtons(false);
                ev_result.ShowTutorialTextWindowMobile("t_quest_2_officers_menu", null, null, "", currentEvent.NAME, NextState);
                state++;
                break;

            case State.PrepareClickOfficerSlot:
                SetActiveAllButtons(false);
                task_wnd.SetCurrentTask("t_quest_2_officers_menu_task");
                highlight.Set(true, btnOfficer2.transform, true);
                SetEnabledButton(btnOfficer2.gameObject, true);
                state++;
                break;

            case State.WaitClickOfficerSlot:
                // ItemsPredlog_LIST becoming active in the hierarchy is taken as the slot click;
                // the highlight then moves to its last child.
                if (config_panel.ItemsPredlog_LIST.gameObject.activeInHierarchy)
                {
                    SetActiveAllButtons(false);
                    task_wnd.SetCurrentTask(null);
                    // К верхнему офицеру
                    int ind = config_panel.ItemsPredlog_LIST.childCount - 1;
                    GameObject btn = config_panel.ItemsPredlog_LIST.GetChild(ind).gameObject;
                    highlight.Set(true, btn.transform, true);
                    state++;
                }
                break;

            case State.WaitSelectOfficer:
                if (config_panel.SlotDescribe.gameObject.activeInHierarchy)
                {
                    SetActiveAllButtons(false);
                    highlight.Set(true, btnChangeOrEquip.transform, true);
                    SetEnabledButton(btnChangeOrEquip.gameObject, true);
                    // Jumps over WaitUseOfficerMobile straight to WaitUseOfficer;
                    // WaitUseOfficerMobile only advances if state reaches it some other way.
                    state = State.WaitUseOfficer;
                }
                break;

            case State.WaitUseOfficerMobile:
                state++;
                break;

            case State.WaitUseOfficer:
                // A list with exactly one child is taken as the officer being used; state goes to
                // WaitBeforeFinal and the coroutine moves it to Final after one second.
                if (config_panel.ItemsPredlog_LIST.childCount == 1)
                {
                    SetActiveAllButtons(false);
                    highlight.Set(false);
                    state++;
                    StartCoroutine(Wait(1f));
                }
                break;

            case State.Final:
                // Делаем конфиг в обычный режим
                task_wnd.SetCurrentTask(null);
                highlight.Set(false);
                SetActiveAllButtons(true);
                tm.lock_swipe = false;
                // Both screens drop the tutorial profile and profile switches to
                // SavesManager.Profile, so KillThisThread refreshes the real profile.
                tm.SetSpecialProfile(null);
                config_panel.SetSpecialProfile(null);
                profile = SavesManager.Profile;

                config_panel.Call_TeamWindow();
                state++;
                break;

            case State.KillThisThread:
                profile.RefreshPiastresView();
                isDisabledSave = false;
                isDisabledBackButton = false;
                isDisabledMenuSettings = false;
                config_panel.Call_BACK_All();
                // GetQuestReward is handed to ShowRewardWindow rather than called here.
                ShowRewardWindow(GetQuestReward, null, null);

                state++;
                break;
        }
    }
    /// <summary>
    /// Runs the Final branch directly, which restores the UI and leaves state at KillThisThread;
    /// the extra increment moves past it, so no reward window is shown before EndQuest.
    /// </summary>
    protected override void OnResetProgress(object obj)
    {
        state = State.Final;
        QuestLogic();
        state++;
        EndQuest();
    }
    void OnDestroy()
    {
        // Only the back button flag is cleared here; saving and the settings menu are re-enabled
        // in KillThisThread.
        isDisabledBackButton = false;
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
    }
    #region Support methods
    /// <summary>
    /// Advances one step after t seconds of scaled game time.
    /// </summary>
    private IEnumerator Wait(float t)
    {
        yield return new WaitForSeconds(t);
        state++;
    }
    /// <summary>
    /// Callback for dialogs and the team button; it advances from whatever step is current when it
    /// fires, so it lands correctly only if it fires during the matching wait step.
    /// </summary>
    private void NextState()
    {
        state = state + 1;
    }
    /// <summary>
    /// Enables or disables all team screen controls, officer slots, item panels, back, pause and
    /// config buttons in one pass; steps call it with false and then re-enable the single control
    /// they need.
    /// </summary>
    private void SetActiveAllButtons(bool active)
    {
        // Тяни-толкай
        foreach (GameObject b in tm.MoveBtns)
        {
            SetInteractibleButton(b, active);
        }
        foreach (Image img in tm.team_abor)
        {
            SetEnabledButton(img.gameObject, active);
        }
        foreach (Image img in tm.team_paru)
        {
            SetEnabledButton(img.gameObject, active);
        }
        foreach (Image img in tm.team_case)
        {
            SetEnabledButton(img.gameObject, active);
        }
        foreach (Image img in tm.team_rest)
        {
            // Rest and hire rows toggle the first child of each image, not the image itself.
            SetEnabledButton(img.transform.GetChild(0).gameObject, active);
        }
        foreach (Image img in tm.team_hire)
        {
            SetEnabledButton(img.transform.GetChild(0).gameObject, active);
        }

        SetEnabledButton(tm.hire_salag, active);
        SetEnabledButton(btnHeal.gameObject, active);

        SetEnabledButton(btnOfficer1.gameObject, active);
        SetEnabledButton(btnOfficer2.gameObject, active);
        SetEnabledButton(btnOfficer3.gameObject, active);
        SetEnabledButton(btnChangeOrEquip.gameObject, active);
        SetEnabledButton(btnThrowAway.gameObject, active);
        SetEnabledButton(H_input.singletone.LinkCentralPanel[113].gameObject, active);
        SetEnabledButton(H_input.singletone.LinkCentralPanel[145].gameObject, active);
        SetEnabledButton(NEW_UI_aditional.singletne.UI_slot_details_BG, active);
        SetEnabledButton(H_input.singletone.LinkTowDescribe[1].gameObject, active);
        SetEnabledButton(H_input.singletone.LinkTowDescribe[2].gameObject, active);
        SetEnabledButton(H_input.singletone.LinkTowDescribe[3].gameObject, active);
        // An object found by name two levels above ItemsPredlog_LIST is shown or hidden along with
        // the buttons.
        ConfigPanel.Singleton.ItemsPredlog_LIST.parent.parent.Find("COSE UNCLICK PC").gameObject.SetActive(active);

        // Удалал кнопки пауза и назад
        SetInteractibleButton(btnBack.gameObject, active);
        SetInteractibleButton(btnBackMobile.gameObject, active);
        SetInteractibleButton(btnPause.gameObject, active);

        // Удаляем кнопки механик
        // Механики СОХРАНЕНИЕ, ЗАГРУЗКА, ВЫХОД
        foreach (GameObject mech in config_panel.buttonsCONFIG)
        {
            SetInteractibleButton(mech, active);
        }
        // Механики и галеон
        if (btnFractionChange != null) SetInteractibleButton(btnFractionChange.gameObject, active);
        if (btnJournal != null) SetInteractibleButton(btnJournal.gameObject, active);
        // Кнопка карта
        if (btnSwitchToMap != null) SetInteractibleButton(btnSwitchToMap.gameObject, active);
        // Парусник
        if (btnSails != null) SetInteractibleButton(btnSails.gameObject, active);
        // Ship sails and hull rotation are blocked while controls are disabled and released when
        // enabled.
        isDisabledShipSails = !active;

        // Повороты корпуса
        isDisabledShipRotation = !active;
    }
    // Создаем фейковый профиль
    private void CreateFakeProfile()
    {
        // CheckValues runs on the fresh profile before counts are lowered; A5 loses two, every
        // other listed type one, and one TEAM_rank_Wund2 is added for the healing step.
        profile = new SaveDataProfile();
        profile.CheckValues();
        // убираем паруса
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex);
        // убираем абордажников
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex);
        // убираем пушкарей
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex);
        // подстрелили кока
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 2);
        profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex);
        // добавляем
        profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1);
    }

    // Новый код получения награды

    private void InitListTeamFields()
    {
        // Each rank holds P, A, C in that order, so position = (rank - 1) * 3 + column with P=0,
        // A=1, C=2; GetQuestReward relies on this layout.
        list_team_fields = new int[15];
        list_team_fields[0] = TowarListLoad.TEAM_rank_P1._SysIndex;
        list_team_fields[1] = TowarListLoad.TEAM_rank_A1._SysIndex;
        list_team_fields[2] = TowarListLoad.TEAM_rank_C1._SysIndex;
        list_team_fields[3] = TowarListLoad.TEAM_rank_P2._SysIndex;
        list_team_fields[4] = TowarListLoad.TEAM_rank_A2._SysIndex;
        list_team_fields[5] = TowarListLoad.TEAM_rank_C2._SysIndex;
        list_team_fields[6] = TowarListLoad.TEAM_rank_P3._SysIndex;
        list_team_fields[7] = TowarListLoad.TEAM_rank_A3._SysIndex;
        list_team_fields[8] = TowarListLoad.TEAM_rank_C3._SysIndex;
        list_team_fields[9] = TowarListLoad.TEAM_rank_P4._SysIndex;
        list_team_fields[10] = TowarListLoad.TEAM_rank_A4._SysIndex;
        list_team_fields[11] = TowarListLoad.TEAM_rank_C4._SysIndex;
        list_team_fields[12] = TowarListLoad.TEAM_rank_P5._SysIndex;
        list_team_fields[13] = TowarListLoad.TEAM_rank_A5._SysIndex;
        list_team_fields[14] = TowarListLoad.TEAM_rank_C5._SysIndex;
    }

    private void GetQuestReward()
    {
        // This local shadows the field and is the real save, not the tutorial profile.
        SaveDataProfile profile = SavesManager.Profile;
        int num = 0;
        foreach (int index in list_team_fields)
        {
            // Only positions 0 to 11 (ranks 1 to 4) are searched; if none has a count above zero,
            // nothing changes.
            if (num >= 12)
                break;
            if (profile.GetTowarCountUNIVERSAL(index) > 0)
            {
                // The first type found loses one member and ship parameters are recalculated
                // before the promotion is added.
                profile.DecTowarUNIVERSAL(index);
                ConfigPanel.CalculateShipParametrs();
                // Adding 3 keeps the column and ends on rank 5, e.g. no P1 but some A1: num 1 → 4
                // → 7 → 10 → 13, so one A5 is added.
                while (num < 12)
                    num += 3;
                profile.AddTovarUNIVERSAL(list_team_fields[num], 1);
                return;
            }
            else
                num++;
        }
    }

    #endregion

    #region Quest Info

    private int GetTeamCount()
    {
        // Reads the static crew total on Team_managment_new, not the tutorial profile.
        return Team_managment_new.cnt_summ;
    }

    private int GetTeamCountMax()
    {
        return ConfigPanel.__TeamMAX;
    }

    private int GetTeamOnDeck(DeckType deck_type)
    {
        // A1 is the default for any DeckType; counts come from profile, which is the tutorial
        // profile until Final.
        int ind = TowarListLoad.TEAM_rank_A1._SysIndex;
        switch (deck_type)
        {
            case DeckType.BOARDING_DECK:
                ind = TowarListLoad.TEAM_rank_A1._SysIndex;
                break;

            case DeckType.SAIL:
                ind = TowarListLoad.TEAM_rank_P1._SysIndex;
                break;

            case DeckType.GUN_DECK:
                ind = TowarListLoad.TEAM_rank_C1._SysIndex;
                break;
        }

        return profile.GetTowarCountUNIVERSAL(ind, 0);
    }

    private int GetTeamWounded()
    {
        // Counts only the TEAM_rank_Wund2 type in the current profile.
        int ind = TowarListLoad.TEAM_rank_Wund2._SysIndex;

        return profile.GetTowarCountUNIVERSAL(ind, 0);
    }
        #endregion

        #region Links

    /// <summary>
    /// Each link property looks up its control again on every access.
    /// </summary>
    public Button btnOfficer1{get {return ConfigPanel.Singleton.AllSlots_New[50].GetComponent<Button>();}}
    public Button btnOfficer2 {get {return ConfigPanel.Singleton.AllSlots_New[51].GetComponent<Button>();}}
    public Button btnOfficer3 {get {return ConfigPanel.Singleton.AllSlots_New[52].GetComponent<Button>();}}
    public Button btnChangeOrEquip {get {return NEW_UI_aditional.singletne.FF_Equip.GetComponent<Button>();}}
    public Button btnThrowAway {get {return NEW_UI_aditional.singletne.FF_ThrowAway.GetComponent<Button>();}}
    public Button btnHeal { get { return Team_managment_new.singletone.HealButton.GetComponent<Button>();}}
    public Button btnTavernMobile { get
    {
        // Mobile links return null when ConfigTeamMobile.Instance or its teamManageShip is null.
        ConfigTeamMobile c = ConfigTeamMobile.Instance;
        if (c != null)
        {
            TeamManageShipMobile shipMobile = c.teamManageShip;
            if (shipMobile != null)
            {
                return shipMobile.tavernButton;
            }
        }
        return null;
    }}

    public Button btnMedBayMobile { get
    {
        ConfigTeamMobile c = ConfigTeamMobile.Instance;
        if (c != null)
        {
            TeamManageShipMobile shipMobile = c.teamManageShip;
            if (shipMobile != null)
            {
                return shipMobile.medbayButton;
            }
        }
        return null;
    }}

    public Button btnHealMobile { get
    {
        ConfigTeamMobile c = ConfigTeamMobile.Instance;
        if (c != null)
        {
            TeamManageShipMobile shipMobile = c.teamManageShip;
            if (shipMobile != null)
            {
                // Takes the Button on the second child of the second teamWounded entry.
                return shipMobile.teamWounded[1].transform.GetChild(1).GetComponent<Button>();
            }
        }
        return null;
    }}
    
    public Button btnHealAllMobile { get
    {
        ConfigTeamMobile c = ConfigTeamMobile.Instance;
        if (c != null)
        {
            TeamManageShipMobile shipMobile = c.teamManageShip;
            if (shipMobile != null)
            {
                return shipMobile.healAllButton;
            }
        }
        return null;
    }}

    public Button btnOfficerSlotMobile { get
    {
        ConfigTeamMobile c = ConfigTeamMobile.Instance;
        if (c != null)
        {
            TeamManageShipMobile shipMobile = c.teamManageShip;
            if (shipMobile != null)
            {
                // Takes the first officer slot of the first entry in decksStats.
                return shipMobile.decksStats[0].officerSlots[0].Button;
            }
        }
        return null;
    }}

    #endregion
}
