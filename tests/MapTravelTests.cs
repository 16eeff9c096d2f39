using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs: sailing on the world map (a click, the way around land, the hours passing), arriving at a town (the map closes,
// the sea by the town, the town entered) and opening the map again, the map's and the sea's switch buttons and key M,
// the sea places built from their data around the ship.
// Map 0: the ship starts in cell (67, 23), off the south-east corner of an island (cells 64..66 x 24..28); the port's
// point is at cell (69, 25).
public class MapTravelTests
{
    static NewGlobalMap Map => NewGlobalMap.singletone;

    // A new game on the map, with ten sailors on the sails.
    static SaveDataProfile OnTheMap()
    {
        SaveDataProfile p = SeaTimeTests.OnTheMap();
        // Recalculated after the sailors are added, so the ship's speed counts them.
        p.AddTovarUNIVERSAL(SeaTimeTests.Item("TP_1"), 10);
        ConfigPanel.CalculateShipParametrs(true, true);
        return p;
    }

    /// <summary>
    /// The grid's y is the world's z.
    /// </summary>
    static Vector3 Cell(int x, int y) => new Vector3(NewGlobalMap.GridToWrldX(x), 0f, NewGlobalMap.GridToWrldY(y));
    /// <summary>
    /// 0 on the grid is water and 1 is land.
    /// </summary>
    static int Land(Vector3 v) => NewGlobalMap.grid[NewGlobalMap.RealWrldToGridX(v.x), NewGlobalMap.RealWrldToGridY(v.z)];

    // The player clicks this point of the map where the map camera shows it.
    static void Click(Vector3 point)
    {
        // Seen through the current camera, so the map camera must be the current one.
        StandIn.MousePosition = H_camera.CurCamera.GetComponent<Camera>().WorldToScreenPoint(point);
        StandIn.Press(KeyCode.Mouse0);
        StandIn.Frames(3);
    }

    // Frames while the ship sails its way on the map, with a look after each.
    static void Sail(System.Action look = null)
    {
        // At most 5000 frames, so a ship that never arrives fails the asserts instead of hanging
        // the run; it also stops once the map closes.
        for (int i = 0; i < 5000 && NewGlobalMap.MapShowed && !(NewGlobalMap.GainEnding && NewGlobalMap.SwimTo > NewGlobalMap.lastPointWrite); i++)
        {
            StandIn.Frame();
            look?.Invoke();
        }
    }

    // The ship sails north into the open sea, a sea place three cells off at (70, 35), and goes out to sea.
    static void OutToSeaByTheSeaPlaces()
    {
        OnTheMap();
        Click(Cell(67, 32));
        Sail();
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();
        StandIn.Frames(30);
    }

    [Fact]
    public void AClickSendsTheShipRoundTheIslandOverTheWaterAsTheHoursPass()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = OnTheMap();
        Click(Cell(65, 31));                                 // beyond the island's corner: straight there crosses it

        // Taken before sailing, each way point checked to be water.
        var way = Map.Drag_free.ToList();
        Assert.All(way, v => Assert.Equal(0, Land(v)));
        Sail();
        // Unity's == on vectors allows a tiny error, which Assert.Equal would not.
        Assert.True(Map.ShipPointVirtual == way[^1]);
        // e.g. a way of 9 points makes 9 miles.
        Assert.Equal(way.Count, (int)SavesManager.Statictics.distancePassed); // a mile a way point
        float time = p.map.time;
        // Time starts at 0.5, so 9 points leave it above 9.5 hours.
        Assert.True(time > 0.5f + way.Count);                // the hours passed as the ship sailed
        StandIn.Frames(100);
        // Compared exactly: the map's hours pass only while the ship sails.
        Assert.Equal(time, p.map.time);                      // and stand when it stops
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AClickOnLandSendsTheShipToTheNearestWaterAroundIt()
    {
        if (FreshGame.Outside(this)) return;
        OnTheMap();
        Click(Cell(65, 26));                                 // the island's middle
        Vector3 end = Map.Drag_free[^1];                     // two cells out, on the ship's side
        Assert.Equal((67, 24), (NewGlobalMap.RealWrldToGridX(end.x), NewGlobalMap.RealWrldToGridY(end.z)));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AnOverloadedShipDoesNotSailAndNoTimePasses()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = OnTheMap();
        // So much sugar that the ship is overloaded; RecalcMass makes the load count.
        p.AddTovarUNIVERSAL(SeaTimeTests.Item("Sugar"), 5000);
        ConfigPanel.RecalcMass();
        Vector3 at = Map.ShipPointVirtual;

        Click(Cell(72, 20));
        StandIn.Frames(300);
        Assert.Equal(0f, ConfigPanel.GRUZOPODJOMmul);
        Assert.True(Map.ShipPointVirtual == at);
        // Still the new game's 0.5.
        Assert.Equal(0.5f, p.map.time);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ArrivingAtThePortTakesTheShipOutToSeaByTheTownAndIntoItAndTheMapButtonBringsItBack()
    {
        if (FreshGame.Outside(this)) return;
        OnTheMap();
        foreach (NewEvent e in Events.Singletone.NewEventsList.Where(e => e.SCR[0].type == CommandTypes.Town))
        {                                                    // each town's point lies where a click reaches, on water
            Vector3 at = e.SCR[0].visualComponent.transform.position;
            // The town's ID names the failing town.
            Assert.True(Mathf.Abs(at.x) < 2.2044f && Mathf.Abs(at.z) < 1.066f && Land(at) == 0, e.ID);
        }
        NewEvent port = Events.Singletone.NewEventsList.Find(e => e.ID == "Town_Port");
        // Before the sail the fog is wholly closed.
        Assert.Equal(0f, SimpleFogOfWar.FogOfWarSystem.Instance.CalculateOpennedPercentage());
        Click(port.SCR[0].visualComponent.transform.position);
        Sail();
        StandIn.Frames(30);

        Assert.False(NewGlobalMap.MapShowed);
        Assert.Equal("H_Camera_Main", H_camera.CurCamera.name);
        GameObject town = port.loadedLocation;               // the port's sea built from its data, the ship at its
        Assert.NotNull(town.GetComponent<TownDetector>());   // spawn point, in its range
        // A square distance of at most 35 means about 5.9 units or closer.
        Assert.InRange((T_Core.MyShip.transform.position - town.transform.position).sqrMagnitude, 0f, 35f);
        Assert.True(Events.InTown);
        Assert.Same(port, Events.Town_Event);
        Assert.True(SimpleFogOfWar.FogOfWarSystem.Instance.CalculateOpennedPercentage() > 0f); // the fog lifts where it came out

        ConfigPanel.Singleton.Call_Exit();
        StandIn.Frames(30);
        Assert.True(NewGlobalMap.MapShowed);
        Assert.Equal("H_Camera_Map", H_camera.CurCamera.name);
        Assert.False(Events.InTown);
        // A destroyed Unity object compares equal to null through its own ==, which Assert.Null
        // does not see.
        Assert.True(port.loadedLocation == null);            // the sea by the town is gone
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TheMapAndSeaButtonsAndKeyMSwitchBetweenThemAndTheGoldShopKnowsTheSea()
    {
        if (FreshGame.Outside(this)) return;
        SeaTimeTests.OnTheMap();                             // a player past the lessons: Play opens the map, the
        List<string> log = ServicesTests.Logged();           // panel's windows and the sea's pick-up button closed
        NEW_UI_aditional ui = NEW_UI_aditional.singletne;
        Assert.False(ui.UI_conf_team.activeSelf || ui.UI_trum_storage_market.activeSelf || ui.UI_fight_pickup.activeSelf);
        StandIn.Press(KeyCode.M);                            // the first M out to sea
        StandIn.Frames(30);
        Assert.False(NewGlobalMap.MapShowed);
        ui.OnGoldClicked();
        // The gold shop logs where it was opened from.
        Assert.Contains("[Analytics]I ShopFrom: Sea", log);

        ui.UI_SwitchToMap.GetComponentInChildren<Button>().onClick.Invoke(); // the sea's map button
        StandIn.Frames(30);
        Assert.True(NewGlobalMap.MapShowed);
        ui.UI_SwitchToWorld.GetComponent<Button>().onClick.Invoke(); // the map's button out to sea
        StandIn.Frames(30);
        Assert.False(NewGlobalMap.MapShowed);
        StandIn.Press(KeyCode.M);                            // M back
        StandIn.Frames(30);
        Assert.True(NewGlobalMap.MapShowed);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void SailingPastATownDoesNotStopThere()
    {
        if (FreshGame.Outside(this)) return;
        OnTheMap();
        Click(Cell(73, 27));                                 // past the port's point
        bool passed = false;
        // Passed stays true once the ship is in the town on any frame.
        Sail(() => passed |= T_Core.MyShip.InMapTown);
        Assert.True(passed);                                 // near the town on the way
        Assert.False(T_Core.MyShip.InMapTown);
        Assert.True(NewGlobalMap.MapShowed);
        Assert.False(Events.InTown);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void OnMap1ASailEndsOnTheMapWhereTheClickWas()
    {
        if (FreshGame.Outside(this)) return;
        OnTheMap();
        MapLoader.singletone.LOAD_MAP(1);                    // saved on map 1 (the game saves once a second at
        // 60 frames are 1.2 s, past the save limit of once a second.
        StandIn.Frames(60);                                  // most), then started again
        H_Core.GLOBAL_SAVE(true, true, true, true);
        // A new copy of the game starts on the save just written, since SailOnMap1 keeps the
        // saves.
        FreshGame.Start(typeof(MapTravelTests).FullName, nameof(SailOnMap1));
    }

    // The ship at cell (4, 22), open water east of it; map 0's towns hidden.
    static void SailOnMap1()
    {
        GameScene.Start(keepSaves: true);
        GameObject.Find("H_Menu").SendMessage("MM_Play");
        StandIn.Frames(30);
        Click(Cell(8, 22));
        Sail();
        StandIn.Frames(30);
        Assert.True(NewGlobalMap.MapShowed);                 // no hidden town's point taken for the one it is at
        Assert.False(Events.InTown);
        // Only the column is checked: the click was straight east along row 22.
        Assert.Equal(8, NewGlobalMap.RealWrldToGridX(Map.ShipPoint.position.x));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void GoingOutToSeaBuildsTheSeaPlacesAroundTheShipFromTheirDataWithTheirLoot()
    {
        if (FreshGame.Outside(this)) return;
        OutToSeaByTheSeaPlaces();
        GameObject place = NewGlobalMap.prefGO[70, 35];        // Locations/<its name>: a chest of 10..19 piastres, 5 ahead
        // The cell's position scaled and offset, compared with Unity's approximate ==.
        Assert.True(place.transform.position == Cell(70, 35) * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET);
        PickUp chest = place.GetComponentInChildren<PickUp>(true);
        Assert.Equal(-1, chest.Type);
        // Both ends inclusive.
        Assert.InRange(chest.Count, 10, 19);
        // Five units ahead in the place's own frame.
        Assert.True(chest.transform.position == place.transform.TransformPoint(new Vector3(0f, 0f, 5f)));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void GoingOutAgainWithoutSailingBuildsThePlacesWithoutLoot()
    {
        if (FreshGame.Outside(this)) return;
        OutToSeaByTheSeaPlaces();
        ConfigPanel.Singleton.Call_Exit();
        StandIn.Frames(30);
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();
        StandIn.Frames(30);
        Assert.NotNull(NewGlobalMap.prefGO[70, 35]);
        // The loot is built only on the first outing; true searches inactive children too.
        Assert.Null(NewGlobalMap.prefGO[70, 35].GetComponentInChildren<PickUp>(true));
        Assert.Empty(GameScene.Exceptions);
    }
}
