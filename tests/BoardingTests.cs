using UnityEngine;
using Xunit;

// Jobs: boarding a ship alongside and the choices after a won boarding; artefact energy; landing mission rules; land
// chests and cages.
public class BoardingTests
{
    // A ship of the Returned from the enemy list, spawned beside the player as the scenario spawner does, then boarded,
    // for the rules of the choices: the ships are paired as NewControlling's boarding check pairs them, and the boarding
    // is on as InitBoarding leaves it.
    static Ship Board()
    {
        ShipParams sp = ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == "Вернувшийся_1");
        Ship enemy = T_Core.MySelf.InitShipAsPlayer(sp, 0, sp.Fraction + 100, 3f, 0f, 0f, false, true, 0.7f, false, false, sp.Fraction + 100, sp.ShipLoot);
        StandIn.Frame();
        T_Core.MyShip.UnderAbordage = enemy;
        enemy.UnderAbordage = enemy.lastHitedBy = T_Core.MyShip;
        enemy.BoardedOnce = true;
        Explore.AbordageMode = true;
        Explore.BoardingFinished = false;
        return enemy;
    }

    // The last fighter of one side falls: each blow's Skeleton.DamageIt ends in RefreshForcesBar.
    static void LastFighterFalls(params Skeleton[] standing)
    {
        Explore.AllEnemOrAllay = standing;
        Explore.Singletone.RefreshForcesBar();
    }

    static int Count(string id) => SavesManager.Profile.GetTowarCountUNIVERSAL(id);

    static NewControlling Controls => NewControlling.singletone;

    // A pirate of the enemy list, spawned as the scenario spawner does, its sails shot down, lies at the player's left
    // boarding rail heading as the player does (ships sail by forces, which move nothing here): the game's own timer and
    // distance check start the boarding. The fighters walk by forces too, so the captain is put beside the foe; the
    // melee's frames run to the result panel, the blows of his sword dealt as its DamagePoint deals them where its line
    // meets the foe (the stand-in's physics finds no collider).
    static Ship BoardAtTheRail(string id)
    {
        Ship me = T_Core.MyShip;
        ShipParams sp = ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == id);
        Vector3 rail = me.BoardingArea1.transform.position;
        Ship pirate = T_Core.MySelf.InitShipAsPlayer(sp, 0, sp.Fraction + 100, rail.x, rail.z, me.transform.eulerAngles.y, false, true, 0f, false, false, sp.Fraction + 100, sp.ShipLoot);
        StandIn.Frame();
        pirate.DamageShip(0, pirate.parus_HP.Get(), 0, 0, true, true);
        StandIn.Frames(200);                              // the timer fills in 3 s, then the screen fades
        Assert.Same(pirate, me.UnderAbordage);
        Assert.True(Explore.ExploreMode);                 // InitBoarding ran to its end
        Assert.NotNull(me.boardingCollider.GetComponent<MeshCollider>().sharedMesh); // both decks walled
        Explore x = Explore.Singletone;
        Skeleton foe = Explore.AllEnemOrAllay[0];         // their captain at the wheel (the ships hold no crew)
        x.Personague.position = foe.transform.position + foe.transform.forward * 0.07f; // walked up to him
        for (int i = 0; i < 3000 && !Controls.BoardingResult.activeSelf; i++) // the melee, frame by frame
        {
            if (i % 2 == 0) StandIn.Press(KeyCode.Mouse0); // a swing at each click
            StandIn.Frame();
            if (x.MySwordDamageGroup.activeSelf && foe.DamageItFromPlayer == 0f) // the blade's DamagePoint meets him
            {
                foe.DamageItFromPlayer = 0.5f;
                foe.DamageIt(10 + Random.Range(ConfigPanel.__AbordDamage_min, ConfigPanel.__AbordDamage_max), false, true, x.Personague, true);
            }
        }
        Assert.True(Controls.BoardingResult.activeSelf);
        return pirate;
    }

    static void Press(string button) => GameObject.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

    // After a choice on the result panel, the captain walks to the exit, and the screen fades back to sea.
    static void BackToSea()
    {
        Assert.False(Controls.BoardingResult.activeSelf);
        Explore.Singletone.Personague.position = Explore.Singletone.ExitAreaInited.transform.position;
        StandIn.Frames(60);
        Assert.False(Explore.AbordageMode);
        Assert.Null(T_Core.MyShip.UnderAbordage);
        Assert.Equal("H_Camera_Main", H_camera.CurCamera.name);
    }

    [Fact]
    public void PiratesAtTheRailAreBoardedAndEachChoiceOfTheResultBringsTheCaptainBackToSea()
    {
        if (FreshGame.Outside(this)) return;
        SeaTimeTests.OnTheMap();
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(); // out to sea
        StandIn.Frames(30);
        Ship me = T_Core.MyShip;
        int ships = Count("ShipL1"), xp = Count("Xp_point");
        Ship pirate = BoardAtTheRail("Пират_1");          // a ship of the player's rank
        Assert.Equal(xp + pirate.ParamsLink.XP_and_POP, Count("Xp_point"));
        Press("BRtakeShip");
        Assert.Equal(ships + 1, Count("ShipL1"));         // the ship list's hull 1
        Assert.Equal(0, pirate.team_HP.Get());
        BackToSea();

        pirate = BoardAtTheRail("Пират_2");               // the next rank: a longer deck
        int piastres = SavesManager.Profile.piastresAmount.Get();
        Press("BRsink");
        Assert.InRange(SavesManager.Profile.piastresAmount.Get() - piastres, 100, 299);
        Assert.Equal(0, pirate.case_HP.Get());
        BackToSea();

        me.case_HP.Set(me.Max_HP_case.Get() - 100);
        BoardAtTheRail("Пират_1");
        Press("BRrepair");
        Assert.Equal(me.Max_HP_case.Get(), SavesManager.Profile.shipCaseHP[me.CaseIndex - 1].Get());
        BackToSea();

        BoardAtTheRail("Пират_2");
        Press("BRrecruit");
        Assert.Equal(ConfigPanel.__TeamMAX, Crew());
        BackToSea();
        Assert.Equal(4, SavesManager.Statictics.abordagesTotal.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void SinkingTheBoardedShipLootsPiastresAndItsAmmunition()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Ship enemy = Board();
        LastFighterFalls();
        int piastres = SavesManager.Profile.piastresAmount.Get(), balls = Count("AmmoB02"), chains = Count("AmmoK02");
        Press("BRsink");
        Assert.InRange(SavesManager.Profile.piastresAmount.Get() - piastres, 100, 299);
        Assert.InRange(Count("AmmoB02") - balls, 30, 39); // its hull and sails shot
        Assert.InRange(Count("AmmoK02") - chains, 20, 29);
        Assert.Equal(0, enemy.case_HP.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void RepairIsRefusedOnAWholeShipAndMendsADamagedOneUpToItsMaximum()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Ship me = T_Core.MyShip;
        int max = me.Max_HP_case.Get();
        Board();
        LastFighterFalls();
        Press("BRrepair");
        Assert.True(Controls.BoardingResult.activeSelf);  // nothing to mend: the choice stays open
        Press("BRsink");

        me.case_HP.Set(max - 100);
        Board();
        LastFighterFalls();
        Press("BRrepair");
        Assert.Equal(max, me.case_HP.Get());
        Assert.Equal(max, SavesManager.Profile.shipCaseHP[me.CaseIndex - 1].Get());
        Assert.False(Controls.BoardingResult.activeSelf);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void RecruitsFillTheCrewToTheShipsMaximumAndAreRefusedWhenItIsFull()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        EquipInSlot(59, "ShipL1");                        // room for 20
        Board();
        LastFighterFalls();
        Press("BRrecruit");
        Assert.Equal(20, Crew());

        Board();
        LastFighterFalls();
        Press("BRrecruit");
        Assert.True(Controls.BoardingResult.activeSelf);
        Assert.Equal(20, Crew());
        Assert.Empty(GameScene.Exceptions);
    }

    static int Crew()
    {
        int n = 0;
        foreach (var t in new[] { AWE_global.SlotType.Team_Abordage, AWE_global.SlotType.Team_Canon, AWE_global.SlotType.Team_Parus, AWE_global.SlotType.Team_wunded })
            n += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(t);
        return n;
    }

    [Fact]
    public void LostBoardingCountsAsFailedTakesTheCrewAndPartsTheShips()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Ship enemy = Board();
        var foe = new GameObject("Skeleton");
        foe.SetActive(false);                             // a fighter still standing, not needed awake
        Skeleton skeleton = foe.AddComponent<Skeleton>();
        skeleton.HP = 50f;
        Explore.Singletone.UI_HP.value = 0f;              // the captain has fallen
        LastFighterFalls(skeleton);
        Assert.Equal(1, SavesManager.Statictics.abordagesFailed.Get());
        Assert.Equal(0, T_Core.MyShip.team_HP.Get());
        Assert.False(Controls.BoardingResult.activeSelf);
        Assert.False(Explore.AbordageMode);
        Assert.Null(enemy.UnderAbordage);
        Assert.Empty(GameScene.Exceptions);
    }

    // Equips an item from the hold in a ship slot as the player does in the ship panel.
    static void EquipInSlot(int slot, string id)
    {
        ConfigPanel.Singleton.CallEquipment();
        ShipSetupTests.Equip(slot, id);
    }

    // An enemy pirate of the list at x along the player's beam, as the scenario spawner places one.
    static Ship EnemyAt(float x)
    {
        ShipParams sp = ShipListLoader.SingletoneEnemy.ShipParams[0];
        Ship ship = T_Core.MySelf.InitShipAsPlayer(sp, 0, sp.Fraction + 100, x, 0f, 0f, false, true, 0f, false, false, sp.Fraction + 100);
        StandIn.Frame();
        return ship;
    }

    [Fact]
    public void ArtefactSpendsItsEnergyAndCoolsDown()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        EquipInSlot(24, "Artef_poison");                  // poison: 25 energy of 50, 12 s to cool
        Ship pirate = EnemyAt(8f);
        Assert.Equal(50, ConfigPanel.__ArtefMagicMax);
        SavesManager.Profile.currentArtefactPower = 50;
        NewControlling.singletone.Artefact_ICON[0].onClick.Invoke(); // its button
        Assert.Equal(25, SavesManager.Profile.currentArtefactPower);
        Assert.Equal(12f, ConfigPanel.ArtefactACTIVATION[0], 3);
        Assert.True(pirate.PoisonTimer > 0);
        Assert.False(NewControlling.singletone.Artefact_ICON[0].interactable);   // cooling down
        StandIn.Frames(625);                              // 12.5 s
        Assert.True(NewControlling.singletone.Artefact_ICON[0].interactable);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ArtefactNeedsItsEnergyAndCoolsFasterUnderTheTotemBuff()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        EquipInSlot(24, "Artef_poison");
        Ship pirate = EnemyAt(8f);
        SavesManager.Profile.currentArtefactPower = 24;   // one short of its cost
        NewControlling.singletone.DownArtefacet(0);
        Assert.Equal(24, SavesManager.Profile.currentArtefactPower);
        Assert.Equal(0f, pirate.PoisonTimer);

        SavesManager.Profile.currentArtefactPower = 25;
        SavesManager.Profile.totemBuffs[5].Set(10);       // the totem of quick artefacts
        NewControlling.singletone.DownArtefacet(0);
        Assert.Equal(0, SavesManager.Profile.currentArtefactPower);
        Assert.Equal(12f * 0.75f, ConfigPanel.ArtefactACTIVATION[0], 3);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TargetedArtefactIsNotSpentWithoutAnEnemyInRangeAndStrikesTheNearestOne()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        EquipInSlot(24, "Artef_poison");
        SavesManager.Profile.currentArtefactPower = 50;
        Ship far = EnemyAt(20f);
        NewControlling.singletone.DownArtefacet(0);       // the only enemy is beyond reach: 210 squared
        Assert.Equal(50, SavesManager.Profile.currentArtefactPower);
        Assert.Equal(0f, ConfigPanel.ArtefactACTIVATION[0]);

        Ship near = EnemyAt(8f);
        NewControlling.singletone.DownArtefacet(0);
        Assert.Equal(25, SavesManager.Profile.currentArtefactPower);
        Assert.True(near.PoisonTimer > 0 && near.BlindTimer > 0);
        Assert.Equal(0f, far.PoisonTimer);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TotemPowerGivesABuffThatWanesHourByHour()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        SaveDataProfile p = SavesManager.Profile;
        Explore.Singletone.AwaitTotEnergy = 4;            // the power the landing's Prepare picks: armour
        Explore.Singletone.EnaTotPow(true);               // both totems lit: the mission's Update calls this
        Assert.Equal(140, p.totemBuffs[4].Get());
        Assert.True(ConfigPanel.Singleton.TotBufsBtns[0].gameObject.activeSelf);
        ConfigPanel.CalculateShipParametrs(true);
        Assert.Equal(2, ConfigPanel.__Def_case);

        NewGlobalMap.DayProcAdd(1f, true);                // an hour at sea
        Assert.Equal(139, p.totemBuffs[4].Get());
        p.totemBuffs[4].Set(1);
        NewGlobalMap.DayProcAdd(1f, true);
        Assert.Equal(0, p.totemBuffs[4].Get());
        Assert.False(ConfigPanel.Singleton.TotBufsBtns[0].gameObject.activeSelf);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ArenaPointsAddTheWaveNumberTimes200EachWave()
    {
        Assert.Equal(new[] { 0, 200, 600, 1200, 3000 }, System.Array.ConvertAll(new[] { 0, 1, 2, 3, 5 }, ExploreLandingArena.GetPointsForWave));
    }

    // Between the arena's waves the choice window offers the points won so far; taking them goes on to the step that
    // leaves. The arena's first step as its Prepare sets it.
    [Fact]
    public void TakingTheArenaRewardPaysThePointsTheChoiceWindowShows()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        LandTaskCondition choice = new LandTaskCondition { type = LandTaskTypes.ShowMultiChoiceWindow };
        choice.boolParams.AddRange(new[] { true, true });
        choice.stringParams.AddRange(new[] { "Arena_Choice", "", "Take", "", "Fight on" });
        choice.intParams.AddRange(new[] { 1, 1 });
        CMD arena = new CMD { type = CommandTypes.GoLandingArena, landTasks = new TasksForLandQuests(), param_int_save = 0 };
        arena.landTasks.conditions.AddRange(new[] { choice, new LandTaskCondition { type = LandTaskTypes.EndWave } });
        Explore.ArenaAnsver = new NewEvent { ID = "DLC_Town_Arena", EXE = 0 };
        Explore.ArenaAnsver.SCR.Add(arena);
        ExploreLandingArena.PointsTotal = 600;            // three waves won
        new GameObject("LandingQuestLogic").AddComponent<ExploreLandingArena>();
        StandIn.Frame();
        Assert.True(H_Message.singletone.IsOpened());
        int piastres = SavesManager.Profile.piastresAmount.Get();
        H_Message.singletone.Act_Btn_1();                 // take the reward and leave
        Assert.Equal(piastres + 600, SavesManager.Profile.piastresAmount.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    // A land object as a landing scene holds it, woken once its parts are set.
    static T OnLand<T>(System.Action<T> setUp) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        StandIn.Blank(c);
        setUp(c);
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void ChestOpensWhenTheCaptainStepsOnItsSpotAndPaysPiastres()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        ChestOpening chest = OnLand<ChestOpening>(c =>
        {
            var cam = new GameObject("ChestCam");             // its own camera, off until it opens
            cam.SetActive(false);
            cam.AddComponent<Camera>();
            c.ChestCam = cam.AddComponent<H_camera>();
            c.OpenArea.position = new Vector3(2f, 0f, 3f);
        });
        int piastres = SavesManager.Profile.piastresAmount.Get();
        StandIn.Frames(60);                               // the start's black screen fades: the spot shows
        Explore.Singletone.Personague.position = chest.OpenArea.position; // the captain walks onto the spot
        StandIn.Frame();
        Assert.True(Explore.LockForChest);
        Assert.False(chest.OpenArea.gameObject.activeSelf);
        StandIn.Frames(200);                              // 4 s: the lid rises, the first take
        Assert.InRange(SavesManager.Profile.piastresAmount.Get() - piastres, 20, 119);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void FreeingTheCaptiveInACageRaisesAFactionsReputationBy15()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        CageOpening cage = OnLand<CageOpening>(c =>
        {
            var anim = new GameObject("Door").AddComponent<H_AnimRotation>();
            anim.enabled = false;                             // the door swings once opened
            typeof(CageOpening).GetField("OpenAnim", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(c, anim);
            c.OpenArea.position = new Vector3(2f, 0f, 3f);
        });
        int sum() { int n = 0; foreach (int_z r in SavesManager.Fractions.fractionToPlayer) n += r.Get(); return n; }
        int before = sum();
        StandIn.Frame();
        Explore.Singletone.Personague.position = cage.OpenArea.position;
        StandIn.Frame();
        Assert.True(cage.Take1);
        Assert.Equal(before + 15, sum());
        Assert.Equal(0, SavesManager.Fractions.fractionToPlayer[1].Get()); // never the Returned
        Assert.Empty(GameScene.Exceptions);
    }
}
