/*
 * Two MonoBehaviours live here. TowarLootLoad turns a text resource of whitespace-separated tokens
 * into Loot records. Each record keeps four parallel arrays: goods index, min, max and chance.
 * TownDetector checks the player ship's distance to its own position about once a second. In range
 * it checks fraction access, offers paid entry if refused, and calls Enter_TOWN, which may demand
 * overdue crew pay and then calls SysEnterTown to fill the shared static Events town state.
 * Leaving range calls Exit_TOWN to reset that state, and both paths end in a global save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds the parsed loot table and deactivates its own GameObject once the table is built.
/// </summary>
public class TowarLootLoad : MonoBehaviour
{

	/// <summary>
	/// Start reads Tovars from this, so it must be filled by then; byID lookups resolve against it.
	/// </summary>
	public TowarListLoad TowarListLoad;
	public List<Loot> LootList { get; private set; }

	private void Awake()
	{
		// Gives LootList an empty, non-null value until Start replaces it, so early readers see
		// zero entries.
		LootList = new List<Loot>();
	}

	private void Start()
	{
		// The parsed list replaces the empty one, and the object is then hidden; LootList stays
		// readable through the property.
		LootList = GetLootList(TowarListLoad.Tovars);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Loads the "LootLists" TextAsset from Resources and walks its tokens as a keyword stream.
	/// Each keyword reads its arguments from the tokens after it. Argument tokens and any token
	/// matching no case fall through the switch and are skipped. A missing asset gives an empty
	/// list.
	/// </summary>
	public static List<Loot> GetLootList(List<Tovar> tovars)
	{
		var lootslist = new List<Loot>();
		Loot currentloot = null;
		TextAsset asset = Resources.Load("LootLists") as TextAsset;
		if (asset == null)
		{
			Debug.Log("no such file");
			return lootslist;
		}
		// Consecutive separators yield empty tokens; they match no case and are skipped.
		string[] lines = asset.text.Split(new[] { ' ', '\t', '\n' });

		for (int i = 0; i < lines.Length; i++)
		{
			int index;
			switch (lines[i])
			{
				// Starts a new record; the entries that follow go into it until the next
				// "<Добавить>".
				case "<Добавить>":
					currentloot = new Loot();
					lootslist.Add(currentloot);
					break;

				// The token after "ID" becomes the record's ID.
				case "ID":
					currentloot.ID = lines[i + 1];
					break;

				// Grows all four arrays by one so they stay the same length, with marker -1 in
				// place of a goods index and the next three tokens as min, max and chance. E.g.
				// "Сундук_Пиастры 100 500 30" on a record with two entries gives index 3, so slot
				// 2 = (-1, 100, 500, 30). int.Parse throws on a non-integer token, ending the
				// whole parse.
				case "Сундук_Пиастры":
					index = currentloot.TowarIndex.Length + 1;
					Array.Resize(ref currentloot.TowarIndex, index);
					Array.Resize(ref currentloot.TowarMin, index);
					Array.Resize(ref currentloot.TowarMax, index);
					Array.Resize(ref currentloot.TowarChance, index);
					currentloot.TowarIndex[index - 1] = -1;
					currentloot.TowarMin[index - 1] = int.Parse(lines[i + 1]);
					currentloot.TowarMax[index - 1] = int.Parse(lines[i + 2]);
					currentloot.TowarChance[index - 1] = int.Parse(lines[i + 3]);
					break;

				// Same layout as the case above, with marker -2.
				case "Сундук_Золото":
					index = currentloot.TowarIndex.Length + 1;
					Array.Resize(ref currentloot.TowarIndex, index);
					Array.Resize(ref currentloot.TowarMin, index);
					Array.Resize(ref currentloot.TowarMax, index);
					Array.Resize(ref currentloot.TowarChance, index);
					currentloot.TowarIndex[index - 1] = -2;
					currentloot.TowarMin[index - 1] = int.Parse(lines[i + 1]);
					currentloot.TowarMax[index - 1] = int.Parse(lines[i + 2]);
					currentloot.TowarChance[index - 1] = int.Parse(lines[i + 3]);
					break;

				// Finds the next token as a goods ID by linear search in tovars, taking the first
				// match. The stored value is the position in that list, so it only means something
				// against the same list order. This case takes four arguments (ID, min, max,
				// chance), one more than the marker cases.
				case "byID":
					var GetIndex = -1;

					for (var j = 0; j < tovars.Count; j++)
					{
						if (tovars[j]._ID == lines[i + 1])
						{
							GetIndex = j;
							break;
						}
					}

					// An unknown ID adds no entry; its arguments fall through as unmatched tokens,
					// and the miss is logged only in DEV_MODE.
					if (GetIndex != -1) {
						index = currentloot.TowarIndex.Length + 1;
						Array.Resize(ref currentloot.TowarIndex, index);
						Array.Resize(ref currentloot.TowarMin, index);
						Array.Resize(ref currentloot.TowarMax, index);
						Array.Resize(ref currentloot.TowarChance, index);
						currentloot.TowarIndex[index - 1] = GetIndex;
						currentloot.TowarMin[index - 1] = int.Parse(lines[i + 2]);
						currentloot.TowarMax[index - 1] = int.Parse(lines[i + 3]);
						currentloot.TowarChance[index - 1] = int.Parse(lines[i + 4]);
					}
					else if (H_Core.DEV_MODE)	
						UnityEngine.Debug.Log("LootList" + "\n" + "ID of towar not found" + "\n" + lines[i + 1]);
					break;


				// Ends parsing early, ignoring every token after it; without it the loop runs to
				// the last token.
				case "<Конец_файла>":
					return lootslist;
			}
		}
		return lootslist;
	}
}
/// <summary>
/// Sits at a town. eventLink and eventLinkEXE name the script entry (an SCR element) that describes
/// this town, and Update drives entry and exit from the ship's distance.
/// </summary>
public class TownDetector : MonoBehaviour
{
	/// <summary>
	/// Index into eventLink.SCR; Update returns early when it is past the end.
	/// </summary>
	public int eventLinkEXE;

	/// <summary>
	/// An instance of T_Core.MySelf.TownArea parented to this object, created lazily.
	/// </summary>
	public UnityEngine.GameObject TownAreaMy;

	/// <summary>
	/// Accumulates fixedDeltaTime in Update; the range checks run only once it exceeds 1.
	/// </summary>
	public float timer;

	/// <summary>
	/// AllowEnter records that entry is permitted, by standing or by payment. AskOnce stops the
	/// prompt or Enter_TOWN from repeating while the ship stays in range. Leaving range clears
	/// both.
	/// </summary>
	public bool AllowEnter;
	public bool AskOnce;

	public NewEvent eventLink { get; set; }
	public static int EnterCount = 0;

	/// <summary>
	/// Switches the game into town mode for link.SCR[exer]. It halts the player ship, rebuilds the
	/// static Events town state and builds the sale list, then sets service flags and UI buttons.
	/// The entry needs param_int with at least two items.
	/// </summary>
	public static void SysEnterTown(NewEvent link, int exer)
	{
		foreach (Ship ship in Ship.ShipsArray)
		{
			// Every ship that is neither the player's nor a tower gets FracIndex 10 and a
			// refreshed ally/enemy view.
			if (!ship.is_Me && !ship.IsTower)
			{
				ship.FracIndex = 10;
				ship.SetAllayOrEnemyView();
			}
			// Halts the player ship: sails, speed icon, current and target speed go to zero, and
			// target lock and camera follow-rotation go off.
			if (ship.is_Me)
			{
				NewControlling.singletone.SetParusSpeed(0f);
				NewControlling.singletone.Set_spd_Icon(0);
				ship.lockOnTarget = false;
				ship.Ship_CurrentSpeed = 0f;
				ship.Ship_TargetSpeed = 0f;
				H_camera.CurCamera.Rot_As_Fallow_Active = false;
				NewControlling.LinkIt = -1;
			}
		}

		Events.Town_Event = link;
		Events.Town_EXE = exer;

		// All service flags start false; only the param_str codes below turn them on.
		Events.InTown = true;
		Events.InTown_serv_repair = false;
		Events.InTown_serv_reconfig = false;
		Events.InTown_serv_storage = false;
		Events.InTown_serv_market = false;
		Events.InTown_serv_tabern = false;
		// InTown_serv_OFFER is the saved integer times 0.01, e.g. 120 gives 1.2; Exit_TOWN puts
		// back 1.
		Events.InTown_serv_OFFER = 0.01f * (float)Events.Town_Event.SCR[Events.Town_EXE].param_int_save.Get();
		Events.InTown_SAVEINDEX = Events.Town_Event.SaveIndex;

		Events.InFortBatllt = false;
		// param_int[1] is the same slot Update reads for the access check; a value of -2 hides the
		// shop-part button below.
		Events.InTownFortFraction = Events.Town_Event.SCR[Events.Town_EXE].param_int[1];

		// Copies the town's goods so the additions below leave the script entry's list unchanged.
		// Each later group skips items already present.
		var saleList = new List<Tovar>(Events.Town_Event.SCR[Events.Town_EXE].param_tovar);
		if (!H_Core.DLC_LANDING) {
			// Without DLC_LANDING the "ShipGaleoDLC" item is dropped.
			saleList.RemoveAll((t) => t._ID == "ShipGaleoDLC");
		}

		if (UnityRemoteSettings.halloweenIsActive || UnityRemoteSettings.halloweenSellHerbs) {
			var herbs = ConfigPanel.Singleton.TowarListLoad.Tovars.FindAll((t) => t._ID.StartsWith("HalloweenHerb") && !saleList.Contains(t));
			saleList.AddRange(herbs);
		}

		// Items flagged _AlwaysInStock are added in every town.
		var reviewTowars = ConfigPanel.Singleton.TowarListLoad.Tovars.FindAll((t) => t._AlwaysInStock && !saleList.Contains(t));
		saleList.AddRange(reviewTowars);

		// Seasonal goods are those whose stock window, checked by IsInSale, contains the current
		// in-game month and day.
		var map = SavesManager.Profile.map;
		var currentMonth = map.month.Get();
		var currentDay = map.day.Get();

		var toward = ConfigPanel.Singleton.TowarListLoad.Tovars.FindAll((t) => !saleList.Contains(t) && IsInSale(currentMonth, currentDay, t));
		saleList.AddRange(toward);

		Events.InTown_sale_list = saleList.ToArray();

		if (H_Core.DLC_TOWN)
		{
			// In the player's own town, code "6" is added to the script entry's param_str once,
			// which turns on InTown_serv_tabern in the loop below.
			if (OurTownScript.Singleton.InOurTown() && !Events.Town_Event.SCR[Events.Town_EXE].param_str.Contains("6")) {
				Events.Town_Event.SCR[Events.Town_EXE].param_str.Add("6");
			}
		}

		// Maps codes to flags: "1" repair, "2" reconfig, "4" storage, "5" market, "6"
		// InTown_serv_tabern; other codes set nothing.
		for (int f = 0; f < Events.Town_Event.SCR[Events.Town_EXE].param_str.Count; f++)
		{
			string str3 = Events.Town_Event.SCR[Events.Town_EXE].param_str[f];
			if (str3 == "1")
			{
				Events.InTown_serv_repair = true;
			}
			else if (str3 == "2")
			{
				Events.InTown_serv_reconfig = true;
			}
			else if (str3 == "4")
			{
				Events.InTown_serv_storage = true;
			}
			else if (str3 == "5")
			{
				Events.InTown_serv_market = true;
			}
			else if (str3 == "6")
			{
				Events.InTown_serv_tabern = true;
			}
		}
		
		// The first visit is recorded by adding one I_was_Here item to this town's save slot; a
		// count above zero skips this.
		if (SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, Events.InTown_SAVEINDEX) == 0)
		{
			if (SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, 1, Events.InTown_SAVEINDEX, false, false))
			{
				Debug.Log("ADDED VISIT TOWN!");
			}
			else
			{
				Debug.Log("FAILED TO ADD VISIT TOWN!");
			}
		}

		if (H_Core.DLC_TOWN) {
			
			// Fraction -2 always hides the shop-part button; otherwise PartInShopManager decides.
			if (Events.InTownFortFraction == -2) {
				ConfigPanel.Singleton.BuyShopPartButton.SetActive(false);
			} else {
				ConfigPanel.Singleton.BuyShopPartButton.SetActive(PartInShopManager.Singleton.ShouldShowBuyButton());	
			}

			// Upgrade buttons show only in the player's own town while TownLevel is below 3, e.g.
			// level 2 shows them and level 3 hides them.
			ConfigPanel.Singleton.TownUpgradeBtn.SetActive(OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel < 3);
			ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel < 3);
		} else {
			ConfigPanel.Singleton.BuyShopPartButton.SetActive(false);
			ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
			ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
		}

		H_Network.singletone.SetChatButtonActivityMobile(false);
	}

	/// <summary>
	/// True when the current month/day lies in the item's from/till window, both ends inclusive. A
	/// zero in either month field means no window. E.g. from 10/25 till 11/5: 10/24 false, 10/25
	/// true, 11/5 true, 11/6 false. A window whose from-month is after its till-month matches no
	/// date.
	/// </summary>
	private static bool IsInSale(int currentMonth, int currentDay, Tovar t) {
		if (t._AlwaysInStockFromMonth == 0 || t._AlwaysInStockTillMonth == 0) {
			return false;
		}
		
		if (currentMonth < t._AlwaysInStockFromMonth) {
			return false;
		}

		if (currentMonth == t._AlwaysInStockFromMonth && currentDay < t._AlwaysInStockFromDay) {
			return false;
		}

		if (currentMonth > t._AlwaysInStockTillMonth) {
			return false;
		}

		if (currentMonth == t._AlwaysInStockTillMonth && currentDay > t._AlwaysInStockTillDay) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Full entry path. It ensures the town area exists, may demand overdue crew pay and clears map
	/// targeting. It then calls SysEnterTown with this detector's entry, picks music and saves.
	/// Update calls it directly, or after a paid entry.
	/// </summary>
	public void Enter_TOWN()
	{
		if (TownAreaMy == null)
		{
			TownAreaMy = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(T_Core.MySelf.TownArea, transform.position, H_math.ZeroAngle);
			TownAreaMy.transform.parent = transform;
		}
		Events.InTown = true;

		// Crew pay above 150 triggers a demand. value is cnt_summ / 4 with integer division, the
		// number of crew lost if unpaid: 10 gives 2, and fewer than 4 gives 0 and no message.
		if (SavesManager.Profile.teamPay > 150)
		{
			var value = Team_managment_new.cnt_summ / 4;
			if (value >= 1)
			{
				string text = H_Localization.GetTextLang("Morale_esc", "").Replace("777", SavesManager.Profile.teamPay.ToString());
				// Penalty: morale drops, standing with fraction 4 falls by 100, and teamPay halves
				// by integer division (301 becomes 150). Up to value crew are then removed.
				Action LoseTeam = (() =>
				{
					NewControlling.singletone.ChangeMorale(-3, -4, -5);
					SavesManager.Fractions.ChangeFrac2Player(4, -100);
					
					SaveDataProfile profile = SavesManager.Profile;
					profile.teamPay /= 2;
					NewControlling.singletone.TeamPayment.text = profile.teamPay.ToString();

					// Each rank's count is read from save slot 0, the same slot the removals below
					// use.
					int countA1 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0);
					int countC1 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0);
					int countP1 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0);
					int countA2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
					int countA3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0);
					int countA4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0);
					int countA5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);
					int countC2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
					int countC3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0);
					int countC4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0);
					int countC5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0);
					int countP2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
					int countP3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0);
					int countP4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0);
					int countP5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0);
					int countWund1 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 0);
					int countWund2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 0);
					int countWund3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 0);
					int countWund4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 0);
					int countWund5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 0);

					int lose_1 = 0;
					int lose_2 = 0;
					int lose_3 = 0;
					int lose_4 = 0;
					int lose_5 = 0;

					// Removal goes through the ranks in this fixed order, taking from each as many
					// as it holds up to what is still owed, until value is zero. E.g. value 3 with
					// 1 C4 and 5 P3 removes the one C4, then two P3, and nothing after.
					if (countC4 != 0 && value != 0)
					{
						if (countC4 > value) countC4 = value;
						lose_4 += countC4;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, countC4, 0); value -= countC4;
					}
					if (countP3 != 0 && value != 0)
					{
						if (countP3 > value) countP3 = value;
						lose_3 += countP3;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, countP3, 0); value -= countP3;
					}
					if (countA2 != 0 && value != 0)
					{
						if (countA2 > value) countA2 = value;
						lose_2 += countA2;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, countA2, 0); value -= countA2;
					}
					if (countWund4 != 0 && value != 0)
					{
						if (countWund4 > value) countWund4 = value;
						lose_4 += countWund4;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, countWund4, 0); value -= countWund4;
					}
					if (countC2 != 0 && value != 0)
					{
						if (countC2 > value) countC2 = value;
						lose_2 += countC2;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, countC2, 0); value -= countC2;
					}
					if (countP2 != 0 && value != 0)
					{
						if (countP2 > value) countP2 = value;
						lose_2 += countP2;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, countP2, 0); value -= countP2;
					}
					if (countWund2 != 0 && value != 0)
					{
						if (countWund2 > value) countWund2 = value;
						lose_2 += countWund2;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, countWund2, 0); value -= countWund2;
					}
					if (countA1 != 0 && value != 0)
					{
						if (countA1 > value) countA1 = value;
						lose_1 += countA1;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, countA1, 0); value -= countA1;
					}
					if (countA3 != 0 && value != 0)
					{
						if (countA3 > value) countA3 = value;
						lose_3 += countA3;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, countA3, 0); value -= countA3;
					}
					if (countA5 != 0 && value != 0)
					{
						if (countA5 > value) countA5 = value;
						lose_5 += countA5;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, countA5, 0); value -= countA5;
					}
					if (countP5 != 0 && value != 0)
					{
						if (countP5 > value) countP5 = value;
						lose_5 += countP5;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, countP5, 0); value -= countP5;
					}
					if (countC5 != 0 && value != 0)
					{
						if (countC5 > value) countC5 = value;
						lose_5 += countC5;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, countC5, 0); value -= countC5;
					}
					if (countWund3 != 0 && value != 0)
					{
						if (countWund3 > value) countWund3 = value;
						lose_3 += countWund3;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, countWund3, 0); value -= countWund3;
					}
					if (countC1 != 0 && value != 0)
					{
						if (countC1 > value) countC1 = value;
						lose_1 += countC1;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, countC1, 0); value -= countC1;
					}
					if (countWund5 != 0 && value != 0)
					{
						if (countWund5 > value) countWund5 = value;
						lose_5 += countWund5;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, countWund5, 0); value -= countWund5;
					}
					if (countC3 != 0 && value != 0)
					{
						if (countC3 > value) countC3 = value;
						lose_3 += countC3;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, countC3, 0); value -= countC3;
					}
					if (countP1 != 0 && value != 0)
					{
						if (countP1 > value) countP1 = value;
						lose_1 += countP1;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, countP1, 0); value -= countP1;
					}
					if (countA4 != 0 && value != 0)
					{
						if (countA4 > value) countA4 = value;
						lose_4 += countA4;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, countA4, 0); value -= countA4;
					}
					if (countP4 != 0 && value != 0)
					{
						if (countP4 > value) countP4 = value;
						lose_4 += countP4;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, countP4, 0); value -= countP4;
					}
					if (countWund1 != 0 && value != 0)
					{
						if (countWund1 > value) countWund1 = value;
						lose_1 += countWund1;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, countWund1, 0); value -= countWund1;
					}
					// Losses are grouped by the rank's digit, and each group shows one
					// notification with that digit's A-rank icon. E.g. C2 and Wund2 losses both
					// count under the TEAM_rank_A2 icon.
					if (lose_1 > 0)
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A1.spriteIcon, 3.7f, false, "-" + lose_1, false, true, false, -1, false);
					if (lose_2 > 0)
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + lose_2, false, true, false, -1, false);
					if (lose_3 > 0)
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + lose_3, false, true, false, -1, false);
					if (lose_4 > 0)
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + lose_4, false, true, false, -1, false);
					if (lose_5 > 0)
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + lose_5, false, true, false, -1, false);
				});

				// If the player can afford the whole teamPay, it is paid, logged to analytics
				// before being zeroed, and morale rises. Otherwise a no-money message shows and
				// LoseTeam runs.
				Action Paying = (() =>
				{
					if (SavesManager.Profile.IsEnoughPiastres(SavesManager.Profile.teamPay, false))
					{
						SavesManager.Profile.ChangePiastres(-SavesManager.Profile.teamPay, true, false);
						Analytics.singletone.EventPiastrOut("TeamPay", SavesManager.Profile.teamPay.ToString());
						SavesManager.Profile.teamPay = 0;
						NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();
						NewControlling.singletone.ChangeMorale(14, 11, 8);
					}
					else
					{
						H_Message.ShowMessage("Morale_nomoney", "ok", (System.Action)null);
						LoseTeam();
					}
				});
				// "pay" runs Paying and "ignore" runs LoseTeam.
				H_Message.ShowMessage(text, "pay", "ignore", Paying, LoseTeam).DisableBackButtonOnce();
			}

		}

		NewControlling.PointTarget = false;
		NewControlling.singletone.TrackHlight.Stop();
		UnityEngine.Debug.Log("Enter town WoRK");

		PointOnMap.ClickedTown = false;
		// With no enemy ship present, the player ship's target speed is also zeroed here.
		if (!Array.Exists(Ship.ShipsArray, (s) => s.IsEnemy))
		{
			NewControlling.singletone.Set_spd_Icon(0);
			T_Core.MyShip.Ship_TargetSpeed = 0;
		}

		// Town state comes from the script entry this detector is linked to.
		SysEnterTown(eventLink, eventLinkEXE);

		ConfigPanel.Singleton.InTownRefreshQwests = 0.01f;
		SavesManager.Profile.tutorialFinished = true;

		// Map 3 always plays track 19. Elsewhere Random.Range(0, 60) returns 0..59, and each band
		// of 10 maps to one of tracks 3, 6, 7, 8, 9, 10 with equal odds, e.g. 27 gives track 7.
		if (SavesManager.Profile.map.currentMapNumber == 3)
		{
			H_Sound_Music.playTrack(19);
		}
		else
		{
			int num = UnityEngine.Random.Range(0, 60);
			if (num < 10)
			{
				H_Sound_Music.playTrack(3);
			}
			else if (num < 20)
			{
				H_Sound_Music.playTrack(6);
			}
			else if (num < 30)
			{
				H_Sound_Music.playTrack(7);
			}
			else if (num < 40)
			{
				H_Sound_Music.playTrack(8);
			}
			else if (num < 50)
			{
				H_Sound_Music.playTrack(9);
			}
			else if (num < 60)
			{
				H_Sound_Music.playTrack(10);
			}
		}

		// Respawn parameters are saved only where InTown_serv_tabern is on, which SysEnterTown has
		// just set.
		if (Events.InTown_serv_tabern)
		{
			NewGlobalMap.singletone.SaveRespawnParameters();
		}

		// Set before the save below so the town's event ID is stored with it.
		SavesManager.Profile.lastVisitedTown = Events.Town_Event.ID;

		ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.TownButtonsHelpData;
		H_Core.GLOBAL_SAVE(true, true, true, true);
	}

	// Leaves the town: its services close, the sea's music plays and the game is saved.
	public static void Exit_TOWN()
	{
		// Runs the back-button action first if that button is showing, before the town state is
		// cleared.
		if (ConfigPanel.Singleton.BackBtn.activeSelf) {
			ConfigPanel.Singleton.Call_BACK();
		}
		// Puts back the values SysEnterTown overwrites on entry: no event, index -1, save index
		// -1, OFFER 1.
		Events.Town_Event = null;
		Events.Town_EXE = -1;

		Events.InTown = false;
		Events.InTown_serv_repair = false;
		Events.InTown_serv_reconfig = false;
		Events.InTown_serv_storage = false;
		Events.InTown_serv_market = false;
		Events.InTown_serv_OFFER = 1f;
		Events.InTown_SAVEINDEX = -1;

		Events.InTown_serv_tabern = false;

		if (H_Core.DLC_TOWN) {
			ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
			ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
		}

		AccumDmgRefresh.Play_Discover_Music();

		ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;
		H_Core.GLOBAL_SAVE(true, true, true, true);
	}

	/// <summary>
	/// Sets the water scale to farTownDistance + nearTownDistance, in place of the squared distance
	/// Update feeds it.
	/// </summary>
	private void OnDestroy()
	{
		WaterWeatherController waterWeatherController = SingletonMonoBehaviour<WaterWeatherController>.Instance;
		waterWeatherController.SetScaleParam(waterWeatherController.farTownDistance + waterWeatherController.nearTownDistance);
	}

	private void Update()
	{
		// While the map is open AskOnce is cleared so the prompt can show again, and any map
		// movement also withdraws permission.
		if (NewGlobalMap.MapShowed)
		{
			if (NewGlobalMap.AnyMapMovement)
			{
				AllowEnter = false;
				AskOnce = false;
			}
			else
			{
				AskOnce = false;
			}
		}
		// Runs only for a non-spectator with the map closed and the black screen hidden or in its
		// peek state.
		if (!H_Network.TournamentSpectator && (!NewGlobalMap.MapShowed && (!H_blackScreen.singletone.gameObject.activeSelf || H_blackScreen.ShowingPeek)))
		{

			// The squared distance goes to the water controller every frame, not only on the timed
			// checks.
			SingletonMonoBehaviour<WaterWeatherController>.Instance.SetScaleParam((T_Core.MyShip.transform.position - transform.position).sqrMagnitude);

			// The timer grows by fixedDeltaTime per Update call, so the checks run about every 50
			// frames when fixedDeltaTime is 0.02.
			timer += UnityEngine.Time.fixedDeltaTime;
			if (timer > 1.0)
			{
				timer = 0f;
				// Distance is compared squared: 35 corresponds to about 5.92 world units.
				bool inrange = (T_Core.MyShip.transform.position - transform.position).sqrMagnitude < 35f;
				if (!inrange)
				{
					AllowEnter = false;
					AskOnce = false;
					// Out of range, the town area is created if missing, and an active town is
					// left.
					if (TownAreaMy == null)
					{
						TownAreaMy = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(T_Core.MySelf.TownArea, transform.position, H_math.ZeroAngle);
						TownAreaMy.transform.parent = transform;
					}
					
					if (Events.InTown)
						Exit_TOWN();
				}
				// Entry is tried only outside a town and with no message window open, so prompts
				// do not stack.
				if (inrange && (!Events.InTown && !H_Message.singletone.MsgWin.activeSelf))
				{
					// Each early return ends the whole Update, skipping the area creation below as
					// well.
					if (eventLink == null)
						return;

					if (eventLinkEXE >= eventLink.SCR.Count)
						return;

					if (eventLink.SCR[eventLinkEXE].param_int.Count < 2)
						return;
					int FractionInTown = eventLink.SCR[eventLinkEXE].param_int[1];
					// Entry is allowed for a negative fraction, for fraction 1, or when standing
					// with the fraction reaches AdvCnfg.Frac_town_access. Nothing here sets
					// AllowEnter back to false.
					if (FractionInTown < 0 || FractionInTown == 1 || SavesManager.Fractions.fractionToPlayer[FractionInTown].Get() >= AdvCnfg.Frac_town_access)
					{
						AllowEnter = true;

					}

					if (!AskOnce)
					{
						NewControlling.PointTarget = false;
						NewControlling.singletone.TrackHlight.Stop();
						if (!AllowEnter)
						{
							// When refused, the "ok" button opens an offer to pay PortEnterPrice,
							// and only a successful payment sets AllowEnter and enters. AskOnce is
							// set at once, so the offer does not repeat while the ship stays in
							// range.
							Action tryPay = () =>
							{
								Action Paying = (() =>
								{
									if (SavesManager.Profile.IsEnoughPiastres(AdvCnfg.PortEnterPrice, true))
									{
										SavesManager.Profile.ChangePiastres(-AdvCnfg.PortEnterPrice, true, false);
										Analytics.singletone.EventPiastrOut("PortEnterPrice", AdvCnfg.PortEnterPrice.ToString());
										AllowEnter = true;
										Enter_TOWN();
									}
								});
								string text = H_Localization.GetTextLang("pay_to_enter", "").Replace("777", AdvCnfg.PortEnterPrice.ToString());
								H_Message.ShowMessage(text, "pay", "cancel", Paying).DisableBackButtonOnce();
							};
							H_Message.ShowMessage("cant_enter_town", "ok", tryPay);
							AskOnce = true;
						}
						else
						{
							Enter_TOWN();
							AskOnce = true;
						}
					}
				}
				// Also creates the area when the ship arrives in range without one.
				if (inrange && TownAreaMy == null)
				{
					TownAreaMy = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(T_Core.MySelf.TownArea, transform.position, H_math.ZeroAngle);
					TownAreaMy.transform.parent = transform;
				}
			}
		}
	}
}
