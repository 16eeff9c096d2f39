/*
 * Runs the first sailing tutorial as a state machine that LateUpdate advances once per frame.
 * Launch locks most controls and hides the switch behind a black screen, then loads the additive
 * sea scene. The player turns the ship against the wind, sets sail, reaches a checkpoint, uses
 * speed-up and reaches a second checkpoint. The sea scene is then unloaded for the global map,
 * where speed-up is taught again before town mode and the reward. While a tutorial window or a
 * scene transition is pending, the state is None so the frame logic idles, and the window's
 * callback sets the next state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using static NEW_UI_aditional;

public class TutorialQuest1 : AbstractQuest
{
    #region Logic parametrs

    [SerializeField] private Sprite[] questSprites;
    [SerializeField] private GameObject areaPrefab;

    /// <summary>
    /// Current step; None makes QuestLogic do nothing for that frame.
    /// </summary>
    private States state;
    /// <summary>
    /// Value of state at the end of the previous frame; used only to detect when a step has been
    /// left.
    /// </summary>
    private States lastState;
    private HighlightInterface highlight;
    private TaskWindow task_wnd;
    private bool isSpeedUpClicked = false;
    /// <summary>
    /// Current checkpoint instance; it is destroyed once the ship reaches it.
    /// </summary>
    private GameObject targetArea;
    /// <summary>
    /// Time of day captured by SetTimeToDay before the sea scene loads and handed back to
    /// RestoreTime on the global map.
    /// </summary>
    private float savedTime;

    private int currentShipDirection;

    /// <summary>
    /// Numbering is implicit from None = 0 upward, and the numbers appear in analytics step names,
    /// so reordering members changes the reported names.
    /// </summary>
    public enum States
    {
        None = 0,
        QuestPreparation,

        ShipRotate,
        ClosedInstructionForSails, // Closed instruction about the sail
        WaitForPlayerSetSail, // Player set sail ON

        WaitForPlayerReachFirstArea,

        ClosedInstructionForSpeedUPSea,
        ClickSpeedUPSea,
        WaitingForPlayerReachSecondArea, // Show second check point

        ClosedInstructionForSpeedUPGlobalMap,
        ClickSpeedUPSeaGlobalMap,

        WaitingForTownMode,

        GiveRewards
    }
    #endregion

    public override void Launch()
    {
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);

        // Cached here because every later step drives the same highlight and task window.
        highlight = NEW_UI_aditional.singletne.highlightInterface;
        task_wnd = singletne.taskWindow;
        task_wnd.SetSizeInTheSea();

        if (Events.FightBAR_cnt != 0)
            Events.Singletone.DisableAllFightBars();

        // Locks controls before the black screen so nothing can be used during the transition.
        SetQuestParametrsState(true);

        H_blackScreen.ShowBlackScreen(СloseMap);
    }

    private void СloseMap()
    {
        // The map ship point and its virtual copy are set to the same fixed position; OFFSET
        // differs from them only on x.
        NewGlobalMap.singletone.ShipPoint.position = new Vector3(6.4f, 0, -153.6f);
        NewGlobalMap.singletone.ShipPointVirtual = new Vector3(6.4f, 0, -153.6f);
        NewGlobalMap.OFFSET = new Vector3(8.3f, 0, -153.6f);

        T_Core.MyShip.transform.position = Vector3.zero;

        StartCoroutine(OpenSea());
    }
    /// <summary>
    /// The frame yields spread the academy unload, the day switch and the additive scene load over
    /// separate frames. state stays None until the scene has finished loading, so no step runs
    /// against a half-loaded scene.
    /// </summary>
    private IEnumerator OpenSea()
    {
        yield return null;
        UnloadAcademy();
        yield return null;

        SetTimeToDay(out savedTime);

        yield return null;
        yield return SceneManager.LoadSceneAsync(additionalScene, LoadSceneMode.Additive);

        state = States.QuestPreparation;

        H_blackScreen.HideBlackScreen();
    }
    private void LateUpdate()
    {
        QuestLogic();
    }

    private void QuestLogic()
    {
        #region Analytics sending
        // A step is reported when it is left, including a change into None while a window is open.
        // The change out of None is skipped, so each step is counted once.
        if (lastState != state && lastState != States.None)
        {
            // Pads the enum number to two digits: ShipRotate (2) gives "02_ShipRotate", and the
            // saved step becomes "01_02_ShipRotate".
            string stateValue = ((int)lastState).ToString();
            while (stateValue.Length < 2) stateValue = "0" + stateValue;
            string eventName = stateValue + "_" + lastState.ToString();
            Analytics.singletone.EventQuestStepComplete("t_quest_1", eventName);

            PlayerPrefs.SetString("_current_academy_quest", "t_quest_1");
            PlayerPrefs.SetString("_current_academy_quest_step", $"01_{eventName}");

            PlayerPrefs.Save();
        }
        // Updated every frame, after the comparison above, so a change is seen exactly once.
        lastState = state;
        #endregion
        #region Logic realization

        switch (state)
        {
            case States.None:
                break;

            case States.QuestPreparation:
                {
                    // SetQuestParametrsState also disables rotation, so rotation is switched back
                    // on right after; this order keeps only turning available.
                    SetQuestParametrsState(true);
                    SpawnShip();
                    isDisabledShipRotation = false;

                    ShowWindInformation(States.ShipRotate);
                    break;
                }
            case States.ShipRotate:
                {
                    // The task is set again whenever the window has been hidden. Key slots 2 and 3
                    // from the settings are shown by their KeyCode names as task parameters.
                    if (task_wnd.gameObject.activeInHierarchy == false)
                    {
                        string roteRight = ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[2]).ToString();
                        string roteLeft = ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[3]).ToString();

                        task_wnd.SetCurrentTask("t_quest_1_wind_task", new string[] { roteRight, roteLeft });
                    }

                    // Passes only when the ship's heading is more than about 178 degrees away from
                    // GetWindDirection; see IsShipDirectedByTheWind.
                    if (IsShipDirectedByTheWind())
                    {
                        isDisabledShipRotation = true;
                        task_wnd.SetCurrentTask(null);
                        highlight.gameObject.SetActive(false);
                        StopShipRotation();

                        ShowInformationWindow("t_quest_1_set_sail", States.ClosedInstructionForSails);
                    }

                    break;
                }
            case States.ClosedInstructionForSails:
                {
                    isDisabledShipSails = false;
                    SetInteractibleButton(btnSails.gameObject, true);
                    highlight.Set(true, btnSails.transform.GetChild(0).transform, true, 1.0f);

                    targetArea = SpawnAreaInFrontOfShip(4.5f);
                    // On a missing checkpoint the quest stops in None and stays there.
                    if (targetArea == null)
                    {
                        Debug.LogError("QUEST 1: First blue area didn't spawned");
                        state = States.None;
                        break;
                    }

                    state = States.WaitForPlayerSetSail;
                    break;
                }
            case States.WaitForPlayerSetSail:
                {
                    // Polls the target speed each frame. Once it passes 0.4, Toggle_Speed is
                    // called and all controls are locked again, so the ship keeps sailing without
                    // player input.
                    if (T_Core.MyShip.Ship_TargetSpeed > 0.4)
                    {
                        NewControlling.singletone.Toggle_Speed();

                        SetQuestParametrsState(true);
                        highlight.gameObject.SetActive(false);
                        state = States.WaitForPlayerReachFirstArea;
                    }

                    break;
                }
            case States.WaitForPlayerReachFirstArea:
                {
                    // Wait for player
                    if (IsPlayerReachedArea(T_Core.MyShip.transform.position, targetArea.transform.position))
                    {
                        Destroy(targetArea);
                        ShowInformationWindow("t_quest_1_sea_speedUP", States.ClosedInstructionForSpeedUPSea);
                    }

                    break;
                }
            case States.ClosedInstructionForSpeedUPSea:
                {
                    // Pauses the game and sets the sail and speed icon values before the button is
                    // shown. SetQuestParametrsState disables every UI button, including speed-up,
                    // so the speed-up button is re-enabled after it; swapping these two calls
                    // would leave the highlighted button unusable.
                    isIgnoreDisableSpeedUpInRoom = true;
                    H_Core.Pause = true;

                    NewControlling.singletone.Set_spd_Icon(100);
                    NewControlling.singletone.SetParusSpeed(1f);

                    highlight.Set(true, btnSpeedUP.transform, true, 1.0f);
                    SetQuestParametrsState(true);
                    SetInteractibleButtonSpeedUP(true);

                    targetArea = SpawnAreaInFrontOfShip(7f);
                    if (targetArea == null)
                    {
                        Debug.LogError("QUEST 1: Second blue area didn't spawned");
                        state = States.None;
                        break;
                    }

                    // The flag is cleared before subscribing, so a click from an earlier step
                    // cannot skip this one.
                    isSpeedUpClicked = false;
                    InGameEventManager.Subsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);

                    state = States.ClickSpeedUPSea;
                    break;
                }
            case States.ClickSpeedUPSea:
                {
                    // Pause is set again every frame while the player has not clicked speed-up.
                    H_Core.Pause = true; // Update pause
                    if (isSpeedUpClicked)
                    {
                        InGameEventManager.Unsubsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                        H_Core.Pause = false;

                        SetQuestParametrsState(true);
                        highlight.gameObject.SetActive(false);
                        state = States.WaitingForPlayerReachSecondArea;
                    }

                    break;
                }
            case States.WaitingForPlayerReachSecondArea:
                {
                    // Wait for player
                    if (IsPlayerReachedArea(T_Core.MyShip.transform.position, targetArea.transform.position))
                    {
                        Destroy(targetArea);
                        // Set to None before the black screen so nothing runs during the
                        // transition; CloseSea then continues through OpenMap.
                        state = States.None;

                        H_blackScreen.ShowBlackScreen(CloseSea);
                    }

                    break;
                }

            case States.ClosedInstructionForSpeedUPGlobalMap:
                {
                    // Same setup as the sea speed-up step but without pausing and without a
                    // checkpoint, because this step runs on the global map.
                    highlight.Set(true, btnSpeedUP.transform, true, 1.0f);
                    SetQuestParametrsState(true);
                    SetInteractibleButtonSpeedUP(true);

                    isSpeedUpClicked = false;
                    InGameEventManager.Subsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);

                    state = States.ClickSpeedUPSeaGlobalMap;
                    break;
                }
            case States.ClickSpeedUPSeaGlobalMap:
                {
                    if (isSpeedUpClicked)
                    {
                        InGameEventManager.Unsubsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                        // Releases the tutorial locks and the speed-up override, returns to town
                        // through GLOBAL_LOAD and restores the time of day saved before the sea
                        // scene. The quest then waits in WaitingForTownMode until the map callback
                        // moves it to GiveRewards.
                        isIgnoreDisableSpeedUpInRoom = false;
                        isLockedIntestitialTimerReset = true;

                        highlight.Set(false);

                        SetQuestParametrsState(false);

                        H_Core.GLOBAL_LOAD(false, true);

                        RestoreTime(savedTime);
                        task_wnd.SetSizeInTown();

                        state = States.WaitingForTownMode;

                        SavesManager.Profile.analitics.lastTimeOnAcademyQuest1 = SavesManager.Profile.analitics.absGameplayTime;

                        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() =>
                        {
                            state = States.GiveRewards;
                        });
                    }
                    break;
                }
            // Runs for one frame only, then drops to None.
            case States.GiveRewards:
                {
                    GiveReward();
                    state = States.None;
                    break;
                }
            case States.WaitingForTownMode:
                {
                    break;
                }
        }
        #endregion
    }

    protected override void OnResetProgress(object obj)
    {
        EndQuest();
    }
    private void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
        // These flags are cleared on destroy so the ad and timer locks do not outlive the quest.
        isLockedIntestitialTimerReset = false;
        isLockedIntestitialAdsInTutorial = false;
    }

    /// <summary>
    /// true locks gameplay controls, disables UI buttons and sets all listed tutorial flags; false
    /// undoes all of it. Per-step unlocks are applied after a call with true.
    /// </summary>
    private void SetQuestParametrsState(bool active)
    {
        DisableAllControl(active);

        DisableAllUIButtons(!active);

        isLockedIntestitialAdsInTutorial = active;
        isDisabledArtefact = active;
        isDisabledBackButton = active;
        isDisabledMenuSettings = active;
        isDisableFirstPersonMode = active;
        isDisabledWindChanging = active;
        isDisabledOpenWorldResourcesLoading = active;
        isDisabledLiteVersionVerification = active;
        isDisabledRainAndWind = active;
        isDisabledTornado = active;
        isDisabledSave = active;
        isDisabledAnalytics = active;
        isDisabledHintHP = active;
        isDisabledHintMorale = active;
        isDisabledEnemyShipSpawning = active;
    }
    private void DisableAllControl(bool action)
    {
        isDisabledPointToSwim = action;
        isDisabledShipRotation = action;
        isDisabledShipSails = action;
        isDisabledSpyGlass = action;
        isDisabledJournalCall = action;
        isDisabledMapMovement = action;
    }
    /// <summary>
    /// status is interactability: false disables, true enables. It covers the config panel buttons,
    /// the fixed HUD buttons and the speed-up button.
    /// </summary>
    public void DisableAllUIButtons(bool status)
    {
        for (int i = 0; i < ConfigPanel.Singleton.buttonsCONFIG.Length; i++)
        {
            SetInteractibleButton(ConfigPanel.Singleton.buttonsCONFIG[i], status);
        }

        SetInteractibleButton(btnHelpMobile.gameObject, status);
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
        SetInteractibleButton(btnPause.gameObject, status);
        SetInteractibleButton(btnNetwork.gameObject, status);
        SetInteractibleButton(btnNetworkRegion.gameObject, status);
    }
    private void SetInteractibleButtonSpeedUP(bool status)
    {
        // SpeedUp separate, because of their cooldown when he turns on 
        if (btnSpeedUP != null)
        {
            if (btnSpeedUP.GetComponent<ButtonSpeedUpDown>() != null)
            {
                btnSpeedUP.GetComponent<ButtonSpeedUpDown>().DisableIcon(status);
            }
            SetInteractibleButton(btnSpeedUP.gameObject, status);
        }
    }
    /// <summary>
    /// percent is 1 at 0 degrees difference and 0 at 180. For example, a difference of 179 gives
    /// about 0.0056, which passes; 170 gives about 0.056, which does not. The threshold 0.01 means
    /// the difference must exceed 178.2 degrees.
    /// </summary>
    private bool IsShipDirectedByTheWind()
    {
        float angle = Mathf.DeltaAngle(T_Core.MyShip.Ship_RotationCurr360, T_Core.MyShip.GetWindDirection());
        float percent = 1.0f - (Mathf.Abs(angle) / 180.0f);

        return percent < 0.01f;
    }
    /// <summary>
    /// Returns -1 for a positive signed difference and 1 otherwise, including exactly 0.
    /// </summary>
    private int NeedShipDirectionByTheWind()
    {
        float angle = Mathf.DeltaAngle(T_Core.MyShip.Ship_RotationCurr360, T_Core.MyShip.GetWindDirection());
        if (angle > 0)
            return -1;
        else
            return 1;
    }
    public void ShowWindInformation(States nextState)
    {
        // Idles the state machine until the window's close callback sets nextState.
        state = States.None;

        string[] param = new string[] { "t_quest_1_wind" };
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_quest_1_wind_marker", param, null, "", currentEvent.NAME, () => { state = nextState; });
    }
    public void ShowInformationWindow(string text, States nextState)
    {
        state = States.None;

        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, null, null, "", currentEvent.NAME, () => { state = nextState; });
    }
    private void SpawnShip()
    {
        // Zeroes speed and faces the ship 145 to 160 degrees from the wind direction on a random
        // side, so the player always has to turn the ship to pass ShipRotate. The camera angle
        // follows the new heading with a fixed 165 degree offset.
        ResetShipTransform();

        T_Core.MyShip.Ship_CurrentSpeed = T_Core.MyShip.Ship_TargetSpeed = 0.0f;
        int plusMinus = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
        float angle = T_Core.MyShip.GetWindDirection() - UnityEngine.Random.Range(145f, 160f) * plusMinus;

        T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, angle, 0f);
        T_Core.MyShip.Ship_RotationCurr360 = angle;
        H_camera.CurCamera.Rot_Z = T_Core.MyShip.Ship_RotationCurr360 - 165;
    }
    /// <summary>
    /// Compares squared distances, so the radius is 0.9 units. For example, an offset of (0.5, 0,
    /// 0.7) gives 0.74, which is less than 0.81, so it counts as reached.
    /// </summary>
    private bool IsPlayerReachedArea(Vector3 player, Vector3 target)
    {
        float desiredRadiusSqr = 0.9f * 0.9f;
        float range = (player - target).sqrMagnitude;

        return range < desiredRadiusSqr;
    }

    private void CloseSea()
    {
        StartCoroutine(OpenMap());
    }
    private IEnumerator OpenMap()
    {
        // The map is shown before the sea scene is unloaded, and the black screen is lifted only
        // after the unload finishes.
        NewGlobalMap.singletone.ShowMap(true, null, false);
        yield return SceneManager.UnloadSceneAsync(additionalScene);

        H_blackScreen.HideBlackScreen();
        ShowInformationWindow("t_quest_1_map_speedUP", States.ClosedInstructionForSpeedUPGlobalMap);
    }

    /// <summary>
    /// Event handler for OnSpeedUpToogle; the polling step reads the flag on the next frame.
    /// </summary>
    private void SpeedUpClicked(object obj)
    {
        isSpeedUpClicked = true;
    }
    private GameObject SpawnAreaInFrontOfShip(float distance)
    {
        // Uses the ship's negative forward axis and keeps the ship's height, so the area lies on
        // the ship's plane at the given distance along -forward.
        Vector3 frontPos = -distance * T_Core.MyShip.transform.forward + T_Core.MyShip.transform.position;
        frontPos.y = T_Core.MyShip.transform.position.y;

        return Instantiate(areaPrefab, frontPos, Quaternion.identity);
    }
}
