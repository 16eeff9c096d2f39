/*
 * Gives tutorial quests static switches that read and write flags on other game classes, getters
 * for the game's UI buttons, and steps that move the quest's NewEvent on. A concrete quest
 * implements Launch and OnResetProgress. SetEvent has to come before any flow method, since
 * IncreaseEventStep, GiveReward and ShowRewardWindow all read currentEvent. GiveReward marks the
 * quest command, advances the event and destroys the quest object. The time and ship helpers work
 * on the saved profile and on T_Core.MyShip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the academy tutorial quests. A quest is a prefab started by H_Core.RunTutorial or by the
/// CreateQuestPrefab command of its event; the event then waits on WaitForNextScriptStep until the quest
/// moves it on (IncreaseEventStep, GiveReward). The switches set the flags that the game's code checks.
/// </summary>
public abstract class AbstractQuest : MonoBehaviour
{
    // Scene of the quest's sea, loaded additively by the quest.
    [SerializeField] protected string additionalScene;

    /// <summary>
    /// Its EXE is the index of the command in SCR that the event is on.
    /// </summary>
    protected NewEvent currentEvent;

    /// <summary>
    /// Hour that SetTimeToDay writes into the map time; RestoreTime puts back the value it saved.
    /// </summary>
    private const float DAY_TIME = 12f;

    public abstract void Launch();

    protected abstract void OnResetProgress(object obj);

    public void SetEvent(NewEvent eve)
    {
        currentEvent = eve;
    }

    #region Switches

    /// <summary>
    /// Each switch is a static pass-through: setting one changes the owning class's flag for the
    /// whole game, and it stays set after this quest is destroyed unless a quest sets it back.
    /// </summary>
    protected static bool isDisabledShipRotation { get => NewControlling.isDisabledShipRotation; set => NewControlling.isDisabledShipRotation = value; }
    protected static bool isDisabledShipSails { get => NewControlling.isDisabledShipSails; set => NewControlling.isDisabledShipSails = value; }
    protected static bool isDisabledSpyGlass { get => NewControlling.isDisabledSpyGlass; set => NewControlling.isDisabledSpyGlass = value; }
    protected static bool isDisabledJournalCall { get => NewControlling.isDisabledJournalCall; set => NewControlling.isDisabledJournalCall = value; }
    protected static bool isDisabledPointToSwim { get => NewControlling.isDisabledPointToSwim; set => NewControlling.isDisabledPointToSwim = value; }
    protected static bool isDisabledArtefact { get => NewControlling.isDisabledArtefact; set => NewControlling.isDisabledArtefact = value; }
    protected static bool isDisabledCannonRotation { get => NewControlling.isDisabledCannonRotation; set => NewControlling.isDisabledCannonRotation = value; }
    protected static bool isDisabledShooting { get => NewControlling.isDisabledShooting; set => NewControlling.isDisabledShooting = value; }
    protected static bool isDisabledAmmunitionSwitch { get => NewControlling.isDisabledAmmmunitionSwitch; set => NewControlling.isDisabledAmmmunitionSwitch = value; }
    protected static bool isDisabledHintHP { get => NewControlling.isDisabledHintHP; set => NewControlling.isDisabledHintHP = value; }
    protected static bool isDisabledHintMorale { get => NewControlling.isDisabledHintMorale; set => NewControlling.isDisabledHintMorale = value; }
    protected static bool isDisabledEnemyShipSpawning { get => NewControlling.isDisabledEnemyShipSpawning; set => NewControlling.isDisabledEnemyShipSpawning = value; }
    protected static bool isIgnoreDisableSpeedUpInRoom { get => NewControlling.isIgnoreDisableSpeedUpInRoom; set => NewControlling.isIgnoreDisableSpeedUpInRoom = value; }
    protected static bool isDisabledLiteVersionVerification { get => NewControlling.isDisabledLiteVersionVerification; set => NewControlling.isDisabledLiteVersionVerification = value; }
    protected static bool isDisabledAutoShoot { get => Ship.isDisabledAutoShoot; set => Ship.isDisabledAutoShoot = value; }
    protected static bool isDisabledEnemyFiring { get => Ship.isDisabledEnemyFiring; set => Ship.isDisabledEnemyFiring = value; }
    protected static bool isDisabledShipRam { get => Ship.isDisabledShipRam; set => Ship.isDisabledShipRam = value; }
    protected static bool isDisabledWindChanging { get => Ship.isDisabledWindChanging; set => Ship.isDisabledWindChanging = value; }
    protected static bool isSearchAreaIncreased { get => Ship.isSearchAreaIncreased; set => Ship.isSearchAreaIncreased = value; }
    protected static bool isLockedMyShipHP { get => Ship.isLockedMyShipHP; set => Ship.isLockedMyShipHP = value; }
    protected static bool isLockedEnemyShipParusHP { get => Ship.isLockedEnemyShipParusHP; set => Ship.isLockedEnemyShipParusHP = value; }
    /// <summary>
    /// Forwards to Ship.isLockedEnemyShipCaseHP.
    /// </summary>
    protected static bool isLockedEnemyCaseParusHP { get => Ship.isLockedEnemyShipCaseHP; set => Ship.isLockedEnemyShipCaseHP = value; }
    protected static bool isLockedMyCaptainHP { get => Explore.isLockedMyCaptainHP; set => Explore.isLockedMyCaptainHP = value; }
    protected static bool isDisabledFreeCamera { get => H_camera.isDisabledFreeCamera; set => H_camera.isDisabledFreeCamera = value; }
    protected static bool isDisableFirstPersonMode { get => H_camera.isDisableFirstPersonMode; set => H_camera.isDisableFirstPersonMode = value; }
    protected static bool isDisabledBackButton { get => GUIWindowsController.isDisabledBackButton; set => GUIWindowsController.isDisabledBackButton = value; }
    protected static bool isDisabledMenuSettings { get => GUIWindowsController.isDisabledMenuSettings; set => GUIWindowsController.isDisabledMenuSettings = value; }
    protected static bool isDisabledMapMovement { get => NewGlobalMap.isDisabledMapMovement; set => NewGlobalMap.isDisabledMapMovement = value; }
    protected static bool isDisabledOpenWorldResourcesLoading { get => NewGlobalMap.isDisabledOpenWorldResourcesLoading; set => NewGlobalMap.isDisabledOpenWorldResourcesLoading = value; }
    protected static bool isDisabledRainAndWind { get => WeatherController.isDisabledRainAndWind; set => WeatherController.isDisabledRainAndWind = value; }
    protected static bool isDisabledTornado { get => Tornado.isDisabledTornado; set => Tornado.isDisabledTornado = value; }
    protected static bool isDisabledAdditionalCannons { get => AditionalCanons.isDisabledAdditionalCannons; set => AditionalCanons.isDisabledAdditionalCannons = value; }
    protected static bool isDisabledSave { get => SaveLoadUtils.isDisabledSave; set => SaveLoadUtils.isDisabledSave = value; }
    protected static bool isDisabledAnalytics { get => Analytics.isDisabledAnalytics; set => Analytics.isDisabledAnalytics = value; }

    // Set by the quests; no code of the game checks them.
    protected static bool isLockExitArea;
    protected static bool isLockedIntestitialAdsInTutorial;
    protected static bool isLockedIntestitialTimerReset;

    #endregion

    #region Buttons of the game's UI

    /// <summary>
    /// Each getter looks its button up again on every read through the singletons, so it sees the
    /// current instance. A missing singleton or UI object throws on read, except for btnSpeedUP,
    /// which gives null when ButtonSpeedUpDown.singletone is unset.
    /// </summary>
    protected Button btnBack => ConfigPanel.Singleton.BackBtnSelf;
    protected Button btnBackMobile => ConfigPanel.Singleton.BackBtnMobile;
    protected Button btnHelpMobile => ConfigPanel.Singleton.GetHelpButtonMobile;
    protected Button btnXP_captain => ConfigButton(1);
    protected Button btnQuest => ConfigButton(2);
    protected Button btnTeam => ConfigButton(4);
    protected Button btnEquip => ConfigButton(5);
    protected Button btnTrum => ConfigButton(6);
    /// <summary>
    /// With true, GetComponentInChildren also finds a Button on an inactive child, so these getters
    /// work while the object is hidden.
    /// </summary>
    protected Button btnJournal => NEW_UI_aditional.singletne.UI_journBtn.GetComponentInChildren<Button>(true);
    protected Button btnSwitchToMap => NEW_UI_aditional.singletne.UI_SwitchToMap.GetComponentInChildren<Button>(true);
    protected Button btnSwitchToWorld => NEW_UI_aditional.singletne.UI_SwitchToWorld.GetComponentInChildren<Button>(true);
    protected Button btnPause => NEW_UI_aditional.singletne.PauseBt.GetComponentInChildren<Button>(true);
    protected Button btnFractionChange => NEW_UI_aditional.singletne.UI_fracBtnChange.GetComponent<Button>();
    /// <summary>
    /// The Button sits on the icon's parent, not on the icon itself.
    /// </summary>
    protected Button btnShoot => NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>();
    protected Button btnSails => NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>();
    protected Button btnChooseAmmunition => NewControlling.singletone.SelectedAmunIcon.transform.parent.GetComponent<Button>();
    protected Button btnArtefact0 => NewControlling.singletone.Artefact_ICON[0];
    protected Button btnSpeedUP => ButtonSpeedUpDown.singletone != null ? ButtonSpeedUpDown.singletone.GetComponent<Button>() : null;
    protected Button btnNetwork => H_Network.singletone.MAIN_button.GetComponentInChildren<Button>(true);
    protected Button btnNetworkRegion => H_Network.singletone.MAIN_button_region.GetComponentInChildren<Button>(true);

    // ConfigPanel.buttonsCONFIG: 1 captain skills, 2 quests, 4 team, 5 equipment, 6 hold.
    private Button ConfigButton(int index)
    {
        return ConfigPanel.Singleton.buttonsCONFIG[index].GetComponent<Button>();
    }

    protected void SetInteractibleButton(GameObject button, bool inter)
    {
        // A GameObject without a Button is left as it is, with no error.
        Button btn = button.GetComponent<Button>();
        if (btn != null)
            btn.interactable = inter;
    }

    // Turns the button's clicks off without greying it.
    protected void SetEnabledButton(GameObject button, bool enable)
    {
        // As in SetInteractibleButton, a GameObject without a Button is ignored.
        Button btn = button.GetComponent<Button>();
        if (btn != null)
            btn.enabled = enable;
    }

    // The quest list of the quest window.
    protected void SetActiveAllQuestButtons(bool active)
    {
        // Sets active on the button GameObjects, so their children hide and show with them.
        foreach (Button btn in QWEST_window.singletone.qwests_buttons)
            btn.gameObject.SetActive(active);
    }

    #endregion

    #region Quest flow

    protected void EndQuest()
    {
        // Destroy takes effect at the end of the frame, so the rest of the current call still
        // runs, and the event keeps whatever step it has.
        Destroy(gameObject);
    }

    // Lets the event go past the step it waits on (WaitForNextScriptStep).
    protected void IncreaseEventStep()
    {
        // The flag is set before the event goes to Events.Singletone, so that call works on the
        // answered event; a second call sets the same flag again.
        currentEvent.Answer_FORVARD = true;
        Events.Singletone.NEW_DisablingEnablingEventsPoint(currentEvent);
    }

    // The quest is done: the next academy quest opens (QWEST_window.IsTutorialQuestIsAvailable)
    // and the event moves on to its ChangeItemAmount commands, which give the reward.
    protected void GiveReward()
    {
        // A null from GetQuestCMD skips the mark, but the event still moves on and the quest still
        // ends.
        CMD questCmd = QWEST_window.GetQuestCMD(currentEvent);
        if (questCmd != null)
            questCmd.param_int_save.Set(1);

        IncreaseEventStep();
        EndQuest();
    }

    // Shows the reward of the event's next ChangeItemAmount commands; accepting it gives the reward.
    protected void ShowRewardWindow(Action getReward = null, string[] extraTexts = null, Sprite[] extraImages = null)
    {
        List<int> tovarTypes = new List<int>();
        List<int> tovarCounts = new List<int>();
        // Scans from the command after the current one (EXE + 1) and stops at the first command
        // that is not ChangeItemAmount, or at the end of SCR. With EXE 4, SCR[5] and SCR[6] as
        // ChangeItemAmount and SCR[7] something else, two rewards are shown, with param_int[0] as
        // the item type and param_int[1] as the count.
        for (int i = currentEvent.EXE.Get() + 1; i < currentEvent.SCR.Count && currentEvent.SCR[i].type == CommandTypes.ChangeItemAmount; i++)
        {
            tovarTypes.Add(currentEvent.SCR[i].param_int[0]);
            tovarCounts.Add(currentEvent.SCR[i].param_int[1]);
        }

        // GiveReward runs only from this callback, after the caller's getReward; until the window
        // calls it, the quest object and its event stay on their step.
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", extraTexts, extraImages, "", currentEvent.NAME, () =>
        {
            if (getReward != null)
                getReward();
            GiveReward();
        }, tovarTypes.ToArray(), tovarCounts.ToArray());
    }

    #endregion

    #region Player's ship and the world

    // Reloads the player's cannons twice as fast.
    protected void FasterReload()
    {
        // Each call adds one frame's deltaTime to each side's reload, so it only has an effect
        // when called every frame, for example from Update. Calling it less often gives less than
        // the double rate.
        if (T_Core.MyShip == null)
            return;

        T_Core.MyShip.AUTO_reload_left += Time.deltaTime;
        T_Core.MyShip.AUTO_reload_right += Time.deltaTime;
    }

    protected void SetTimeToDay(out float savedTime)
    {
        // The out value has to be handed back to RestoreTime, since nothing else keeps the old
        // time. A map time of 19.5 becomes 12, and 19.5 is returned.
        savedTime = SavesManager.Profile.map.time;
        SavesManager.Profile.map.time = DAY_TIME;
    }

    protected void RestoreTime(float savedTime)
    {
        SavesManager.Profile.map.time = savedTime;
    }

    // Removes the loaded academy town (the town of the Tutorial faction) and leaves it.
    protected void UnloadAcademy()
    {
        // Matches events that have a loaded location and whose first command is a Town command
        // with faction param_int[1] Tutorial; Exit_TOWN runs once per match. loadedLocation is
        // tested first, so SCR[0] is read only for loaded events.
        foreach (NewEvent eve in Events.Singletone.NewEventsList)
        {
            if (eve.loadedLocation != null && eve.SCR[0].type == CommandTypes.Town && (Factions)eve.SCR[0].param_int[1] == Factions.Tutorial)
            {
                Destroy(eve.loadedLocation);
                TownDetector.Exit_TOWN();
            }
        }
    }

    protected void ResetShipTransform()
    {
        // Unlike FasterReload there is no null check: T_Core.MyShip must exist.
        Ship ship = T_Core.MyShip;
        // The chained assignment writes Vector3.zero into the transform and all three MustBeHere
        // fields; Ship_RotationCurr360 is zeroed to match the identity rotation.
        ship.PrevMustBeHere = ship.MustBeHereSmooth = ship.MustBeHere = ship.transform.position = Vector3.zero;
        ship.transform.rotation = Quaternion.identity;
        ship.Ship_RotationCurr360 = 0f;
    }

    protected void StopShipRotation()
    {
        // Clears only the turn rate; heading and position are left as they are.
        T_Core.MyShip.Ship_RotationChange = 0f;
    }

    #endregion
}
