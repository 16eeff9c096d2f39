/*
 * Drives the ship panel and skills window through the same click handlers the player uses, then
 * checks the derived stats that ConfigPanel keeps in static fields and the values on the player's
 * Ship. Each test returns at once when FreshGame.Outside says so, starts the game scene, and opens
 * the panel section it needs before clicking, because Equip reads slot and list objects that only
 * that section sets up. All tests share SavesManager.Profile, so goods given in one step count in
 * every stat checked after it.
 */
using UnityEngine;
using Xunit;

// Jobs: the ship's equipment and the stats it gives, officers, the captain's skills, as the ship panel drives them.
public class ShipSetupTests
{
    static SaveDataProfile Profile => SavesManager.Profile;
    static ConfigPanel Panel => ConfigPanel.Singleton;
    static Skills Skills => SingletonMonoBehaviour<Skills>.Instance;

    // The player presses a scene button.
    static void Click(Component button) => button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

    // Puts goods into the hold as loot does, the ship's stats recounted.
    static void Give(string id, int count = 1) =>
        Profile.AddTovarUNIVERSAL(TowarListLoad.singletone.GetTypeByID(id), count, 0, false, true);

    // Gives an item, opens a ship slot's list, picks the last item offered (the one given) and equips it, as the player clicks.
    internal static void Equip(int slot, string id)
    {
        Give(id);
        Panel.AllSlots_New[slot].ClickME();
        Transform list = Panel.ItemsPredlog_LIST;
        // The item just given is expected to be the last one offered. An empty list would make the
        // index -1 and the lookup would fail.
        list.GetChild(list.childCount - 1).GetComponent<PredlogItem>().ClickOnMe();
        Panel.Click_Change_or_Equip();
    }

    [Fact]
    public void CannonsAreEquippedAndTakenOff()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Panel.CallEquipment();
        Equip(36, "Cannons01");
        // allSlotsEqIndx maps a slot to an index into itemProduct, and -1 marks an empty slot, as
        // the unequip check below shows.
        Assert.Equal(TowarListLoad.singletone.GetTypeByID("Cannons01"), Profile.itemProduct[Profile.allSlotsEqIndx[36]].Get());
        Assert.Equal(2, ConfigPanel.__CanonsShootCount);

        Panel.AllSlots_New[36].ClickME();
        Panel.Click_Unequip();
        Assert.Equal(-1, Profile.allSlotsEqIndx[36].Get());
        Assert.Equal(0, ConfigPanel.__CanonsShootCount);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ShipStatsAddUpTheEquippedItemsAndTheCrew()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Panel.CallEquipment();
        Equip(59, "ShipL1");
        Equip(0, "Sails01");
        Give("TA_1", 4);
        Equip(36, "Cannons02");
        // The hull, the sails, four boarders and the second cannons all add into the same recount,
        // so each figure is their sum.
        Assert.Equal((10, 9, 20, 31), (ConfigPanel.__Speed, ConfigPanel.__Maneur, ConfigPanel.__TeamMAX, ConfigPanel.__TrumExtension));
        Assert.Equal((3, 9, 3, 15), (ConfigPanel.__CanonsShootCount, ConfigPanel.__ReloadSpeed, ConfigPanel.__distance_addon, ConfigPanel.__ShootZone_Precis));
        Ship ship = T_Core.MyShip;
        Assert.Equal((400, 350, 20 + 50 + 4 * 5 + 125), (ship.Max_HP_case.Get(), ship.Max_HP_parus.Get(), ship.Max_HP_team.Get())); // 125: a new game's crew
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void DamageStaysTheSameShareWhenTheMaximumGrows()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Panel.CallEquipment();
        Equip(59, "ShipL1");
        // At 150 the sails are damaged but not destroyed. After the larger sails are fitted, 175
        // is the same share of the new maximum that 150 was of the old one, and the hull stays
        // full at 400.
        T_Core.MyShip.parus_HP.Set(150);
        Equip(0, "Sails01");
        Assert.Equal((400, 175), (T_Core.MyShip.case_HP.Get(), T_Core.MyShip.parus_HP.Get()));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AHoldLoadedBeyondItsRoomStopsTheShip()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Panel.CallEquipment();
        Equip(59, "ShipL1");
        Give("Rum", 19);                                   // twenty, with a new game's one
        // Twenty rum, 2.5 for the cannons and 1 for the balls make 23.5 against the 31 of room.
        // Nine more rum make 32.5, which is past the room, so the multiplier below falls to
        // exactly zero.
        Assert.Equal(1.1f - 23.5f / 31f * 0.3f, ConfigPanel.GRUZOPODJOMmul, 4); // and a new game's cannons, 2.5, and balls, 1
        Give("Rum", 9);
        Assert.Equal(0f, ConfigPanel.GRUZOPODJOMmul);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TheSailsOfficerAndSailorsMakeTheSailsEffective()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Panel.CallEquipment();
        Equip(59, "ShipL1");
        Equip(51, "Off_P_1");
        // The officer's 10 and the sailors' 6 make 16 of 20, so the value is 0.01 + 0.99 × 0.8 =
        // 0.802.
        Assert.Equal(0.01f + 0.99f / 20 * (10 + 6), ConfigPanel.Efective_Parus, 4); // 6: a new game's sailors
        Give("TP_5", 5);
        Equip(0, "Sails01");
        Assert.Equal(1.2f, ConfigPanel.Efective_Parus);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AnotherShipInTheShipSlotReplacesTheShipAtSea()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Panel.CallEquipment();
        Equip(59, "ShipL1");
        Ship first = T_Core.MyShip;
        Equip(59, "ShipL2");
        // Unity's overloaded == reports a destroyed object as null, so this shows that fitting the
        // second hull destroyed the first ship.
        Assert.True(first == null);
        Assert.Equal((2, 700), (T_Core.MyShip.CaseIndex, T_Core.MyShip.Max_HP_case.Get()));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ExperienceIsWrittenIntoASkillThatSpeedsTheShip()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        int points = TowarListLoad.Skill_pointTowar._SysIndex;
        // With 49 experience, confirming in the book yields no skill point. One more makes 50,
        // which converts into a point and leaves no experience.
        Profile.ChangeXpPoints(49);
        Panel.CallHeroXP();
        Click(Skills.BookPanel);            // the skill book
        H_Message.singletone.Act_Btn_1();
        Assert.Equal(0, Profile.GetTowarCountUNIVERSAL(points));

        Profile.ChangeXpPoints(1);
        Click(Skills.BookPanel);
        H_Message.singletone.Act_Btn_1();   // yes
        Assert.Equal((1, 0), (Profile.GetTowarCountUNIVERSAL(points), Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex)));
        // Button 9 is the skill stored as sailsSpeed. Its single level raises the speed from 8 to
        // 9.
        Click(Skills.ButtonsPos[9]);        // the skill's button, then learn
        Click(Skills.LearnBtn.transform);
        Assert.Equal((1, 0), ((int)Profile.skills.sailsSpeed, Profile.GetTowarCountUNIVERSAL(points)));
        Assert.Equal(8 + 1, ConfigPanel.__Speed);    // a new game's ship, 8
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ASkillLocksItsPairTopsOutAtFourAndAResetRefundsAllButTwo()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Give("skill_point", 5);
        Panel.CallHeroXP();
        // Four of the five points go into skill 9. The reset then refunds four less two, so 1 + 2
        // = 3 points remain.
        for (int i = 0; i < 4; i++)
        {
            Skills.SelectSkill(9);
            Skills.Learn();
        }
        Skills.SelectSkill(9);
        Assert.False(Skills.LearnBtn.activeSelf);   // four levels at most
        Skills.SelectSkill(8);
        Assert.False(Skills.LearnBtn.activeSelf);   // the other skill of the pair is locked
        Skills.SelectSkill(4);
        Assert.True(Skills.LearnBtn.activeSelf);

        Click(Skills.ResetBtn.transform);
        H_Message.singletone.Act_Btn_1();
        Assert.Equal(0, (int)Profile.skills.sailsSpeed);
        Assert.Equal(1 + 4 - 2, Profile.GetTowarCountUNIVERSAL(TowarListLoad.Skill_pointTowar._SysIndex));
        Assert.Equal(8, ConfigPanel.__Speed);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ABuffButtonTellsAboutItsActiveBuff()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        // Buffs 1 and 4 are both active, yet pressing buff button 1 is expected to show Buf_4.
        Profile.totemBuffs[1].Set(30);
        Profile.totemBuffs[4].Set(30);
        Panel.ClickBuf(1);
        Assert.Equal("Buf_4", H_Message.singletone.MessageText.text);
        Assert.Empty(GameScene.Exceptions);
    }
}
