/*
 * Runs a scripted tutorial sea battle as a state machine that advances once per frame. Launch
 * locks many global gameplay flags and fades to black. СloseMap and OpenSea then place the map
 * marker and ship, unload the academy, load the sea scene additively and set the first state. Each
 * LateUpdate calls QuestLogic, which reports the step just left and then acts on the current
 * state. Waiting steps park the state at None while a text window, coroutine or callback runs, and
 * that callback sets the next state. The player selects and fires shrapnel, then knippel, boards
 * the enemy, picks a trophy ship and leaves; after that the locks are released, the sea scene is
 * unloaded and the reward window opens in town.
 */
using System.Collections;
using static AWE_global;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialQuest4 : AbstractQuest
{
    /// <summary>
    /// The numeric value of each member goes into the analytics and PlayerPrefs step names, so
    /// inserting or reordering members changes the recorded step ids.
    /// </summary>
    public enum States //порядок включения важен
    {
        /// <summary>
        /// QuestLogic does nothing while in None, and a transition out of None is never reported,
        /// so helpers that wait use it as a parking value.
        /// </summary>
        None,
        SpawnEnemy,
        SetupPlayerAndEnemy,
        ChooseAmmunitionShrapnel,
        ChooseShrapnel,
        ShowMessageShootShrapnel,
        WaitForTheShotShrapnel,
        ShowMessageChooseKnippel,
        ChooseAmmunitionKnippel,
        ChooseKnippel,
        ShowMessageShootKnippel,
        WaitForTheShotKnippel,
        ShowMessageForBoarding,
        BoardingProcess,
        FightEnded,
        WaitForPlayerSelectReward,
        OpenMap,
        RestoreProfile,
        EnterToTown,
        WaitForTown,
        GiveReward,
        Final,
    }

    /// <summary>
    /// lastState holds the state seen at the start of the previous frame, so each change is
    /// reported exactly once.
    /// </summary>
    private States state = States.None, lastState = States.None;
    private HighlightInterface highlight;
    private TaskWindow task_wnd;
    /// <summary>
    /// Delay in seconds between the end of boarding and highlighting the trophy ship.
    /// </summary>
    private const float ANIMATION_LENGTH = 2f;
    private Ship enemyShip;
    /// <summary>
    /// Set by the OnPlayerShoot handler and cleared by whichever wait-for-shot step consumes it.
    /// </summary>
    private bool isPlayerShot;
    /// <summary>
    /// Time of day captured by SetTimeToDay in OpenSea and handed back to RestoreTime in
    /// RestoreProfile.
    /// </summary>
    private float savedTime;
    private const int LiteVersionQuestRewardPiastr = 200;

    /// <summary>
    /// Subscribes the reset handler, caches the shared highlight and task windows, and applies
    /// every quest lock. It then starts the black screen with СloseMap as its callback, so the
    /// scene switch happens while the screen is hidden.
    /// </summary>
    public override void Launch()
    {
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);

        highlight = NEW_UI_aditional.singletne.highlightInterface;
        task_wnd = NEW_UI_aditional.singletne.taskWindow;
        task_wnd.SetSizeInTheSea();

        // Fight bars are disabled only when their counter is non-zero.
        if (Events.FightBAR_cnt != 0)
        {
            Events.Singletone.DisableAllFightBars();
        }

        SetQuestParametersState(true);

        H_blackScreen.ShowBlackScreen(СloseMap);
    }

    /// <summary>
    /// One switch for the whole set of global locks: true when the quest starts, false in
    /// RestoreProfile. The pause button is made interactable with the inverse value.
    /// </summary>
    private void SetQuestParametersState(bool active)
    {
        isLockedMyCaptainHP = active;
        isLockedMyShipHP = active;
        isLockedIntestitialAdsInTutorial = active;
        isLockedEnemyShipParusHP = active;
        isLockedEnemyCaseParusHP = active;
        isDisabledShipRam = active;
        isDisabledArtefact = active;
        isDisabledAdditionalCannons = active;
        isDisabledEnemyFiring = active;
        isDisabledSave = active;
        isDisabledAnalytics = active;
        isDisabledBackButton = active;
        isDisabledMenuSettings = active;
        isDisabledLiteVersionVerification = active;
        isDisabledOpenWorldResourcesLoading = active;
        isDisabledTornado = active;
        isDisabledRainAndWind = active;
        isSearchAreaIncreased = active;
        isDisabledAmmunitionSwitch = active;
        isDisabledEnemyShipSpawning = active;
        SetInteractibleButton(btnPause.gameObject, !active);
    }

    /// <summary>
    /// FasterReload runs before the quest step on every frame.
    /// </summary>
    private void LateUpdate()
    {
        FasterReload();
        QuestLogic();
    }

    private void QuestLogic()
    {
        // Reports the state that was just left. Example: leaving ChooseShrapnel (value 4) sends
        // "04_ChooseShrapnel" to analytics and stores "04_04_ChooseShrapnel" as the saved step.
        // Entering None is reported, but leaving None is not.
        if (lastState != state && lastState != States.None)
        {
            string step = $"{(int) lastState:00}";
            string current_academy_quest_step = $"{step}_{lastState}";
            Analytics.singletone.EventQuestStepComplete("t_quest_4", current_academy_quest_step);
            PlayerPrefs.SetString("_current_academy_quest", "t_quest_4");
            PlayerPrefs.SetString("_current_academy_quest_step", $"04_{current_academy_quest_step}");
            PlayerPrefs.Save();
        }

        // Updated before the switch, so a state set inside the switch is reported on the next
        // frame.
        lastState = state;
        switch (state)
        {
            case States.SpawnEnemy:
                enemyShip = SpawnEnemyShip();
                state = States.SetupPlayerAndEnemy;
                break;
            // Runs only once, because ShowInformation parks the state at None until its window is
            // closed.
            case States.SetupPlayerAndEnemy:
                SetEnemyParameters();
                ResetShipTransform();
                // Turns the player ship 180 degrees around the vertical axis after its transform
                // is reset.
                T_Core.MyShip.transform.eulerAngles = new Vector3(0, 180, 0);
                ClearTrum();
                AddCannonBalls();
                H_camera.LookAtTarget(enemyShip.transform.position);
                ShowInformation("t_quest_4_shrapnel", States.ChooseAmmunitionShrapnel);
                DisableSpecialButtons(true);
                break;
            // Waits until the fight UI is visible, then points the player at the ammunition
            // button.
            case States.ChooseAmmunitionShrapnel:
                if (NEW_UI_aditional.singletne.UI_fight.activeSelf)
                {
                    H_Core.SetSlowMo(0);
                    isDisabledSpyGlass = true;
                    highlight.Set(true, btnChooseAmmunition.transform);
                    state = States.ChooseShrapnel;
                }

                break;
            // Once the ammunition list opens, only the shrapnel entry stays clickable.
            case States.ChooseShrapnel:
                if (isAmmunitionMenuOpen)
                {
                    ChooseSpecificCannonBall("AmmoS02");
                    state = States.ShowMessageShootShrapnel;
                }
                break;
            // When the list closes, the ammunition button is locked, so the loaded type stays as
            // chosen for the shot.
            case States.ShowMessageShootShrapnel:
                if (!isAmmunitionMenuOpen)
                {
                    SetInteractibleButton(btnChooseAmmunition.gameObject, false);
                    highlight.Set(false);
                    isDisabledSpyGlass = false;
                    ShowInformation("t_quest_4_shoot_shrapnel", States.WaitForTheShotShrapnel);
                    // The shot listener is added only here, so shots fired earlier are not
                    // counted.
                    InGameEventManager.Subsribe(InGameEvents.OnPlayerShoot, PlayerShot);
                    DisableSpecialButtons(false);
                }

                break;
            case States.WaitForTheShotShrapnel:
                // Shows the task again on any frame when its window is hidden.
                if (!task_wnd.gameObject.activeInHierarchy) task_wnd.SetCurrentTask("t_quest_4_shoot_shrapnel");
                if (isPlayerShot)
                {
                    task_wnd.SetCurrentTask();
                    isPlayerShot = false;
                    InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShot);
                    // WaitEndOfShotAnimation sets None at once, so this branch does not run again
                    // during the 3-second wait.
                    StartCoroutine(WaitEndOfShotAnimation(3f, States.ShowMessageChooseKnippel));
                }

                break;
            case States.ShowMessageChooseKnippel:
                ShowInformation("t_quest_4_knippeli", States.ChooseAmmunitionKnippel);
                break;
            // Unlike the shrapnel path, this step does not wait for the fight UI. It unlocks the
            // ammunition button that was locked after the first shot.
            case States.ChooseAmmunitionKnippel:
                SetInteractibleButton(btnChooseAmmunition.gameObject, true);
                DisableSpecialButtons(true);
                H_Core.SetSlowMo(0);
                isDisabledSpyGlass = true;
                highlight.Set(true, btnChooseAmmunition.transform);
                state = States.ChooseKnippel;
                break;
            case States.ChooseKnippel:
                if (isAmmunitionMenuOpen)
                {
                    ChooseSpecificCannonBall("AmmoK02");
                    state = States.ShowMessageShootKnippel;
                }

                break;
            case States.ShowMessageShootKnippel:
                if (!isAmmunitionMenuOpen)
                {
                    highlight.Set(false);
                    SetInteractibleButton(btnChooseAmmunition.gameObject, false);
                    isDisabledSpyGlass = false;
                    ShowInformation("t_quest_4_shoot_knippel", States.WaitForTheShotKnippel);
                    InGameEventManager.Subsribe(InGameEvents.OnPlayerShoot, PlayerShot);
                    DisableSpecialButtons(false);
                }

                break;
            case States.WaitForTheShotKnippel:
                if (!task_wnd.gameObject.activeInHierarchy) task_wnd.SetCurrentTask("t_quest_4_shoot_knippel");
                if (isPlayerShot)
                {
                    task_wnd.SetCurrentTask();
                    isPlayerShot = false;
                    InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShot);
                    isLockedEnemyShipParusHP = false;
                    // Unlocks the enemy sail HP and drops it to 5% of its maximum, rounded.
                    // Example: a maximum of 400 gives 20, down from the 80 set in
                    // SetEnemyParameters.
                    enemyShip.parus_HP.Set(Mathf.RoundToInt(enemyShip.Max_HP_parus.Get() * 0.05f));
                    StartCoroutine(WaitEndOfShotAnimation(3f, States.ShowMessageForBoarding));
                    isLockExitArea = true;
                }

                break;
            case States.ShowMessageForBoarding:
                ShowInformation("t_quest_4_start_abordage", States.BoardingProcess);
                break;
            // The boarding task is shown only until boarding mode starts and is cleared while
            // boarding runs. Once boarding has finished, the trophy highlight follows after
            // ANIMATION_LENGTH seconds.
            case States.BoardingProcess:
                if (!task_wnd.gameObject.activeInHierarchy && !Explore.AbordageMode)
                    task_wnd.SetCurrentTask("t_quest_4_start_abordage");
                if (Explore.AbordageMode)
                {
                    task_wnd.SetCurrentTask();
                }

                if (Explore.AbordageMode && Explore.BoardingFinished)
                {
                    HideAllNotify();
                    task_wnd.SetCurrentTask();
                    StartCoroutine(WaitTime(ANIMATION_LENGTH, HighlightTrophyShip));
                    state = States.None;
                }

                break;
            // Waits for the boarding result panel to close, which happens after the player picks a
            // ship.
            case States.WaitForPlayerSelectReward:
                if (!NewControlling.singletone.BoardingResult.activeSelf)
                {
                    highlight.Set(false);
                    task_wnd.SetCurrentTask();
                    HideAllNotify();
                    H_input.Show_Cursor();
                    H_input.SetCursorLockState();
                    ShowInformation("t_quest_4_leave_ship", States.OpenMap);
                }
                break;
            // Lifts the exit-area lock and hides and locks the cursor. When boarding mode ends, it
            // fades to black with CloseSea as the callback.
            case States.OpenMap:
                if (!task_wnd.gameObject.activeInHierarchy) task_wnd.SetCurrentTask("t_quest_4_leave_ship_task");
                isLockExitArea = false;

                if (!H_input.HideCursor)
                {
                    H_input.Hide_Cursor();
                    Cursor.lockState = CursorLockMode.Locked;
                }

                if (!Explore.AbordageMode)
                {
                    task_wnd.SetCurrentTask();
                    H_blackScreen.ShowBlackScreen(CloseSea);
                }

                break;
            // The bulk unlock clears the tutorial ads flag, so it is set again right after,
            // together with the timer-reset flag. Both stay set until OnDestroy.
            case States.RestoreProfile:
                SetQuestParametersState(false);
                isLockedIntestitialTimerReset = true;
                isLockedIntestitialAdsInTutorial = true;
                DisableSpecialButtons(false);
                SetInteracrableAllAmmunition(true);
                SetInteractibleButton(btnChooseAmmunition.gameObject, true);
                H_Core.GLOBAL_LOAD(false, true, false, false);
                RestoreTime(savedTime);
                task_wnd.SetSizeInTown();
                state = States.EnterToTown;
                break;
            // The state is set to WaitForTown before the call, so a callback that fires during the
            // call sets GiveReward and is not overwritten.
            case States.EnterToTown:
                state = States.WaitForTown;
                NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() =>
                {
                    state = States.GiveReward;
                });
                break;
            // Parks at None before opening the window, so the reward is shown only once.
            case States.GiveReward:
                state = States.None;
                ShowRewardWindow();
                break;
            // Both states wait for another piece of code to change the state.
            case States.FightEnded:
            case States.WaitForTown:
                break;
        }
    }

    protected override void OnResetProgress(object obj)
    {
        EndQuest();
    }

    /// <summary>
    /// Removes the reset listener and clears the two ad flags that RestoreProfile left set.
    /// </summary>
    private void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
        isLockedIntestitialTimerReset = false;
        isLockedIntestitialAdsInTutorial = false;
    }

    /// <summary>
    /// Runs after the post-boarding delay. It shows the blocking overlays, highlights the first
    /// child of the trophy ship icon and waits for the player's choice.
    /// </summary>
    private void HighlightTrophyShip()
    {
        //отключить кнопку ремонта, чтобы нельзя было ремонтировать эти корабли, пока они не перешли ко вам
        NewControlling.singletone.BRcannotRepair.SetActive(true);
        NewControlling.singletone.BRcannotDobor.SetActive(true);

        task_wnd.SetCurrentTask("t_quest_4_choose_ship");
        Transform betterShip = NewControlling.singletone.TrophyShipIcon.transform.GetChild(0);
        highlight.Set(true, betterShip, true);
        state = States.WaitForPlayerSelectReward;
    }

    /// <summary>
    /// Passing true locks the sails button and turns on the HP hint, morale hint, sails and
    /// cannon-rotation flags; passing false reverses all of them.
    /// </summary>
    private void DisableSpecialButtons(bool active)
    {
        SetInteractibleButton(btnSails.gameObject, !active);
        isDisabledHintHP = active;
        isDisabledHintMorale = active;
        isDisabledShipSails = active;
        isDisabledCannonRotation = active;
    }

    /// <summary>
    /// Finds the list entry for the given ammunition id and locks every entry. It then re-enables
    /// only that one and highlights it. The null checks only log, so execution continues.
    /// </summary>
    private void ChooseSpecificCannonBall(string cannonBallID)
    {
        Transform cannonBall = GetTransformOfCannonBall(cannonBallID);
        if (cannonBall == null) Log.OutError("cannonBall is null");
        SetInteracrableAllAmmunition(false);
        if (btnChooseAmmunition == null) Log.OutError("btnChooseAmmunition is null");
        SetInteractibleButton(btnChooseAmmunition.gameObject, false);
        SetInteractibleButton(cannonBall.gameObject, true);
        highlight.Set(true, cannonBall);
    }

    /// <summary>
    /// Black-screen callback from Launch. The chained assignment sets both the map's ship point and
    /// its virtual copy to the same fixed position; the player ship is then moved to the world
    /// origin.
    /// </summary>
    private void СloseMap()
    {
        NewGlobalMap singletone = NewGlobalMap.singletone;
        singletone.ShipPointVirtual = (singletone.ShipPoint.position = new Vector3(6.4f, 0f, -153.6f));
        NewGlobalMap.OFFSET = new Vector3(8.3f, 0f, -153.6f);
        T_Core.MyShip.transform.position = Vector3.zero;
        StartCoroutine(OpenSea());
    }

    /// <summary>
    /// The one-frame yields separate the academy unload from the time change.
    /// </summary>
    private IEnumerator OpenSea()
    {
        yield return null;
        UnloadAcademy(); //позиция будет сброшена в центральную (из-за локальной позиции отменившейся сцены)

        yield return null;
        SetTimeToDay(out savedTime);
        // Quest steps begin on the next LateUpdate while the additive scene may still be loading;
        // the black screen is hidden only after the load completes.
        state = States.SpawnEnemy;

        yield return SceneManager.LoadSceneAsync(additionalScene, LoadSceneMode.Additive);
        H_blackScreen.HideBlackScreen();
    }

    /// <summary>
    /// Searches the enemy ship list by id and spawns that ship 6 units behind the player. Example:
    /// a player at the origin facing +z gives (0, 0, -6). Returns null if the id is not found.
    /// </summary>
    public Ship SpawnEnemyShip()
    {
        for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "Пират_туториал")
            {
                Vector3 vecter = T_Core.MyShip.transform.forward * -6f + T_Core.MyShip.transform.position;
                return T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams[i], -1, 0, vecter.x, vecter.z, 15f, false, true, 0.1f, true, true, 0);
            }
        }
        return null;
    }

    /// <summary>
    /// Sets the enemy's sail and crew HP to 20% of their maxima, rounded; for example, a maximum of
    /// 150 gives 30. Then empties every artefact slot up to ArtefactsLimit and refreshes its
    /// artefacts.
    /// </summary>
    private void SetEnemyParameters()
    {
        enemyShip.parus_HP.Set(Mathf.RoundToInt(enemyShip.Max_HP_parus.Get() * 0.20f));
        enemyShip.team_HP.Set(Mathf.RoundToInt(enemyShip.Max_HP_team.Get() * 0.20f));
        for (int i = 0; i < enemyShip.ArtefactsLimit; i++)
        {
            enemyShip.ArtefactOnBoard[i] = 0;
            enemyShip.ArtefactTovar[i] = null;
        }

        enemyShip.ResetMyArtefacts();
    }

    /*--------------Подготовка Игрока------------------------------------------------------*/
    private bool IsItemCrewMan(Tovar t)
    {
        // True for the boarding, cannon and sail crew slot types.
        return t._Type == AWE_global.SlotType.Team_Abordage || t._Type == AWE_global.SlotType.Team_Canon ||
               t._Type == AWE_global.SlotType.Team_Parus;
    }

    /// <summary>
    /// For each profile item stored in the hold whose index appears in no equipped slot, removes
    /// its entire stock. Items with a negative product index are skipped. Ship parameters, mass and
    /// the hold and storage views are then recalculated.
    /// </summary>
    private void ClearTrum()
    {
        SaveDataProfile save = SavesManager.Profile;
        for (int i = 0; i < save.itemWhere.Length; i++)
        {
            if (save.itemWhere[i] == Itemtypes.trum)
            {
                bool isAbordage = false;
                for (int j = 0; j < save.allSlotsEqIndx.Length; j++)
                {
                    if (save.allSlotsEqIndx[j].Get() == i)
                    {
                        isAbordage = true;
                        break;
                    }
                }

                if (!isAbordage)
                {
                    if ((int) save.itemProduct[i] >= 0)
                    {
                        Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[(int) save.itemProduct[i]];
                        int count = save.GetTowarCountUNIVERSAL(t._SysIndex, 0);
                        save.DecTowarUNIVERSAL(t._SysIndex, count, 0);
                    }
                }
            }
        }

        ConfigPanel.CalculateShipParametrs(false, true);
        ConfigPanel.RecalcMass();
        Trum_managment_new.singletone.RefreshTrum();
        Trum_managment_new.singletone.RefreshStorage();
    }

    /// <summary>
    /// Adds 100 of each of three ammunition ids. Each of the three crew ranks gets a third of the
    /// crew maximum, using integer division, so a maximum of 100 gives 33 each. Finally selects
    /// ammunition slot 0 and refreshes the panel and ship parameters.
    /// </summary>
    private void AddCannonBalls()
    {
        var tovars = ConfigPanel.Singleton.TowarListLoad.Tovars;
        Tovar ammo = tovars.Find(t => t._ID == "AmmoB02");
        SavesManager.Profile.AddTovarUNIVERSAL(ammo._SysIndex, 100, 0, false, true);
        ammo = tovars.Find(t => t._ID == "AmmoS02");
        SavesManager.Profile.AddTovarUNIVERSAL(ammo._SysIndex, 100, 0, false, true);
        ammo = tovars.Find(t => t._ID == "AmmoK02");
        SavesManager.Profile.AddTovarUNIVERSAL(ammo._SysIndex, 100, 0, false, true);

        //добавить дополнительную команду
        int max = ConfigPanel.__TeamMAX / 3;
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, max, 0, false, true);
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, max, 0, false, true);
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, max, 0, false, true);

        NewControlling.singletone.SetAmunition(0, true);
        NewControlling.singletone.UpdatemainPanel();
        ConfigPanel.CalculateShipParametrs(true, true);
    }

    /// <summary>
    /// Each Potencial_Amun_Index entry points to a profile item, whose product index selects a
    /// Tovar. The method compares that Tovar's id and returns the AmunList entry at the same
    /// position, or null when nothing matches.
    /// </summary>
    private Transform GetTransformOfCannonBall(string cannonBallID)
    {
        for (int i = 0; i < NewControlling.singletone.Potencial_Amun_Index.Length; i++)
        {
            if (ConfigPanel.Singleton.TowarListLoad
                    .Tovars[(int)SavesManager.Profile.itemProduct[NewControlling.singletone.Potencial_Amun_Index[i]]]
                    ._ID == cannonBallID)
            {
                return NewControlling.singletone.AmunList[i].transform;
            }
        }

        return null;
    }

    /// <summary>
    /// Covers as many AmunList entries as Potencial_Amun_Index has elements.
    /// </summary>
    private void SetInteracrableAllAmmunition(bool status)
    {
        for (int i = 0; i < NewControlling.singletone.Potencial_Amun_Index.Length; i++)
        {
            NewControlling.singletone.AmunList[i].GetComponent<Button>().interactable = status;
        }
    }

    private bool isAmmunitionMenuOpen => NewControlling.singletone.AmunList_group.activeSelf;

    /// <summary>
    /// Only raises the flag; the active wait step consumes it.
    /// </summary>
    private void PlayerShot(object obj)
    {
        isPlayerShot = true;
    }

    /// <summary>
    /// StartCoroutine runs the body up to the first yield at once, so the state becomes None
    /// immediately. The delegate chooses the next state after the wait.
    /// </summary>
    private IEnumerator WaitTime(float time, H_Core.H_delegate LoadingMoment)
    {
        state = States.None;
        yield return new WaitForSeconds(time);
        LoadingMoment();
    }

    /// <summary>
    /// Same parking pattern, but it resumes at the given state after the wait.
    /// </summary>
    private IEnumerator WaitEndOfShotAnimation(float animationTime, States nextState)
    {
        state = States.None;
        yield return new WaitForSeconds(animationTime);
        state = nextState;
    }

    /// <summary>
    /// Parks at None; closing the text window resumes the machine at nextState.
    /// </summary>
    public void ShowInformation(string text, States nextState)
    {
        state = States.None;
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, null, null, "",
            currentEvent.NAME, () => { state = nextState; });
    }

    /* --------выполнение задибства---------*/
    private void CloseSea()
    {
        // Callback of the black screen started in the OpenMap state. Parking at None stops that
        // step from running again while the sea scene unloads.
        state = States.None;
        StartCoroutine(OpenMap(States.RestoreProfile));
    }

    /// <summary>
    /// Shows the global map, waits for the sea scene to unload, then continues at nextState and
    /// lifts the black screen.
    /// </summary>
    private IEnumerator OpenMap(States nextState)
    {
        NewGlobalMap.singletone.ShowMap(true);
        yield return SceneManager.UnloadSceneAsync(additionalScene);
        state = nextState;
        H_blackScreen.HideBlackScreen();
    }

    private void HideAllNotify()
    {
        // Sets every HideNotify entry to 0.
        for (int i = 0; i < H_Notify.HideNotify.Length; i++)
        {
            H_Notify.HideNotify[i] = 0f;
        }
    }

    private void GetLiteVersionQuestReward()
    {
        // Adds the fixed piastre amount to the saved profile.
        SavesManager.Profile.ChangePiastres(LiteVersionQuestRewardPiastr, true, false);
    }
}
