/*
 * Manages the player's own town. It binds to the event with ID OurTown and turns the configured
 * goods names into Tovar lists at Start. ValidateTown then writes the saved level's location,
 * extra parameters, accumulated goods and icon into that event's first script entry. Upgrading
 * needs the level's piastre price and a cumulative count of finished town quests. Accepting
 * charges the price, raises the level and, behind a black screen, rebuilds the world and reloads
 * the town.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OurTownScript : MonoBehaviour
{
	[Serializable]
	public class ListOfGoods
	{
		public List<string> goodsList;
	}

	[SerializeField]
	private List<string> townLocations;
	[SerializeField]
	private List<ListOfGoods> townGoodsNamesLists;
	[SerializeField]
	private List<int> questsRequirdForNextLevel;
	[SerializeField]
	private List<int> piastrsForUpgrade;
	[SerializeField]
	private ShopRequirements RequirmentsForUpgradeWindow;

	public static OurTownScript Singleton;

	private int curTownLevel
	{
		get { return SavesManager.Profile.town.TownLevel; }
		set { SavesManager.Profile.town.TownLevel = value; }
	}
	private bool moneyEnough => SavesManager.Profile.piastresAmount.Get() >= piastrsForUpgrade[curTownLevel];
	private List<List<Tovar>> townGoodsLists;
	private NewEvent eventTown;

	public void UpdateTownEve()
	{
		// Takes the first match. With none, eventTown keeps its previous value, and while it is
		// null ValidateTown returns at once.
		foreach (NewEvent item in Events.Singletone.NewEventsList)
		{
			if (item.ID == "OurTown")
			{
				eventTown = item;
				break;
			}
		}
	}

	private void Start()
	{
		Singleton = this;
		UpdateTownEve();
		// Goods lists must exist before ValidateTown reads them.
		townGoodsLists = new List<List<Tovar>>();
		GetTovarsFromNames();
		ValidateTown();
	}

	public void UpgradeBtnAct()
	{
		ShopRequirements window = Instantiate(RequirmentsForUpgradeWindow);
		window.PersonalizeWindowForUpgradeTown(piastrsForUpgrade[curTownLevel], moneyEnough, GetComplitedQuests());
		if (CanUpgradeTown())
			H_Message.ShowMessage("DLC_town_can_upgrade", "agree_upgrade", "disagree_upgrade", () => AcceptBtnAct(), null, window.transform);
		else
			H_Message.ShowMessage("DLC_town_can_upgrade", "OK", null, window.transform);
	}

	private void AcceptBtnAct()
	{
		UpdateTownEve();
		// Charging and logging run before UpgradeTown, so they use the price of the level being
		// left: at level 0 this is piastrsForUpgrade[0].
		SavesManager.Profile.ChangePiastres(-piastrsForUpgrade[curTownLevel], false, false);
		Analytics.singletone.EventPiastrOut("TownUpgrade", piastrsForUpgrade[curTownLevel].ToString());
		UpgradeTown();
		H_blackScreen.CallBlackScreen(() =>
		{
			// The old location is destroyed before the world is rebuilt. The new one loads from
			// param_strLOC, which UpgradeTown has already set to the new level's location.
			if (eventTown.loadedLocation != null)
			{
				Destroy(eventTown.loadedLocation.gameObject);
				Destroy(eventTown.loadedLocation);
			}
			NewGlobalMap.singletone.ClearOpenWorld();
			NewGlobalMap.singletone.OpenWorld(false, false);
			if (H_camera.CurCamera.name != "H_Camera_Main")
				H_camera.ChangeCamera("H_Camera_Main");
			eventTown.loadedLocation = Location_Load.Instance.LOAD(eventTown.SCR[0].param_strLOC, eventTown.SCR[0].visualComponent.transform.position, eventTown.SCR[0].param_flo[2], true, false);
			eventTown.loadedLocation.AddComponent<TownDetector>();
			TownDetector td = eventTown.loadedLocation.GetComponent<TownDetector>();
			td.timer = 100;
			td.eventLink = eventTown;
			td.eventLinkEXE = 0;
			TownDetector.SysEnterTown(eventTown, (int)eventTown.EXE);
		});
	}

	public void UpgradeTown()
	{
		curTownLevel++;
		// From level 3 on, both upgrade buttons are hidden; Update checks upgrade conditions only
		// while TownUpgradeBtn is active.
		if (curTownLevel >= 3)
		{
			ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
			ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
		}
		ValidateTown();
	}

	public void ValidateTown()
	{
		if (eventTown == null)
			return;

		eventTown.SCR[0].param_strLOC = townLocations[curTownLevel];
		// From level 1, the strings 5 and 6 are added once each; Contains prevents duplicates on
		// repeated validation.
		if (curTownLevel > 0)
		{
			if (!eventTown.SCR[0].param_str.Contains("5"))
				eventTown.SCR[0].param_str.Add("5");
		}
		if (curTownLevel > 0)
		{
			if (!eventTown.SCR[0].param_str.Contains("6"))
				eventTown.SCR[0].param_str.Add("6");
		}
		// Goods accumulate: level 2 adds lists 0, 1 and 2, and AddGoods skips items already
		// present.
		for (int i = 0; i <= curTownLevel && i < townGoodsLists.Count; i++)
		{
			AddGoods(townGoodsLists[i]);
		}
		// Set to 8 plus the level (10 at level 2) and cast to EventIcons to choose the marker
		// sprite.
		eventTown.SCR[0].param_int[2] = 8 + curTownLevel;
		eventTown.SCR[0].visualComponent.GetComponent<SpriteRenderer>().sprite = New_Event_Loader.Singleton.GetEventIcon((EventIcons)eventTown.SCR[0].param_int[2]);
		
	}

	private void AddGoods(List<Tovar> goods)
	{
		foreach (Tovar item in goods)
		{
			if (!eventTown.SCR[0].param_tovar.Contains(item))
				eventTown.SCR[0].param_tovar.Add(item);
		}
	}

	private string GetComplitedQuests()
	{
		string ret = "";
		// Thresholds are cumulative, so only quests between the previous and current threshold are
		// listed. With thresholds 2 and 5, level 1 lists indexes 2 to 4 as DLC_Town_Quest_3 to _5,
		// green when done.
		int startingPos = curTownLevel == 0 ? 0 : questsRequirdForNextLevel[curTownLevel - 1];
		for (int i = startingPos; i < questsRequirdForNextLevel[curTownLevel]; i++)
		{
			string col = SavesManager.Profile.town.QuestsDone[i] ? "<color=#00ff00ff>" : "<color=#ff0000ff>";
			ret += col + H_Localization.GetTextLang("DLC_Town_Quest_" + (i + 1).ToString(), "") + "</color>\n";
		}
		return ret;
	}


	private void GetTovarsFromNames()
	{
		// List i matches level i. Each name takes the first Tovar with that _ID, and names with no
		// match are dropped.
		foreach (ListOfGoods good in townGoodsNamesLists)
		{
			List<Tovar> tovar = new List<Tovar>();
			foreach (string name in good.goodsList)
			{
				foreach (Tovar restovar in ConfigPanel.Singleton.TowarListLoad.Tovars)
				{
					if (restovar._ID == name)
					{
						tovar.Add(restovar);
						break;
					}
				}
			}
			townGoodsLists.Add(tovar);
		}
	}

	public void EnableTown(bool enable)
	{
		eventTown.ENABLE = (int_z)(enable ? 1 : 0);
	}

	public bool InOurTown()
	{
		return (eventTown != null && Events.Town_Event != null && Events.InTown && eventTown.ID == Events.Town_Event.ID);
	}

	public void CheckQuest(string questID)
	{
		if (questID.Contains("DLC_Town_Quest"))
		{
			int i = 0;
			// IDs are 1-based: DLC_Town_Quest_3 marks QuestsDone[2], and a non-numeric suffix
			// changes nothing.
			if (int.TryParse(questID.Replace("DLC_Town_Quest_", ""), out i))
			{
				SavesManager.Profile.town.QuestsDone[i - 1] = true;
			}
		}
	}

	private bool CanUpgradeTown()
	{
		return moneyEnough && questsRequirdForNextLevel[curTownLevel] <= SavesManager.Profile.town.GetQuestsDone();
	}
	private void Update()
	{
		if (InOurTown() && ConfigPanel.Singleton.TownUpgradeBtn.activeSelf)
		{
			float col = CanUpgradeTown() ? 1 : 0.5f;
			Button btn = ConfigPanel.Singleton.TownUpgradeBtn.GetComponent<Button>();
			ColorBlock colorBlock = btn.colors;
			colorBlock.normalColor = new Color(col, col, col);
			colorBlock.highlightedColor = new Color(col + 0.1f, col + 0.1f, col + 0.1f);
			btn.colors = colorBlock;
		}
	}

	public void DisableRequirementsForUpgrade()
	{
		// Makes each upgrade cost 1 piastre and need no quests; questsRequirdForNextLevel must be
		// at least as long as piastrsForUpgrade.
		for (int i = 0; i < piastrsForUpgrade.Count;i++)
		{
			piastrsForUpgrade[i] = 1;
			questsRequirdForNextLevel[i] = 0;
		}
	}
}
