/*
 * Runs a land-quest exploration level. Prepare loads the quest's location scene additively, takes
 * the ship out of play, scatters random trees and barrels, and resets the quest cursor; Update is
 * then called each frame to watch the escape point and step the quest. The quest is the list of
 * task conditions on the active quest entry, and that entry's param_int_save field is the shared
 * cursor into the list. QuestsUpdate dispatches the task at the cursor. Each handler either
 * finishes in the same frame or keeps polling across frames, and it moves the cursor through
 * LandQuestNextStep or a choice callback. A cursor at or past the end of the list stops quest
 * processing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExploreLandingQuest : AbstractExploreLogic {

    /// <summary>
    /// Cached Explore singleton, set at the start of Prepare. Update and every quest handler read
    /// it, so they depend on Prepare having run first.
    /// </summary>
    protected Explore explore = null;
    /// <summary>
    /// First root object of the loaded location scene. GenerateFoliage parents every spawned tree
    /// and barrel under it, and GetMainLand returns it.
    /// </summary>
    private GameObject mainland = null;

    /// <summary>
    /// Camp and escape point transforms. When they are not assigned in the inspector, Prepare finds
    /// them by name in the loaded scene. GenerateFoliage measures distances from fire_camp, so it
    /// must be set before foliage is generated.
    /// </summary>
    public Transform fire_camp, escaper;

    /// <summary>
    /// Countdown for the WaitTime task, in seconds. The value -1 marks that no countdown is
    /// running, so the next WaitTime call loads the task's duration.
    /// </summary>
    float timerWaitLandQuest;

    public override GameObject GetMainLand()
    {
        return mainland;
    }

    /// <summary>
    /// Coroutine: the code after the yield runs only once the location scene has finished loading,
    /// so it must run to completion before Update is relied on.
    /// </summary>
    public override IEnumerator Prepare(TerrianIniter currentIsland_) {
        explore = Explore.Singletone;

		explore.ArenaUI.SetActive(false);
		explore.Totems.SetActive(false);
		// Restart the quest at task 0 and clear the accumulated battle level, so each landing
		// begins from the first task.
		if (Explore.QuestExploreAnsver != null)
		{
			Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save = 0;
			Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.lvlOfLandGameplay = 0;
		}
        timerWaitLandQuest = -1f;
		// Aggro radius stays negative until an AgroEnemies task sets it to 0.42.
		Explore.AgrRadius = -0.42f;
		explore.LandQwestWin.SetActive(false);

		

		// The quest entry's location name replaces the scene name. Without a quest entry, the
		// scene name already stored on Explore is loaded.
		if (Explore.QuestExploreAnsver != null)
			explore.mainlandScene = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_strLOC;
        yield return SceneManager.LoadSceneAsync(explore.mainlandScene, LoadSceneMode.Additive);
        // Level_Type must be set before GenerateFoliage below, because that method reads it to
        // decide the huge-tree and barrel counts.
        Explore.Level_Type = 1;
        Scene mainlandSceneObj = SceneManager.GetSceneByName(explore.mainlandScene);
        if(!mainlandSceneObj.isLoaded) Debug.LogError("exploreSceneNotLoaded");

        // Making the location scene active matters for later spawns, because Unity places objects
        // instantiated without a parent, such as quest enemies, into the active scene.
        SceneManager.SetActiveScene(mainlandSceneObj);
        // Root object 0 is taken as the land, so the location scene needs at least one root
        // object.
        mainland = mainlandSceneObj.GetRootGameObjects()[0];
        if (fire_camp == null)
            fire_camp = GameObject.Find("FireCamp").transform;
        if (escaper == null)
            escaper = GameObject.Find("EscapeLand").transform;

        // Reset per-landing counters: keys and waves to 0 and fort HP to 100. The background type
        // is a random 0, 1 or 2, because the int form of Random.Range excludes its maximum.
        Explore.LandQwestKeys = 0;
        Explore.LandQwestWaves = 0;
        Explore.LandFortHP = 100;
        Explore.LocationBG_Type = UnityEngine.Random.Range(0, 3);
        // Gathered before GenerateFoliage runs, so this array holds only the FoliageDestr objects
        // that exist at this point, not any spawned below.
        Explore.AllFoliageDestr = (Explore.FindObjectsOfType(typeof(FoliageDestr)) as FoliageDestr[]);
        explore.Personague.position = new Vector3(0.209f, 0.023011f, 0.9085f);
        // Park the ship at the world origin and freeze it. All its tracked target positions are
        // zeroed, physics is made kinematic, its collider and script are disabled, and its visuals
        // are set to a fixed pose.
        T_Core.MyShip.PrevMustBeHere =
        T_Core.MyShip.MustBeHereSmooth =
            T_Core.MyShip.MustBeHere = T_Core.MyShip.transform.position = Vector3.zero;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
        T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = false;
        T_Core.MyShip.enabled = false;
        T_Core.MyShip.MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        T_Core.MyShip.MyVisualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, -95.5f, 0f);
        // Depends on mainland and fire_camp, both set above.
        GenerateFoliage();

        explore.JungleSound.Play();
        explore.SeaAmbient.volume = 0.11f;
        explore.BoardingSound.Stop();
        // Taken after the scene and foliage exist. CheckForEnemies and KillEnemies iterate this
        // array, and the spawn handlers refresh it after adding units.
        Explore.AllEnemOrAllay = (Explore.FindObjectsOfType(typeof(Skeleton)) as Skeleton[]);
        NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
    }

    public override void Update()
    {
        // The escape point is checked only while it exists and is active. It is deactivated on
        // trigger, so the exit sequence runs at most once.
        if (escaper != null && escaper.gameObject.activeSelf)
        {
            float dist = (escaper.position - explore.Personague.position).sqrMagnitude;
            // A squared distance under 0.0025 means within 0.05 units. The check also requires
            // explore.Weapon to be false.
            if (dist < 0.0025f && !explore.Weapon)
            {
                escaper.gameObject.SetActive(false);
                // Flag the exit, return to the main camera, leave the boarding mode and disable
                // the event points.
                if (dist < 0.003f || (explore.PlayerDied && Explore.BoardingFinished))
                {
                    Explore.PlayerExitFromLocation = true;
                    H_camera.ChangeCamera("H_Camera_Main");
                    explore.ExitBoarding(true);
                    Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false);
                }
            }
        }

        // Quest steps run every frame, after the escape check.
        QuestsUpdate();
    }

    public override void UpdateBackgroundMechanics()
    {

    }

    /// <summary>
    /// Dispatches the task at the cursor. The message, visit, defeat, wait-time, choice-window and
    /// branching handlers can return without moving the cursor; they are then called again on the
    /// next frame until they advance.
    /// </summary>
    protected virtual void QuestsUpdate()
    {
        if (Explore.QuestExploreAnsver == null) return;

        List<LandTaskCondition> tasks = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions;
        int curQuest = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save;

        // For example, with five tasks a cursor of 5 or more dispatches nothing, which ends the
        // quest logic.
        if (curQuest >= tasks.Count) return;

        switch (tasks[curQuest].type)
        {
            case LandTaskTypes.ShowMessage: LandQuestMessage(tasks[curQuest]); break;
            case LandTaskTypes.AgroEnemies: LandQuestAgroEnemies(); break;
            case LandTaskTypes.VisitPoint: LandQuestVisitPoint(tasks[curQuest]); break;
            case LandTaskTypes.DefeatEnemies: LandQuestDefeatEnemies(); break;
            case LandTaskTypes.BranchingToDifOptions: 
                // Reads the options of the same current task that the switch is examining.
                List<OptionsForTask> options = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions[Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save].options;
                LandQuestBranchingToDifOptions(options); 
                break;
            case LandTaskTypes.AddItem: LandQuestAddItem(tasks[curQuest]); break;
            case LandTaskTypes.SpecialSpoun: LandQuestSpecialSpount(tasks[curQuest]); break;
            case LandTaskTypes.ShowMultiChoiceWindow: LandQuestShowMultiChoiceWindkw(tasks[curQuest]); break;
            case LandTaskTypes.HealPlayer: LandQuestHealPlayer(tasks[curQuest]); break;
            case LandTaskTypes.WaitTime: LandQuestWaitTime(tasks[curQuest]); break;
            case LandTaskTypes.KillEnemies:
                LandQuestKillEnemies(); break;
        }
    }

    /// <summary>
    /// Counts down floatParams[0] seconds across frames. For example, 2.5 is loaded on the first
    /// call and decreases by each frame's deltaTime. When it reaches 0 or below, the timer goes
    /// back to -1 so that a later WaitTime task loads its own duration, and the cursor advances.
    /// </summary>
    protected void LandQuestWaitTime(LandTaskCondition task)
    {
        if(timerWaitLandQuest == -1f)
            timerWaitLandQuest = task.floatParams[0];
        timerWaitLandQuest -= Time.deltaTime;
        if(timerWaitLandQuest <= 0f)
        {
            timerWaitLandQuest = -1f;
            LandQuestNextStep();
        }
    }

    protected void LandQuestHealPlayer(LandTaskCondition task)
    {
        // Sets the HP slider to 100 and advances in the same frame.
        Explore.Singletone.UI_HP.value = 100;
        LandQuestNextStep();
    }

    protected void LandQuestIncBattleLvl(LandTaskCondition task)
    {
        // Adds intParams[0] to the quest's battle level and advances. For example, a level of 1
        // with a parameter of 2 gives 3. The switch in QuestsUpdate has no case that calls this
        // method.
        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.lvlOfLandGameplay += task.intParams[0];
        LandQuestNextStep();
    }

    protected void LandQuestMessage(LandTaskCondition task)
    {
        // Called every frame while this task is current. The open check keeps the message from
        // being reopened while it is visible. The cursor advances only in OnAcceptBtnMessageClick.
        if (!H_Message.singletone.IsOpened())
        {
            // Free the cursor so the player can click the button. The button callback locks it
            // again.
            H_input.Show_Cursor();
            Cursor.lockState = CursorLockMode.None;
            H_Message.ShowMessage(task.valueName, "ok", OnAcceptBtnMessageClick,null);
        }
    }

    protected void LandQuestShowMultiChoiceWindkw(LandTaskCondition task)
    {
        if (!H_Message.singletone.IsOpened())
        {
            H_input.Show_Cursor();
            Cursor.lockState = CursorLockMode.None;
            // boolParams 0 to 2 decide which of the three choice handlers are passed. A handler
            // whose flag is false is passed as null.
            Action firstBtn = task.boolParams[0] ? OnMultiChoiceFirstChoiceBtn : null as Action;
            Action secondBtn = task.boolParams[1] ? OnMultiChoiceSecondChioceBtn : null as Action;
            Action thirdBtn = task.boolParams[2] ? OnMultiChoiceThirdChioceBtn : null as Action;
            // A non-empty stringParams[6] selects the overload that takes four texts and three
            // handlers. Otherwise only texts 0, 2 and 4 are passed, and the third handler slot is
            // null whatever boolParams[2] says.
            if (task.stringParams[6] != string.Empty)
                H_Message.ShowMessageChoice(task.stringParams[0], task.stringParams[2], task.stringParams[4], task.stringParams[6],
                    firstBtn, secondBtn, thirdBtn);
            else
                H_Message.ShowMessageChoice(task.stringParams[0], task.stringParams[2], task.stringParams[4], firstBtn, secondBtn, null);
        }
    }

    GameObject[] new_azt = new GameObject[8];
    int[] levelsForScaling = new int[3] { 10, 10, int.MaxValue };
    float[] scaling = new float[3] { 0.3f, 0.2f, 0.1f };
    float[] unitCost = new float[6] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 1f };
    private void InstantiateTree(GameObject tree, Vector3 position, Quaternion rotation, Transform root, float scale)
    {
        // Multiplies the prefab's local scale by scale times 0.238. For example, a scale of 0.85
        // gives about 0.202 of the prefab's scale.
        UnityEngine.Object.Instantiate(tree, position, rotation, root).transform.localScale *= scale * 0.238f;
    }
    /// <summary>
    /// Fills fixed rectangular areas with random trees from the five size pools, then places barrel
    /// clusters and clears foliage around chests. Each block draws a count with the int form of
    /// Random.Range, which excludes the maximum, and then a random prefab, position and yaw for
    /// each instance. Every position is multiplied by genScale, 0.238. For example, the first
    /// area's x range of -2.195 to 1.418 becomes about -0.522 to 0.337.
    /// </summary>
    private void GenerateFoliage(int minBarel = 1, int MaxBarel = 3)
    {
        // shift_y2 is the height of the middle areas, from z 5.703 up to 8.049. shift_y1 is the
        // height of the farther band, from z 8.968 up to 12.074.
        float shift_y1 = 0.537f, shift_y2 = 0.321f;
        int lvl = Explore.Level_Type;
        float genScale = 0.238f;
        GameObject[] LowTree = explore.Fol_Low, MidTree = explore.Fol_Mid, BigTree = explore.Fol_Big, LargeTree = explore.Fol_Larg, HugeTree = explore.Fol_Huge;
        GameObject barrelPrefab = explore.Barrel;

        // 8 to 16 low trees, with z between 3.7 and 5.28 before scaling, which is about 0.881 to
        // 1.257 after.
        int toSpawnOfSomeType = UnityEngine.Random.Range(8, 17);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-2.195f, 1.418f), 0.103f, UnityEngine.Random.Range(3.7f, 5.28f)) * genScale;
            // A tree within 0.0244 × 0.238, about 0.0058 units, of the camp is skipped. Skipped
            // trees are not retried, so fewer trees than drawn may appear.
            if ((newpos - fire_camp.position).magnitude > 0.0244f * genScale)
                InstantiateTree(LowTree[UnityEngine.Random.Range(0, LowTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(6, 10);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-2.195f, 1.418f), 0.103f, UnityEngine.Random.Range(3.7f, 5.28f)) * genScale;
            if ((newpos - fire_camp.position).magnitude > 0.0244f * genScale)
                InstantiateTree(MidTree[UnityEngine.Random.Range(0, MidTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        // The areas from here on have no camp check.
        toSpawnOfSomeType = UnityEngine.Random.Range(8, 14);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            InstantiateTree(LowTree[UnityEngine.Random.Range(0, LowTree.Length)], new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), shift_y2, UnityEngine.Random.Range(5.703f, 8.049f)) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(2, 6);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            InstantiateTree(MidTree[UnityEngine.Random.Range(0, MidTree.Length)], new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), shift_y2, UnityEngine.Random.Range(5.703f, 8.049f)) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(1, 3);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            InstantiateTree(BigTree[UnityEngine.Random.Range(0, BigTree.Length)], new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), shift_y2, UnityEngine.Random.Range(5.703f, 8.049f)) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.7f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(3, 6);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), shift_y2, UnityEngine.Random.Range(5.703f, 8.049f)) * genScale;
            InstantiateTree(LargeTree[UnityEngine.Random.Range(0, LargeTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.9f);
        }

        // Right-side area, x 1.267 to 2.17, z 6.703 to 8.049.
        toSpawnOfSomeType = UnityEngine.Random.Range(2, 5);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            InstantiateTree(LowTree[UnityEngine.Random.Range(0, LowTree.Length)], new Vector3(UnityEngine.Random.Range(1.267f, 2.17f), shift_y2, UnityEngine.Random.Range(6.703f, 8.049f)) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(0, 3);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(1.267f, 2.17f), shift_y2, UnityEngine.Random.Range(6.703f, 8.049f)) * genScale;
            InstantiateTree(LargeTree[UnityEngine.Random.Range(0, LargeTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        //second big border

        toSpawnOfSomeType = UnityEngine.Random.Range(30, 40);
        // Farther band: 30 to 39 low trees across x -3.152 to 4.078.
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            InstantiateTree(LowTree[UnityEngine.Random.Range(0, LowTree.Length)], new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), shift_y1, UnityEngine.Random.Range(8.968f, 12.074f)) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(20, 27);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            InstantiateTree(MidTree[UnityEngine.Random.Range(0, MidTree.Length)], new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), shift_y1, UnityEngine.Random.Range(8.968f, 12.074f)) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(4, 6);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            InstantiateTree(BigTree[UnityEngine.Random.Range(0, BigTree.Length)], new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), shift_y1, UnityEngine.Random.Range(8.968f, 12.074f)) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.7f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(12, 18);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), shift_y1, UnityEngine.Random.Range(8.968f, 12.074f)) * genScale;
            InstantiateTree(LargeTree[UnityEngine.Random.Range(0, LargeTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(1, 4);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), shift_y1, UnityEngine.Random.Range(8.968f, 12.074f)) * genScale;
            InstantiateTree(HugeTree[UnityEngine.Random.Range(0, HugeTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(10, 15);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            // Left extension of the farther band, x -5.09 to -3.514.
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-5.09f, -3.514f), shift_y1, UnityEngine.Random.Range(9.941f, 12.074f)) * genScale;
            InstantiateTree(LowTree[UnityEngine.Random.Range(0, LowTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(4, 8);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-5.09f, -3.514f), shift_y1, UnityEngine.Random.Range(9.941f, 12.074f)) * genScale;
            InstantiateTree(MidTree[UnityEngine.Random.Range(0, MidTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        //last border
        toSpawnOfSomeType = UnityEngine.Random.Range(12, 20);
        // Last band at height 1.122, z 14.858 to 17.733, with side areas at x 3.74 to 5.314 and x
        // -6.29 to -4.738 below.
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * genScale;
            InstantiateTree(LowTree[UnityEngine.Random.Range(0, LowTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(11, 15);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * genScale;
            InstantiateTree(MidTree[UnityEngine.Random.Range(0, MidTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(2, 5);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * genScale;
            InstantiateTree(BigTree[UnityEngine.Random.Range(0, BigTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.7f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(5, 7);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * genScale;
            InstantiateTree(LargeTree[UnityEngine.Random.Range(0, LargeTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(0, 2);
        // Level_Type 6 removes this band's huge tree. Otherwise there is 0 or 1.
        if(lvl == 6) toSpawnOfSomeType = 0;
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * genScale;
            InstantiateTree(HugeTree[UnityEngine.Random.Range(0, HugeTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(4, 8);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
            InstantiateTree(LowTree[UnityEngine.Random.Range(0, LowTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(5, 8);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
            InstantiateTree(MidTree[UnityEngine.Random.Range(0, MidTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(0, 2);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
            InstantiateTree(BigTree[UnityEngine.Random.Range(0, BigTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.7f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(0, 3);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
            InstantiateTree(LargeTree[UnityEngine.Random.Range(0, LargeTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(4, 8);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
            InstantiateTree(LowTree[UnityEngine.Random.Range(0, LowTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(5, 8);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
            InstantiateTree(MidTree[UnityEngine.Random.Range(0, MidTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.8f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(0, 2);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
            InstantiateTree(BigTree[UnityEngine.Random.Range(0, BigTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.7f);
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(0, 3);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
            InstantiateTree(LargeTree[UnityEngine.Random.Range(0, LargeTree.Length)], newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform, 0.85f);
        }


        //Again Barrels
        toSpawnOfSomeType = UnityEngine.Random.Range(minBarel, MaxBarel);
        // Barrel clusters. With the defaults of 1 and 3 there are 1 or 2 clusters. Each base
        // barrel has a yaw that is a multiple of 45 degrees, from 0 to 315. A draw of 61 to 99, 39
        // out of 100, adds a second barrel at a fixed offset. A draw of 81 to 99, 19 out of 100,
        // adds a third barrel.
        for (int i = 0; i < toSpawnOfSomeType; i++) {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-1.481f, 1.541f), shift_y2 + 0.0641f, UnityEngine.Random.Range(6.499f, 7.52f)) * genScale;
            UnityEngine.Object.Instantiate(barrelPrefab, newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0, 8) * 45f, 0.0f), mainland.transform);
            if (UnityEngine.Random.Range(0, 100) > 60) {
                UnityEngine.Object.Instantiate(barrelPrefab, newpos + new Vector3(0.07f, 0.0f, 0.0724f) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0, 8) * 45f, 0.0f), mainland.transform);
            }
            if (UnityEngine.Random.Range(0, 100) > 80) {
                UnityEngine.Object.Instantiate(barrelPrefab, newpos + new Vector3(0.102f, 0.0f, -0.026f) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0, 8) * 45f, 0.0f), mainland.transform);
            }
        }

        toSpawnOfSomeType = UnityEngine.Random.Range(minBarel, MaxBarel);
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-4.118f, 3.473f), 0.5961f, UnityEngine.Random.Range(10.454f, 11.64f)) * genScale;
            UnityEngine.Object.Instantiate(barrelPrefab, newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0, 8) * 45f, 0.0f), mainland.transform);
            if (UnityEngine.Random.Range(0, 100) > 60)
            {
                UnityEngine.Object.Instantiate(barrelPrefab, newpos + new Vector3(0.07f, 0.0f, 0.0724f) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0, 8) * 45f, 0.0f), mainland.transform);
            }
            if (UnityEngine.Random.Range(0, 100) > 80)
            {
                UnityEngine.Object.Instantiate(barrelPrefab, newpos + new Vector3(0.102f, 0.0f, -0.026f) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0, 8) * 45f, 0.0f), mainland.transform);
            }
        }

        // One cluster in the last band, or none when Level_Type is 2. This cluster only has the
        // chance of a second barrel.
        toSpawnOfSomeType = 1;
        if (lvl == 2) toSpawnOfSomeType = 0;
        for (int i = 0; i < toSpawnOfSomeType; i++)
        {
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(-1.32f, 0.48f), 1.1841f, UnityEngine.Random.Range(15.5f, 16.68f)) * genScale;
            UnityEngine.Object.Instantiate(barrelPrefab, newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0, 8) * 45f, 0.0f), mainland.transform);
            if (UnityEngine.Random.Range(0, 100) > 60)
            {
                UnityEngine.Object.Instantiate(barrelPrefab, newpos + new Vector3(0.07f, 0.0f, 0.0724f) * genScale, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0, 8) * 45f, 0.0f), mainland.transform);
            }
        }


        // Level_Type 2 instead places minBarel to MaxBarel − 1 single barrels in each side area of
        // the last band, with any yaw.
        if (lvl == 2)
        {
            toSpawnOfSomeType = UnityEngine.Random.Range(minBarel, MaxBarel);
            for (int i = 0; i < toSpawnOfSomeType; i++)
            {
                Vector3 newpos = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
                UnityEngine.Object.Instantiate(barrelPrefab, newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform);
            }
            toSpawnOfSomeType = UnityEngine.Random.Range(minBarel, MaxBarel);
            for (int i = 0; i < toSpawnOfSomeType; i++)
            {
                Vector3 newpos = new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * genScale;
                UnityEngine.Object.Instantiate(barrelPrefab, newpos, Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f), mainland.transform);
            }
        }

        // Collects the chests, then destroys any foliage within about 0.045 units of a chest's
        // open area. That is a squared distance under 0.002, which clears spawned trees from
        // around each chest.
        Explore.AllChests = (Explore.FindObjectsOfType(typeof(ChestOpening)) as ChestOpening[]);

        foreach(Foliage foliage in (Explore.FindObjectsOfType(typeof(Foliage)) as Foliage[]))
        {
            foreach (ChestOpening chest in Explore.AllChests)
            {
                if ((foliage.transform.position - chest.OpenArea.transform.position).sqrMagnitude < 0.002f)
                    UnityEngine.Object.Destroy(foliage.gameObject);
            }
        }

    }

    protected void LandQuestVisitPoint(LandTaskCondition task)
    {
        // Advances when the hero's x and z lie strictly inside a circle. floatParams[0] is the
        // radius and floatParams[1] and [2] are the centre's x and z; height is ignored. For
        // example, with radius 0.1 and an offset of (0.06, 0.07), 0.0036 + 0.0049 = 0.0085 is less
        // than 0.01, so the cursor advances.
        if(Mathf.Pow(explore.mainHero.transform.position.x - task.floatParams[1], 2) + Mathf.Pow(explore.mainHero.transform.position.z - task.floatParams[2], 2) < Mathf.Pow(task.floatParams[0],2))
            LandQuestNextStep();
    }

    protected void LandQuestDefeatEnemies()
    {
        // Polls each frame and advances once CheckForEnemies finds no live hostile near the
        // player.
        if(!CheckForEnemies())
            LandQuestNextStep();
    }

    protected virtual void LandQuestAgroEnemies()
    {
        // Turns aggression on by replacing the negative radius set in Prepare, then advances in
        // the same frame.
        Explore.AgrRadius = 0.42f;
        LandQuestNextStep();
    }

    protected bool CheckForEnemies()
    {
        // Returns true as soon as it finds a skeleton that is non-null, active, not an ally and
        // above 0 HP within the square root of 10, about 3.16 units, of Personague. Destroyed
        // Unity objects compare equal to null and are skipped. An empty array returns false.
        foreach (Skeleton skeleton in Explore.AllEnemOrAllay)
        {
            if (skeleton != null)
            {
                if (skeleton.gameObject.activeSelf && skeleton.Allay == false && skeleton.HP > 0)
                {
                    Vector3 selPos = skeleton.transform.position;
                    Vector3 shpPos = explore.Personague.position; ;
                    if ((selPos - shpPos).sqrMagnitude < 10f)
                        return true;
                }
            }
        }

        return false;
    }

    protected void LandQuestBranchingToDifOptions(List<OptionsForTask> options)
    {
        // Options are tested in list order, and the first one whose conditions all hold wins. An
        // option with no conditions always fits. If no option fits, nothing changes and the task
        // is tested again next frame.
        for(int i = 0; i < options.Count; i++)
        {
            bool fits = true;

            foreach(TaskCondition condition in options[i].conditions)
            {
                switch (condition.type)
                {
                    case TaskTypes.IfAspidum:
                        // The snake and ram journal values need to reach 100 for these conditions
                        // to pass.
                        if (Journal.snake < 100) fits = false;
                        break;
                    case TaskTypes.IfGoat:
                        if (Journal.ram < 100) fits = false;
                        break;
                    case TaskTypes.IfHasItem:
                        if (SavesManager.Profile.GetTowarCountUNIVERSAL(condition.valueName) < condition.valueCount)
                            fits = false;
                        break;
                    case TaskTypes.IfHasPiastrs:
                        if (SavesManager.Profile.piastresAmount < condition.valueCount)
                            fits = false;
                        break;
                    case TaskTypes.IfFactionReputationMoreThan:
                        // valueName is parsed as a faction index, and int.Parse throws on
                        // non-numeric text. The comparison is strict, so a reputation equal to
                        // valueCount fails "more than", and the same holds for "less than" below.
                        if (SavesManager.Profile.fractions.fractionToPlayer[int.Parse(condition.valueName)] <= condition.valueCount)
                            fits = false;
                        break;
                    case TaskTypes.IfFactionReputationLessThan:
                        if (SavesManager.Profile.fractions.fractionToPlayer[int.Parse(condition.valueName)] >= condition.valueCount)
                            fits = false;
                        break;
                    case TaskTypes.IfSkillLevelReached:
                        // valueName holds the numeric index of a skill, and in the next case of a
                        // statistic, converted to the enum type.
                        if (SavesManager.Profile.skills.GetSkillLevel(int.Parse(condition.valueName).ToEnum<SkillTypes>()) < condition.valueCount)
                            fits = false;
                        break;
                    case TaskTypes.IfStatisticsReached:
                        if (SavesManager.Statictics.GetStatisticValue(int.Parse(condition.valueName).ToEnum<StatisticParameters>()) < condition.valueCount)
                            fits = false;
                        break;
                    // No check is made here, so this condition never rejects an option.
                    case TaskTypes.IfItemEquipped:
                        break;
                }
                // Stop at the first failing condition, since one failure rejects the option.
                if (!fits) break;
            }

            if (fits)
            {
                // The winning option sets the quest's next quest name and jumps the cursor to the
                // option's own step instead of nextTask.
                Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.nextQuest = options[i].nextQuest;
                LandQuestNextStep(options[i].nextStepInLandQuest);
                break;
            }
        }
    }
    protected virtual void LandQuestSpounEnemy(LandTaskCondition task)
    {
        // Spawns valueCount copies of CrewPrefab[intParams[0]] in a row starting at floatParams 0
        // to 2, spaced 0.1 along z. For example, three units starting at z 1.0 stand at z 1.0, 1.1
        // and 1.2. No parent is given, so they go into the active scene. The switch in
        // QuestsUpdate has no case that calls this method.
        for (int i = 0; i < task.valueCount; i++)
        {
            UnityEngine.Object.Instantiate(explore.CrewPrefab[task.intParams[0]], new Vector3(task.floatParams[0], task.floatParams[1], task.floatParams[2] + 0.1f * i), H_math.ZeroAngle);
        }
        // Refresh the enemy array so the defeat and kill tasks see the new units.
        Explore.AllEnemOrAllay = (Explore.FindObjectsOfType(typeof(Skeleton)) as Skeleton[]);
        LandQuestNextStep();
    }

    protected void LandQuestSpecialSpount(LandTaskCondition task)
    {
        // Spawns one unit at floatParams 0 to 2 and reads its Skeleton component to adjust it.
        Skeleton minion = UnityEngine.Object.Instantiate(explore.CrewPrefab[task.intParams[0]], new Vector3(task.floatParams[0], task.floatParams[1], task.floatParams[2]), H_math.ZeroAngle).GetComponent<Skeleton>();
        // intParams[1] is divided by 100 in integer arithmetic, so 150 gives 1 and 99 gives 0. HP
        // is set directly from intParams[2].
        minion.DmgBuff = task.intParams[1] / 100;
        minion.HP = task.intParams[2];
        Explore.AllEnemOrAllay = (Explore.FindObjectsOfType(typeof(Skeleton)) as Skeleton[]);
        LandQuestNextStep();
    }

    /// <summary>
    /// intParams[0] selects the reward and intParams[1] is the count.
    /// </summary>
    protected void LandQuestAddItem(LandTaskCondition task)
    {
        int ID = task.intParams[0];
        int count = task.intParams[1];

        // -200 pays as many piastres as the result window's first item count. -2 pays count
        // piastres.
        if (ID == -200)
        {
            int TovarCount = M_Event_ResultWin.singletone.GetTovarCountByIndex(0);
            SavesManager.Profile.ChangePiastres((int)TovarCount, true);
            Analytics.singletone.EventPiastrIn("ExploreReward", TovarCount.ToString());
        }
        else if(ID == -2)
        {
            SavesManager.Profile.ChangePiastres((int)count, true);
            Analytics.singletone.EventPiastrIn("ExploreReward", count.ToString());
        }
        else
        {
            Tovar newTovar = null;
            // Any ID of -201 or below takes the result window's first item. Other IDs index the
            // configured item list directly.
            if(ID <= -201)
                newTovar = M_Event_ResultWin.singletone.GetTovarByIndex(0);
            else
                newTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[ID];

            if (newTovar != null)
            {
                // A positive count adds items. Zero or a negative count goes to removal with the
                // sign flipped, so -3 removes 3, and the notify text shows "-3 ". The notify flag
                // marks flag and faction items.
                if (count > 0)
                {
                    bool isCraft = false;
                    SavesManager.Profile.AddTovarUNIVERSAL(newTovar._SysIndex, (int)count, 0, isCraft);
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(newTovar), 5, false,
                        "+" + count.ToString() + " ", newTovar._Type == AWE_global.SlotType.Flag || newTovar._Type == AWE_global.SlotType.Fraction);
                }
                else
                {
                    SavesManager.Profile.DecTowarUNIVERSAL(newTovar._SysIndex, (int)-count);
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(newTovar), 5, false,
                        count.ToString() + " ", newTovar._Type == AWE_global.SlotType.Flag || newTovar._Type == AWE_global.SlotType.Fraction, true);
                }
            }
        }

        // The cursor advances even when no item was found.
        LandQuestNextStep();
    }

    protected void LandQuestKillEnemies()
    {
        // Kills every live hostile in the array, regardless of distance, by dealing damage equal
        // to its current HP. It then advances in the same frame.
        foreach (Skeleton skeleton in Explore.AllEnemOrAllay)
        {
            if (skeleton != null)
            {
                if (skeleton.gameObject.activeSelf && skeleton.Allay == false && skeleton.HP > 0)
                {
                    skeleton.DamageIt(skeleton.HP, true, false, transform, true);
                }
            }
        }
        LandQuestNextStep();
    }

    /// <summary>
    /// OK button callback for the message task. It locks the cursor again and advances from the
    /// task at the cursor.
    /// </summary>
    protected void OnAcceptBtnMessageClick()
    {
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
        LandQuestNextStep();
    }
    /// <summary>
    /// Writes the cursor directly. A value at or past the end of the task list ends the quest.
    /// </summary>
    protected virtual void LandQuestNextStep(int step)
    {
        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save = step;
    }
    /// <summary>
    /// Follows the current task's nextTask. For example, if task 2 has a nextTask of 5, the cursor
    /// becomes 5.
    /// </summary>
    protected virtual void LandQuestNextStep()
    {
        LandQuestNextStep(Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions[
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save].nextTask);
    }

    /// <summary>
    /// First choice: a non-empty stringParams[1] replaces the next quest name, and intParams[0] is
    /// the task to jump to. The cursor is written directly rather than through LandQuestNextStep.
    /// </summary>
    protected virtual void OnMultiChoiceFirstChoiceBtn()
    {
        List<LandTaskCondition> tasks = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions;
        int curQuest = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save;
        if (tasks[curQuest].stringParams[1] != string.Empty)
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.nextQuest = tasks[curQuest].stringParams[1];
        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save = tasks[curQuest].intParams[0];
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Second choice uses stringParams[3] and intParams[1] in the same way.
    /// </summary>
    protected virtual void OnMultiChoiceSecondChioceBtn()
    {
        List<LandTaskCondition> tasks = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions;
        int curQuest = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save;
        if (tasks[curQuest].stringParams[3] != string.Empty)
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.nextQuest = tasks[curQuest].stringParams[3];
        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save = tasks[curQuest].intParams[1];
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Third choice uses stringParams[5] and intParams[2] in the same way.
    /// </summary>
    protected virtual void OnMultiChoiceThirdChioceBtn()
    {
        List<LandTaskCondition> tasks = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.conditions;
        int curQuest = Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save;
        if (tasks[curQuest].stringParams[5] != string.Empty)
            Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].landTasks.nextQuest = tasks[curQuest].stringParams[5];
        Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE].param_int_save = tasks[curQuest].intParams[2];
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }
}
