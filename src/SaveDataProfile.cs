using System;
using UnityEngine;

[Serializable]
public class SaveDataProfile : SaveDataBase
{
	// Indexes of totemBuffs.
	public enum TotemBuff
	{
		physDPSLow = 7
	}

	[Serializable]
	public class Town : SaveDataBase
	{
		private const int QUESTS_COUNT = 10;

		public int TownLevel;

		public bool[] QuestsDone;

		public override void CheckValues()
		{
			base.CheckValues();
			QuestsDone = CheckArray(QuestsDone, QUESTS_COUNT);
		}

		/// <summary>
		/// Counts true entries over the whole array, which CheckValues keeps at ten or more.
		/// </summary>
		public int GetQuestsDone()
		{
			int count = 0;
			for (int i = 0; i < QuestsDone.Length; i++)
			{
				if (QuestsDone[i])
				{
					count++;
				}
			}
			return count;
		}
	}

	[Serializable]
	public class Achievements : SaveDataBase
	{
		private const int VALUES_COUNT = 30;

		private const int LAND_LEVEL_TYPES_COUNT = 9;

		public int_z[] achievementValues;

		public bool[] landGameplayDone;

		public override void CheckValues()
		{
			base.CheckValues();
			achievementValues = CheckArray(achievementValues, VALUES_COUNT, 0);
			landGameplayDone = CheckArray(landGameplayDone, LAND_LEVEL_TYPES_COUNT);
		}

		public void UpdateAchievement(Achievement achievement, int progress = 1)
		{
			// The enum value is the index, so it must be below 30.
			achievementValues[(int)achievement] += progress;
		}

		// Marks the type of land level (Explore.Level_Type) that was finished.
		public void UpdateLandGameplayAchivement(int levelType)
		{
			landGameplayDone[levelType] = true;
		}

		/// <summary>
		/// Plain ints, so the copy does not change when the int_z values do.
		/// </summary>
		public int[] MakeBackup()
		{
			int[] backup = new int[achievementValues.Length];
			for (int i = 0; i < backup.Length; i++)
			{
				backup[i] = achievementValues[i];
			}
			return backup;
		}

		public void RestoreBackup(int[] backup)
		{
			// Copies only as many as both arrays hold.
			for (int i = 0; i < backup.Length && i < achievementValues.Length; i++)
			{
				achievementValues[i] = backup[i];
			}
		}
	}

	[Serializable]
	public class Purchases
	{
		public int_z mapsPurchased = new int_z(0);

		public int_z shipsPurchased = new int_z(0);

		public int_z legendsPurchased = new int_z(0);

		public int_z fullVersionPurchased = new int_z(0);

		public int_z noAdsPurchased = new int_z(0);

		public int_z dlc_unlock = new int_z(0);

		public bool wasGoldPurchased;

		// Seconds (DateTime.Now ticks as a TimeSpan) when the starter pack offer ends; 0: not started.
		public double starterPackTimeStamp;

		// Bought content stays with the player; the starter pack offer starts again with the new progress.
		public void OnResetProgress()
		{
			// Only the offer is reset; the purchase counters stay.
			starterPackTimeStamp = 0.0;
		}
	}

	[Serializable]
	public class Advertisements
	{
		public bool wasInShop;

		public int messagesHealLeft;

		public int messagesPercLeft;

		public int messagesSpeedUpLeft;
	}

	[Serializable]
	public class Analitics
	{
		public int sessionNumber;

		public int battlesStarted;

		public int battlesLost;

		public int battlesAutoCount;

		public int artefactsCount;

		public int resetsMade;

		public int timesPurchased;

		public float purchaseSum;

		public float mainGameplayTime;

		public float absGameplayTime;

		public float lastTimeOnAcademyQuest1;

		// Seconds (DateTime.Now ticks as a TimeSpan) of the first session; 0: not set yet.
		public double fullVerActionStartTime;

		public void SetFullVerActionStartTime()
		{
			// Only the first call stores a time; later calls keep it.
			if (fullVerActionStartTime <= 0.0)
			{
				fullVerActionStartTime = new TimeSpan(DateTime.Now.Ticks).TotalSeconds;
			}
		}
	}

	// Slots of the items arrays; a slot holds itemCount of the good itemProduct (-1: never used) at the place itemWhere.
	private const int ITEMS_COUNT = 1200;

	// Equipment slots (ConfigPanel.AllSlots_New); 59 is the ship.
	private const int EQUIP_SLOTS_COUNT = 64;

	private const int SHIP_SLOT = 59;

	// Hull and sails HP per ship case (Ship.CaseIndex - 1).
	private const int SHIPS_COUNT = 20;

	// Above any ship's maximum: a ship not yet damaged is repaired to its maximum.
	private const int SHIP_FULL_HP = 10000;

	private const int TOTEM_BUFFS_COUNT = 20;

	private const int TROPHIES_COUNT = 10;

	// The bank keeps at most this much (QWEST_window) and adds interest four times a month.
	private const int DEPOSIT_LIMIT = 15000;

	private const float DEPOSIT_INTEREST = 0.01f;

	public int version;

	public string playerName = "";

	public bool tutorialAsked;

	public bool tutorialFinished;

	public bool isLegendsFixed;

	public bool dlcLanding;

	public bool dlcChine;

	public bool dlcTown;

	public int_z piastresAmount = new int_z(0);

	public int_z depositAmount = new int_z(0);

	public int teamPay;

	public float morale = 100f;

	public int currentArtefactPower;

	public int selectedAmunition_index = -1;

	public string lastVisitedTown = "";

	public int respawnMap = -1;

	public float respawnPosX;

	public float respawnPosY;

	public float respawnRotation;

	public int_z[] itemCount;

	public int_z[] itemProduct;

	public int_z[] itemWhere;

	public int_z[] allSlotsEqIndx;

	public bool[] buyedPerkSlots;

	public int_z[] shipCaseHP;

	public int_z[] shipSailsHP;

	public int_z[] totemBuffs;

	public int_z[] trophyCounter;

	public SaveDataMap map = new SaveDataMap();

	public SaveDataSkills skills = new SaveDataSkills();

	public SaveDataStatistics statistics = new SaveDataStatistics();

	public SaveDataFractions fractions = new SaveDataFractions();

	public SaveDataPartInShopManager partInShopManager = new SaveDataPartInShopManager();

	public Town town = new Town();

	public Achievements achievements = new Achievements();

	public Purchases purchases = new Purchases();

	public Advertisements advertisements = new Advertisements();

	public Analitics analitics = new Analitics();

	public override void CheckValues()
	{
		base.CheckValues();
		// Read before CheckArray replaces a null itemProduct; afterwards the array is never null.
		bool isNew = itemProduct == null;
		itemCount = CheckArray(itemCount, ITEMS_COUNT, 0);
		// -1 marks a never-used slot, which FindSlot treats as free.
		itemProduct = CheckArray(itemProduct, ITEMS_COUNT, -1);
		itemWhere = CheckArray(itemWhere, ITEMS_COUNT, 0);
		// -1 means nothing is fitted; 0 would mean items slot 0 is equipped, since IsEquipped
		// compares against items slot numbers.
		allSlotsEqIndx = CheckArray(allSlotsEqIndx, EQUIP_SLOTS_COUNT, -1);
		if (buyedPerkSlots == null) // a new profile starts with every slot open
			Array.Fill(buyedPerkSlots = new bool[EQUIP_SLOTS_COUNT], true);
		// A short array is padded with false, so extra slots start closed.
		buyedPerkSlots = CheckArray(buyedPerkSlots, EQUIP_SLOTS_COUNT);
		shipCaseHP = CheckArray(shipCaseHP, SHIPS_COUNT, SHIP_FULL_HP);
		shipSailsHP = CheckArray(shipSailsHP, SHIPS_COUNT, SHIP_FULL_HP);
		totemBuffs = CheckArray(totemBuffs, TOTEM_BUFFS_COUNT, 0);
		trophyCounter = CheckArray(trophyCounter, TROPHIES_COUNT, 0);
		fractions.CheckValues();
		town.CheckValues();
		achievements.CheckValues();
		// Runs once per new profile; isNew is false on any later call.
		if (isNew && (UnityEngine.Object)TowarListLoad.singletone != (UnityEngine.Object)null)
		{
			AddStarterKit();
		}
	}

	// What a new profile holds, as the academy lessons find it: the crew that TutorialQuest2 takes away and the rum its
	// healing step uses, the cannons that TutorialQuest5 swaps for Cannons02 and the round balls they fire, which
	// TutorialQuest3 finds in the hold, and the ship that TutorialQuest0 equips in slot 59.
	private void AddStarterKit()
	{
		AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex);
		AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex);
		AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex);
		AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex);
		AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex);
		AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 2);
		AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex);
		AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex);
		AddTovarUNIVERSAL(TowarListLoad.singletone.GetTypeByID("Cannons01"));
		AddTovarUNIVERSAL(TowarListLoad.singletone.GetTypeByID("AmmoB02"), 20);
		int ship = TowarListLoad.singletone.GetTypeByID("ShipL1");
		AddTovarUNIVERSAL(ship);
		// FindSlot now returns the slot just filled, because it holds one ship.
		allSlotsEqIndx[SHIP_SLOT].Set(FindSlot(ship, 0));
	}

	// Adds count of the good to the place (0: the ship's hold, else a town storage's SaveIndex); a negative count removes.
	// A good lies in one slot per place. False when no slot is free. With autoIndex, a new artefact in the hold takes a free
	// artefact slot of the ship (TutorialQuest8 uses it at once); other goods wait to be fitted (TutorialQuest2, 5).
	public bool AddTovarUNIVERSAL(int tovarIndex, int count = 1, int where = 0, bool autoIndex = true, bool need_recount = false)
	{
		if (count < 0)
		{
			// The DecTowarUNIVERSAL result, false when the place held less than the amount.
			return DecTowarUNIVERSAL(tovarIndex, -count, where);
		}
		int slot = FindSlot(tovarIndex, where);
		if (slot < 0)
		{
			return false;
		}
		// A reused free slot drops the count of whatever it held before.
		if (itemProduct[slot] != tovarIndex || itemWhere[slot] != where)
		{
			itemProduct[slot] = tovarIndex;
			itemWhere[slot] = where;
			itemCount[slot] = 0;
		}
		itemCount[slot] += count;
		SendCountChanged(tovarIndex);
		// An equipped slot is skipped, so adding more of a fitted artefact does not fit it twice.
		if (autoIndex && where == 0 && !IsEquipped(slot))
		{
			FitArtefact(tovarIndex, slot);
		}
		if (need_recount)
		{
			ConfigPanel.CalculateShipParametrs();
		}
		return true;
	}

	// Removes count of the good from the place, never below zero; false when there was less than count.
	public bool DecTowarUNIVERSAL(int tovarIndex, int count = 1, int where = 0)
	{
		// Checked before removing; the removal still takes what there is. Example: 3 in the hold,
		// removing 5 leaves 0 and returns false.
		bool enough = GetTowarCountUNIVERSAL(tovarIndex, where) >= count;
		for (int i = 0; i < itemCount.Length && count > 0; i++)
		{
			if (itemProduct[i] == tovarIndex && itemWhere[i] == where && itemCount[i] > 0)
			{
				int taken = Mathf.Min(count, itemCount[i].Get());
				itemCount[i] -= taken;
				count -= taken;
			}
		}
		// Sent even when nothing matched.
		SendCountChanged(tovarIndex);
		return enough;
	}

	// A change to the player's own goods (the game's SavesManager holds them) is sent to the listeners of
	// OnItemsCountChanged with the good's index (NewControlling checks its rum).
	private void SendCountChanged(int tovarIndex)
	{
		// Other profile objects change their goods without notifying anyone.
		if (SavesManager.Instance != null && this == SavesManager.Profile)
		{
			InGameEventManager.SendEvent(InGameEvents.OnItemsCountChanged, tovarIndex);
		}
	}

	public int GetTowarCountUNIVERSAL(int tovarIndex, int where = 0)
	{
		int count = 0;
		// A negative index, as for an unknown ID, counts 0.
		if (tovarIndex < 0)
		{
			return count;
		}
		for (int i = 0; i < itemCount.Length; i++)
		{
			if (itemProduct[i] == tovarIndex && itemWhere[i] == where && itemCount[i] > 0)
			{
				count += itemCount[i];
			}
		}
		return count;
	}

	public int GetTowarCountUNIVERSAL(string tovarID, int where = 0)
	{
		return GetTowarCountUNIVERSAL(TowarListLoad.singletone.GetTypeByID(tovarID), where);
	}

	public int GetTowarCountTypeUNIVERSAL(AWE_global.SlotType type, int where = 0)
	{
		int count = 0;
		for (int i = 0; i < itemCount.Length; i++)
		{
			// The index check comes first because -1 cannot index Tovars.
			if (itemProduct[i] >= 0 && itemWhere[i] == where && itemCount[i] > 0 && TowarListLoad.singletone.Tovars[itemProduct[i]]._Type == type)
			{
				count += itemCount[i];
			}
		}
		return count;
	}

	// Experience of the crew of this type in the hold.
	public int GetTowarCountAsTeamXP(AWE_global.SlotType type)
	{
		int xp = 0;
		for (int i = 0; i < itemCount.Length; i++)
		{
			if (itemProduct[i] >= 0 && itemWhere[i] == 0 && itemCount[i] > 0)
			{
				Tovar tovar = TowarListLoad.singletone.Tovars[itemProduct[i]];
				if (tovar._Type == type)
				{
					// Example: 2 crew at 15 team XP each add 30.
					xp += tovar._TeamXP * itemCount[i];
				}
			}
		}
		return xp;
	}

	public void ChangePiastres(int amount, bool showNotify = true, bool replaceSame = false)
	{
		// No floor here; IsEnoughPiastres is the check before spending. totalGold counts only
		// gains.
		piastresAmount += amount;
		if (amount > 0)
		{
			statistics.totalGold += amount;
		}
		if (showNotify && amount != 0 && (UnityEngine.Object)H_Notify.singletone != (UnityEngine.Object)null)
		{
			H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, replaceSame, ((amount > 0) ? "+" : "") + amount + " ", false, amount < 0, amount > 0);
		}
		RefreshPiastresView();
	}

	public bool IsEnoughPiastres(int amount, bool showMessage)
	{
		bool enough = piastresAmount >= amount;
		if (!enough && showMessage)
		{
			ConfigPanel.NotEnoughtPiastrsMessage();
		}
		return enough;
	}

	public void RefreshPiastresView()
	{
		if ((UnityEngine.Object)ConfigPanel.Singleton == (UnityEngine.Object)null)
		{
			return;
		}
		ConfigPanel.Singleton.PiastrOutput.text = piastresAmount.ToString();
		ConfigPanel.Singleton.PiastrOutputMobile.text = piastresAmount.ToString();
	}

	// Experience points are kept as the good TowarListLoad.XP_pointTowar in the hold.
	public void ChangeXpPoints(int amount, bool showNotify = true)
	{
		Tovar xpTovar = TowarListLoad.XP_pointTowar;
		// A negative amount removes points through DecTowarUNIVERSAL.
		AddTovarUNIVERSAL(xpTovar._SysIndex, amount);
		if (showNotify && amount != 0 && (UnityEngine.Object)H_Notify.singletone != (UnityEngine.Object)null)
		{
			H_Notify.AddNotify(ConfigPanel.GetIconTovar(xpTovar), 5f, false, ((amount > 0) ? "+" : "") + amount + " ", false, amount < 0, amount > 0);
		}
		if ((UnityEngine.Object)ConfigPanel.Singleton != (UnityEngine.Object)null)
		{
			ConfigPanel.Singleton.RefreshXpPointsView();
		}
	}

	public void CalculateDeposit()
	{
		// Example: 10000 earns 100, giving 10100; 14950 earns 150 and is capped at 15000. Deposits
		// up to 49 earn nothing after rounding.
		int interest = Mathf.RoundToInt(depositAmount.Get() * DEPOSIT_INTEREST);
		depositAmount = Mathf.Min(depositAmount.Get() + interest, DEPOSIT_LIMIT);
	}

	// The slot that holds this good at this place, else the first free one (empty, or emptied and not fitted);
	// -1 when none is free.
	private int FindSlot(int tovarIndex, int where)
	{
		int free = -1;
		for (int i = 0; i < itemCount.Length; i++)
		{
			// An emptied slot still fitted in equipment keeps holding its good, so it is not
			// handed to another good while fitted.
			if (itemProduct[i] == tovarIndex && itemWhere[i] == where && (itemCount[i] > 0 || IsEquipped(i)))
			{
				return i;
			}
			// A later match still wins over an earlier free slot.
			if (free < 0 && (itemProduct[i] < 0 || (itemCount[i] <= 0 && !IsEquipped(i))))
			{
				free = i;
			}
		}
		return free;
	}

	// The first free artefact slot of those the ship has, as ConfigPanel.CalculateShipParametrs counts them.
	private void FitArtefact(int tovarIndex, int slot)
	{
		ConfigPanel panel = ConfigPanel.Singleton;
		if (panel == null || T_Core.MyShip == null || panel.TowarListLoad.Tovars[tovarIndex]._Type != AWE_global.SlotType.Artefact)
		{
			return;
		}
		int counter = 0;
		// Counts only as many artefact slots as the ship allows; when all of these are taken,
		// nothing is fitted.
		for (int i = 0; i < panel.AllSlots_New.Length && counter < T_Core.MyShip.ArtefactsLimit; i++)
		{
			EquipSlot_new s = panel.AllSlots_New[i];
			// Only visible artefact slots whose Auto_InedxNumber equals MyMainLink are counted.
			if (s.Visible && s.Auto_InedxNumber == s.MyMainLink && s.EquipType == AWE_global.SlotType.Artefact)
			{
				if (allSlotsEqIndx[i] < 0)
				{
					allSlotsEqIndx[i].Set(slot);
					return;
				}
				counter++;
			}
		}
	}

	private bool IsEquipped(int slot)
	{
		// Scans all 64 equipment entries on each call.
		for (int i = 0; i < allSlotsEqIndx.Length; i++)
		{
			if (allSlotsEqIndx[i] == slot)
			{
				return true;
			}
		}
		return false;
	}
}
