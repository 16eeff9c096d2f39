/*
 * Runs the ship crew screen. It reads crew counts for each deck and rank from the profile, fills
 * the crewman cards and deck stat panels, and turns card clicks into upgrades, heals or tavern
 * transfers. After every profile change it calls RefreshTeam to redraw. Card clicks arrive through
 * static CrewmanShipMobile events, hooked in OnEnable and unhooked in OnDisable. Navigation shares
 * the ConfigPanel back-action stack: enabling pushes the panel's back action, opening the medbay
 * pushes a scroll-up on top, and the tavern switch or an emptied medbay pops the top entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamManageShipMobile : BaseMonoBehaviour
{
	[SerializeField] RectTransform scrollingPanel;
	[SerializeField] Image topShadowImage;
	[SerializeField] Image bottomShadowImage;

	[SerializeField] public Button tavernButton;

	[SerializeField] public Button medbayButton;
	[SerializeField] Text woundedText;

	/// <summary>
	/// Each deck array holds one card per rank, with index i for rank i + 1, so teamX[crewman.Rank]
	/// is the next-rank card.
	/// </summary>
	[SerializeField] public CrewmanShipMobile[] teamParu;
	[SerializeField] public CrewmanShipMobile[] teamAboard;
	[SerializeField] public CrewmanShipMobile[] teamCanon;
	[SerializeField] public CrewmanShipMobile[] teamWounded;
	[SerializeField] public DeckStatsMobile[] decksStats;

	[SerializeField] Text medicineCountText;
	[SerializeField] public Button healAllButton;
	[SerializeField] Text healAllCountText;

	[SerializeField] UpgradeCrewmanWindowMobile upgradeWindow;
	[SerializeField] TeamManageTavernMobile teamManageTavernMobile;

	[SerializeField] CrewmanInfoWindowMobile cremanInfoWindow;

	[SerializeField] RectTransform medbayPanel;

	[SerializeField] HelpContentData helpData;

	/// <summary>
	/// Hidden cards shown only while a drag lasts so they can act as drop targets.
	/// </summary>
	List<CrewmanShipMobile> tempActiveHighlightTeam;
	/// <summary>
	/// Cached by RefreshTeam and read by SetCrewmanShip to decide whether wounded cards can heal.
	/// </summary>
	int medicineCount;

	/// <summary>
	/// True when the medbay's bottom edge is on screen. GetWorldCorners puts the bottom-left corner
	/// at index 0, and a screen y of 0 or more means that edge is not below the screen.
	/// </summary>
	public bool IsMedbayVisibleByScreen
	{
		get
		{
			Vector3[] worldCorners = new Vector3[4];
			medbayPanel.GetWorldCorners(worldCorners);
			var resizer = H_UI_Resizer.singletone;
			return resizer.CameraUI.WorldToScreenPoint(worldCorners[0]).y >= 0;
		}
	}

	/// <summary>
	/// Set by Scroll and read by CheckAutoBackFromMedbay to know whether the medbay scroll-up is on
	/// the back stack.
	/// </summary>
	bool isScrolledDown;

	ConfigPanel cfg_panel;
	ConfigTeamMobile cfg_tm;

	void Awake()
	{
		cfg_panel = ConfigPanel.Singleton;
		cfg_tm = ConfigTeamMobile.Instance;
	}

	void OnEnable()
	{
		// Each opening starts at the top with the medbay shadows hidden. The tavern button shows
		// only in a town with a tavern service.
		scrollingPanel.anchoredPosition = new Vector2(scrollingPanel.anchoredPosition.x, 0f);
		topShadowImage.gameObject.SetActive(false);
		bottomShadowImage.gameObject.SetActive(false);
		tavernButton.gameObject.SetActive(Events.Singletone != null && Events.InTown_serv_tabern);


		RefreshTeam();
		
		// These are static events, so they must be removed in OnDisable or a hidden panel would
		// keep handling card clicks.
		CrewmanShipMobile.ActionButtonClicked += CrewmanOnActionButtonClicked;
		CrewmanShipMobile.BodyButtonClicked += CrewmanOnBodyButtonClicked;
		cfg_panel.PushBackActionMobile(cfg_panel.Call_BACK);
		cfg_panel.CurrentHelpDataMobile = helpData;
	}

	void OnDisable()
	{
		CrewmanShipMobile.ActionButtonClicked -= CrewmanOnActionButtonClicked;
		CrewmanShipMobile.BodyButtonClicked -= CrewmanOnBodyButtonClicked;
		cfg_panel.CurrentHelpDataMobile = null;
	}

	public void RefreshTeam()
	{
		var profile = cfg_tm.Profile;

		ConfigTeamMobile.Instance.Refresh();
		int xpPoints = ConfigTeamMobile.Instance.XpPoints;

		// Medicine is counted before the loop because SetCrewmanShip reads medicineCount for the
		// wounded cards.
		medicineCount = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex);
		for(int i = 0; i < 5; i++)
		{
			int rank = i + 1;
			int count = profile.GetTowarCountUNIVERSAL(ConfigTeamMobile.Instance.ParuIndexes[i]);
			SetCrewmanShip(teamParu[i], rank, count, xpPoints);

			count = profile.GetTowarCountUNIVERSAL(ConfigTeamMobile.Instance.AboardIndexes[i]);
			SetCrewmanShip(teamAboard[i], rank, count, xpPoints);

			count = profile.GetTowarCountUNIVERSAL(ConfigTeamMobile.Instance.CanonIndexes[i]);
			SetCrewmanShip(teamCanon[i], rank, count, xpPoints);

			count = profile.GetTowarCountUNIVERSAL(ConfigTeamMobile.Instance.WoundedIndexes[i]);
			SetCrewmanShip(teamWounded[i], rank, count, xpPoints);
		}

		// The medbay shortcut shows only while there are wounded crew and the medbay is scrolled
		// off screen.
		medbayButton.gameObject.SetActive(!IsMedbayVisibleByScreen && ConfigTeamMobile.Instance.WoundedCount > 0);
		woundedText.text = ConfigTeamMobile.Instance.WoundedCount.ToString();

		string end_s = " " + H_Localization.GetTextLang("sec");

		// Efficiency is shown as a rounded percent: Efective_Parus 0.734 shows 73. It shows 0 when
		// __ReqEffect_pars is not positive.
		decksStats[0].SetEfficiency(ConfigPanel.__ReqEffect_pars > 0? Mathf.RoundToInt(ConfigPanel.Efective_Parus * 100f) : 0);
		decksStats[0].SetExtraStat(0, ConfigPanel.__Speed.ToString());
		decksStats[0].SetExtraStat(1, ConfigPanel.__ParusOpening.ToString());
		decksStats[0].SetExtraStatVisible(2, false);
		decksStats[0].SetOfficers(AWE_global.SlotType.Officer_Parus);

		decksStats[1].SetEfficiencyVisible(false);

		// Boarding capacity is the ship's crew spawn point count, or 8 without spawn points.
		// Example: 10 boarding crew against 8 points shows "8/8" with a reserve of 2.
		int capacity = T_Core.MyShip.CrewSpounPoints != null ? T_Core.MyShip.CrewSpounPoints.childCount : 8;
		int crewmen_abord = 0; for(int i = 0; i < ConfigTeamMobile.Instance.AboardIndexes.Length; i++) crewmen_abord += profile.GetTowarCountUNIVERSAL(ConfigTeamMobile.Instance.AboardIndexes[i]);
		int reserve = Mathf.Max(0, crewmen_abord - capacity);
		if (crewmen_abord > capacity) crewmen_abord = capacity;
		decksStats[1].SetExtraStat(0, crewmen_abord + "/" +  capacity);
		decksStats[1].SetExtraStat(1, reserve.ToString());
		decksStats[1].SetOfficers(AWE_global.SlotType.Officer_Abordage);

		decksStats[2].SetEfficiency(ConfigPanel.__ReqEffect_case > 0? Mathf.RoundToInt(ConfigPanel.Efective_Case * 100f) : 0);
		// A value of 25 shows as "2.5" plus the localized seconds word.
		decksStats[2].SetExtraStat(0, (ConfigPanel.__ShootZone_PrecisTime * 0.1f).ToString("0.0") + end_s);
		decksStats[2].SetExtraStat(1, ConfigPanel.__ReloadSpeed.ToString() + end_s);
		decksStats[2].SetExtraStatVisible(2, false);
		decksStats[2].SetOfficers(AWE_global.SlotType.Officer_Canon);

		medicineCountText.text = medicineCount.ToString();
		// Heal all is offered only when the medicine covers every wounded crewman;
		// HealAllButtonClick does not check medicine itself.
		healAllButton.gameObject.SetActive(medicineCount >= ConfigTeamMobile.Instance.WoundedCount && ConfigTeamMobile.Instance.WoundedCount > 0);
		healAllCountText.text = ConfigTeamMobile.Instance.WoundedCount.ToString();
	}

	/// <summary>
	/// A zero count hides the card. Deck cards can upgrade unless they are rank 5 or short of XP:
	/// 40 points against XpPointsForUpgrade 50 leaves CanUpgrade false. Wounded cards can heal if
	/// any medicine is held.
	/// </summary>
	void SetCrewmanShip(CrewmanShipMobile crewman, int rank, int count, int xpPoints)
	{
		if (count > 0)
		{
			crewman.Count = count;
			switch (crewman.State)
			{
				case CrewmanShipMobile.States.Paru:
				case CrewmanShipMobile.States.Aboard:
				case CrewmanShipMobile.States.Canon:
					crewman.ShowRank = true;
					crewman.CanUpgrade = !(rank == 5 || xpPoints < crewman.XpPointsForUpgrade);
					break;
				case CrewmanShipMobile.States.Wounded:
					crewman.CanHeal = medicineCount > 0;
					break;
			}
			crewman.gameObject.SetActive(true);
		}
		else
			crewman.gameObject.SetActive(false);
	}

	void CrewmanOnActionButtonClicked(CrewmanShipMobile crewman)
	{
		switch (crewman.State)
		{
			case CrewmanShipMobile.States.Paru:
			case CrewmanShipMobile.States.Aboard:
			case CrewmanShipMobile.States.Canon:
				if (crewman.CanUpgrade)
				{
					// Indexing by crewman.Rank picks the same deck's card one rank higher, which
					// is the upgrade target and the animation's destination.
					CrewmanShipMobile crewman2 = null;
					switch (crewman.State)
					{
						case CrewmanShipMobile.States.Paru:
							crewman2 = teamParu[crewman.Rank];
							break;

						case CrewmanShipMobile.States.Aboard:
							crewman2 = teamAboard[crewman.Rank];
							break;

						case CrewmanShipMobile.States.Canon:
							crewman2 = teamCanon[crewman.Rank];
							break;
					}
					upgradeWindow.Show(crewman, crewman2, (wasUpgrade) =>
					{
						if (wasUpgrade)
						{
							// A faded copy of the body image slides to the higher-rank card over
							// half a second. The copy is destroyed and the cards are redrawn only
							// when the tween completes.
							var bodyCopy = Instantiate(crewman.BodyImage);
							bodyCopy.transform.SetParent(transform);
							bodyCopy.transform.position = crewman.BodyImage.transform.position;
							bodyCopy.SetAlpha(0.8f);
							LeanTween.moveX(bodyCopy.gameObject, crewman2.transform.position.x, 0.5f).setOnComplete(() => 
							{ 
								Destroy(bodyCopy.gameObject);
								RefreshTeam();
							});
						}
					});
				}
				break;

			case CrewmanShipMobile.States.Wounded:
				HealCrewman(crewman);
				H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 3.7f, false, "-1");
				RefreshTeam();
				H_Sound_Music.PlayClipAt(cfg_panel.BuySound, Vector3.zero, 0.6f, 3f, 25f);
				// Runs after RefreshTeam so it sees the updated wounded count.
				CheckAutoBackFromMedbay();
				break;
		}
	}

	public void MedbayButtonClick()
	{
		Scroll(true);
		// With this entry on the stack, back first leaves the medbay before it leaves the panel.
		cfg_panel.PushBackActionMobile(() => Scroll(false));
	}

	public void TavernButtonClick()
	{
		// Pops this panel's back action before the switch, because the tavern panel pushes its own
		// in OnEnable.
		cfg_panel.PopBackActionMobile();
		gameObject.SetActive(false);
		teamManageTavernMobile.gameObject.SetActive(true);
	}

	/// <summary>
	/// Tweens the panel to y 390 (medbay) or 0 (top) over 0.5 seconds while fading the shadows.
	/// Alpha is set to the start value first so the fade does not jump, and the shadows are
	/// disabled only after a fade-out completes.
	/// </summary>
	void Scroll(bool isScrollDown)
	{
		isScrolledDown = isScrollDown;

		if(isScrollDown)
		{
			topShadowImage.gameObject.SetActive(true);
			bottomShadowImage.gameObject.SetActive(true);
		}

		float duration = 0.5f;

		float startY = scrollingPanel.anchoredPosition.y;
		float endY = isScrollDown? 390f : 0f;

		float startAlpha = isScrollDown? 0f : 1f;
		float endAlpha = isScrollDown? 1f : 0f;

		topShadowImage.color = new Color(topShadowImage.color.r, topShadowImage.color.g, topShadowImage.color.b, startAlpha);
		bottomShadowImage.color = new Color(bottomShadowImage.color.r, bottomShadowImage.color.g, bottomShadowImage.color.b, startAlpha);

		LeanTween.value(topShadowImage.gameObject, (float a) => { topShadowImage.SetAlpha(a); bottomShadowImage.SetAlpha(a); }, startAlpha, endAlpha, duration).setOnComplete(() =>
		{
			if (!isScrollDown)
			{
				topShadowImage.gameObject.SetActive(false);
				bottomShadowImage.gameObject.SetActive(false);
			}
		});
		LeanTween.value(scrollingPanel.gameObject, (float y) => { scrollingPanel.anchoredPosition = new Vector2(scrollingPanel.anchoredPosition.x, y); }, startY, endY, duration);
	}

	/// <summary>
	/// Turns one wounded crewman of the card's rank into a healthy one and spends one medicine. The
	/// crewman goes to the deck with the lowest efficiency of at least 0.01, so Parus 0.5 and Case
	/// 0.8 pick the sails. If boarding holds 1 to 4 crew, minEfficiency becomes 70, which picks
	/// boarding unless an efficiency equals 70. With both efficiencies below 0.01 and no override,
	/// cannon stays the default.
	/// </summary>
	void HealCrewman(CrewmanShipMobile crewman)
	{
		var profile = cfg_tm.Profile;

		int woundedTovarIndex = ConfigTeamMobile.Instance.WoundedIndexes[crewman.Rank - 1];
		int backTovarIndex = -1;

		bool putBackCanon = true;
		bool putBackPaes = false;
		bool putBackAbord = false;

		float minEfficiency = 1000f;
		if (ConfigPanel.Efective_Parus < minEfficiency && ConfigPanel.Efective_Parus >= 0.01f)
			minEfficiency = ConfigPanel.Efective_Parus;
		if (ConfigPanel.Efective_Case < minEfficiency && ConfigPanel.Efective_Case >= 0.01f)
			minEfficiency = ConfigPanel.Efective_Case;
		int abord_counts = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
		if (abord_counts < 5 && abord_counts >= 1)
		{
			minEfficiency = 70;
		}
		if (ConfigPanel.Efective_Parus == minEfficiency)
		{
			putBackAbord = false;
			putBackPaes = true;
			putBackCanon = false;
		}
		else if (ConfigPanel.Efective_Case == minEfficiency)
		{
			putBackAbord = false;
			putBackPaes = false;
			putBackCanon = true;
		}
		else if (70 == minEfficiency)
		{
			putBackAbord = true;
			putBackPaes = false;
			putBackCanon = false;
		}
		if (putBackAbord)
			backTovarIndex = ConfigTeamMobile.Instance.AboardIndexes[crewman.Rank - 1];
		else if (putBackPaes)
			backTovarIndex = ConfigTeamMobile.Instance.ParuIndexes[crewman.Rank - 1];
		else if (putBackCanon)
			backTovarIndex = ConfigTeamMobile.Instance.CanonIndexes[crewman.Rank - 1];

		profile.AddTovarUNIVERSAL(backTovarIndex, 1, 0, false, false);

		profile.DecTowarUNIVERSAL(woundedTovarIndex, 1);
		profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 1);
	}

	/// <summary>
	/// Each rank's count is read before its loop, because HealCrewman lowers that count on every
	/// pass.
	/// </summary>
	public void HealAllButtonClick()
	{
		var profile = cfg_tm.Profile;
		for (int i = 0; i < 5; i++)
		{
			CrewmanShipMobile wounded = teamWounded[i];
			int count = profile.GetTowarCountUNIVERSAL(ConfigTeamMobile.Instance.WoundedIndexes[i]);
			for (int k = 0; k < count; k++)
				HealCrewman(wounded);
		}
		
		H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 3.7f, false, "-" + ConfigTeamMobile.Instance.WoundedCount);
		RefreshTeam();
		H_Sound_Music.PlayClipAt(cfg_panel.BuySound, Vector3.zero, 0.6f, 3f, 25f);
		CheckAutoBackFromMedbay();
	}

	/// <summary>
	/// One crewman of the dropped card leaves the ship. Rank 2 and above are stored under the same
	/// goods index in the current town's save slot, while rank 1 is only removed. A card with no
	/// goods index (-1) is ignored.
	/// </summary>
	public void OnTavernDropped(Drag droppedObj)
	{
		var profile = cfg_tm.Profile;
		CrewmanShipMobile draggableCrewman = droppedObj.ExtraData.GetComponent<CrewmanShipMobile>();
		int inTavernSaveIndex = Events.InTown_SAVEINDEX;
		int tovarIndex = ConfigTeamMobile.Instance.GetCrewmanTovarIndex(draggableCrewman);
		int tovarInTavern = tovarIndex;
		if (tovarIndex != -1)
		{
			profile.DecTowarUNIVERSAL(tovarIndex, 1);
			if (draggableCrewman.Rank > 1)
				profile.AddTovarUNIVERSAL(tovarInTavern, 1, inTavernSaveIndex, false, true);
			RefreshTeam();
		}
	}

	/// <summary>
	/// Pops the top back action and invokes it; after MedbayButtonClick that entry is its
	/// scroll-up.
	/// </summary>
	void CheckAutoBackFromMedbay()
	{
		if (isScrolledDown && ConfigTeamMobile.Instance.WoundedCount == 0)
		{
			cfg_panel.PopBackActionMobile()();
		}
	}

	/// <summary>
	/// Shows hidden cards above the highlight targets, with their controls hidden, so empty slots
	/// can take a drop. CrewmanDragOnDragEnd hides exactly these again and needs the list created
	/// here.
	/// </summary>
	public void CrewmanDragOnDragStart(Drag drag)
	{
		tempActiveHighlightTeam = new List<CrewmanShipMobile>();
		for (int i = 0; i < drag.HighlightTargets.Length; i++)
		{
			CrewmanShipMobile cf = drag.HighlightTargets[i].transform.parent.GetComponent<CrewmanShipMobile>();

			if (cf && !cf.gameObject.activeSelf)
			{
				cf.gameObject.SetActive(true);
				cf.HideControls();
				tempActiveHighlightTeam.Add(cf);
			}
		}
	}

	public void CrewmanDragOnDragEnd()
	{
		foreach (CrewmanShipMobile cf in tempActiveHighlightTeam)
		{
			cf.gameObject.SetActive(false);
		}
		tempActiveHighlightTeam.Clear();
	}

	public void CrewmanOnBodyButtonClicked(CrewmanShipMobile crewman)
	{
		cremanInfoWindow.Show(crewman);
	}
}
