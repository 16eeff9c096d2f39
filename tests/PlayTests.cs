using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs: Play from the main menu (the first lesson on a fresh profile), the first lesson's steps, loading a map, game speed.
public class PlayTests
{
    /// <summary>
    /// A fresh save folder, so Play meets a new profile.
    /// </summary>
    internal static void Play()
    {
        GameScene.Start();
        GameObject.Find("H_Menu").SendMessage("MM_Play");
        StandIn.Frames(5);
    }

    // The lesson's skip button, then yes.
    internal static void SkipLesson()
    {
        NEW_UI_aditional.singletne.skipTutBtn.GetComponent<Button>().onClick.Invoke();
        Assert.True(H_Core.Pause);                        // asked first, the sea paused
        // GameObject.Find sees only active objects, so the confirm dialog must be open.
        GameObject.Find("Btns0").GetComponent<Button>().onClick.Invoke();
        StandIn.Frames(20);
    }

    [Fact]
    public void PlayOnAFreshProfileOpensTheFirstLessonAndTheNextPlayTheMap()
    {
        if (FreshGame.Outside(this)) return;
        Play();
        Assert.True(H_Core.Main_Gameplay);
        // Land at (80, 26) shows map 0 is loaded.
        Assert.Equal(1, NewGlobalMap.grid[80, 26]);       // map 0 is loaded: an island east of the start
        Assert.True(TutorialQuest0.isStartQuest);
        Assert.NotNull(Object.FindObjectOfType<TutorialQuest0>());
        Assert.False(H_Menu.singletone.Play_btn.activeSelf);
        Assert.True(H_Menu.singletone.Resume_btn.activeSelf);
        Assert.True(H_InterfacePresetup.singletone.StarterUserUI.activeSelf);
        Assert.Empty(GameScene.Exceptions);
        // A second copy of the game, started on the saves this one wrote.
        FreshGame.Start(typeof(PlayTests).FullName, nameof(PlayAgain));
    }

    // The profile was saved as asked: on the next start Play opens the map, with no lesson.
    static void PlayAgain()
    {
        GameScene.Start(keepSaves: true);
        Assert.True(SavesManager.Profile.tutorialAsked);
        GameObject.Find("H_Menu").SendMessage("MM_Play");
        StandIn.Frames(5);
        Assert.True(NewGlobalMap.MapShowed);
        Assert.True(H_Core.Main_Gameplay);
        Assert.Null(Object.FindObjectOfType<TutorialQuest0>());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ANewCaptainIsNamedThenPlayAndResumeCloseTheMenu()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        H_Menu menu = H_Menu.singletone;
        Assert.True(menu.Profile.activeSelf);             // a captain with no name is asked for one first
        Assert.False(menu.Menu.activeSelf);
        Assert.False(H_profile.singletone.Close.interactable); // no name yet: Close greyed out
        // A two-letter name still leaves Close greyed out.
        H_profile.singletone.PlayerName.text = "Jo";      // too short: the game greys Close out
        Assert.False(H_profile.singletone.Close.interactable);
        H_profile.singletone.PlayerName.text = "CaptainFlint";
        H_profile.singletone.Close.onClick.Invoke();
        Assert.Equal("CaptainFlint", SavesManager.Profile.playerName);
        Assert.False(menu.Profile.activeSelf);
        Assert.True(menu.Menu.activeSelf);

        menu.Play_btn.GetComponent<Button>().onClick.Invoke();
        StandIn.Frames(5);
        Assert.False(menu.Menu.activeSelf);
        menu.MM_CallMenu();
        Assert.True(menu.Menu.activeSelf && H_Core.Pause);
        menu.Resume_btn.GetComponent<Button>().onClick.Invoke();
        Assert.False(H_Core.Pause);
        // The grey overlay behind the menu closes with it.
        Assert.False(menu.Menu.activeSelf || NEW_UI_aditional.singletne.UI_main_menu_grey.gameObject.activeSelf);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ThePauseButtonAndEscapeOpenTheMenuWhichSaves()
    {
        if (FreshGame.Outside(this)) return;
        Play();
        SkipLesson();
        H_Menu menu = H_Menu.singletone;
        foreach (string name in new[] { "Drake", "Morgan" })
        {
            // 60 frames are 1.2 s at 0.02 s a frame; the game saves at most once a second, so the
            // menu's save is not skipped.
            StandIn.Frames(60);                           // a second after the last save
            // Changed only in memory: the reload below shows it only if opening the menu saved.
            SavesManager.Profile.playerName = name;
            if (name == "Drake") NEW_UI_aditional.singletne.PauseBt.GetComponent<Button>().onClick.Invoke();
            else StandIn.Press(KeyCode.Escape);
            StandIn.Frame();
            Assert.True(menu.Menu.activeSelf && H_Core.Pause);
            SavesManager.Instance.LoadProfile();
            Assert.Equal(name, SavesManager.Profile.playerName);
            // Resumed, so the next round opens the menu afresh.
            menu.Resume_btn.GetComponent<Button>().onClick.Invoke();
        }
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TheFirstLessonStepsOnAsThePlayerAnswers()
    {
        if (FreshGame.Outside(this)) return;
        Play();
        // Single fails unless exactly one ship besides the player's is present.
        Ship pirate = Object.FindObjectsOfType<Ship>().Single(s => !s.is_Me);   // a pirate beside the player's ship
        Assert.InRange((pirate.transform.position - T_Core.MyShip.transform.position).magnitude, 5f, 15f);
        Assert.True(SaveLoadUtils.isDisabledSave);                              // the lesson locks saving and the controls
        Assert.True(NewControlling.isDisabledShipRotation);
        GameObject window = NEW_UI_aditional.singletne.UI_evnt_revard;
        Assert.False(window.activeSelf);

        StandIn.Frames(260);                              // the camera turns towards the pirate, then the legend
        Assert.True(window.activeSelf);
        Assert.Equal(0f, H_Core.UserSlowMo);              // the sea stands while the player reads
        M_Event_ResultWin.singletone.Accept.onClick.Invoke();
        StandIn.Frames(200);
        Assert.False(window.activeSelf);                  // now it waits for the pirate in the aim
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(GameScene.Exceptions);
    }

    // Its later steps, set here (the pirate never comes into the broadside, as ships do not sail): the second shot
    // widens the precision ring on the pirate's marker; then the kraken rises by the ship, a monster with a marker.
    [Fact]
    public void TheFirstLessonsLaterStepsFindThePrecisionRingAndTheKraken()
    {
        if (FreshGame.Outside(this)) return;
        Play();
        StandIn.Frames(260);
        M_Event_ResultWin.singletone.Accept.onClick.Invoke();
        StandIn.Frames(20);
        TutorialQuest0 lesson = Object.FindObjectOfType<TutorialQuest0>();
        // The private field "state" is read and set by name, so renaming it breaks this test.
        var step = typeof(TutorialQuest0).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(TutorialQuest0.States.WaitForEnemyInTelegraf, step.GetValue(lesson));
        Ship pirate = Object.FindObjectsOfType<Ship>().Single(s => !s.is_Me);

        // Set directly because the pirate never comes into the broadside.
        step.SetValue(lesson, TutorialQuest0.States.WaitForPlayerShootSecondTime);
        StandIn.Frames(2);
        // The ring is the marker's child 9, so reordering the marker's children breaks this.
        Assert.Equal(new Vector2(600f, 600f), pirate.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta);

        step.SetValue(lesson, TutorialQuest0.States.SpawnKraken);
        StandIn.Frames(2);
        // The kraken is the only tower.
        Ship kraken = Object.FindObjectsOfType<Ship>().Single(s => s.IsTower);
        Assert.Equal("SYS_kraken", kraken.ParamsLink.ID);
        Vector3 by = kraken.transform.position - T_Core.MyShip.transform.position;
        // Rounded to whole units: +2 on x and -2 on z from the player's ship.
        Assert.Equal((2f, -2f), (Mathf.Round(by.x), Mathf.Round(by.z)));
        // Child 4 of the marker is the aim mark.
        Assert.False(kraken.MyMarker.transform.GetChild(4).gameObject.activeSelf); // no aim mark on it
        // The hull at 200, where the reloaded first ship has 400.
        Assert.Equal(200, T_Core.MyShip.case_HP.Get());    // the player's ship left to it
        Assert.Equal(TutorialQuest0.States.WaitForShipDestroyed, step.GetValue(lesson));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void SkippingTheLessonEndsItAndLiftsItsLocks()
    {
        if (FreshGame.Outside(this)) return;
        Play();
        SkipLesson();
        Assert.Null(Object.FindObjectOfType<TutorialQuest0>());
        // Only the player's ship is left.
        Assert.Single(Object.FindObjectsOfType<Ship>());  // the pirate is gone
        Assert.True(H_Core.tutorSkiped);
        Assert.False(H_Core.Pause);
        Assert.False(SaveLoadUtils.isDisabledSave);
        Assert.False(NewControlling.isDisabledShipRotation);
        Assert.Equal(400, T_Core.MyShip.case_HP.Get());   // reloaded whole: the first ship's hull and sails, no more
        Assert.Equal(300, T_Core.MyShip.parus_HP.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void LoadMapReadsTheGridTheNavPolygonsAndTheMapPicture()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        MapLoader.singletone.LOAD_MAP(0);
        Assert.Equal(1, NewGlobalMap.grid[80, 26]);       // an island in the sea
        Assert.Equal(0, NewGlobalMap.grid[73, 26]);
        // Two entries an edge: 12 edges give 24, and 16 edges on maps 1 and 2 give 32.
        Assert.Equal(24, NewGlobalMap.mesh.mesh.Length);  // the sea's bounds and two islands: 12 edges
        Assert.Equal("Map-0", MapLoader.singletone.MapBG.sprite.name);
        Assert.True(NewGlobalMap.singletone.MapSignatures[0].activeSelf);
        Assert.False(NewGlobalMap.singletone.MapSignatures[1].activeSelf);

        // A way across the island goes around it.
        var way = NewGlobalMap.singletone.FindPath(75, 26, 86, 26);
        // Straight from x 75 to 86 is 11 cells, so a way around needs more points.
        Assert.True(way.Count > 11);                      // longer than straight across
        Assert.All(way, p => Assert.Equal(0, NewGlobalMap.grid[NewGlobalMap.RealWrldToGridX(p.x), NewGlobalMap.RealWrldToGridY(p.z)]));

        foreach ((int map, int x, int y) in new[] { (1, 12, 23), (2, 96, 4) }) // maps 1 and 2: an island 4 wide at x, y
        {
            MapLoader.singletone.LOAD_MAP(map);
            Assert.Equal(map, SavesManager.Profile.map.currentMapNumber);
            // Loading a map clears the previous map's grid.
            Assert.Equal(0, NewGlobalMap.grid[80, 26]);   // map 0's island is gone
            Assert.Equal(1, NewGlobalMap.grid[x, y]);
            Assert.Equal(32, NewGlobalMap.mesh.mesh.Length); // the sea's bounds and three islands
            Assert.Equal("Map-" + map, MapLoader.singletone.MapBG.sprite.name);
            Assert.True(NewGlobalMap.singletone.MapSignatures[map].activeSelf);
            // 12 cells from four west of the island to eight east of it.
            way = NewGlobalMap.singletone.FindPath(x - 4, y, x + 8, y); // across it: around it, over the water
            Assert.All(way, p => Assert.Equal(0, NewGlobalMap.grid[NewGlobalMap.RealWrldToGridX(p.x), NewGlobalMap.RealWrldToGridY(p.z)]));
        }
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void SpeedButtonRunsTheSeaTwiceAsFastThenBack()
    {
        if (FreshGame.Outside(this)) return;
        Play();
        SkipLesson();
        Button speed = GameObject.Find("ButtonSpeedUpDown").GetComponent<Button>();
        speed.onClick.Invoke();
        StandIn.Frames(60);
        Assert.Equal(2f, Time.timeScale);
        speed.onClick.Invoke();
        StandIn.Frames(60);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void SpeedUpFallsBackWhenAnEnemyIsNear()
    {
        if (FreshGame.Outside(this)) return;
        Play();                                           // the lesson's pirate is near
        GameObject.Find("ButtonSpeedUpDown").GetComponent<Button>().onClick.Invoke();
        StandIn.Frames(60);
        // An enemy in range holds the speed at 1 even after the button was pressed.
        Assert.NotNull(NewControlling.EnemyInAGR);
        Assert.Equal(1f, H_Core.UserSlowMo);
        Assert.Empty(GameScene.Exceptions);
    }
}
