using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs: the weather and the time of day, the mobile settings window, a place to visit at sea (a micro event), the
// player's own town and a share in a town's shop (DLC town), map 3's islands at sea (DLC China). Leaderboards are not
// tested: their calls are empty.
public class WorldTests
{
    // A new game out at sea from the map, at half past midnight of day 1.
    static SaveDataProfile AtSea()
    {
        SaveDataProfile p = SeaTimeTests.OnTheMap();
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();
        // Frames for leaving the map to take effect before the clock is used at sea.
        StandIn.Frames(30);
        return p;
    }

    // The first seed whose first two rolls of 1..100 (an hour's rain, then wind) pass the check.
    static int Seed(Func<float, float, bool> rolls)
    {
        // The loop has no other exit: it returns only once some seed passes the check.
        for (int seed = 0; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            // The order matters: the first roll is rain's, the second wind's, as the game draws
            // them.
            if (rolls(UnityEngine.Random.Range(1f, 100f), UnityEngine.Random.Range(1f, 100f))) return seed;
        }
    }

    static bool Shown(string sky) => WeatherController.Singleton.transform.Find(sky).gameObject.activeSelf;

    [Fact]
    public void EachHourAtSeaRollsRainAndWindAndTheSkyFollowsTheClock()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = AtSea();
        var light = new float[24];
        for (int hour = 1; hour <= 24; hour++)
        {
            // The hour's rain and wind are drawn ahead from the same seed, so the outcome is known
            // before the clock moves; re-seeding then makes the game draw those same two rolls.
            UnityEngine.Random.InitState(hour);
            bool rain = UnityEngine.Random.Range(1f, 100f) <= 60f, wind = UnityEngine.Random.Range(1f, 100f) <= 60f;
            UnityEngine.Random.InitState(hour);                // the hour's first two rolls: rain, then wind
            SeaTimeTests.Hours(1);

            Assert.Equal(rain, WeatherController.RAIN);
            Assert.Equal(wind, WeatherController.WIND);
            Assert.Equal(rain ? (wind ? WeatherState.RainyAndWindy : WeatherState.Rainy) : wind ? WeatherState.Windy : WeatherState.Sunny,
                WaterWeatherController.Instance.state);
            // With both rain and wind, 1 - 0.05 - 0.15 = 0.8; compared to 3 decimal places.
            Assert.Equal(1f - (wind ? 0.05f : 0f) - (rain ? 0.15f : 0f), WeatherController.WEA_PrecissinOffset, 3); // aim
            // Day is strictly between 4 and 23, so at exactly 4 or 23 the moon shows.
            bool day = p.map.time > 4f && p.map.time < 23f;
            Assert.Equal(day, Shown("Sun"));
            Assert.Equal(!day, Shown("MoonHalf"));             // day 1: a half moon
            light[(int)p.map.time] = WeatherController.Singleton.mainLight.transform.forward.y;
        }
        Assert.NotNull(Compass.Instance);                   // told the nearest points each hour
        // A lower forward.y means the light points further down, that is a higher sun; 13 is
        // checked against 7 and 19.
        Assert.True(light[13] < light[7] && light[13] < light[19]); // the sun stands highest after noon
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void OnTheMapItRainsLessOftenThanAtSea()
    {
        if (FreshGame.Outside(this)) return;
        SeaTimeTests.OnTheMap();
        // A rain roll above 50 and at most 60 falls between the two chances, so the one seed gives
        // no rain on the map and rain at sea.
        int seed = Seed((rain, wind) => rain > 50f && rain <= 60f);
        UnityEngine.Random.InitState(seed);
        SeaTimeTests.Hours(1);
        Assert.False(WeatherController.RAIN);                 // 50 in 100 on the map

        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();
        StandIn.Frames(30);
        // The same seed again, so the sea's chance is tested against the very roll the map
        // refused.
        UnityEngine.Random.InitState(seed);
        SeaTimeTests.Hours(1);
        Assert.True(WeatherController.RAIN);                  // 60 in 100 at sea
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void OnOpenWaterTheSeaRisesAndAHighSeaAlwaysBringsWind()
    {
        if (FreshGame.Outside(this)) return;
        AtSea();
        Vector3 open = new Vector3(NewGlobalMap.GridToWrldX(72), 0f, NewGlobalMap.GridToWrldY(22)); // between the islands
        // Grid to world, then to the ship's space by the map's scale and offset.
        T_Core.MyShip.transform.position = open * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET;   // the ship sails there
        SeaTimeTests.Hours(1);
        Assert.True(WeatherController.TargHightWATER);
        // 960 frames for the sea to reach the height it was set rising to.
        StandIn.Frames(960);                                 // the sea rises slowly
        Assert.True(WeatherController.HighWATER);

        // A wind roll above 60 gives no wind by itself, so the wind seen after this hour can only
        // come from the high sea.
        UnityEngine.Random.InitState(Seed((rain, wind) => wind > 60f));
        SeaTimeTests.Hours(1);
        Assert.True(WeatherController.WIND);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void SettingsChangedInTheMobileWindowAreSavedAndShownAgain()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Settings_mobile window = Settings_mobile.singletone;
        GUIWindowsController.Instance.Push(window);          // the menu's settings button
        window.Open();

        window.Difficulty.value = 2;                         // the player picks in the window, whose controls call:
        window.SetDifficulty();
        window.WaterQ.value = 0;
        window.OnGraphicsQualityChanged();
        window.MusToggle.isOn = false;
        window.OnMusicChanged(false);
        window.SndToggle.isOn = false;
        window.OnSoundChanged(false);
        window.Close();                                      // the close button
        H_Settings.singletone.CloseSettings();

        SavesManager.Instance.CreateSettings();
        SavesManager.Instance.LoadSettings();
        SaveDataSettings saved = SavesManager.Instance.Settings;
        // Difficulty 2 in the window is stored as 1.4.
        Assert.Equal(1.4f, saved.difficulty);
        Assert.Equal(0, saved.GraphicsQuality);
        Assert.Equal(0f, saved.musicVolume);
        Assert.Equal(0f, saved.soundVolume);
        // The controls are set away from the saved values, so the asserts after opening prove that
        // Open puts the saved ones back.
        window.Difficulty.value = window.WaterQ.value = 1;
        window.MusToggle.isOn = window.SndToggle.isOn = true;
        GUIWindowsController.Instance.Push(window);
        window.Open();
        Assert.Equal(2, window.Difficulty.value);
        Assert.Equal(0, window.WaterQ.value);
        Assert.False(window.MusToggle.isOn || window.SndToggle.isOn);
        Assert.Empty(GameScene.Exceptions);
    }

    static void Enter(string town) => GameScene.EnterTown(town);

    // The DLC bought: the purchase marks the profile, and the next save takes the mark into the game (the game saves
    // once a second at most).
    static void BuyTheTownDlc()
    {
        SavesManager.Profile.dlcTown = true;
        // Waits out the once-a-second limit, so the forced save below is not skipped.
        StandIn.Frames(60);
        H_Core.GLOBAL_SAVE(true, true, true, true);
    }

    [Fact]
    public void TheMobileSettingsWindowListsTheScreenSizesAndOpensTheCredits()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Settings_mobile window = Settings_mobile.singletone;
        window.OnStart();
        Vector2 size = H_Settings.GetResolution(0);
        Assert.Equal(H_Settings.ResoultionCount, window.Resolution.options.Count);
        Assert.Equal(size.x + "x" + size.y, window.Resolution.captionText.text);

        window.transform.Find("creditsButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(UnityEngine.Object.FindObjectOfType<CreditsWindow>().IsOpened());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AShopShareNeedsTheDlcAndTheMoneyThenPaysEvery164Hours()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = SeaTimeTests.OnTheMap();
        p.piastresAmount = new int_z(4000);
        Enter("Town_Fort");                                  // a town of one star, of faction 2
        Assert.False(ConfigPanel.Singleton.BuyShopPartButton.activeSelf);

        BuyTheTownDlc();
        Enter("Town_Fort");                                  // the next visit
        Button buy = ConfigPanel.Singleton.BuyShopPartButton.GetComponent<Button>();
        Assert.True(buy.gameObject.activeSelf);
        buy.onClick.Invoke();
        // 4000 is below the 5000 a share costs, so the buy is refused and no share is added.
        H_Message.singletone.Act_Btn_1();                    // "ok": a share costs 5000
        Assert.Empty(p.partInShopManager.ShopsList);
        p.piastresAmount = new int_z(6000);
        buy.onClick.Invoke();
        H_Message.singletone.Act_Btn_1();                    // "buy"
        // 6000 - 5000 = 1000.
        Assert.Equal(1000, p.piastresAmount.Get());
        Assert.Equal("Town_Fort", p.partInShopManager.ShopsList.Single().city);
        Assert.False(buy.gameObject.activeSelf);
        Enter("Town_Fort");
        Assert.False(buy.gameObject.activeSelf);             // one share a town

        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();    // out to sea, where the port's income comes every hour
        StandIn.Frames(30);
        // After 162 hours the 163rd measures the plain hourly income and the 164th adds the
        // share's pay; this holds only while the port's income stays the same for both hours.
        SeaTimeTests.Hours(162);
        int before = p.piastresAmount.Get();
        SeaTimeTests.Hours(1);
        int hourly = p.piastresAmount.Get() - before;
        SeaTimeTests.Hours(1);
        Assert.Equal(before + 2 * hourly + 200, p.piastresAmount.Get()); // the 164th hour pays the share's 200
        // After paying, the share's count starts again at 164.
        Assert.Equal(164, p.partInShopManager.ShopsList[0].hoursTillPayment);
        Assert.Empty(GameScene.Exceptions);
    }

    static NewEvent OurTown() => Events.Singletone.NewEventsList.Find(e => e.ID == "OurTown");

    [Fact]
    public void TheOwnTownComesWithTheDlcAndItsUpgradeNeedsItsQuestsAndAddsTheMarket()
    {
        if (FreshGame.Outside(this)) return;
        SeaTimeTests.OnTheMap();
        Assert.Equal(0, OurTown().ENABLE.Get());            // without the DLC the town is not on the map
        BuyTheTownDlc();
        // The own town's event turns on only at the next start, so the test goes on in a fresh
        // start running the method below.
        FreshGame.Start(typeof(WorldTests).FullName, nameof(OwnTownOnTheNextStart));
    }

    static void OwnTownOnTheNextStart()
    {
        // The saves are kept, or the profile marked with the DLC would be lost.
        GameScene.Start(keepSaves: true);
        SaveDataProfile p = SavesManager.Profile;
        Assert.Equal(1, OurTown().ENABLE.Get());
        p.piastresAmount = new int_z(12000);
        GameObject.Find("H_Menu").SendMessage("MM_Play");    // on to the map, where the ship sails to its town's point,
        StandIn.Frames(30);
        NewGlobalMap.singletone.ShipPoint.position = OurTown().SCR[0].visualComponent.transform.position;
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();    // and out to sea there: the town lets it in
        StandIn.Frames(60);
        Button upgrade = ConfigPanel.Singleton.TownUpgradeBtn.GetComponent<Button>();
        Assert.True(upgrade.gameObject.activeSelf);
        Assert.False(Events.InTown_serv_market);
        Assert.DoesNotContain(Events.InTown_sale_list, t => t._ID == "Cannons01");

        upgrade.onClick.Invoke();
        H_Message.singletone.Act_Btn_1();                    // "ok": the town's first three quests are not done
        Assert.Equal(0, p.town.TownLevel);
        // The first three of the town's quests, the ones the upgrade asks for.
        for (int i = 0; i < 3; i++) p.town.QuestsDone[i] = true;
        upgrade.onClick.Invoke();
        H_Message.singletone.Act_Btn_1();                    // "agree"
        StandIn.Frames(30);                                  // the black screen falls, the town is built again and entered
        Assert.Equal(1, p.town.TownLevel);
        // 12000 - 2000: the upgrade costs 10000.
        Assert.Equal(2000, p.piastresAmount.Get());
        Assert.True(Events.InTown && Events.InTown_serv_market);
        Assert.Contains(Events.InTown_sale_list, t => t._ID == "Cannons01");
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TheDlcMapShowsItsIslandsNearTheShipAtSea()
    {
        if (FreshGame.Outside(this)) return;
        SeaTimeTests.OnTheMap();
        H_Core.DLC_CHINE = true;                             // the China DLC bought
        MapLoader.singletone.LOAD_MAP(3);
        Assert.Equal(1, NewGlobalMap.grid[125, 32]);         // an island west of the ship's place
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();    // out to sea: the islands near the ship load and show
        StandIn.Frames(30);
        MapController map = MapController.Instance;
        Assert.Equal(3, map.GetIslandsCount());
        Assert.Equal(IslandState.Shown, map.GetIsland(0).state);
        Assert.Equal(IslandState.Unloaded, map.GetIsland(1).state); // the far ones are not
        Assert.Equal(IslandState.Unloaded, map.GetIsland(2).state);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void APlaceAtSeaCountsItsCircleOnceItsGuardIsSunkAndTheEventStepsOn()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = AtSea();
        NewEvent wreck = Events.Singletone.NewEventsList.Find(e => e.ID == "Wreck");
        int piastres = p.piastresAmount.Get();
        CMD visit = wreck.SCR[0];                            // the place: its map point times the map's scale
        Vector3 circle = new Vector3(visit.param_flo[0], 0f, visit.param_flo[1]) - NewGlobalMap.OFFSET;
        // 10 units east of the circle, near enough for the place and its guard to be built but not
        // yet inside.
        T_Core.MyShip.transform.position = circle + new Vector3(10f, 0f, 0f); // the ship sails near: the map builds the place
        StandIn.Frames(10);
        Ship guard = T_Core.LastSpounedShip;                 // and its guard comes out
        Assert.True(MicroEvent.ANY_MICRO_EVENT && guard.IsEnemy);

        T_Core.MyShip.transform.position = circle;           // into the circle: it counts only with no enemy near
        StandIn.Frames(120);
        // Nothing counts while the guard is afloat.
        Assert.Equal(0, wreck.EXE.Get());
        guard.DamageShip(100000);                            // sunk through the hit handler that a cannonball calls
        StandIn.Frames(120);
        // The place pays 400 once it counts.
        Assert.Equal(piastres + 400, p.piastresAmount.Get());
        Assert.Equal(0, wreck.ENABLE.Get());
        Assert.False(MicroEvent.ANY_MICRO_EVENT);
        Assert.Empty(GameScene.Exceptions);
    }
}
