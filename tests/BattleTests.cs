using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs: a fight met on the map, fought out automatically or at sea against the ships it spawns; the ship's damage
// and its repair by the hour; the player's defeat and return.
public class BattleTests
{
    /// <summary>
    /// Every item is looked up by its id through SeaTimeTests, so both files share one table of
    /// ids.
    /// </summary>
    static int Item(string id) => SeaTimeTests.Item(id);
    static int Count(string id) => SavesManager.Profile.GetTowarCountUNIVERSAL(Item(id));
    static Ship Me => T_Core.MyShip;

    // On the hour a pirate patrol (two ships) bars the way on the map.
    static SaveDataProfile PatrolOnTheMap(params string[] fittings)
    {
        SaveDataProfile p = SeaTimeTests.OnTheMap(fittings);
        SeaTimeTests.Hours(1);
        Assert.True(Events.Singletone.FightBAR[0].activeSelf);
        return p;
    }

    [Fact]
    public void AutoFightWithEnoughHeavyBallsSinksThePatrolAndTheEventMovesOn()
    {
        // When FreshGame.Outside holds, the fact returns before any assert and passes without
        // checking anything.
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = PatrolOnTheMap("Plating01");
        // 120 heavy balls cover both ships: 250 / 7 + 450 / 7 = 35 + 64 = 99.
        p.AddTovarUNIVERSAL(Item("AmmoB02"), 120);
        // Morale starts the sum below at 50.
        NewControlling.singletone.ChangeMorale(0, -50, 0);
        Assert.True(Events.Singletone.FightBAR_auto[0].activeSelf);

        Events.Singletone.FightBAR_auto[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); // the bar's auto button

        Assert.False(Events.Singletone.FightBAR[0].activeSelf);
        // 35 balls for the first ship and 64 for the second, 99 in all.
        Assert.Equal(250 / 7 + 450 / 7, SavesManager.Statictics.canonballsShoot.Get()); // a heavy ball for 7 hull points
        Assert.Equal(2, SavesManager.Statictics.kills.Get());
        // 50 + 16 - 6 = 60.
        Assert.Equal(50 + 2 * 8 - 6, NewControlling.singletone.CurrentMorale); // less the crew lost to the damage:
                                                             // a new game's two gunners and two sailors, 1 or 2 each
        Assert.Equal(400 - 2 * (120 - 3), Me.case_HP.Get());  // 30% of the hull a ship, less the plating's armour
        // 300 - 132 = 168.
        Assert.Equal(300 - 2 * 66, Me.parus_HP.Get());
        SeaTimeTests.Hours(1);
        // The patrol's event has moved on to 1 within the hour after the fight.
        Assert.Equal(1, Events.Singletone.NewEventsList.Find(e => e.ID == "Pirate_Patrol").EXE.Get()); // now waits
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AutoFightTakesTheShipsInTurnWhileTheBallsLast()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = PatrolOnTheMap("Plating01");
        // 35 balls sink the first ship and leave 15, short of the second ship's 64.
        p.AddTovarUNIVERSAL(Item("AmmoB02"), 50);

        Events.Singletone.FightBarActAuto(0);

        Assert.Equal(250 / 7, SavesManager.Statictics.canonballsShoot.Get()); // the second ship wants more than is left
        Assert.Equal(1, SavesManager.Statictics.kills.Get());
        // 400 - 117 - 157 = 126, with 160 being 40% of 400 less the plating's 3.
        Assert.Equal(400 - (120 - 3) - (160 - 3), Me.case_HP.Get()); // a lost fight costs 40% of the hull
        Assert.Equal(300 - 66 - 90, Me.parus_HP.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ArmourSoftensTheHitsAndTheCrewRepairsHourlyUpToHalfTheShip()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = PatrolOnTheMap("Plating01");

        Events.Singletone.FightBarActAuto(0);               // no heavy balls: both ships lost
        // 400 - 314 = 86, under half the hull.
        Assert.Equal(400 - 2 * (160 - 3), Me.case_HP.Get());
        Assert.Equal(300 - 2 * 90, Me.parus_HP.Get());
        // Slot 1 is asked after the hull fell under half.
        Events.Singletone.FightBarActAuto(1);               // under half a hull the guns reload slowly: no more
        Assert.True(InfoBar.Singleton.AlertAF > 0f);        // fights, the info bar's alert flashes

        SeaTimeTests.Hours(24);
        // Repairs run while the hull is below half: 196 is still under 200, so one more step lands
        // on 206.
        Assert.Equal(86 + 12 * 10, Me.case_HP.Get());       // the plating's 10 an hour until past half
        // The sails stop at 150, exactly half of 300, after six steps of 5.
        Assert.Equal(120 + 6 * 5, Me.parus_HP.Get());
        // The repaired hull is written to the profile's first hull slot as well.
        Assert.Equal(206, p.shipCaseHP[0].Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AfterALostFightTheCrewDrinksTheRumAboardForItsMorale()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = PatrolOnTheMap();
        NewControlling.singletone.ChangeMorale(0, -50, 0);  // as earlier fights left it
        Events.Singletone.FightBarActAuto(0);               // no heavy balls: lost
        p.AddTovarUNIVERSAL(Item("Rum"), 1);                // then with a new game's one: a rum, and one for each six
        StandIn.Frame();                                    // of the crew
        float morale = NewControlling.singletone.CurrentMorale;
        GameObject drink = NewControlling.singletone.MoraleDrink;
        Assert.True(drink.activeSelf);                      // the crew's spirit is low: the rum button shows
        drink.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        H_Message.singletone.Act_Btn_1();                   // yes
        Assert.Equal(morale + 45, NewControlling.singletone.CurrentMorale);
        // Both rums aboard are spent: the new game's one and the one added.
        Assert.Equal(0, Count("Rum"));

        NewControlling.singletone.ChangeMorale(0, -50, 0);  // low again, with no rum: none offered
        StandIn.Frame();
        // With no rum in the hold the button stays hidden, however low the morale.
        Assert.False(drink.activeSelf);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ABeatenShipKeepsAnEighthOfItsHullAndIsPatchedToAFifth()
    {
        if (FreshGame.Outside(this)) return;
        PatrolOnTheMap();
        // Setting the hull below what a lost fight would leave shows the floor on a beaten ship.
        Me.case_HP = 100;                                    // as an earlier fight left it

        Events.Singletone.FightBarActAuto(0);
        Assert.Equal(48, Me.case_HP.Get());

        SeaTimeTests.Hours(1);
        Assert.Equal(80, Me.case_HP.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AnUnansweredFightBarRunsOutAndTheCrewLosesHeart()
    {
        if (FreshGame.Outside(this)) return;
        PatrolOnTheMap();

        // The bar lasts a day: after 23 hours its icon still answers.
        SeaTimeTests.Hours(23);
        Assert.True(Events.Singletone.FightBAR_icon[0].GetComponent<UnityEngine.UI.Button>().interactable);
        SeaTimeTests.Hours(1);
        Assert.False(Events.Singletone.FightBAR_icon[0].GetComponent<UnityEngine.UI.Button>().interactable);
        // A new game's 100 morale, less 2 for the fight left unanswered.
        Assert.Equal(98, NewControlling.singletone.CurrentMorale);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void FightingThePatrolAtSeaSpawnsItsShips()
    {
        if (FreshGame.Outside(this)) return;
        PatrolOnTheMap();

        Events.Singletone.FightBAR_icon[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); // the bar's icon
        StandIn.Frames(60);

        Assert.False(NewGlobalMap.MapShowed);
        Ship[] enemies = Ship.ShipsArray.Where(s => s != Me).ToArray();
        // The ids are sorted, so the order the ships spawn in does not matter.
        Assert.Equal(new[] { "Пират_1", "Пират_2" }, enemies.Select(s => s.ParamsLink.ID).OrderBy(x => x));
        foreach (Ship s in enemies)
        {
            Assert.True(s.is_AI && s.case_HP.Get() == s.ParamsLink.Base_MaxHP_Case && s.LootLink.ID == "Loot_Pirate");
            Assert.Equal(100, s.FracIndex);                  // the pirates, hostile
            // The pirates are placed on a ring between 20 and 26 units from the player.
            Assert.InRange(Vector3.Distance(s.transform.position, Me.transform.position), 20f, 26f); // around the player
        }
        // An enemy in sight halts the map's hours.
        Assert.Contains(NewControlling.EnemyInVISION, enemies); // in sight: the hours stand still
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ASunkPlayerLosesTheRiskyGoodsAndReturnsToTheMap()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = SeaTimeTests.OnTheMap();
        p.AddTovarUNIVERSAL(Item("Tobacco"), 6);
        p.AddTovarUNIVERSAL(Item("Rum"), 5);                 // six, with a new game's one
        Transform point = NewGlobalMap.singletone.ShipPoint;
        // The respawn point is saved before the ship moves, so the return below can be told from
        // staying put.
        NewGlobalMap.singletone.SaveRespawnParameters();     // as the last town left it
        Vector3 port = point.position;
        point.position += new Vector3(0.3f, 0f, 0.2f);       // sailed on since
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();    // out to sea
        StandIn.Frames(30);
        Assert.False(NewGlobalMap.MapShowed);

        Me.DamageShip(1000);                                 // a broadside sinks the ship
        StandIn.Frames(900);                                 // it sinks for 15 seconds

        Assert.Equal(1, SavesManager.Statictics.lose.Get());
        Assert.Equal(0, Count("Tobacco"));                   // lost in full when beaten
        Assert.Equal(6, Count("Rum"));                       // the goods lost only on a premium defeat stay
        // 100 - 28 - 3 = 69.
        Assert.Equal(100 - 28 - 3, NewControlling.singletone.CurrentMorale); // and its two gunners lost, 1 and 2
        Assert.True(NewGlobalMap.MapShowed);
        // A sunk player is put back at the saved respawn point, not where it sank.
        Assert.Equal(port, point.position);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void APiratesOwnFireSinksAWornShipWhichIsBeatenAndReturnsToTheMapSaved()
    {
        if (FreshGame.Outside(this)) return;
        SeaTimeTests.OnTheMap();
        NewGlobalMap.singletone.SaveRespawnParameters();
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();    // out to sea
        StandIn.Frames(30);
        Me.case_HP = 12;                                     // as an earlier fight left it
        ShipParams pirate = ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == "Пират_1");
        // 0.6 units off the right side, so the pirate's guns reach without the ships being
        // steered.
        Vector3 at = Me.transform.position + Me.transform.right * 0.6f; // beside the player, in its broadside's reach
        T_Core.MySelf.InitShipAsPlayer(pirate, 0, 100, at.x, at.z, Me.transform.eulerAngles.y, false, true, 0f, false, false, 100);

        // Capped at 5000 frames so a pirate that never hits fails the assert below instead of
        // hanging the run.
        for (int i = 0; i < 5000 && !Me.DEFEATED; i++) StandIn.Frame(); // it aims, fires and hits now and then
        Assert.True(Me.DEFEATED);
        Assert.True(Me.case_HP.Get() <= 0);
        StandIn.Frames(800);                                 // it sinks for 15 seconds

        Assert.Equal(1, SavesManager.Statictics.lose.Get());
        Assert.True(NewControlling.singletone.CurrentMorale < 100);
        Assert.True(NewGlobalMap.MapShowed);
        // The newest profile.tsf anywhere under the persistent path; Last throws if none was ever
        // written.
        string saved = new DirectoryInfo(SaveLoadUtils.GetPersistentFilePath(""))
            .GetFiles("profile.tsf", SearchOption.AllDirectories).OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
        // The defeat is counted in the save on disk, not only in memory.
        Assert.Contains("\"lose\":1", File.ReadAllText(saved));
        Assert.Empty(GameScene.Exceptions);
    }
}
