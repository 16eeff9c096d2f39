/*
 * Runs the skills tutorial as a state machine driven from LateUpdate. Launch caches the UI
 * singletons and builds a throwaway profile that both panels display instead of the real save.
 * Each QuestLogic call prepares one step: it locks the UI, highlights a single control and moves
 * to a wait state. Clicks and dialog callbacks then increment the enum by one, so the declared
 * order of State decides which step comes next. Analytics and PlayerPrefs progress are written
 * whenever the state changes, and cleanup restores the real profile, the money panel and the
 * buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuest10 : AbstractQuest
{
  private State state = State.Start;
  private State last_state = State.Final;

  private int curr_exe;
  private SaveDataProfile profile;
  private TaskWindow task_wnd;
  private M_Event_ResultWin ev_result;
  private HighlightInterface highlight;
  private ConfigPanel config_panel;
  private NEW_UI_aditional new_ui;

  private int counter = 0;
  private Skills skills;
  private GameObject fakeButton;

  private bool need_remove_listener_one_time = false;
  private Button listenering_button = null;
  private Slider listenering_slider = null;

  /// <summary>
  /// Called before LateUpdate does any work. It disables saving until FinalizeQuestLogic runs, so
  /// steps taken on the fake profile never reach the save file.
  /// </summary>
  public override void Launch()
  {
    InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);
    isDisabledSave = true;

    curr_exe = (int)currentEvent.EXE;
    new_ui = NEW_UI_aditional.singletne;
    task_wnd = new_ui.taskWindow;
    ev_result = M_Event_ResultWin.singletone;
    highlight = new_ui.highlightInterface;
    config_panel = ConfigPanel.Singleton;

    CreateFakeProfile();
    skills = Skills.Instance;

    state = State.Start;
    last_state = State.Final;
  }

  /// <summary>
  /// Once the script index reaches the end of SCR the quest ends. The step logic runs only while
  /// the current command is WaitForNextScriptStep.
  /// </summary>
  public void LateUpdate()
  {
    //Отслеживание прогресса
    if ((int)currentEvent.EXE < currentEvent.SCR.Count)
    {
      if (state != last_state)
      {
        // Records the step that just finished, not the new one. For example, moving from
        // PrepareClickSkills (1) to WaitForClickSkills gives "01_PrepareClickSkills" for analytics
        // and "10_01_PrepareClickSkills" in prefs.
        if (state != State.Start && state != State.WaitForExitQuestWindow && last_state != State.Start)
        {
          string number_string = ((int)last_state).ToString();
          while (number_string.Length < 2)
            number_string = "0" + number_string;
          string step_name = number_string + "_" + last_state.ToString();

          //Save quest step in pref:
          Analytics.singletone.EventQuestStepComplete("t_quest_10", step_name);
          PlayerPrefs.SetString("_current_academy_quest", "t_quest_10");
          PlayerPrefs.SetString("_current_academy_quest_step", "10_" + step_name);
          PlayerPrefs.Save();
        }

        last_state = state;
      }

      if (currentEvent.SCR[(int)currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
      {
        QuestLogic();
        return;
      }
    }
    else
    {
      EndQuest();
    }
  }

  private void QuestLogic()
  {
    // Listeners are removed here on the next frame, not inside the click callback that set the
    // flag.
    if (need_remove_listener_one_time)
      RemoveListenerOneTime();

    switch (state)
    {
      case State.Start:
        config_panel.SetSpecialProfile(profile);

        skills.SetSpecialProfile(profile);
        skills.ResetSkillsWindow();

        //Close universal window:
        SetActiveAllQuestButtons(false);
        config_panel.Call_BACK();
        // Overwritten a few lines later in the same call, so the next frame sees
        // PrepareClickSkills.
        state = State.WaitForExitQuestWindow;

        config_panel.SetActiveMoneyPanel(false); //выключаем панельку денег

        state = State.PrepareClickSkills; //вкладка с поинтом уже открыта
        break;

      case State.PrepareClickSkills:
        SetActiveAllQuestButtons(true);
        SetActiveAllButtons(false);
        SetInteractibleButton(btnXP_captain.gameObject, true);
        highlight.Set(true, btnXP_captain.transform, true, 1f);

        AddListenerOneTime(btnXP_captain);
        state = State.WaitForClickSkills;
        break;

      // Reached when the click on btnXP_captain moves WaitForClickSkills up by one. The dialog's
      // callback then moves WaitAcceptSkillsNote to PrepareSelectSkill.
      case State.PrepareSkillsNote:
        SetActiveAllButtons(false);
        highlight.Set(false, null, false, 1f);

        ev_result.ShowTutorialTextWindowMobile("t_quest_10_skill_note", null, null, "", currentEvent.NAME, NextState_WithoutListener);

        state = State.WaitAcceptSkillsNote;
        break;

      case State.PrepareSelectSkill:
        SetActiveAllButtons(false);
        // Highlights the sixth entry of skills.ButtonsPos.
        highlight.Set(true, skills.ButtonsPos[5], true, 1f);
        task_wnd.SetCurrentTask("t_quest_10_skill_note");

        state = State.WaitForSelectSkill;
        break;

      // Polls the static selection every frame. Any value other than -1 counts as a chosen skill.
      case State.WaitForSelectSkill:
        if (Skills.SkillSelected != -1)
        {
          highlight.Set(false, null, false, 1f);
          state = State.PrepareLearnSkill;
        }
        break;

      case State.PrepareLearnSkill:
        SetActiveAllButtons(false);

        // Clones the real learn button and gives it an empty click event, so pressing it only
        // advances to WaitBeforeFinal and runs nothing the original button would.
        fakeButton = Instantiate(skills.LearnBtn, skills.LearnBtn.transform.parent);
        var fake_btn = fakeButton.GetComponent<Button>();
        fake_btn.onClick = new Button.ButtonClickedEvent();

        AddListenerOneTime(fake_btn);
        highlight.Set(true, fake_btn.transform, false, 1f);

        state = State.WaitForLearnSkill;
        break;

      // Undoes the tutorial setup: it destroys the clone, clears the special profiles and points
      // profile back at the real save. This is why RefreshPiastresView in Final refreshes the real
      // balance.
      case State.WaitBeforeFinal:
        highlight.Set(false, null, false, 1f);
        task_wnd.SetCurrentTask(null);

        Destroy(fakeButton);

        skills.SetSpecialProfile(null);
        config_panel.SetSpecialProfile(null);
        profile = SavesManager.Profile; //перебинд на обычный профайл

        config_panel.EnterSubWindow();
        config_panel.SetActiveMoneyPanel(true); //включаем панельку денег

        state = State.Final;
        break;

      case State.Final:
        FinalizeQuestLogic();
        profile.RefreshPiastresView();
        state = State.EndQuest;
        ShowRewardWindow();

        // Checking first means the achievement is unlocked only once.
        if (!H_Achieves.singletone.IsAchUnlocked(Achievement.Tutor))
          H_Achieves.singletone.UnlockAchieve(Achievement.Tutor, true);

        break;
    }
  }

  private void FinalizeQuestLogic()
  {
    Skills.Instance.ResetSkillsWindow();
    task_wnd.SetCurrentTask(null);
    highlight.Set(false, null, false, 1f);

    SetActiveAllButtons(true);
    isDisabledSave = false;
  }

  /// <summary>
  /// Tears down whatever the quest may have set up at any step. It removes the pending listener,
  /// destroys the clone if one exists and restores the real profiles before ending.
  /// </summary>
  protected override void OnResetProgress(object obj)
  {
    RemoveListenerOneTime();
    if (fakeButton != null)
      Destroy(fakeButton);

    skills.SetSpecialProfile(null);
    config_panel.SetSpecialProfile(null);
    config_panel.SetActiveMoneyPanel(true); //включаем панельку денег

    FinalizeQuestLogic();

    EndQuest();
  }

  private void OnDestroy()
  {
    InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
  }

  /// <summary>
  /// Advances one state after t seconds once it is started as a coroutine.
  /// </summary>
  private System.Collections.IEnumerator Wait(float t)
  {
    yield return new WaitForSeconds(t);
    state = state + 1;
  }

  private void AddListenerOneTime(Button btn)
  {
    listenering_button = btn;
    btn.onClick.AddListener(NextState);
  }

  private void AddListenerOneTime(Slider slider)
  {
    listenering_slider = slider;
    slider.onValueChanged.AddListener(NextState_Slider);
  }

  /// <summary>
  /// Only one target is cleared per call, and a stored button is checked before a slider.
  /// </summary>
  private void RemoveListenerOneTime()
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

  private void NextState_Slider(float f)
  {
    need_remove_listener_one_time = true;
    state = state + 1;
  }

  private void NextState()
  {
    need_remove_listener_one_time = true;
    state = state + 1;
  }

  /// <summary>
  /// Shares the deferred-removal flag with the others. With no stored button or slider, the next
  /// RemoveListenerOneTime only resets the flag.
  /// </summary>
  private void NextState_WithoutListener()
  {
    need_remove_listener_one_time = true;
    state = state + 1;
  }

  /// <summary>
  /// Passing false locks the scene: the nav buttons, the config panel buttons, the repair UI and
  /// the ship and hint inputs. Passing true reverses it all.
  /// </summary>
  private void SetActiveAllButtons(bool active)
  {
    btnFractionChange.interactable = active;
    btnSwitchToMap.interactable = active;
    btnJournal.interactable = active;
    btnSails.interactable = active;
    SetInteractibleButton(btnBack.gameObject, active);
    SetInteractibleButton(btnBackMobile.gameObject, active);
    SetInteractibleButton(btnPause.gameObject, active);

    foreach (var btn in config_panel.buttonsCONFIG)
      SetInteractibleButton(btn, active);

    if (btnFractionChange != null) SetInteractibleButton(btnFractionChange.gameObject, active);
    if (btnJournal != null) SetInteractibleButton(btnJournal.gameObject, active);
    if (btnSwitchToMap != null) SetInteractibleButton(btnSwitchToMap.gameObject, active);
    if (btnSails != null) SetInteractibleButton(btnSails.gameObject, active);

    isDisabledShipSails = !active;
    isDisabledShipRotation = !active;
    isDisabledHintMorale = !active;
    isDisabledHintHP = !active;
    isDisabledBackButton = !active;
    isDisabledMenuSettings = !active;
    new_ui.UI_RepairServ.SetActive(active);
  }

  private void GetQuestReward(SaveDataProfile profile_)
  {
  }


  /// <summary>
  /// Gives the tutorial 5000 piastres and 2 skill points on a new profile, so learning a skill
  /// spends nothing from the player's real save.
  /// </summary>
  private void CreateFakeProfile()
  {
    profile = new SaveDataProfile();
    profile.CheckValues();
    profile.piastresAmount = 5000;
    profile.RefreshPiastresView();

    var smith_load = TowarListLoad.singletone;

    //skill points:
    profile.AddTovarUNIVERSAL(smith_load.GetTypeByID("skill_point"), 2, 0, false, true);
  }

  /// <summary>
  /// NextState and Wait add one to the current value, so each Wait step must sit directly before
  /// the step that follows it. Values run from Start at -1 to EndQuest at 11.
  /// </summary>
  private enum State
  {
    Start = -1,
    WaitForExitQuestWindow,
    PrepareClickSkills,
    WaitForClickSkills,
    PrepareSkillsNote,
    WaitAcceptSkillsNote,
    PrepareSelectSkill,
    WaitForSelectSkill,
    PrepareLearnSkill,
    WaitForLearnSkill,
    WaitBeforeFinal,
    Final,
    EndQuest
  }
}
