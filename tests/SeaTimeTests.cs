using System;
using UnityEngine;
using Xunit;

// Jobs: time passing on the world map (the hour and day tick) and the crew's morale with its rum.
public class SeaTimeTests
{
    // A new game as the player leaves the menu: the academy declined, the given goods fitted beside the first ship
    // and the crew of a new game (eight), Play opens the world map; the clock stands at half past midnight of day 1.
    internal static SaveDataProfile OnTheMap(params string[] fittings)
    {
        GameScene.Start();
        SaveDataProfile p = SavesManager.Profile;
        // Marks the academy as already asked, so no lesson offer stops the start.
        p.tutorialAsked = true;
        foreach (string id in fittings) Fit(id);
        // MM_Play is called by name, as the menu's Play button would.
        GameObject.Find("H_Menu").SendMessage("MM_Play");
        StandIn.Frames(30);
        // Half an hour on, the clock reads 0.5 of day 1, the time every later hour count starts
        // from.
        NewGlobalMap.DayProcAdd(0.5f, true);
        return p;
    }

    internal static int Item(string id) => TowarListLoad.singletone.GetTypeByID(id);

    // Gunners join the crew, counted as the tavern counts them after hiring.
    static void Hire(int count)
    {
        SavesManager.Profile.AddTovarUNIVERSAL(Item("TC_1"), count);
        Team_managment_new.singletone.Refresh();
    }

    // Puts a good into a free ship slot, as the equip screen leaves it, and counts the ship again.
    static void Fit(string id)
    {
        SaveDataProfile p = SavesManager.Profile;
        p.AddTovarUNIVERSAL(Item(id), 1, 0, false);
        // A slot below zero is free; there must be one for each fitting given.
        int slot = Array.FindIndex(p.allSlotsEqIndx, s => s.Get() < 0);
        // The slot holds the good's index in itemProduct, not its type.
        p.allSlotsEqIndx[slot] = Array.FindIndex(p.itemProduct, x => x == Item(id));
        ConfigPanel.CalculateShipParametrs(true, true);
    }

    // Hours pass as the ship sails on the map, a frame each.
    internal static void Hours(int n)
    {
        for (int i = 0; i < n; i++)
        {
            // One hour a frame, so every hourly handler runs once per hour.
            NewGlobalMap.DayProcAdd(1f, true);
            StandIn.Frame();
        }
    }

    [Fact]
    public void AWeekOnTheMapTurnsTheDatePaysIncomeAndInterestAndChargesTheArtefact()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = OnTheMap("Artef_weak_5");
        Hire(2);                                             // ten sailors with a new game's eight
        p.depositAmount = 1000;

        // 168 hours take the clock from day 1 at 0.5 to day 8 at 0.5; at one payment per 2 hours,
        // that is 84 payments of 50.
        Hours(7 * 24);

        Assert.Equal(8, p.map.day.Get());
        Assert.Equal(0.5f, p.map.time);
        Assert.Equal(7 * 5, p.teamPay);                      // half a piastre a sailor a day while morale is high
        Assert.Equal(84 * 50, p.piastresAmount.Get());       // the hourly income's 2-hour wait takes 2 hours on the map
        // One interest payment: 1000 becomes 1010.
        Assert.Equal(1010, p.depositAmount.Get());           // interest once, on day 8
        // At +5 an hour the store of 50 fills in ten hours, and then holds.
        Assert.Equal(50, p.currentArtefactPower);            // +5 an hour, up to the artefact's store
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AtSeaWaitsAndArtefactEnergyRunTwiceAsFast()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = OnTheMap("Artef_weak_5");
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();    // out to sea
        StandIn.Frames(30);

        Hours(4);

        // At sea, four hours give four payments of 50 instead of two, and the artefact gains 10 an
        // hour.
        Assert.Equal(4 * 50, p.piastresAmount.Get());
        Assert.Equal(4 * 10, p.currentArtefactPower);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void CrewPayRisesAsMoraleFalls()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = OnTheMap();
        Hire(2);

        NewControlling.singletone.ChangeMorale(0, -50, 0);
        Hours(24);
        // At morale 50 ten sailors cost 10 a day; at 20 they cost 15, so over the two days pay
        // totals 25.
        Assert.Equal(10, p.teamPay);
        NewControlling.singletone.ChangeMorale(0, -30, 0);
        Hours(24);
        Assert.Equal(10 + 15, p.teamPay);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ABlockedEventStopsWhenItsDaysRunOutAndAnUnblockedOneStarts()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = OnTheMap();
        NewEvent income = Events.Singletone.NewEventsList.Find(e => e.ID == "Hourly_Income");
        income.DaysTo_Block = 1;                             // on for a day, as EnableEvent with days leaves it

        Hours(24);
        // A day on, the blocked event is off.
        Assert.Equal(0, income.ENABLE.Get());
        int paid = p.piastresAmount.Get();
        income.DaysTo_Unblock = 1;                           // off for a day, as DisableEvent with days leaves it
        Hours(24);
        // No income while the event is off.
        Assert.Equal(paid, p.piastresAmount.Get());
        Assert.Equal(1, income.ENABLE.Get());
        Hours(2);
        // Back on, it pays its first 50 after its 2-hour wait.
        Assert.Equal(paid + 50, p.piastresAmount.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void DepositInterestStopsAtTheBankLimit()
    {
        var p = new SaveDataProfile { depositAmount = 14990 };
        // 14990 plus interest would pass 15000, so it stops at 15000.
        p.CalculateDeposit();
        Assert.Equal(15000, p.depositAmount.Get());
    }

    [Fact]
    public void ARumPartyLiftsTheMoraleForRumByCrewSize()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = OnTheMap();
        Hire(4);                                             // twelve sailors
        p.AddTovarUNIVERSAL(Item("Rum"), 4);                 // five, with a new game's one
        NewControlling.singletone.ChangeMorale(0, -70, 0);

        NewControlling.singletone.DringRum();
        H_Message.singletone.Act_Btn_1();                    // "yes"

        // Twelve sailors: 12 / 6 = 2 cups, plus 1, so 3 of the 5 rum are drunk.
        Assert.Equal(5 - 3, p.GetTowarCountUNIVERSAL(Item("Rum"))); // a cup for each six sailors, and one more
        // Morale 100 - 70 = 30, and the party adds 45.
        Assert.Equal(30 + 45, NewControlling.singletone.CurrentMorale);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TooLittleRumOffersNoParty()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = OnTheMap();
        Hire(4);
        // Two rum is short of the three that twelve sailors need.
        p.AddTovarUNIVERSAL(Item("Rum"), 1);                 // two, with a new game's one

        NewControlling.singletone.DringRum();

        Assert.False(H_Message.singletone.MsgWin.activeSelf);
        Assert.Equal(2, p.GetTowarCountUNIVERSAL(Item("Rum")));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void MoraleChangesByDifficultyAndNeverFallsBelowFive()
    {
        if (FreshGame.Outside(this)) return;
        OnTheMap();
        NewControlling crew = NewControlling.singletone;

        SavesManager.Instance.Settings.difficulty = 0.5f;
        // One change for each difficulty: at 0.5 the first applies (100 - 10 = 90), at 1.5 the
        // third (90 - 30 = 60).
        crew.ChangeMorale(-10, -20, -30);
        Assert.Equal(90, crew.CurrentMorale);
        SavesManager.Instance.Settings.difficulty = 1.5f;
        crew.ChangeMorale(-10, -20, -30);
        Assert.Equal(60, crew.CurrentMorale);
        // A fall of 100 stops at the floor of 5.
        crew.ChangeMorale(-100, -100, -100);
        Assert.Equal(5, crew.CurrentMorale);
        Assert.Empty(GameScene.Exceptions);
    }
}
