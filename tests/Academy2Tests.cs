using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs: the academy lessons 8 (artefact, pirates to sink, back to town), 9 (buy where it is cheap, sell where it is
// dear) and 10 (captain's skills), each taken from the academy's quest board (Town_Academy of the events data).
public class Academy2Tests
{
    static NewEvent Event(string id) => GameScene.Event(id);
    static void Enter(string id) => GameScene.EnterTown(id);

    // In the academy, the lesson before done: lesson n taken from the board. In play, out at sea with the first ship,
    // or at the game scene's start as the board's own tests (lesson 10 lends the panels a profile without a ship: in
    // play the player's hull would be counted as none and the ship sink).
    static void TakeLesson(int n, bool inPlay)
    {
        if (inPlay)
        {
            SeaTimeTests.OnTheMap();
            NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();
            StandIn.Frames(30);
        }
        else GameScene.Start();
        // When no event has the previous id, null fails the pattern and no lesson is marked done.
        if (Event("t_quest_" + (n - 1)) is NewEvent before) QWEST_window.GetQuestCMD(before).param_int_save.Set(1);
        Event("Academy_FirstVisit").ENABLE.Set(0);         // the academy visited before, for its first lessons
        Event("Town_Academy").loadedLocation = GameScene.EnterTown("Town_Academy").gameObject; // the town as loaded
        QWEST_window board = QWEST_window.singletone;
        ConfigPanel.Singleton.buttonsCONFIG[2].GetComponent<Button>().onClick.Invoke(); // the panel's quest board button
        // onClick.Invoke runs the listeners even on a button that is not interactable, so the
        // board's lock is checked first.
        Assert.True(board.qwests_buttons[n - 1].interactable);
        board.qwests_buttons[n - 1].onClick.Invoke();
        StandIn.Frame();
    }

    // Opens the town's market (or the hold) and clicks the listed offer of this good, as the player picks it.
    static void Pick(string id, bool market)
    {
        ConfigPanel panel = ConfigPanel.Singleton;
        panel.Call_Trum_Store_Storage();
        if (market) panel.Show_MARKET_TOWAR(AWE_global.SlotType.NONE);
        else panel.Show_TRUMED_TOWAR(AWE_global.SlotType.NONE);
        StandIn.Frame();
        // Inactive offers are searched too.
        foreach (PredlogItem item in panel.ItemsPredlog_LIST.GetComponentsInChildren<PredlogItem>(true))
        {
            // Market offers index the town's sale list; hold offers index the profile's items,
            // whose value is the good's index in the goods list.
            Tovar t = market ? Events.InTown_sale_list[item.MyIndex_Slot] : panel.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[item.MyIndex_Slot]];
            // Only the first matching offer is clicked.
            if (t._ID == id) { item.GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); return; }
        }
        Assert.Fail(id + " is not listed");
    }

    static void Click(GameObject button)
    {
        button.GetComponent<Button>().onClick.Invoke();
        // Thirty frames let the button's window or step settle before the next check.
        StandIn.Frames(30);
    }

    [Fact]
    public void ArtefactLessonTakesTheShipToTheAcademySeaWithAPirateAheadAndPays()
    {
        if (FreshGame.Outside(this)) return;
        TakeLesson(8, true);
        // Waits up to 100 frames for the pirate to spawn, then Single fails unless exactly one
        // ship is not the player's.
        for (int i = 0; i < 100 && Object.FindObjectsOfType<Ship>().Length < 2; i++) StandIn.Frame();
        Ship pirate = Object.FindObjectsOfType<Ship>().Single(s => !s.is_Me);
        Assert.Equal("Пират_2", pirate.ParamsLink.ID);
        // Assert.Equal goes through Vector3.Equals, which compares exactly, not within the
        // tolerance of ==.
        Assert.Equal(new Vector3(0, 0, -10), pirate.transform.position);
        Assert.Equal(Vector3.zero, T_Core.MyShip.transform.position);
        Assert.False(NewGlobalMap.MapShowed);
        Assert.Equal(12f, SavesManager.Profile.map.time);  // daylight
        Assert.True(SaveLoadUtils.isDisabledSave);         // the lesson's locks: no saves, no firing but the artefact
        Assert.True(Ship.isDisabledEnemyFiring);
        Assert.True(NewControlling.isDisabledShooting);
        Assert.False(NEW_UI_aditional.singletne.PauseBt.GetComponent<Button>().interactable);
        // Up to 100 frames for the lesson's first window.
        for (int i = 0; i < 100 && !M_Event_ResultWin.singletone.MySelf.activeSelf; i++) StandIn.Frame();
        Tovar artefact = T_Core.MyShip.ArtefactTovar[0];      // the lesson's artefact, fitted as it is given, to be used
        Assert.Equal("Artef_weak_5", artefact._ID);         // on a pirate that one blow sinks
        // The pirate's hull equals the artefact's hull damage, rounded, so a single blow sinks it.
        Assert.Equal(Mathf.RoundToInt(artefact._damage_case), pirate.case_HP.Get());
        Assert.False(pirate.DEFEATED);

        M_Event_ResultWin window = M_Event_ResultWin.singletone;
        window.Accept.onClick.Invoke();
        Button artefactBtn = NewControlling.singletone.Artefact_ICON[0];
        Assert.True(artefactBtn.interactable);            // a new captain's energy is none: it costs none
        artefactBtn.onClick.Invoke();                     // its meteor falls on the pirate in 3.7 s and sinks it
        for (int i = 0; i < 400 && !window.MySelf.activeSelf; i++) StandIn.Frame();
        Assert.Equal("t_quest_8_reload_artefact", window.mainText.text);
        window.Accept.onClick.Invoke();                   // two more pirates, the camera turned onto them: the
        for (int i = 0; i < 200 && !window.MySelf.activeSelf; i++) StandIn.Frame(); // aim step passes
        Assert.Equal("t_quest_8_destroy_ships", window.mainText.text);
        Ship[] pirates = Object.FindObjectsOfType<Ship>().Where(s => !s.is_Me && !s.DEFEATED).ToArray();
        Assert.Equal(2, pirates.Length);
        // Both new pirates are likewise one blow each.
        Assert.All(pirates, s => Assert.Equal(Mathf.RoundToInt(artefact._damage_case), s.case_HP.Get()));
        window.Accept.onClick.Invoke();
        foreach (Ship _ in pirates)                       // the artefact cooled, on each in turn
        {
            // Up to 600 frames for the cooldown, then 300 for the blow to land before the next
            // pirate.
            for (int i = 0; i < 600 && !artefactBtn.interactable; i++) StandIn.Frame();
            artefactBtn.onClick.Invoke();
            StandIn.Frames(300);
        }
        Assert.All(pirates, s => Assert.True(s.DEFEATED));
        for (int i = 0; i < 300 && !window.MySelf.activeSelf; i++) StandIn.Frame();
        Assert.Equal("08_10_GetReward", PlayerPrefs.GetString("_current_academy_quest_step")); // back at the academy, its pay offered
        // Read before accepting, so the pay shows as a difference of 400.
        int piastres = SavesManager.Profile.piastresAmount.Get();
        window.Accept.onClick.Invoke();
        StandIn.Frames(10);
        Assert.Equal(piastres + 400, SavesManager.Profile.piastresAmount.Get());
        // The lesson's event is switched off once paid.
        Assert.Equal(0, Event("t_quest_8").ENABLE.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void OffersLessonLeadsToTheCheapPortToBuyThenToTheDearFortToSellAndPays()
    {
        if (FreshGame.Outside(this)) return;
        TakeLesson(9, true);
        SaveDataProfile p = SavesManager.Profile;
        // Money fixed at 100 so the sums are exact: 100 − 25 = 75 after buying, 75 + 63 = 138
        // after selling, 138 + 300 = 438 after the pay.
        p.piastresAmount = new int_z(100);
        StandIn.Frames(30);
        M_Event_ResultWin window = M_Event_ResultWin.singletone;
        NEW_UI_aditional ui = NEW_UI_aditional.singletne;
        Transform port = Event("Town_Port").SCR[0].visualComponent.transform;
        Assert.True(NewGlobalMap.MapShowed);              // the map, the offer, and the port marked cheap
        Assert.True(window.MySelf.activeSelf);
        // Child 6 of the port's map icon is taken as the cheap marker; the check depends on that
        // child order.
        Assert.True(port.GetChild(6).gameObject.activeSelf);
        Assert.Equal(50, Event("Town_Port").SCR[0].param_int_save.Get());
        window.Accept.onClick.Invoke();
        StandIn.Frame();
        // The lesson's helper does not exist until the cheap port is entered.
        Assert.Null(Object.FindObjectOfType<TutorialQuest9>());

        Enter("Town_Port");                               // half price here: the lesson's goods for 25
        Pick("t_unique_goods", true);
        Click(ui.FF_BuySimple);
        Assert.Equal(75, p.piastresAmount.Get());
        Assert.Equal(1, p.GetTowarCountUNIVERSAL("t_unique_goods"));
        // The one offer of the lesson's goods leaves the sale list once bought.
        Assert.DoesNotContain(Events.InTown_sale_list, t => t._ID == "t_unique_goods");
        Assert.True(window.MySelf.activeSelf);            // the next offer: the fort marked dear
        // Child 5 of the fort's map icon is taken as the dear marker.
        Assert.True(Event("Town_Fort").SCR[0].visualComponent.transform.GetChild(5).gameObject.activeSelf);
        window.Accept.onClick.Invoke();

        Enter("Town_Fort");                               // half as dear again: sold for 63
        Pick("t_unique_goods", false);
        Click(ui.FF_Sell);
        Assert.Equal(138, p.piastresAmount.Get());
        // The pay window's first good is the 300 paid on accept.
        Assert.Equal(300, window.GetTovarCountByIndex(0));
        window.Accept.onClick.Invoke();
        StandIn.Frame();
        Assert.Equal(438, p.piastresAmount.Get());
        Assert.True(QWEST_window.IsTutorialQuestIsAvailable(Event("t_quest_9")));
        Assert.Equal(0, Event("t_quest_9").ENABLE.Get());
        Assert.Null(Object.FindObjectOfType<TutorialQuest9>());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void SailingOffBeforeBuyingSendsTheOffersLessonBackToWaitForTheCheapPort()
    {
        if (FreshGame.Outside(this)) return;
        TakeLesson(9, true);
        StandIn.Frames(30);
        M_Event_ResultWin.singletone.Accept.onClick.Invoke();
        Enter("Town_Port");
        NewEvent lesson = Event("t_quest_9");
        Assert.Equal(4, lesson.EXE.Get());                // the buy step
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(); // out to sea, away from the port
        // Moved far off so the ship leaves the port; 60 frames let the town be left.
        T_Core.MyShip.transform.position = new Vector3(50f, 0f, 50f);
        StandIn.Frames(60);
        Assert.False(Events.InTown);
        Assert.Equal(2, lesson.EXE.Get());                // back to waiting for a cheap port
        Assert.Null(Object.FindObjectOfType<TutorialQuest9>());
        Enter("Town_Port");
        // Re-entering the port brings back the buy step and a new helper in its buy phase.
        Assert.Equal(4, lesson.EXE.Get());
        Assert.Equal(TutorialQuest9.QuestPhase.WaitForPlayerBuyGoods, Object.FindObjectOfType<TutorialQuest9>().questPhase);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void SkillsLessonLeadsToTheCaptainsSkillsThenToLearningOneAndPays()
    {
        if (FreshGame.Outside(this)) return;
        TakeLesson(10, false);
        SaveDataProfile p = SavesManager.Profile;
        int piastres = p.piastresAmount.Get();
        NEW_UI_aditional ui = NEW_UI_aditional.singletne;
        GameObject highlight = ui.highlightInterface.ButtonHighlight;
        Button skillsBtn = ConfigPanel.Singleton.buttonsCONFIG[1].GetComponent<Button>();
        // Moved to a distinct point, so the highlight's position proves it follows this button;
        // the frames let it follow.
        skillsBtn.transform.position = new Vector3(3, 1, 0);
        StandIn.Frames(3);
        // Taking the lesson closes the board.
        Assert.False(QWEST_window.singletone.MyWindow.activeSelf);
        Assert.True(highlight.activeInHierarchy);         // the captain's skills button lit, the rest locked
        Assert.Equal(skillsBtn.transform.position, highlight.transform.position);
        Assert.True(skillsBtn.interactable);
        Assert.False(ui.UI_journBtn.GetComponent<Button>().interactable);
        Assert.True(SaveLoadUtils.isDisabledSave);

        skillsBtn.onClick.Invoke();
        StandIn.Frames(2);
        Assert.True(ui.UI_conf_skill.activeSelf);
        M_Event_ResultWin window = M_Event_ResultWin.singletone;
        Assert.True(window.MySelf.activeSelf);            // the lesson's note on skills
        window.Accept.onClick.Invoke();
        StandIn.Frames(2);
        Skills skills = Skills.Instance;
        // Moved likewise, so the highlight is seen to move onto skill button 5.
        skills.ButtonsPos[5].position = new Vector3(5, 2, 0);
        StandIn.Frame();
        Assert.Equal(skills.ButtonsPos[5].position, highlight.transform.position);
        skills.ButtonsPos[5].GetComponent<Button>().onClick.Invoke(); // the skill's button
        StandIn.Frames(2);
        Assert.True(skills.LearnBtn.activeSelf);          // the lesson's own two skill points pay for it
        Transform bar = skills.LearnBtn.transform.parent;
        // The last child of the learn button's parent is the lesson's own button, a different
        // object from LearnBtn.
        Button learn = bar.GetChild(bar.childCount - 1).GetComponent<Button>(); // the lesson's learn button, lit
        Assert.NotSame(skills.LearnBtn, learn.gameObject);
        Assert.Equal(learn.transform.position, highlight.transform.position);
        learn.onClick.Invoke();
        StandIn.Frames(2);
        // The lesson pays 500, added on accept.
        Assert.Equal(500, window.GetTovarCountByIndex(0));
        window.Accept.onClick.Invoke();
        StandIn.Frames(2);
        Assert.Equal(piastres + 500, p.piastresAmount.Get());
        Assert.Equal(0, (int)p.skills.shootPrecision);    // the player's own skills untouched
        Assert.True(QWEST_window.IsTutorialQuestIsAvailable(Event("t_quest_10")));
        Assert.Equal(0, Event("t_quest_10").ENABLE.Get());
        Assert.Null(Object.FindObjectOfType<TutorialQuest10>());
        // With the lesson over, saves and the journal button are unlocked again.
        Assert.False(SaveLoadUtils.isDisabledSave);
        Assert.True(ui.UI_journBtn.GetComponent<Button>().interactable);
        // Finishing lesson 10 unlocks the Tutor achievement.
        Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.Tutor));
        Assert.Empty(GameScene.Exceptions);
    }
}
