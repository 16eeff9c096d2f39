/*
 * Runs a wave-based arena on a land location. Prepare loads the arena scene, places the player and
 * parks the ship, and then Update drives a step machine every frame through QuestsUpdate. The
 * current step is the param_int_save index into the arena command's landTasks.conditions list, and
 * each handler moves it forward, usually to that step's nextTask. Waves are spawned from a point
 * budget that grows with waveNumber, each cleared wave adds points, and a two-button window lets
 * the player cash out or go on. Death or cashing out pays piastres through GiveReward. The static
 * wave and point counters are shared and are reset by Prepare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExploreLandingArena : ExploreLandingQuest
{
    /// <summary>
    /// Current wave, starting at 1. It is static so the static GetPoints can read it, and it
    /// survives between arena runs until Prepare resets it.
    /// </summary>
    private static int waveNumber = 0;
    /// <summary>
    /// Points built up from cleared waves. AddPoints adds waveNumber * incPointsPerWave to it, so
    /// after waves 1..n it equals GetPointsForWave(n).
    /// </summary>
    private static int pointsTotal = 0;
    private static readonly int incPointsPerWave = 200;
    /// <summary>
    /// Checkpoint size: on death the payout is rounded down to a multiple of this many waves.
    /// </summary>
    private static readonly int checkPointWaves = 5;
    /// <summary>
    /// Seconds between the last enemy dying and the wave's points being added.
    /// </summary>
    private float pauseDuration = 1.5f;
    /// <summary>
    /// Latches once the player dies, so Update starts ShowLoseMessage only once.
    /// </summary>
    private bool deathAnimationStarted = false;
    /// <summary>
    /// True while WaitAfterWave is pending. It stops the DefeatEnemies step from starting a second
    /// coroutine on each frame of the pause.
    /// </summary>
    private bool pauseBetweenWaves = false;

    private ArenaVariableStore arenaVariableStore;

    public static int PointsTotal
    {
        get { return pointsTotal; }
        set { pointsTotal = value; }
    }

    /// <summary>
    /// Resets the counters and the command's step index to 0 before any step runs. After loading,
    /// the arena scene is made active, so enemies instantiated later are placed in it.
    /// </summary>
    public override IEnumerator Prepare(TerrianIniter currentIsland_)
    {
        PointsTotal = 0;
        waveNumber = 1;
        explore = Explore.Singletone;
        explore.ArenaUI.SetActive(true);
        explore.ArenaPointsText.text = PointsTotal.ToString();
        explore.ArenaTimeLeftText.text = waveNumber.ToString();
        explore.Totems.SetActive(false);

        if (Explore.ArenaAnsver != null)
        {
            // Restarts the step machine at the first condition.
            Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save = 0;
            Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.lvlOfLandGameplay = 0;
        }
        Explore.AgrRadius = 2.42f;

        explore.LandQwestWin.SetActive(false);
        // The scene to load comes from the command. The field is then reassigned to the arena
        // scene name, which is what gets looked up and activated.
        explore.mainlandScene = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_strLOC;
        yield return SceneManager.LoadSceneAsync(explore.mainlandScene, LoadSceneMode.Additive);
        Explore.Level_Type = 1;
        explore.mainlandScene = "LOCATION_LAND_arena";
        Scene exploreLandingScene = SceneManager.GetSceneByName(explore.mainlandScene);
        if (!exploreLandingScene.isLoaded)
        {
            Debug.LogError("exploreSceneNotLoaded");
        }
        SceneManager.SetActiveScene(exploreLandingScene);

        // Spawn points, the fire camp and the escape object all come from this store, and the wave
        // spawner reads its enemySpawnPoints later.
        arenaVariableStore = FindObjectOfType<ArenaVariableStore>();

        if (fire_camp == null)
        {
            fire_camp = arenaVariableStore.fireCamp;
        }
        if (escaper == null)
        {
            escaper = arenaVariableStore.escapeLand;
        }
        explore.Personague.position = arenaVariableStore.playerSpawnPoint.position;

		// Parks the ship at the origin, makes it kinematic, disables its collider and script, and
		// sets fixed rotations, so it stays put during the arena.
		T_Core.MyShip.PrevMustBeHere =
			T_Core.MyShip.MustBeHereSmooth =
				T_Core.MyShip.MustBeHere =
					T_Core.MyShip.transform.position = new Vector3(0, 0, 0);
        (T_Core.MyShip.GetComponent<Rigidbody>()).isKinematic = true;
        (T_Core.MyShip.GetComponent<CapsuleCollider>()).enabled = false;
        T_Core.MyShip.enabled = false;
        T_Core.MyShip.MyNewVisualTransform.localRotation = Quaternion.Euler(0, 0, 0);
        T_Core.MyShip.MyVisualTransform.localRotation = Quaternion.Euler(90, 0, 0);
        T_Core.MyShip.transform.rotation = Quaternion.Euler(0, -95.5f, 0);

        explore.JungleSound.Play();
        explore.SeaAmbient.volume = 0.11f;
        explore.BoardingSound.Stop();
        CompleteArenaMainQuest();
        // Cache of every Skeleton in the loaded scene. The spawning methods refresh it after each
        // spawn so new enemies are included.
        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
    }

    /// <summary>
    /// Death is checked before the step machine runs, and the step machine keeps ticking after
    /// death.
    /// </summary>
    public override void Update()
    {
        if (Explore.Singletone.PlayerDied && !deathAnimationStarted)
        {
            deathAnimationStarted = true;
            StartCoroutine(ShowLoseMessage());
        }
        QuestsUpdate();
    }

   /// <summary>
   /// Marks the arena event in the events list as done, adding to the legend and quest statistics
   /// where flagged, and clears its new-journal marker. Only the first event with a matching ID is
   /// handled.
   /// </summary>
   private void CompleteArenaMainQuest()
    {
        foreach (var Q in Events.Singletone.NewEventsList)
        {
            if (Q.ID == "DLC_Town_Arena")
            {
                Q.ENABLE.Set(0);
                if (Q.IS_LEGEND == true)
                    SavesManager.Statictics.legendsDone++;
                if (Q.HAVE_QWEST == true)
                    SavesManager.Statictics.questsDone++;
                Events.Singletone.ResetEventParams(Q);
                if (Q.NewQwestInJournal == true)
                {
                    Q.NewQwestInJournal = false;
                    Events.Singletone.CheckNewJournalMessage();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Waits 3 seconds, then pauses the game and shows the loss text with GetPoints. Because
    /// PlayerDied is set by then, that value is rounded down to the last checkpoint. The same
    /// amount is paid through GiveReward.
    /// </summary>
    private IEnumerator ShowLoseMessage()
    {
        yield return new WaitForSeconds(3);
        H_Core.Pause = true;
        H_input.Show_Cursor();
        Cursor.lockState = CursorLockMode.None;
        H_Message.ShowMessage(TextModify("DLC_Town_Arena_Lost", GetPoints().ToString()), "OK", DisablePause);
        GiveReward();
        H_Leaderboards.ShowLeaderboardAfterBlackscreen();
    }

    /// <summary>
    /// Pays nothing when the points are zero or negative. That happens, for example, when the
    /// player dies before reaching the first checkpoint.
    /// </summary>
    private void GiveReward()
    {
        int points = GetPoints();
        if (points > 0)
        {
            SavesManager.Profile.ChangePiastres(points);
            Analytics.singletone.EventPiastrIn("ArenaReward", points.ToString());
            H_Leaderboards.AddScoreToArenaLeaderboard(points);
        }
    }

    private void DisablePause()
    {
        H_Core.Pause = false;
    }

    /// <summary>
    /// Exit happens in ExitArena, once the black screen has been shown.
    /// </summary>
    private void GetRewardChoosen()
    {
        H_blackScreen.ShowBlackScreen(ExitArena);
    }

    /// <summary>
    /// Leaves the location: it switches back to the main camera and leaves boarding, then hides the
    /// black screen and shows the leaderboard.
    /// </summary>
    private void ExitArena()
    {
        Explore.PlayerExitFromLocation = true;
        H_camera.ChangeCamera("H_Camera_Main");
        explore.ExitBoarding(true, false);
        Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
        H_blackScreen.HideBlackScreen();
        H_Leaderboards.ShowLeaderboardAfterBlackscreen();
    }

    /// <summary>
    /// Runs the handler for the current step every frame. Handlers that finish immediately advance
    /// the index themselves, and the others are simply polled again on the next frame. It does
    /// nothing if there is no arena command or the index is past the last condition.
    /// </summary>
    protected override void QuestsUpdate()
    {
        if (Explore.ArenaAnsver == null)
        {
            return;
        }
        List<LandTaskCondition> quests = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions;
        int_z conditionIndex = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save;
        if (conditionIndex >= quests.Count)
        {
            return;
        }
        switch (quests[conditionIndex].type)
        {
            case (LandTaskTypes.ShowMessage):
                LandQuestMessage(quests[conditionIndex]);
                break;
            case (LandTaskTypes.AgroEnemies):
                LandQuestAgroEnemies();
                break;
            case (LandTaskTypes.VisitPoint):
                LandQuestVisitPoint(quests[conditionIndex]);
                break;
            case (LandTaskTypes.DefeatEnemies):
                // Once no enemies remain, the step is advanced after the pause by WaitAfterWave,
                // not here.
                if (!CheckForEnemies() && !pauseBetweenWaves)
                {
                    pauseBetweenWaves = true;
                    StartCoroutine(WaitAfterWave());
                }
                break;
            case (LandTaskTypes.BranchingToDifOptions):
                // Same list as quests[conditionIndex].options.
                List<OptionsForTask> options = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions[Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save].options;
                LandQuestBranchingToDifOptions(options);
                break;
            case (LandTaskTypes.AddItem):
                LandQuestAddItem(quests[conditionIndex]);
                break;
            case (LandTaskTypes.SpounEnemy):
                LandQuestSpounEnemy(quests[conditionIndex]);
                break;
            case (LandTaskTypes.HealPlayer):
                LandQuestHealPlayer(quests[conditionIndex]);
                break;
            case (LandTaskTypes.WaitTime):
                LandQuestWaitTime(quests[conditionIndex]);
                break;
            case (LandTaskTypes.ArenaWave):
                LandQuestArenaWave(quests[conditionIndex]);
                break;
            case (LandTaskTypes.ShowMultiChoiceWindow):
                LandQuestShowMultiChoiceWindow(quests[conditionIndex]);
                break;
            case (LandTaskTypes.KillEnemies):
                LandQuestKillEnemies();
                break;
            case (LandTaskTypes.EndWave):
                ArenaEndWave(quests[conditionIndex]);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Points are added before the step advances, and the flag is cleared only after it. As a
    /// result, the next frame is already on the following step and will not see DefeatEnemies
    /// again.
    /// </summary>
    private IEnumerator WaitAfterWave()
    {
        yield return new WaitForSeconds(pauseDuration);
        AddPoints();
        LandQuestNextStep();
        pauseBetweenWaves = false;
    }

    /// <summary>
    /// Called every frame while on this step. The IsOpened check stops the window from being opened
    /// again each frame. boolParams[0] and [1] decide whether each button gets a handler. The text
    /// gets PointsTotal and the cumulative total if the next wave is cleared too: at wave 3 that is
    /// GetPointsForWave(4) = 10 * 200 = 2000.
    /// </summary>
    protected void LandQuestShowMultiChoiceWindow(LandTaskCondition task)
    {
        if (!H_Message.singletone.IsOpened())
        {
            H_input.Show_Cursor();
            Cursor.lockState = CursorLockMode.None;
            Action firstChoiceAction = task.boolParams[0] ? new Action(OnMultiChoiceFirstChoiceBtn) : null;
            Action secondChoiceAction = task.boolParams[1] ? new Action(OnMultiChoiceSecondChioceBtn) : null;
            H_Message.ShowMessageChoice(TextModify(task.stringParams[0], PointsTotal.ToString(), GetPointsForWave(waveNumber + 1).ToString()), task.stringParams[2], task.stringParams[4], firstChoiceAction, secondChoiceAction);

        }
    }

    /// <summary>
    /// Gets the localized text and turns '#' into line breaks. It swaps the @{ and }@ markers for
    /// orange color tags before string.Format runs, so their braces are not read as format items.
    /// </summary>
    string TextModify(string task, params string[] args)
    {
        string ret = H_Localization.GetTextLang(task).Replace('#', '\n');
        ret = ret.Replace("@{", "<color=#FF7700FF>");
        ret = ret.Replace("}@", "</color>");
        if (args != null)
        {
            ret = string.Format(ret, args);
        }
        return (ret);
    }

    protected void LandQuestArenaWave(LandTaskCondition task)
    {
        LandQuestSpounForArena(task);
    }

    protected override void LandQuestNextStep(int step)
    {
        Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save = step;
    }
    /// <summary>
    /// Must run while param_int_save still points at the step being finished, because it reads that
    /// step's nextTask.
    /// </summary>
    protected override void LandQuestNextStep()
    {
        int step = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions[Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save].nextTask;
        LandQuestNextStep(step);
    }

    protected override void LandQuestAgroEnemies()
    {
        // Raises the enemy aggro radius from the 2.42 set in Prepare.
        Explore.AgrRadius = 3.42f;
        LandQuestNextStep();
    }

    /// <summary>
    /// Spawns one enemy of the first EnemiesTypes entry whose Rank matches. If no rank matches, the
    /// step is skipped. floatParams[0..2] give the position, and intParams[0..2] give shots, block
    /// chance and fast reload (any nonzero value means true).
    /// </summary>
    protected override void LandQuestSpounEnemy(LandTaskCondition task)
	{
		EnemiesRankPrefabs enemiesPrefabs = null;
		for (int i = 0; i < explore.EnemiesTypes.Count; i++)
        {
            if (explore.EnemiesTypes[i].Rank == task.enemyRank)
            {
                enemiesPrefabs = explore.EnemiesTypes[i];
                break;
            }
        }
        if (enemiesPrefabs == null)
        {
            LandQuestNextStep();
            return;
        }
        int prefIndex = UnityEngine.Random.Range(0, enemiesPrefabs.Prefabs.Count);
        GameObject sk = Instantiate(
            enemiesPrefabs.Prefabs[prefIndex], 
            new Vector3(task.floatParams[0], task.floatParams[1], task.floatParams[2]),
            H_math.ZeroAngle
        );
        sk.transform.LookAt(explore.Personague.position);
        Skeleton sc = sk.GetComponent<Skeleton>();
        sc.Shoots = task.intParams[0];
        sc.BlockChance = task.intParams[1];
        sc.FastReload = task.intParams[2] == 0 ? false : true;
        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        LandQuestNextStep();
    }

    /// <summary>
    /// Used when the arena command is missing: it logs the error and leaves the arena without
    /// paying a reward.
    /// </summary>
    private void OnMultiChoiceInternalError(string str)
    {
        Debug.LogError(str);
        GetRewardChoosen();
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }
    /// <summary>
    /// Cash-out choice. A non-empty stringParams[1] becomes the next quest. GiveReward runs before
    /// the step index changes, so GetPoints still sees the multi-choice step and pays PointsTotal.
    /// The step then becomes intParams[0], and the arena is exited.
    /// </summary>
    protected override void OnMultiChoiceFirstChoiceBtn()
    {
        if (Explore.ArenaAnsver == null)
        {
            OnMultiChoiceInternalError("Explore.ArenaAnsver is null");
            return;
        }
        CMD scr = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE];
        if (scr == null)
        {
            OnMultiChoiceInternalError("Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE] is null");
            return;
        }
        List<LandTaskCondition> cond = scr.landTasks.conditions;
        int_z condInd = scr.param_int_save;
        if (cond[condInd].stringParams[1] != string.Empty)
        {
            Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.nextQuest = cond[condInd].stringParams[1];
        }
        GiveReward();
        Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save = cond[condInd].intParams[0];
        GetRewardChoosen();
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Continue choice. A non-empty stringParams[3] becomes the next quest, and the step jumps to
    /// intParams[1]. It pays no reward and stays in the arena.
    /// </summary>
    protected override void OnMultiChoiceSecondChioceBtn()
    {
        if (Explore.ArenaAnsver == null)
        {
            OnMultiChoiceInternalError("Explore.ArenaAnsver is null");
            return;
        }

        CMD scr = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE];
        if (scr == null)
        {
            OnMultiChoiceInternalError("Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE] is null");
            return;
        }

        List<LandTaskCondition> cond = scr.landTasks.conditions;
        int_z condInd = scr.param_int_save;
        if (cond[condInd].stringParams[3] != string.Empty)
        {
            Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.nextQuest = cond[condInd].stringParams[3];
        }
        Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save = cond[condInd].intParams[1];
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void LandQuestSpounForArena(LandTaskCondition task)
    {
        LandQuestSpounWave(task);
        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        LandQuestNextStep();
    }

    /// <summary>
    /// Budget is waveNumber * 4 + 5 (wave 1: 9, wave 3: 17). Each pick subtracts the enemy's
    /// CostPoints, and the loop ends only when no enemy passes CanGetThisUnit for the remaining
    /// budget.
    /// </summary>
    private void LandQuestSpounWave(LandTaskCondition task)
    {
        int currentWavePoints = waveNumber * 4 + 5;
        while (true)
        {
            List<int> availableEnemies = LandQuestGetMaxUnitRang(currentWavePoints);
            if (availableEnemies.Count == 0)
            {
                break;
            }
            int selectedEnemy = UnityEngine.Random.Range(0, availableEnemies.Count);
            EnemySettings es = explore.ArenaEnemyList[availableEnemies[selectedEnemy]];
            currentWavePoints -= es.CostPoints;
            Vector3 spawnPoint = arenaVariableStore.enemySpawnPoints[UnityEngine.Random.Range(0, arenaVariableStore.enemySpawnPoints.Count)].position;
            GameObject enemy = Instantiate(
            es.GetRandomModel(),
            spawnPoint,
            H_math.ZeroAngle
            );
            enemy.transform.LookAt(explore.Personague.position);
            Skeleton ske = enemy.GetComponent<Skeleton>();
            // Crab models are scaled down to 80%.
            if (ske.IsCrabe)
            {
                Vector3 temp = enemy.transform.localScale;
                temp *= 0.8f;
                enemy.transform.localScale = temp;
            }
            // Damage and HP scale by 1% for each wave after the first, using float division. At
            // wave 11 both factors are 1.1, so a 100 HP enemy gets 110.
            ske.DmgBuff = 1 + (waveNumber - 1.0f)/100;
            ske.HP = es.HP + es.HP*((waveNumber - 1.0f)/100);
            ske.BlockChance = es.BlockChance;
            ske.Shoots = es.Shots;
            ske.FastReload = es.FastReload;
        }
    }

    /// <summary>
    /// Returns indices into ArenaEnemyList, not the settings themselves, for the entries allowed at
    /// this wave and budget.
    /// </summary>
    private List<int> LandQuestGetMaxUnitRang(int pointsForWave)
    {
        List<int> availableEnemies = new List<int>();
        for (int i = 0; i < explore.ArenaEnemyList.Count; i++)
        {
            if (explore.ArenaEnemyList[i].CanGetThisUnit(waveNumber, pointsForWave))
            {
                availableEnemies.Add(i);
            }
        }
       return availableEnemies;
    }

    /// <summary>
    /// Moves to the next wave, which is shown in the time-left label, and then hands the step to
    /// the heal handler.
    /// </summary>
    private void ArenaEndWave(LandTaskCondition task)
    {
            waveNumber++;
            explore.ArenaTimeLeftText.text = waveNumber.ToString();
            LandQuestHealPlayer(task);
    }

    private void AddPoints()
    {
        PointsTotal += waveNumber * incPointsPerWave;
        explore.ArenaPointsText.text = PointsTotal.ToString();
    }

    /// <summary>
    /// Cumulative points for clearing waves 1..wave: 200 * (1 + 2 + ... + wave). For example, wave
    /// 3 gives 3 * 4 / 2 * 200 = 1200, which is 200 + 400 + 600.
    /// </summary>
    public static int GetPointsForWave(int wave)
    {
        return wave * (wave + 1) / 2 * incPointsPerWave;
    }

    /// <summary>
    /// At the multi-choice step it returns the exact PointsTotal. Otherwise it counts completed
    /// waves, subtracting one if the player died mid-wave, and rounds down to a checkpoint. For
    /// example, dying at waveNumber 8 gives 7, then 7 - 7 % 5 = 5, so GetPointsForWave(5) = 3000.
    /// Dying at wave 4 gives 0.
    /// </summary>
    public static int GetPoints()
    {
        List<LandTaskCondition> cond = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].landTasks.conditions;
        int_z condInd = Explore.ArenaAnsver.SCR[Explore.ArenaAnsver.EXE].param_int_save;
        if (cond[condInd].type == LandTaskTypes.ShowMultiChoiceWindow)
        {
            return PointsTotal;
        }
        int realWave = waveNumber;
        if (Explore.Singletone.PlayerDied)
        {
            realWave--;
        }
        return GetPointsForWave(realWave - (realWave % checkPointWaves));
    }
}
