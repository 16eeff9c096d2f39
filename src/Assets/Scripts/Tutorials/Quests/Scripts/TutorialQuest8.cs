/*
 * Runs a sea-battle tutorial as a state machine polled from LateUpdate. QuestLogic reads the state
 * field each frame, and coroutines, black-screen callbacks and info-window callbacks move it on;
 * while they wait they set it to None, so no case runs in between. Launch only arms the first
 * state. LateLaunch then locks game features, moves the map ship and loads the additional scene.
 * The player's artefacts are saved aside, one test artefact is given, and first one enemy and then
 * two more are spawned, each with hull HP equal to that artefact's damage. Once the later two are
 * defeated, the scene is unloaded, the saved artefacts and feature flags are restored, and the
 * quest waits for the town before showing the reward; each finished step is reported to analytics
 * and stored in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialQuest8 : AbstractQuest
{
    public enum States
    {
        None,
        WaitForCloseInfoWindows,
        LateLaunch,
        SpawnFirstEnemy,
        SetupPlayerAndEnemy,
        WaitForPlayerUseArtefact,
        SetupEnemies,
        RotateCameraTowardsEnemies,
        WaitForEnemiesDestroyed,
        RestoreProfile,
        EnterToTown,
        WaitForTown,
        GetReward,
        Final
    }

    /// <summary>
    /// state drives QuestLogic; lastState holds the value seen on the previous frame and is used to
    /// detect that a step has finished.
    /// </summary>
    private States state;
    private States lastState;

    private HighlightInterface highlight;
    private TaskWindow task_wnd;
    private Ship enemyShip1;
    private Ship enemyShip2;
    private Ship enemyShip3;
    /// <summary>
    /// Filled through SetTimeToDay's out parameter, once in OpenSea and again in Final.
    /// </summary>
    private float savedTime;

    public override void Launch()
    {
        // Setup is deferred: QuestLogic waits for the result window to close, then blacks out the
        // screen and calls LateLaunch.
        state = States.WaitForCloseInfoWindows;
    }

    private void LateLaunch()
    {
        // Unsubscribed in OnDestroy; while subscribed, a progress reset ends the quest.
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);

        highlight = NEW_UI_aditional.singletne.highlightInterface;
        task_wnd = NEW_UI_aditional.singletne.taskWindow;

        task_wnd.SetSizeInTheSea();

        if (Events.FightBAR_cnt != 0)
            Events.Singletone.DisableAllFightBars();

        // Applies every tutorial restriction and disables pause; Final calls it with false to lift
        // them.
        SetQuestParametersState(true);
        СloseMap();
    }

    private void СloseMap()
    {
        NewGlobalMap location = NewGlobalMap.singletone;
        // Writes the same fixed point to both ShipPoint and ShipPointVirtual, and puts the player
        // ship at the scene origin before the sea scene loads.
        NewGlobalMap.singletone.ShipPoint.position = location.ShipPointVirtual = new Vector3(6.4f, 0.0f, -153.6f);
        NewGlobalMap.OFFSET = new Vector3(8.3f, 0.0f, -153.6f);
        T_Core.MyShip.transform.position = Vector3.zero;

        StartCoroutine(OpenSea());
    }

    private IEnumerator OpenSea()
    {
        // One frame is yielded after unloading, so the unload takes effect before the day time is
        // set and the sea scene is requested.
        UnloadAcademy();
        yield return null;

        SetTimeToDay(out savedTime);

        state = States.SpawnFirstEnemy;
        yield return SceneManager.LoadSceneAsync(additionalScene, LoadSceneMode.Additive);

        // The black screen shown before LateLaunch is hidden, and interstitial ads are locked,
        // only once the additive load has finished; OnDestroy clears both ad locks.
        H_blackScreen.HideBlackScreen();
        isLockedIntestitialTimerReset = true;
        isLockedIntestitialAdsInTutorial = true;
    }

    /// <summary>
    /// One switch for all tutorial restrictions: true applies them and false lifts them, and the
    /// pause button is always set to the opposite.
    /// </summary>
    private void SetQuestParametersState(bool active)
    {
        isLockedEnemyShipParusHP = active;
        isDisabledShipRam = active;
        isDisabledAdditionalCannons = active;
        isDisabledEnemyFiring = active;
        isDisabledSave = active;
        isDisabledAnalytics = active;
        isDisabledBackButton = active;
        isDisabledMenuSettings = active;
        isDisabledRainAndWind = active;
        isDisabledTornado = active;
        isDisabledOpenWorldResourcesLoading = active;
        isSearchAreaIncreased = active;
        isDisabledEnemyShipSpawning = active;
        isDisabledAutoShoot = active;
        isDisabledShooting = active;

        SetInteractibleButton(btnPause.gameObject, !active);
    }

    private void LateUpdate()
    {
        QuestLogic();
    }

    private void QuestLogic()
    {
        // Reports the state being left, once, on the first frame after a change; None,
        // WaitForCloseInfoWindows and LateLaunch are never reported, so leaving the waiting None
        // state adds no step.
        if (lastState != state
            && lastState != States.None
            && lastState != States.WaitForCloseInfoWindows
            && lastState != States.LateLaunch)
        {
            // Step number is the enum value minus 2, padded to two digits: SpawnFirstEnemy (3)
            // gives "01", so the analytics step is "01_SpawnFirstEnemy" and the saved step is
            // "08_01_SpawnFirstEnemy".
            string stepNumber = ((int)lastState) - 2 + "";

            while (stepNumber.Length < 2)
                stepNumber = "0" + stepNumber;

            string questStepName = stepNumber + "_" + lastState;
            Analytics.singletone.EventQuestStepComplete("t_quest_8", questStepName);
            PlayerPrefs.SetString("_current_academy_quest", "t_quest_8");
            PlayerPrefs.SetString("_current_academy_quest_step", "08_" + questStepName);
            PlayerPrefs.Save();
        }

        // Updated before the switch, so a state set inside a case is reported on the next frame.
        lastState = state;

        switch (state)
        {
            case States.WaitForCloseInfoWindows:
                {
                    if (M_Event_ResultWin.singletone.MySelf.GetActive())
                        break;

                    H_blackScreen.ShowBlackScreen(LateLaunch);
                    // LateLaunch has no case, so nothing runs until the black screen calls
                    // LateLaunch and OpenSea sets SpawnFirstEnemy.
                    state = States.LateLaunch;
                    break;
                }
            case States.SpawnFirstEnemy:
                {
                    enemyShip1 = SpawnEnemyShip(new Vector3(0.0f, 0.0f, -10.0f));
                    H_camera.LookAtTarget(enemyShip1.transform.position);
                    state = States.SetupPlayerAndEnemy;
                    break;
                }
            case States.SetupPlayerAndEnemy:
                {
                    // The hold is cleared and the player's artefacts are saved and removed before
                    // the test artefact is added; parameters are then recalculated and the ship
                    // stopped before the enemy is prepared.
                    ClearTrum();
                    RemoveArtefactsFromMyShip(true);
                    AddItemToPlayer("Artef_weak_5", 1);
                    RefreshShipParametrs();
                    T_Core.MyShip.Ship_CurrentSpeed = T_Core.MyShip.Ship_TargetSpeed = 0;
                    RemoveArtefactsFromShip(enemyShip1);
                    SetEnemyShipHP(enemyShip1);
                    // ShowInformation sets state to None, so this case runs once; closing the
                    // window moves on to WaitForPlayerUseArtefact.
                    ShowInformation("t_quest_8_use_artefact", States.WaitForPlayerUseArtefact);
                    SetInteractableAllUI(false);
                    break;
                }
            case States.WaitForPlayerUseArtefact:
                {
                    // Re-applied every frame, so the first artefact button is highlighted only
                    // while NewControlling.zoom is false.
                    highlight.Set(!NewControlling.zoom, btnArtefact0.transform);

                    if (!enemyShip1.DEFEATED)
                        break;

                    HideAllNotify();
                    highlight.Set(false);
                    // Enemies spawn only after this window is closed; SpawnEnemies then waits one
                    // second before SetupEnemies.
                    ShowInformation("t_quest_8_reload_artefact", delegate { SpawnEnemies(); });
                    break;
                }
            case States.SetupEnemies:
                {
                    RemoveArtefactsFromShip(enemyShip2);
                    SetEnemyShipHP(enemyShip2);
                    RemoveArtefactsFromShip(enemyShip3);
                    SetEnemyShipHP(enemyShip3);

                    // Camera rotation is slowed to 1.5 here and restored to 10 once the camera is
                    // aimed.
                    CameraLookAtEnemy();
                    state = States.RotateCameraTowardsEnemies;
                    break;
                }
            case States.RotateCameraTowardsEnemies:
                {
                    if (IsCameraAimedAtEnemy())
                    {
                        H_camera.cameraRotationSpeed = 10.0f;
                        // ShowInformation sets state to None, so this branch fires once;
                        // notifications are cleared on every frame spent in this state.
                        ShowInformation("t_quest_8_destroy_ships", States.WaitForEnemiesDestroyed);
                    }

                    HideAllNotify();
                    break;
                }
            case States.WaitForEnemiesDestroyed:
                {
                    // Reopens the task text whenever the task window is not active in the
                    // hierarchy.
                    if (!task_wnd.gameObject.activeInHierarchy)
                        task_wnd.SetCurrentTask("t_quest_8_destroy_ships");

                    if (!enemyShip2.DEFEATED || !enemyShip3.DEFEATED)
                        break;

                    // Buttons stay disabled through the one-second scaled wait; the delegate
                    // overload of WaitTime enables them again after starting the black screen.
                    SetInteractableAllUIButtons(false);
                    task_wnd.SetCurrentTask(null);
                    StartCoroutine(WaitTime(1.0f, OpenSeaAfterBlackScreen));
                    break;
                }
            case States.Final:
                {
                    // Reached after OpenMap has unloaded the sea scene: it reloads global state,
                    // lifts the restrictions, sets day time again and puts back the artefacts
                    // saved earlier.
                    H_Core.GLOBAL_LOAD(true, true, true, false);
                    SetQuestParametersState(false);
                    SetInteractableAllUI(true);
                    SetTimeToDay(out savedTime);
                    RestorePlayerArtefactsOnShip();

                    task_wnd.SetSizeInTown();
                    state = States.EnterToTown;
                    break;
                }
            case States.EnterToTown:
                {
                    // Moving to WaitForTown first means the callback is registered once;
                    // WaitForTown has no case, and the callback advances to GetReward.
                    state = States.WaitForTown;

                    NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(delegate
                    {
                        state = States.GetReward;
                    });
                    
                    break;
                }
            case States.GetReward:
                {
                    // Setting None stops the machine, so the reward window opens once.
                    state = States.None;
                    ShowRewardWindow();
                    break;
                }
        }
    }

    protected override void OnResetProgress(object obj)
    {
        EndQuest();
    }

    private void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);

        isLockedIntestitialTimerReset = false;
        isLockedIntestitialAdsInTutorial = false;
    }

    private void OpenSeaAfterBlackScreen()
    {
        H_blackScreen.ShowBlackScreen(CloseSea);
    }

    private void SpawnEnemies()
    {
        // Enemies spawn on the side of x = 0 opposite the player: with the player at x = 4, side
        // is -1 and the ships appear at x = -9 and x = -6, z = 0.
        float side = T_Core.MyShip.transform.position.x > 0.0f ? -1 : 1;
        enemyShip2 = SpawnEnemyShip(new Vector3(9.0f * side, 0.0f, 0.0f));
        enemyShip3 = SpawnEnemyShip(new Vector3(6.0f * side, 0.0f, 0.0f));
        // Realtime wait, so it ends even if the time scale changes.
        StartCoroutine(WaitTime(1.0f, States.SetupEnemies));
    }

    private void CameraLookAtEnemy()
    {
        H_camera.cameraRotationSpeed = 1.5f;
        H_camera.LookAtTarget(enemyShip2.transform.position);
    }

    private bool IsCameraAimedAtEnemy()
    {
        // True when the absolute gap between current and target Z rotation is within 1 of 360:
        // Rot_Z 370 and Targ_Rot_Z 10 give 360, then 0, so true; a gap of 0 gives -360, so false.
        float result = Mathf.Abs(H_camera.CurCamera.Rot_Z - H_camera.CurCamera.Targ_Rot_Z);
        result -= 360.0f;
        return result > -1 && result < 1;
    }

    private void HideAllNotify()
    {
        for (int i = 0; i < H_Notify.HideNotify.Length; i++)
            H_Notify.HideNotify[i] = 0;
    }

    private void RefreshShipParametrs()
    {
        ConfigPanel.CalculateShipParametrs();
        ConfigPanel.RecalcMass();
        Trum_managment_new.singletone.RefreshTrum();
        Trum_managment_new.singletone.RefreshStorage();
    }

    public Ship SpawnEnemyShip(Vector3 spawnCoordinates)
    {
        // Scans every enemy ship entry and keeps the last one whose ID matches; returns null when
        // none match.
        Ship ship = null;

        for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "Пират_2")
            {
                ship = T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams[i], -1, 0, spawnCoordinates.x, spawnCoordinates.z, 15.0f, false, true, 0.1f, true, true, 0);
            }
        }

        return ship;
    }

    /// <summary>
    /// Slot index to equipped item index, filled by RemoveArtefactsFromMyShip(true) and written
    /// back by RestorePlayerArtefactsOnShip.
    /// </summary>
    private Dictionary<int, int> equipedArtefacts = new Dictionary<int, int>();

    private void RemoveArtefactsFromShip(Ship ship)
    {
        // Clears the slots up to ArtefactsLimit, then resets the ship's artefacts and drops its
        // loot link.
        for (int i = 0; i < ship.ArtefactsLimit; i++)
        {
            ship.ArtefactOnBoard[i] = 0;
            ship.ArtefactTovar[i] = null;
        }

        ship.ResetMyArtefacts();
        ship.LootLink = null;
    }

    private bool IsItemCrewMan(Tovar t)
    {
        // Boarding, cannon and sail crew types count as crew; ClearTrum keeps them.
        return t._Type == AWE_global.SlotType.Team_Abordage ||
               t._Type == AWE_global.SlotType.Team_Canon ||
               t._Type == AWE_global.SlotType.Team_Parus;
    }

    private void ClearTrum()
    {
        SaveDataProfile profile = SavesManager.Profile;

        // Removes goods whose itemWhere is 0 unless an equipment slot references the entry or it
        // is crew; the whole count for that product's system index is removed, not only this
        // entry.
        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            if (profile.itemWhere[i] != 0)
                continue;

            bool equiped = false;

            for (int j = 0; j < profile.allSlotsEqIndx.Length; j++)
            {
                if (profile.allSlotsEqIndx[j].Get() == i)
                {
                    equiped = true;
                    break;
                }
            }

            if (equiped)
                continue;

            if (profile.itemProduct[i] >= 0)
            {
                Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];

                if (!IsItemCrewMan(tovar))
                {
                    int count = profile.GetTowarCountUNIVERSAL(tovar._SysIndex, 0);
                    profile.DecTowarUNIVERSAL(tovar._SysIndex, count);
                }
            }
        }
    }

    private void RemoveArtefactsFromMyShip(bool save = false)
    {
        // Walks allSlotsEqIndx by index and expects AllSlots_New to be at least as long; only
        // artefact slots are emptied by setting -1.
        for (int i = 0; i < SavesManager.Profile.allSlotsEqIndx.Length; i++)
        {
            if (ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Artefact)
                continue;

            if (save)
            {
                // Dictionary.Add throws on a repeated slot key, so saving must happen only once
                // per quest instance.
                equipedArtefacts.Add(i, (int)SavesManager.Profile.allSlotsEqIndx[i]);
            }

            SavesManager.Profile.allSlotsEqIndx[i].Set(-1);
        }
    }

    private void RestorePlayerArtefactsOnShip()
    {
        foreach(KeyValuePair<int, int> pair in equipedArtefacts)
        {
            SavesManager.Profile.allSlotsEqIndx[pair.Key].Set(pair.Value);
        }
    }

    public void ShowInformation(string text, States nextState)
    {
        state = States.None;
        // State stays None while the window is open; the callback then sets the next state.
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, callback: () => state = nextState, title: currentEvent.NAME);
    }

    public void ShowInformation(string text, System.Action onClose)
    {
        state = States.None;
        // Same waiting rule, but closing runs the given action instead of choosing a state.
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, callback: () => onClose.Invoke(), title: currentEvent.NAME);
    }

    private void CloseSea()
    {
        // Stops the machine until OpenMap has shown the map and finished unloading the sea scene;
        // then Final runs and the black screen hides.
        state = States.None;
        StartCoroutine(OpenMap(States.Final));
    }

    private IEnumerator OpenMap(States nextState)
    {
        NewGlobalMap.singletone.ShowMap(true);
        yield return SceneManager.UnloadSceneAsync(additionalScene);

        state = nextState;
        H_blackScreen.HideBlackScreen();
    }

    private void SetInteractableAllUI(bool action)
    {
        SetInteractibleButton(btnChooseAmmunition.gameObject, action);
        SetInteractibleButton(btnShoot.gameObject, action);
    }

    private void AddItemToPlayer(string ID, int count)
    {
        // Looks the item up by ID in the loaded goods list and adds count of it by system index.
        Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == ID);

        SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, count);
        NewControlling.singletone.SetAmunition(0, true);
    }

    private void SetEnemyShipHP(Ship ship)
    {
        // Enemy hull HP is the player's first artefact damage, rounded: 12.6 gives 13.
        // MyShip.ArtefactTovar[0] must already be set.
        int hp = Mathf.RoundToInt(T_Core.MyShip.ArtefactTovar[0]._damage_case);
        ship.case_HP.Set(hp);
        ship.EnableShipMarker();
    }

    private IEnumerator WaitTime(float time, States nextState)
    {
        state = States.None;
        // Realtime wait; the delegate overload below uses scaled time instead.
        yield return new WaitForSecondsRealtime(time);
        state = nextState;
    }

    private IEnumerator WaitTime(float time, H_Core.H_delegate LoadingMoment)
    {
        state = States.None;
        yield return new WaitForSeconds(time);
        LoadingMoment.Invoke();
        // Buttons are enabled again only after the delegate has run.
        SetInteractableAllUIButtons(true);
    }

    public void SetInteractableAllUIButtons(bool status)
    {
        // Every config button and then each listed HUD button get the same status.
        for (int i = 0; i < ConfigPanel.Singleton.buttonsCONFIG.Length; i++)
            SetInteractibleButton(ConfigPanel.Singleton.buttonsCONFIG[i], status);

        SetInteractibleButton(btnFractionChange.gameObject, status);
        SetInteractibleButton(btnSwitchToMap.gameObject, status);
        SetInteractibleButton(btnJournal.gameObject, status);
        SetInteractibleButton(btnSails.gameObject, status);
        SetInteractibleButton(btnSwitchToWorld.gameObject, status);
        SetInteractibleButton(btnChooseAmmunition.gameObject, status);
        SetInteractibleButton(btnFractionChange.gameObject, status);
        SetInteractibleButtonSpeedUP(status);
        SetInteractibleButton(btnBack.gameObject, status);
        SetInteractibleButton(btnBackMobile.gameObject, status);
    }

    private void SetInteractibleButtonSpeedUP(bool status)
    {
        // The speed-up button is optional; when present, its icon is toggled along with the
        // button.
        if (btnSpeedUP != null)
        {
            if (btnSpeedUP.GetComponent<ButtonSpeedUpDown>() != null)
                btnSpeedUP.GetComponent<ButtonSpeedUpDown>().DisableIcon(status);

            SetInteractibleButton(btnSpeedUP.gameObject, status);
        }
    }
}
