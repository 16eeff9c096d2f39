using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Job: the academy's lessons 1-5, each taken from the quest board of the academy town (Town_Academy and t_quest_1..5
// of the events data: each lesson's offer, then its prefab, which the event waits on, then its pay), and lesson 1_rail.
public class AcademyTests
{
    static NewEvent Event(string id) => GameScene.Event(id);
    static Button ConfigButton(int i) => ConfigPanel.Singleton.buttonsCONFIG[i].GetComponent<Button>();
    static GameObject Highlight => NEW_UI_aditional.singletne.highlightInterface.ButtonHighlight;
    /// <summary>
    /// The first Text under the task window, inactive ones included.
    /// </summary>
    static string Task => NEW_UI_aditional.singletne.taskWindow.GetComponentInChildren<Text>(true).text;
    static M_Event_ResultWin Window => M_Event_ResultWin.singletone;

    // A new game on the map, the ship on the academy's point and out to sea: the academy's sea loads and the ship
    // enters it, as sailing there does.
    static void ArriveAtTheAcademy()
    {
        SeaTimeTests.OnTheMap();
        NewGlobalMap map = NewGlobalMap.singletone;
        // Both the drawn ship point and ShipPointVirtual go to the academy's map position.
        map.ShipPoint.position = map.ShipPointVirtual = Event("Town_Academy").SCR[0].visualComponent.transform.position;
        // Setting time going takes the ship out to sea; 60 frames let the academy's sea load and
        // the ship enter it.
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();
        StandIn.Frames(60);
    }

    // In the academy (entered at the start, or arrived at by the map), with the lesson before done: the board's
    // lesson n, its offer accepted.
    static void TakeLesson(int n, bool byTheMap = false)
    {
        if (byTheMap) ArriveAtTheAcademy();
        else
        {
            GameScene.Start();
            GameScene.EnterTown("Town_Academy");
        }
        // Lesson 1 has no lesson before it, so nothing is marked done.
        if (n > 1) QWEST_window.GetQuestCMD(Event("t_quest_" + (n - 1))).param_int_save.Set(1); // as its pay leaves it
        QWEST_window board = QWEST_window.singletone;
        board.CallWindow();
        Assert.True(board.qwests_buttons[n - 1].interactable);
        // Runs the board's entry n − 1 directly, the same index as its button.
        board.Run_QWEST(n - 1);
        Assert.Equal("t_quest_" + n + "_offer", Window.mainText.text);
        Click(Window.Accept);
    }

    static void Click(Button b)
    {
        // onClick.Invoke ignores both the active state and interactable, so a pointer's conditions
        // are checked here.
        Assert.True(b.isActiveAndEnabled && b.interactable); // as a pointer presses it
        b.onClick.Invoke();
        StandIn.Frames(2);
    }

    // A click on an offer of the list: its own handler, then the listeners the lesson added to its button.
    static void Offer(int i)
    {
        Transform offer = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(i);
        offer.GetComponent<PredlogItem>().ClickOnMe();
        Click(offer.GetComponent<Button>());
    }

    static void CloseOffers() =>
        Click(ConfigPanel.Singleton.ItemsPredlog_LIST.parent.parent.Find("COSE UNCLICK PC").GetChild(0).GetComponent<Button>());

    // Lesson 1_rail, started by the first visit to the academy: it leads to the quest button, then to the board's first
    // lesson, then lets go.
    [Fact]
    public void FirstVisitStartsTheRailLessonWhichLeadsToTheQuestBoardsFirstLesson()
    {
        if (FreshGame.Outside(this)) return;
        ArriveAtTheAcademy();
        Assert.Same(Event("Town_Academy"), Events.Town_Event);
        Assert.Equal(0, Event("Academy_FirstVisit").ENABLE.Get()); // once only
        Assert.NotNull(Object.FindObjectOfType<TutorialQuest1_rail>());
        Assert.True(Highlight.activeSelf);
        Assert.True(ConfigButton(2).interactable);        // the quest button alone
        Assert.False(ConfigButton(4).interactable);
        Click(ConfigButton(2));
        // The quest button locks once pressed.
        Assert.False(ConfigButton(2).interactable);
        Click(QWEST_window.singletone.qwests_buttons[0]);
        // Picking the board's first lesson ends the rail lesson, turns the highlight off and
        // unlocks the team button.
        Assert.Null(Object.FindObjectOfType<TutorialQuest1_rail>());
        Assert.False(Highlight.activeSelf);
        Assert.True(ConfigButton(4).interactable);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void Lesson1SailingOpensAtSeaAndAsksToTurnTheShipByTheWind()
    {
        if (FreshGame.Outside(this)) return;
        TakeLesson(1);
        StandIn.Frames(100);                              // the black screen, then the lesson's sea
        Assert.True(SceneManager.GetSceneByName("AcademySea").isLoaded);
        Assert.Equal(12f, SavesManager.Profile.map.time); // by day
        Ship ship = T_Core.MyShip;
        Assert.Equal(Vector3.zero, ship.transform.position);
        // The absolute DeltaAngle lies in 0..180, so either side of the wind passes; a heading of
        // 10 with wind from 210 gives Repeat(200, 360) = 200, then −160, so 160.
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(ship.Ship_RotationCurr360, ship.GetWindDirection())), 145f, 160f);
        Assert.Equal("t_quest_1_wind_marker", Window.mainText.text);
        Click(Window.Accept);
        Assert.Equal("t_quest_1_wind_task", Task);
        Assert.False(NewControlling.isDisabledShipRotation); // only the rudder is free
        Assert.True(NewControlling.isDisabledShipSails && SaveLoadUtils.isDisabledSave);
        // The hold's button stays locked in this lesson.
        Assert.False(ConfigButton(6).interactable);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void Lesson2CrewPointsAtTheTeamThenTheTavernOnAPracticeCrewAndPays()
    {
        if (FreshGame.Outside(this)) return;
        TakeLesson(2);
        int piastres = SavesManager.Profile.piastresAmount.Get();
        // The highlight sits on the team button.
        Assert.Equal(ConfigButton(4).transform.position, Highlight.transform.position);
        Assert.True(ConfigButton(4).interactable);        // the team button alone
        Assert.False(ConfigButton(6).interactable);
        Click(ConfigButton(4));
        Assert.True(NEW_UI_aditional.singletne.UI_conf_team.activeSelf);
        // The panel works on a practice profile, so hiring and paying do not touch the player's.
        Assert.NotSame(SavesManager.Profile, ConfigPanel.Singleton.Profile); // the lesson's own crew
        Assert.Equal("t_quest_2_recruit", Window.mainText.text);
        Click(Window.Accept);
        Assert.Equal("t_quest_2_recruit_task", Task);
        TownTests.Swipe(-300f);                           // the mouse drags the panel over to the tavern
        Assert.True(Team_managment_new.singletone.InTabern());
        Assert.True(Window.MySelf.activeSelf);            // the tavern's note, then its task: rookies to hire
        Click(Window.Accept);
        Assert.StartsWith("t_quest_2_tavern_task", Task);
        int crew = Team_managment_new.cnt_summ;           // the practice crew has no money: its rookies come free
        Click(Team_managment_new.singletone.hire_salag.GetComponent<Button>());
        Assert.Equal(crew + 1, Team_managment_new.cnt_summ);
        while (Team_managment_new.cnt_summ < ConfigPanel.__TeamMAX) Click(Team_managment_new.singletone.hire_salag.GetComponent<Button>());
        Click(Window.Accept);                             // a full crew: back to the ship, two men to the sails and two
        TownTests.Swipe(300f);                            // to the guns, each after its note
        // Move buttons 0 and 15, each pressed twice: two men to each post.
        foreach (int move in new[] { 0, 15 })
        {
            Click(Window.Accept);
            Click(Team_managment_new.singletone.MoveBtns[move].GetComponent<Button>());
            Click(Team_managment_new.singletone.MoveBtns[move].GetComponent<Button>());
        }
        Click(Window.Accept);
        Click(Window.Accept);                             // the healing note: the wounded man healed with the kit's rum
        Assert.True(Team_managment_new.singletone.HealButton.activeInHierarchy);
        Click(Team_managment_new.singletone.HealButton.GetComponent<Button>());
        Click(Window.Accept);                             // an officer in the sails officer's slot, then the pay
        Click(ConfigPanel.Singleton.AllSlots_New[51].GetComponent<Button>());
        // The list's last offer is fitted.
        Offer(ConfigPanel.Singleton.ItemsPredlog_LIST.childCount - 1);
        Click(NEW_UI_aditional.singletne.FF_Equip.GetComponent<Button>());
        StandIn.Frames(100);
        Click(Window.Accept);
        StandIn.Frames(10);
        // The lesson's pay is 200, added to the player's own money.
        Assert.Equal(piastres + 200, SavesManager.Profile.piastresAmount.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void Lesson3HoldBuysStoresAndSellsCannonballsWithTheLessonsOwnMoneyThenPays()
    {
        if (FreshGame.Outside(this)) return;
        TakeLesson(3);
        int piastres = SavesManager.Profile.piastresAmount.Get();
        Assert.False(ConfigButton(4).interactable);       // the hold's button alone
        Click(ConfigButton(6));
        Assert.True(NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf);
        Trum_managment_new hold = Trum_managment_new.singletone;
        // Category 7 holds the cannonballs.
        Button cannonballs = hold.Market_Categories[7].GetComponent<Button>();
        Assert.Equal(cannonballs.transform.position, Highlight.transform.position);
        Click(cannonballs);
        Count(10, NEW_UI_aditional.singletne.FF_BuySimple);
        SaveDataProfile practice = ConfigPanel.Singleton.Profile;
        int balls = TowarListLoad.singletone.GetTypeByID("AmmoB02");
        Assert.Equal(20 + 10, practice.GetTowarCountUNIVERSAL(balls)); // a new game's twenty and ten bought
        Assert.Equal(5000 - 10 * 2, practice.piastresAmount.Get()); // its 5000, at 2 a ball
        // The player's own money is untouched by the practice purchase.
        Assert.Equal(piastres, SavesManager.Profile.piastresAmount.Get());
        CloseOffers();
        Click(Window.Accept);                             // the storage note: the hold's balls, ten to the storage
        Click(hold.Trum_Categories[7].GetComponent<Button>());
        Count(10, NEW_UI_aditional.singletne.FF_ToStorage);
        // Counted at the town's storage index: the ten moved there.
        Assert.Equal(10, practice.GetTowarCountUNIVERSAL(balls, Events.InTown_SAVEINDEX));
        Click(Window.Accept);                             // the sell note: the hold's balls again, sold
        Click(hold.Trum_Categories[7].GetComponent<Button>());
        Count(5, NEW_UI_aditional.singletne.FF_Sell);
        // Thirty in the hold, less ten stored and five sold, leaves fifteen, written 20 − 5.
        Assert.Equal(20 - 5, practice.GetTowarCountUNIVERSAL(balls));
        CloseOffers();
        Click(Window.Accept);                             // the pay
        // The lesson's pay is 300.
        Assert.Equal(piastres + 300, SavesManager.Profile.piastresAmount.Get());
        Assert.Equal(0, Event("t_quest_3").ENABLE.Get());
        Assert.Null(Object.FindObjectOfType<TutorialQuest3>());
        Assert.Empty(GameScene.Exceptions);
    }

    // The list's first offer, that many of it on the slider, then the item window's button.
    static void Count(int n, GameObject button)
    {
        // Child 1 is taken as the list's first offer.
        Offer(1);
        // The slider sets how many before the button; two frames let the item window read it.
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.value = n;
        StandIn.Frames(2);
        Click(button.GetComponent<Button>());
    }

    [Fact]
    public void Lesson4AmmunitionBringsAPirateStocksTheHoldAndHasTheShrapnelChosen()
    {
        if (FreshGame.Outside(this)) return;
        TakeLesson(4, true);
        StandIn.Frames(100);
        Assert.True(SceneManager.GetSceneByName("AcademySea").isLoaded);
        Assert.False(Events.InTown);                      // the academy left behind
        Ship pirate = Object.FindObjectsOfType<Ship>().Single(s => !s.is_Me);
        Assert.Equal(100, pirate.FracIndex);              // a hostile pirate, fought on the fight panel
        Assert.Same(pirate, NewControlling.EnemyInAGR);
        Assert.True(NEW_UI_aditional.singletne.UI_fight.activeSelf);
        // The pirate is placed six units off, within 0.1.
        Assert.InRange((pirate.transform.position - T_Core.MyShip.transform.position).magnitude, 5.9f, 6.1f);
        // The pirate's sails start at a fifth of their maximum, rounded: a maximum of 150 gives
        // 30.
        Assert.Equal(Mathf.RoundToInt(pirate.Max_HP_parus.Get() * 0.2f), pirate.parus_HP.Get());
        // A hundred of each kind of ammunition is put in the player's hold.
        foreach (string ammo in new[] { "AmmoB02", "AmmoS02", "AmmoK02" })
            Assert.Equal(100, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.singletone.GetTypeByID(ammo)));
        Assert.True(Ship.isLockedMyShipHP && Ship.isDisabledEnemyFiring);
        Assert.Equal("t_quest_4_shrapnel", Window.mainText.text);
        Click(Window.Accept);                             // the ammo button, then the shrapnel: the only entry pressable
        NewControlling controls = NewControlling.singletone;
        Click(controls.SelectedAmunIcon.transform.parent.GetComponent<Button>());
        Button[] entries = controls.AmunList.Where(e => e.activeInHierarchy).Select(e => e.GetComponent<Button>()).ToArray();
        Assert.Equal("AmmoS02", TowarListLoad.singletone.Tovars[SavesManager.Profile.itemProduct[controls.Potencial_Amun_Index[0]]]._ID);
        // Exactly two entries are shown, and only the shrapnel one can be pressed.
        Assert.Equal(new[] { true, false }, entries.Select(b => b.interactable));
        Click(entries[0]);
        // Choosing an entry closes the list.
        Assert.False(controls.AmunList_group.activeSelf);
        Assert.Equal("AmmoS02", NewControlling.SelectedAmunition._ID);
        Assert.Equal("t_quest_4_shoot_shrapnel", Window.mainText.text);
        Click(Window.Accept);
        // The academy's current step is kept in PlayerPrefs under this key.
        Assert.Equal("04_05_ShowMessageShootShrapnel", PlayerPrefs.GetString("_current_academy_quest_step"));
        Assert.Equal("t_quest_4_shoot_shrapnel", Task);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void Lesson5EquipFitsACannonAndItsUpgradeThenPaysAndEnds()
    {
        if (FreshGame.Outside(this)) return;
        TakeLesson(5);
        SaveDataProfile p = SavesManager.Profile;
        int piastres = p.piastresAmount.Get();
        Assert.Equal(ConfigButton(5).transform.position, Highlight.transform.position);
        Assert.False(ConfigButton(4).interactable);
        Click(ConfigButton(5));
        Assert.True(NEW_UI_aditional.singletne.UI_conf_equip.activeSelf);
        Button equip = NEW_UI_aditional.singletne.FF_Equip.GetComponent<Button>();
        // Slot 36 takes the cannon, slot 37 its upgrade, in that order.
        foreach (int slot in new[] { 36, 37 })            // the cannon, then its upgrade
        {
            Click(ConfigPanel.Singleton.AllSlots_New[slot].GetComponent<Button>());
            Offer(1);
            Assert.Equal(equip.transform.position, Highlight.transform.position);
            Click(equip);
            CloseOffers();
            // Only the cannon is followed by a note.
            if (slot == 36) Click(Window.Accept);         // the upgrade's note
        }
        // The player's slot 36 stays empty (−1), as the fitting went to the practice profile.
        Assert.Equal(-1, p.allSlotsEqIndx[36].Get());     // fitted on the lesson's ship, not the player's
        Click(Window.Accept);                             // the pay
        Assert.Equal(piastres + 500, p.piastresAmount.Get());
        Assert.Null(Object.FindObjectOfType<TutorialQuest5>());
        Assert.True(QWEST_window.IsTutorialQuestIsAvailable(Event("t_quest_5")));
        // Saves are unlocked again once the lesson ends.
        Assert.False(SaveLoadUtils.isDisabledSave);
        Assert.Empty(GameScene.Exceptions);
    }
}
