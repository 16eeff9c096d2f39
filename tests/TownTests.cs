using System.Linq;
using UnityEngine;
using Xunit;

// Jobs: entering a town (its services, sale list and the crew's unpaid wages), the market and the storage, the repair
// yard and the tavern, each in the port of the events data (Town_Port: all services, offer 100%, storage 1); an
// artefact on sale and a tavern that hires ranks 2..4 in Town_Fort (storage 2).
public class TownTests
{
    static int Id(string id) => TowarListLoad.singletone.GetTypeByID(id);
    /// <summary>
    /// where 0 is the ship. Otherwise it is a town's storage number (1 the port, 2 the fort).
    /// </summary>
    static int Count(string id, int where = 0) => SavesManager.Profile.GetTowarCountUNIVERSAL(Id(id), where);

    // The game scene with a captain as a save holds one: a new game's ship and cannons, a crew of 16 in place of
    // a new game's, money and wages owed.
    static SaveDataProfile Captain(int piastres, int teamPay = 0)
    {
        GameScene.Start();
        SaveDataProfile p = SavesManager.Profile;
        // These goods are cleared first, so every count below starts from what this method adds: 8
        // gunners and 8 sailors, 16 in all.
        foreach (string id in new[] { "TA_1", "TA_2", "TA_5", "TP_1", "TP_5", "TC_1", "TC_5", "Rum", "AmmoB02" })
            p.DecTowarUNIVERSAL(Id(id), Count(id));
        p.AddTovarUNIVERSAL(Id("TC_1"), 8);
        p.AddTovarUNIVERSAL(Id("TP_1"), 8);
        p.piastresAmount = new int_z(piastres);
        p.teamPay = teamPay;
        ConfigPanel.CalculateShipParametrs(true);       // as the load applies the profile
        // The crew window's counts are refreshed after the hold changed.
        Team_managment_new.singletone.Refresh();
        return p;
    }

    static void EnterPort() => GameScene.EnterTown("Town_Port");

    // The player presses a scene button.
    static void Click(GameObject button) => button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

    // Clicks the listed offer of this good, as the player picks it in the open list.
    static void Pick(string id)
    {
        StandIn.Frame();
        Transform list = ConfigPanel.Singleton.ItemsPredlog_LIST;
        for (int i = 0; i < list.childCount; i++)
        {
            PredlogItem item = list.GetChild(i).GetComponent<PredlogItem>();
            // Not every child of the list is an offer.
            if (item == null) continue;
            // In the market, the offer's slot indexes the town's sale list. Otherwise it indexes
            // the hold's itemProduct.
            Tovar t = ConfigPanel.LAST_ListStore ? Events.InTown_sale_list[item.MyIndex_Slot]
                : ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[item.MyIndex_Slot]];
            if (t._ID == id) { item.GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); return; }
        }
        Assert.Fail(id + " is not listed");
    }

    [Fact]
    public void EnteringThePortOpensItsServicesAndSaleListAndTheCrewIsPaid()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = Captain(1000, teamPay: 200);
        EnterPort();
        Assert.True(Events.InTown && Events.InTown_serv_repair && Events.InTown_serv_reconfig && Events.InTown_serv_storage
            && Events.InTown_serv_market && Events.InTown_serv_tabern);
        Assert.Equal(1f, Events.InTown_serv_OFFER);
        Assert.Equal(1, Events.InTown_SAVEINDEX);
        Assert.Equal(new[] { "Rum", "Sugar", "Tobacco", "Cannons01", "Cannons02", "Sails01", "Off_P_1", "ShipL1", "ShipL2", "TC_1", "TP_1", "TA_1", "AmmoB02" },
            Events.InTown_sale_list.Select(t => t._ID));    // the town's goods but the DLC ship, then those always in stock
        Assert.Equal(1, Count("iwasHere", 1));              // the visit is kept in the town's storage
        Assert.Equal("Town_Port", p.lastVisitedTown);

        H_Message.singletone.Act_Btn_1();                  // the crew asks for its 200 wages: pay
        Assert.Equal(800, p.piastresAmount.Get());
        Assert.Equal(0, p.teamPay);
        // Paying in full keeps all 8 gunners.
        Assert.Equal(8, Count("TC_1"));                     // nobody leaves
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void WagesOver150ThatThePurseCannotPayMakeAQuarterOfTheCrewDesert()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = Captain(100, teamPay: 200);
        float morale = NewControlling.singletone.CurrentMorale;
        int traders = SavesManager.Fractions.fractionToPlayer[4].Get();
        EnterPort();
        H_Message.singletone.Act_Btn_1();                  // pay: not enough money
        Assert.Equal(100, p.piastresAmount.Get());
        Assert.Equal(100, p.teamPay);                       // half is still owed
        // Gunners go before sailors.
        Assert.Equal(4, Count("TC_1"));                     // 16 / 4 leave, gunners first
        Assert.Equal(8, Count("TP_1"));
        Assert.True(NewControlling.singletone.CurrentMorale < morale);
        Assert.True(SavesManager.Fractions.fractionToPlayer[4].Get() < traders);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void MarketBuysAndSellsAndTheStorageKeepsGoodsOffTheShip()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = Captain(1000);
        EnterPort();
        ConfigPanel panel = ConfigPanel.Singleton;
        Trum_managment_new hold = Trum_managment_new.singletone;
        Click(panel.buttonsCONFIG[6]);                     // the hold, storage and market window, at the first press
        Assert.True(NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf);

        Click(hold.Market_Categories[0]);                  // the market's goods
        Pick("Rum");
        panel.BUY_DEFAULT(10);                             // 10 x 20
        Assert.Equal(800, p.piastresAmount.Get());
        Assert.Equal(10, Count("Rum"));
        // Ten rums at 100 each, plus the cannons' 250.
        Assert.Equal(1000 + 250, ConfigPanel.__Mass);      // and the cannons

        Click(hold.Trum_Categories[0]);                    // the hold's goods
        Pick("Rum");
        Assert.True(NEW_UI_aditional.singletne.FF_ToStorage.activeSelf);
        panel.Click_To_STORAGE(4);
        panel.SELL_Selected(2);                            // 2 x 10
        Assert.Equal(820, p.piastresAmount.Get());
        // 10 bought, 4 stored, 2 sold: 4 stay aboard.
        Assert.Equal(4, Count("Rum"));
        Assert.Equal(4, Count("Rum", 1));

        Click(hold.Storage_Categories[0]);                 // the storage's goods
        Pick("Rum");
        Assert.True(NEW_UI_aditional.singletne.FF_ToShip.activeSelf);
        panel.Click_To_TRUM(3);
        Assert.Equal(7, Count("Rum"));
        // Three of the four stored come back aboard.
        Assert.Equal(1, Count("Rum", 1));
        // Seven rums, 100 each, plus the cannons' 250.
        Assert.Equal(700 + 250, ConfigPanel.__Mass);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TheMarketListsItsShipsAndOfficersUnderTheirOwnCategories()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = Captain(7000);
        EnterPort();
        Click(ConfigPanel.Singleton.buttonsCONFIG[6]);
        GameObject[] categories = Trum_managment_new.singletone.Market_Categories;
        Assert.True(categories[8].activeSelf);             // a ship on sale that the player has not
        Click(categories[8]);
        Pick("ShipL2");                                    // (the first ship, owned, is not offered)
        ConfigPanel.Singleton.BUY_DEFAULT(1);
        Click(categories[9]);
        Pick("Off_P_1");
        ConfigPanel.Singleton.BUY_DEFAULT(1);
        Assert.Equal((1, 1), (Count("ShipL2"), Count("Off_P_1")));
        // The ship costs 6000 and the officer 500.
        Assert.Equal(7000 - 6000 - 500, p.piastresAmount.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TheFortSellsAnArtefact()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = Captain(1000);
        GameScene.EnterTown("Town_Fort");
        ConfigPanel panel = ConfigPanel.Singleton;
        panel.Call_Trum_Store_Storage();
        panel.Show_MARKET_TOWAR(AWE_global.SlotType.Artefact); // the market's artefacts
        Pick("Artef_weak_5");
        panel.BUY_DEFAULT(1);                              // 800
        Assert.Equal(1, Count("Artef_weak_5"));
        Assert.Equal(200, p.piastresAmount.Get());
        int item = System.Array.FindIndex(p.itemProduct, x => x == Id("Artef_weak_5"));
        Assert.Equal(item, p.allSlotsEqIndx[24].Get());    // fitted in the first artefact slot, the ship's one
        Assert.Equal("Artef_weak_5", T_Core.MyShip.ArtefactTovar[0]._ID);
        p.piastresAmount = new int_z(1000);
        panel.BUY_DEFAULT(1);                              // a second: the ship has no other artefact slot
        // The second artefact does not take the first one's slot.
        Assert.Single(p.allSlotsEqIndx, s => s.Get() == item);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void CrewmenChangePlacesAndGoToTheTavern()
    {
        if (FreshGame.Outside(this)) return;
        Captain(1000);
        EnterPort();
        Team_managment_new team = Team_managment_new.singletone;
        Click(ConfigPanel.Singleton.buttonsCONFIG[4]);     // the crew window, at the first press, on the ship's side
        StandIn.Frame();
        Assert.True(NEW_UI_aditional.singletne.UI_conf_team.activeSelf);
        Assert.True(team.InShip());
        Assert.False(team.team_hire[0].gameObject.activeSelf); // refreshed as it opens: the port hires no rank 2
        Swipe(-300f);                                      // the mouse drags the panel over to the tavern and back
        Assert.True(team.InTabern());
        Swipe(300f);
        Assert.True(team.InShip());

        Click(team.MoveBtns[10]);                          // a gunner to the boarders, flying across the panel
        // The new game's boarders were cleared, so the moved gunner is the only one.
        Assert.Equal((7, 1), (Count("TC_1"), Count("TA_1")));
        // One animation object is counted for each of the two counts that changed.
        Assert.Equal(2, Object.FindObjectsOfType<flyAnim>().Length);
        StandIn.Frames(60);
        Assert.Empty(Object.FindObjectsOfType<flyAnim>()); // landed
        Click(team.MoveBtns[21]);                          // the boarder to the tavern
        // Storage 1 is the port's, where its tavern keeps the crewman.
        Assert.Equal((0, 1), (Count("TA_1"), Count("TA_1", 1)));
        Assert.Empty(GameScene.Exceptions);
    }

    // The mouse pressed mid-screen, moved by dx pixels a frame at a time and let go.
    internal static void Swipe(float dx)
    {
        // The button is held for eleven frames, i from 0 to 10, ending dx from the middle. No
        // press during the 60 frames after is the release.
        for (int i = 0; i <= 10; i++)
        {
            StandIn.MousePosition = new Vector3(960f + dx * i / 10, 540f, 0f);
            StandIn.Press(KeyCode.Mouse0);
            StandIn.Frame();
        }
        StandIn.Frames(60);
    }

    [Fact]
    public void RepairYardMendsThePartOfTheDamageChosenForItsPrice()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = Captain(1000);
        Ship ship = T_Core.MyShip;
        // 200 to the hull and 100 to the sails.
        ship.DamageShip(200, 100);                         // back from a fight
        int hull = ship.case_HP.Get(), sails = ship.parus_HP.Get();
        EnterPort();
        Assert.True(NEW_UI_aditional.singletne.UI_RepairServ.activeSelf);
        Services_Repair yard = Services_Repair.singletone;
        Assert.Equal(100f, yard.RepairVal.value);          // the slider offers all the damage at first

        yard.RepairVal.value = 50;                         // half the damage
        Click(yard.Repair);
        // 400 and 300 are the maxima. Half of each part's damage is mended, rounded down.
        Assert.Equal(hull + (400 - hull) / 2, ship.case_HP.Get());
        Assert.Equal(sails + (300 - sails) / 2, ship.parus_HP.Get());
        // Half the summed damage at one piastre a point. For example, 200 + 100 damage costs 150.
        Assert.Equal(1000 - (700 - hull - sails) / 2, p.piastresAmount.Get());
        // CaseIndex counts from 1 and the profile's array from 0. The repaired hull is written
        // into the profile at once.
        Assert.Equal(ship.case_HP.Get(), p.shipCaseHP[ship.CaseIndex - 1].Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TavernHiresHealsAndGradesTheCrewUntilTheShipIsFull()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = Captain(1000);                 // 8 gunners and 8 sailors of rank 1 on a ship for 20
        p.AddTovarUNIVERSAL(Id("TW_1"), 2);                // two wounded, a rum to treat one, three experience points
        p.AddTovarUNIVERSAL(Id("Rum"), 1);
        p.AddTovarUNIVERSAL(Id("Xp_point"), 3);
        GameScene.EnterTown("Town_Fort");                  // the fort's tavern hires ranks 2..4
        Click(ConfigPanel.Singleton.buttonsCONFIG[4]);     // the crew window, with the tavern
        Team_managment_new crew = Team_managment_new.singletone;

        Assert.True(crew.team_hire[0].gameObject.activeSelf);
        Click(crew.team_hire[0].transform.GetChild(0).gameObject); // rank 2 for 30: the sails, as weak as the guns, first
        Assert.Equal(970, p.piastresAmount.Get());
        Assert.Equal(1, Count("TP_2"));

        Click(crew.HealButton);                            // a rum heals a wounded for the guns, now the weakest
        Assert.Equal(1, Count("TW_1"));
        Assert.Equal(0, Count("Rum"));
        // The healed man joins the gunners.
        Assert.Equal(9, Count("TC_1"));

        Click(crew.GradeButtons[8]);                       // a gunner from rank 1 to 2, for one point
        Assert.Equal(8, Count("TC_1"));
        Assert.Equal(1, Count("TC_2"));
        Assert.Equal(2, Count("Xp_point"));

        p.AddTovarUNIVERSAL(Id("TA_2"), 1, 2);            // a boarder of rank 2 waits in the fort's tavern: his button
        Click(crew.team_rest[0].transform.GetChild(0).gameObject); // takes him aboard, the 20th man
        Assert.Equal((1, 0), (Count("TA_2"), Count("TA_2", 2)));
        Click(crew.hire_salag);                            // then the ship is full: no rookie
        // 20 is the ship's room for the crew.
        Assert.Equal(20, Team_managment_new.cnt_summ);
        // The refused rookie costs nothing.
        Assert.Equal(970, p.piastresAmount.Get());
        Assert.True(H_Message.singletone.IsOpened());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void WithoutMoneyTheMarketTheYardAndTheTavernRefuse()
    {
        if (FreshGame.Outside(this)) return;
        SaveDataProfile p = Captain(10);
        T_Core.MyShip.DamageShip(200, 100);
        int hull = T_Core.MyShip.case_HP.Get();
        EnterPort();
        ConfigPanel panel = ConfigPanel.Singleton;
        panel.Call_Trum_Store_Storage();
        panel.Show_MARKET_TOWAR(AWE_global.SlotType.NONE);
        Pick("Rum");
        // Each price below is more than the 10 in the purse.
        panel.BUY_DEFAULT(1);                              // 20
        Services_Repair.singletone.Repair_Act_Btn();      // all the damage, as the yard's slider starts: 200
        panel.Click_HIRE_BTN(2);                           // 30
        Assert.Equal(0, Count("Rum"));
        Assert.Equal(hull, T_Core.MyShip.case_HP.Get());
        Assert.Equal(0, Count("TP_2") + Count("TC_2"));
        // After all three refusals the purse still holds 10.
        Assert.Equal(10, p.piastresAmount.Get());
        Assert.True(H_Message.singletone.IsOpened());
        Assert.Empty(GameScene.Exceptions);
    }
}
