/*
 * Runs the tavern screen, which lists crew stored in the current town and crew for hire, and moves
 * one onto the ship when a card's action button is pressed. Stored crew are counted under
 * Events.InTown_SAVEINDEX, while crew joining the ship are added with save index 0. OnEnable hooks
 * the shared click event, fills both lists and pushes a back action that swaps back to the ship
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamManageTavernMobile : BaseMonoBehaviour
{
	[SerializeField] TeamManageShipMobile teamManageShipMobile;
	[SerializeField] public CrewmanShipMobile[] teamInTavern;
	[SerializeField] public CrewmanShipMobile[] teamHirable;

	ConfigPanel cfg_panel;
	ConfigTeamMobile cfg_tm;

	void Awake()
	{
		cfg_panel = ConfigPanel.Singleton;
		cfg_tm = ConfigTeamMobile.Instance;
	}

	void OnEnable()
	{
		CrewmanShipMobile.ActionButtonClicked += CrewmanOnActionButtonClicked;
		RefreshHirable();
		RefreshTeamInTavern();

		cfg_panel.PushBackActionMobile(() =>
		{
			gameObject.SetActive(false);
			teamManageShipMobile.gameObject.SetActive(true);
		});
	}

	void OnDisable()
	{
		CrewmanShipMobile.ActionButtonClicked -= CrewmanOnActionButtonClicked;
	}

	/// <summary>
	/// Both actions add a crewman to the ship, so both are refused once TotalCount reaches
	/// __TeamMAX.
	/// </summary>
	void CrewmanOnActionButtonClicked(CrewmanShipMobile crewman)
	{
		var profile = cfg_tm.Profile;
		if ((crewman.State == CrewmanShipMobile.States.InTavern || crewman.State == CrewmanShipMobile.States.Hirable)
			&& ConfigPanel.__TeamMAX - cfg_tm.TotalCount <= 0)
		{
			H_Message.ShowMessage("full_team", "ok", (System.Action)null);
			return;
		}
		switch (crewman.State)
		{
			case CrewmanShipMobile.States.InTavern:
				// The first deck holding this rank in the town is used, checked in the order
				// sails, boarding, cannon. The crewman always joins the ship's boarding deck.
				int i = crewman.Rank - 1;
				int inTavernSaveIndex = Events.InTown_SAVEINDEX;

				int tovarIndex = -1;

				if (profile.GetTowarCountUNIVERSAL(cfg_tm.ParuIndexes[i], inTavernSaveIndex) > 0)
					tovarIndex = cfg_tm.ParuIndexes[i];
				else if (profile.GetTowarCountUNIVERSAL(cfg_tm.AboardIndexes[i], inTavernSaveIndex) > 0)
					tovarIndex = cfg_tm.AboardIndexes[i];
				else if (profile.GetTowarCountUNIVERSAL(cfg_tm.CanonIndexes[i], inTavernSaveIndex) > 0)
					tovarIndex = cfg_tm.CanonIndexes[i];

				profile.DecTowarUNIVERSAL(tovarIndex, 1, inTavernSaveIndex);

				int tovarInShip = cfg_tm.AboardIndexes[i];
				profile.AddTovarUNIVERSAL(tovarInShip, 1, 0, false, true);
				RefreshTeamInTavern();
				break;

			case CrewmanShipMobile.States.Hirable:
				Tovar[] tavern_arr = { TowarListLoad.TEAM_rank_C1, TowarListLoad.TEAM_rank_C2, TowarListLoad.TEAM_rank_C3, TowarListLoad.TEAM_rank_C4 };
				Tovar t = tavern_arr[crewman.Rank - 1];

				int kolvo = Mathf.RoundToInt((float)t._Price.Get());

				// RefreshHirable shows a price of 0 on teamHirable[1] under the same own-town
				// level 3 condition.
				if (OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel == 3 && t._ID == "TC_2")
					kolvo = 0;
				if (profile.IsEnoughPiastres(kolvo, true))
				{
					int tovarIndex2 = -1;
					bool putToCanon = true;
					bool putToParus = false;
					bool putToAbord = false;

					// With needHireToAbordDeck set, the crewman goes to boarding. Otherwise it
					// goes to the lowest efficiency of at least 0.01: Parus 0.9 and Case 0.6 give
					// cannon, which is also the default when both are below 0.01.
					if (!cfg_panel.needHireToAbordDeck)
					{
						float minEfficiency = 1000f;
						if (ConfigPanel.Efective_Parus < minEfficiency && ConfigPanel.Efective_Parus >= 0.01f)
							minEfficiency = ConfigPanel.Efective_Parus;
						if (ConfigPanel.Efective_Case < minEfficiency && ConfigPanel.Efective_Case >= 0.01f)
							minEfficiency = ConfigPanel.Efective_Case;

						if (ConfigPanel.Efective_Parus == minEfficiency)
						{
							putToAbord = false;
							putToParus = true;
							putToCanon = false;
						}
						else if (ConfigPanel.Efective_Case == minEfficiency)
						{
							putToAbord = false;
							putToParus = false;
							putToCanon = true;
						}
					}
					else
					{
						putToAbord = true;
						putToParus = false;
						putToCanon = false;
					}

					if (putToAbord)
						tovarIndex2 = cfg_tm.AboardIndexes[crewman.Rank - 1];
					else if (putToParus)
						tovarIndex2 = cfg_tm.ParuIndexes[crewman.Rank - 1];
					else if (putToCanon)
						tovarIndex2 = cfg_tm.CanonIndexes[crewman.Rank - 1];

					profile.ChangePiastres(-kolvo, true, false);
					// Analytics are sent only for a paid hire.
					if (kolvo != 0)
					{
						Analytics.singletone.EventPiastrOut("Buy " + t._Type.ToString(), kolvo.ToString());
					}
					profile.AddTovarUNIVERSAL(tovarIndex2, 1, 0, false, false);
					H_Sound_Music.PlayClipAt(cfg_panel.BuySound, Vector3.zero, 0.6f, 3f, 25f);
					cfg_tm.Refresh();
				}
				break;
		}
	}

	/// <summary>
	/// In the own town, town level sets the three optional cards: none at 0, the first only at 1,
	/// and all three at 2 and 3. Level 3 also makes the first one free. Elsewhere each card appears
	/// when the town's sale list has TEAM_rank_P2, P3 or P4.
	/// </summary>
	void RefreshHirable()
	{
		if(Events.Singletone != null && Events.InTown_serv_tabern)
		{
			bool[] crewmansActive = new bool[3];
			bool options = false;
			if (OurTownScript.Singleton.InOurTown() == false)
			{
				for (int i = 0; i < Events.InTown_sale_list.Length; i++)
				{
					if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P2)
						crewmansActive[0] = true;

					if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P3)
						crewmansActive[1] = true;

					if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P4)
						crewmansActive[2] = true;
				}
			}
			else
			{
				int town_lvling = SavesManager.Profile.town.TownLevel;
				switch (town_lvling)
				{
					case 0:
						crewmansActive[0] = false;
						crewmansActive[1] = false;
						crewmansActive[2] = false;
						break;
					case 1:
						crewmansActive[1] = false;
						crewmansActive[2] = false;
						crewmansActive[0] = true;
						break;
					case 2:
						crewmansActive[0] = true; // P2 & P3 & P4
						crewmansActive[1] = true;
						crewmansActive[2] = true;
						break;
					case 3:
						crewmansActive[0] = true; // P2 & P3 & P4
						crewmansActive[1] = true;
						crewmansActive[2] = true;
						options = true;
						break;
					default:
						break;
				}
			}
			teamHirable[0].gameObject.SetActive(true);
			for (int i = 0; i < crewmansActive.Length; i++)
			{
				CrewmanShipMobile hm = teamHirable[i + 1];

				if (crewmansActive[i])
				{
					hm.gameObject.SetActive(true);
					if (options == true && i == 0)
						hm.ActionButtonText = "0";
					else
						hm.ActionButtonText = cfg_tm.HirePrices[i + 1].Get().ToString();
				}
				else
					hm.gameObject.SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < teamHirable.Length; i++)
			{
				teamHirable[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Ranks 2 to 5 sum all three decks stored in the town, so one sails and two cannon crew of
	/// rank 3 give teamInTavern[1] a count of 3.
	/// </summary>
	void RefreshTeamInTavern()
	{
		cfg_tm.Refresh();
		var profile = cfg_tm.Profile;
		int inTavernSaveIndex = Events.InTown_SAVEINDEX;

		for (int i = 1; i < 5; i++)
		{
			int count = profile.GetTowarCountUNIVERSAL(cfg_tm.ParuIndexes[i], inTavernSaveIndex) +
				profile.GetTowarCountUNIVERSAL(cfg_tm.AboardIndexes[i], inTavernSaveIndex) +
				profile.GetTowarCountUNIVERSAL(cfg_tm.CanonIndexes[i], inTavernSaveIndex);
			CrewmanShipMobile crewman = teamInTavern[i - 1];
			if (count > 0)
			{
				crewman.Count = count;
				crewman.gameObject.SetActive(true);
			}
			else
				crewman.gameObject.SetActive(false);
		}
	}

}
