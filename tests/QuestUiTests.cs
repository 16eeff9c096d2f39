using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs: the faction quest board and the town mail, the event window (accepting grants its rewards and moves the
// event on), the journal, and achievements given by events. The quest is Frac_2_1 of the events data: the governor of
// Town_Fort (faction 2) pays 300 for carrying a letter to Town_Port, where it pays 500 and an achievement.
public class QuestUiTests
{
    static NewEvent Event(string id) => GameScene.Event(id);
    static TownDetector Enter(string id) => GameScene.EnterTown(id);

    // In the fort: the board's first quest, its offer window shown.
    static TownDetector OfferFirstQuest()
    {
        TownDetector fort = Enter("Town_Fort");
        QWEST_window.singletone.CallWindow();
        QWEST_window.singletone.Run_QWEST(0);
        return fort;
    }

    [Fact]
    public void BoardQuestIsTakenThroughItsOfferWindow()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        SaveDataProfile p = SavesManager.Profile;
        // The money is read before the offer, so the check below measures the advance alone: 300
        // on top of the start.
        int piastres = p.piastresAmount.Get();
        QWEST_window board = QWEST_window.singletone;
        board.CallWindow();                               // at sea: quests are given in towns
        Assert.False(board.MyWindow.activeSelf);
        Assert.Equal("Quests are given in towns.", H_Message.singletone.MessageText.text);

        Enter("Town_Fort");
        board.CallWindow();
        Assert.True(board.MyWindow.activeSelf);
        Assert.Equal("Available", board.qwests_available[0].text);
        Assert.True(board.qwests_buttons[0].interactable);
        Assert.Equal("Needs Favour", board.qwests_available[4].text); // reputation 0 opens the first four
        Assert.False(board.qwests_buttons[4].interactable);

        board.Run_QWEST(0);                               // the quest's offer: its text and its advance
        M_Event_ResultWin window = M_Event_ResultWin.singletone;
        Assert.True(window.MySelf.activeSelf);
        Assert.False(board.MyWindow.activeSelf);
        Assert.Equal("A letter for the port", window.EventTitle.text);
        Assert.StartsWith("The governor asks you", window.mainText.text);
        // Row 0 of the offer window holds its first reward, here the governor's 300.
        Assert.Equal(300, window.GetTovarCountByIndex(0));
        window.Accept.onClick.Invoke();
        Assert.False(window.MySelf.activeSelf);
        Assert.False(window.Accept.gameObject.activeInHierarchy); // its buttons close with it
        Assert.Equal(piastres + 300, p.piastresAmount.Get());
        Assert.Equal(3, Event("Frac_2_1").EXE.Get());     // noted in the journal, waiting for the port

        board.CallWindow();
        // Once taken, slot 0 reads "Taken" and its button is off, so the same quest cannot be
        // taken twice.
        Assert.Equal("Taken", board.qwests_available[0].text);
        Assert.False(board.qwests_buttons[0].interactable);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void DecliningTheOfferLeavesTheQuestOnTheBoard()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        int piastres = SavesManager.Profile.piastresAmount.Get();
        OfferFirstQuest();
        QWEST_window board = QWEST_window.singletone;
        // Declining neither enables the event nor pays the advance, and the board opens again with
        // the quest still available.
        M_Event_ResultWin.singletone.DeclineBtnAct();
        Assert.False(M_Event_ResultWin.singletone.MySelf.activeSelf);
        Assert.Equal(0, Event("Frac_2_1").ENABLE.Get());
        Assert.Equal(piastres, SavesManager.Profile.piastresAmount.Get());
        Assert.True(board.MyWindow.activeSelf);           // back on the board, the quest on offer again
        Assert.Equal("Available", board.qwests_available[0].text);
        Assert.True(board.qwests_buttons[0].interactable);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void QuestDoneAtThePortGivesItsRewardAndAKeptAchievement()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        SaveDataProfile p = SavesManager.Profile;
        M_Event_ResultWin window = M_Event_ResultWin.singletone;
        TownDetector fort = OfferFirstQuest();
        window.Accept.onClick.Invoke();
        // Read after accepting, so the fort's 300 is not counted in the port's +500.
        int piastres = p.piastresAmount.Get();
        // A couple of frames pass before the town panel's mail button is read.
        StandIn.Frames(2);
        Assert.False(ConfigPanel.Singleton.Twn_Btn_MAIL.activeSelf); // the letter is not for the fort

        T_Core.MyShip.transform.position = new Vector3(50f, 0f, 50f); // sails off: out of the fort's range,
        StandIn.Frames(60);
        // Leaving the fort's range clears the town state before the port is entered.
        Assert.False(Events.InTown);
        Object.Destroy(fort.gameObject);                  // then far, where the map unloads its location
        Enter("Town_Port");
        Assert.True(ConfigPanel.Singleton.Twn_Btn_MAIL.activeSelf); // a letter is awaited here
        ConfigPanel.Singleton.Twn_Btn_MAIL.GetComponent<Button>().onClick.Invoke();
        Assert.True(window.MySelf.activeSelf);
        Assert.Equal(500, window.GetTovarCountByIndex(0));
        StandIn.Frames(60);                               // reads the harbour master's answer
        window.Accept.onClick.Invoke();
        Assert.Equal(piastres + 500, p.piastresAmount.Get());
        // When done, the event is switched off and the quests-done count goes from 0 to 1.
        Assert.Equal(0, Event("Frac_2_1").ENABLE.Get());
        Assert.Equal(1, SavesManager.Statictics.questsDone.Get());
        Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.Manuevers));
        SavesManager.Instance.LoadProfile();              // the saved game keeps it
        Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.Manuevers));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void JournalListsTheActiveQuestsAndCountsItsFirstOpening()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        int taps = 0;
        // Counts the journal's first-opening lines from here on; two openings below must still
        // give one.
        Application.logMessageReceived += (message, stack, type) => { if (message.Contains("JournalFirstTap")) taps++; };
        NEW_UI_aditional ui = NEW_UI_aditional.singletne;
        Journal journal = Journal.singletone;
        Assert.False(ui.UI_Journal.activeSelf);
        ui.UI_journBtn.GetComponent<Button>().onClick.Invoke(); // opened and closed by its buttons
        Assert.True(ui.UI_Journal.activeSelf);
        Assert.Equal("A letter", journal.Task_List[0].GetComponent<Text>().text);
        Assert.False(journal.Task_List[1].activeSelf);    // the offers not taken are not listed
        journal.Task_List[0].GetComponent<Button>().onClick.Invoke();
        Assert.Equal("A merchant in the port waits for a letter.", journal.Task_ev_desc.text);

        ui.UI_Journal.transform.Find("CloseJournal_btn").GetComponent<Button>().onClick.Invoke();
        Assert.False(ui.UI_Journal.activeSelf);
        // Opening by the call after the button's opening logs nothing new, so the count stays 1.
        ui.Call_Journal();
        Assert.True(ui.UI_Journal.activeSelf);
        Assert.Equal(1, taps);
        Assert.Equal(0, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.singletone.GetTypeByID("Grim_Reaper")));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void JournalTabsShowTheLegendsTheGoodsInTheHoldAndTheStatistics()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        NewEvent legend = Event("Frac_2_1");              // the governor's quest, done, kept as a legend
        legend.IS_LEGEND = true;
        // The step index is set to the last of the script (SCR.Count - 1), so the event counts as
        // finished for the legends tab.
        legend.EXE.Set(legend.SCR.Count - 1);
        Tovar rum = TowarListLoad.singletone.Tovars[TowarListLoad.singletone.GetTypeByID("Rum")];
        SavesManager.Profile.AddTovarUNIVERSAL(rum._SysIndex, 36); // 37, with a new game's one
        SavesManager.Statictics.kills.Set(3);
        Journal journal = Journal.singletone;
        NEW_UI_aditional.singletne.UI_journBtn.GetComponent<Button>().onClick.Invoke();

        journal.Btn_Lege.GetComponent<Button>().onClick.Invoke();
        Assert.True(journal.Legend.activeSelf);
        Assert.Equal("A letter for the port", journal.Legend_List[0].GetComponent<Text>().text);
        Assert.False(journal.Legend_List[1].activeSelf);
        journal.Btn_Immu.GetComponent<Button>().onClick.Invoke();
        Assert.True(journal.Goods.activeSelf);
        // Child 0 of a goods row shows its count: 1 + 36 = 37 rum.
        Assert.Contains(journal.Goods_Tovars, g => g.activeSelf && g.transform.GetChild(0).GetComponent<Text>().text == "37");
        journal.Btn_Stat.GetComponent<Button>().onClick.Invoke();
        Assert.True(journal.Statistic.activeSelf);
        Assert.Equal("3", journal.Statistic_Text[8].text); // ships sunk
        Assert.Empty(GameScene.Exceptions);
    }
}
