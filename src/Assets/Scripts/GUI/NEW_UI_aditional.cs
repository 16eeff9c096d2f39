/*
 * Drives the main game HUD: every LateUpdate it works out from shared game state whether each
 * panel should be visible, including the map, town, fight, config, journal, compass, zoom and info
 * bar panels. That state lives in other singletons such as NewGlobalMap, NewControlling,
 * ConfigPanel, Events, H_Network and T_Core. Awake stores the instance in the static singletne
 * field, moves the faction button under its PC parent and destroys the mobile info bar, so only
 * the PC variants stay in use. The public button handlers leave the town for the sea map, open the
 * journal or the shop, and open a hold window guarded by a press-duration timer. The public hide
 * flags act as extra vetoes inside the LateUpdate visibility checks.
 */
using System.Runtime.CompilerServices;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using UnityEngine;
using Newtonsoft.Json.Linq;


public class NEW_UI_aditional : RectTransformMonoBehaviour
{
	public Image                    AvatarVK;
	/// <summary>
	/// Assigned in Awake; the static ToggleUiDisplay dereferences it, so it only works after an
	/// instance has woken.
	/// </summary>
	public static NEW_UI_aditional  singletne;
	public Transform                UI_offers_layout;
	public Transform                UI_main_menu_grey;
	public Button                   UI_user_main_ui_back_locker;
	public Button                   UI_user_main_ui_locker;
	public GameObject               UI_morale;
	public GameObject               Map_title;
	public Text                     Map_title_text;
	public Image                    Map_title_bg;
	public GameObject               UI_journBtn;
	public EquipSlot_new            UI_fracBtnChange;
	[SerializeField] Transform      pc_fracButtonParrent;
	public GameObject               UI_base_down;
	public GameObject               UI_base_MENU_HELP;
	public GameObject               UI_fight;
	public GameObject               UI_fight_controll;
	public GameObject               UI_Compass;
	public GameObject               UI_artefact_btns;
	public GameObject               UI_fight_CanonsRotation;
	public RateMeDialog             UI_RateMeDialog;
	public Button                   UI_PiastrMobileButton;
	public GoldButtonEffect         UI_PiastrMobileEffect;
	/// <summary>
	/// Returns the PC panel UI_conf_decor; UI_conf_decor_mobile is not returned here.
	/// </summary>
	public GameObject               UI_conf_decor_by_platform
	{
		get { return UI_conf_decor; }
	}
	public GameObject               UI_conf_team_by_platform
	{
		get { return UI_conf_team; }
	}
	public GameObject               UI_fight_victory_speedUP;
	public GameObject               UI_fight_pickup;
	public GameObject               PauseBt;
	public GameObject               UI_map;
	public GameObject               UI_town;
	public GameObject               UI_conf;
	public GameObject               UI_conf_equip;
	public GameObject               UI_conf_qwest;
	public GameObject               UI_conf_artef;
	public GameObject               UI_conf_decor;
	public GameObject               UI_conf_decor_mobile;              
	public GameObject               UI_conf_team;
	public GameObject               UI_conf_team_mobile;
	public GameObject               UI_conf_skill;
	public GameObject               UI_trum_storage_market;
	public GameObject               UI_evnt_revard;
	public GameObject               UI_slot_predlog;
	public GameObject               UI_slot_details;
	public GameObject               UI_slot_details_BG;
	public GameObject               UI_slot_Functions_FF_show_on_map;
	public GameObject               UI_slot_Functions_FF_show_on_map_mobile;
	public GameObject               UI_DailyReward_Button;
	public GameObject               UI_ContaierDailyRewardAndHelpButton;
	/// <summary>
	/// Always the PC bar, because Awake destroys ui_InfoBar_Mobile.
	/// </summary>
	public GameObject           UI_InfoBar
	{
		get { return ui_InfoBar_PC; }
	}
	[SerializeField] GameObject ui_InfoBar_PC;
	[SerializeField] GameObject ui_InfoBar_Mobile;

	public GameObject FF_PANEL;
	public GameObject FF_BuySimple;
	public Text FF_BuySimple_price_all;
	public Text FF_BuySimple_price;
	public GameObject[] FF_BuySimple_tovar;
	public Text[] FF_BuySimple_tovar_text;
	public Image[] FF_BuySimple_tovar_icon;
	public GameObject FF_Unequip;
	public GameObject FF_Equip;
	public GameObject FF_ToShip;
	public GameObject FF_ToStorage;
	public GameObject FF_ThrowAway;
	public GameObject FF_Sell;
	public Text FF_Sell_price_all;
	public Text FF_Sell_price;
	public GameObject FF_Progressbar;
	public Slider FF_ProgressbarSlider;
	public Text FF_ProgressbarText;
	public GameObject FF_NoReconfig;

	public GameObject               UI_RepairServ;
	public GameObject               UI_RepairServPiastr;
	public RectTransform            UI_RepairSlider;
	public RectTransform            Repair_LONG;
	public RectTransform            Repair_SHORT;
	public RectTransform            Repair_NOGOLD;

	public GameObject               UI_Zoom;

	public GameObject               UI_Journal;
	public GameObject               UI_SwitchToMap;
	public GameObject               UI_SwitchToWorld;

	[Header("Network UI")]
	public RectTransform UI_chat_btn;
	public RectTransform UI_chat_list;

	[Space(10)]
	public RectTransform UI_top_title_parent;
	public Text UI_top_title;
	public RectTransform UI_fraction_parent;
	public Text UI_fraction;
	public GameObject UI_faction_change_mobile;

	/// <summary>
	/// Each flag read in LateUpdate vetoes one panel: hideFight for UI_fight, hideFight_Controll
	/// for UI_fight_controll, hideInfoBar for UI_InfoBar, hideConf for UI_conf, hideFracChange for
	/// the faction button, hideMoral for UI_morale, hideJournal for UI_journBtn and hideSwitchToMap
	/// for UI_SwitchToMap.
	/// </summary>
	public bool hideFight = false;
	public bool hideFight_Controll = false;
	public bool hideInfoBar = false;
	public bool hideConf = false;
	public bool hideFracChange = false;
	public bool hideMoral = false;
	public bool hideShipInfo = false;
	public bool hideJournal = false;
	public bool hideSwitchToMap = false;
	public bool hidePickUp = false;
	/// <summary>
	/// Blocks the right-click mouse-look toggle in LateUpdate.
	/// </summary>
	public bool isDisabledRightClickRotation = false;

	/// <summary>
	/// Extra gate on UI_conf in LateUpdate; Awake sets it true, so UI_conf starts out governed only
	/// by the other conditions.
	/// </summary>
	public bool UIConfVisibleExtra { get; set; }

    public Text ReloadTimeL;
    public Text ReloadTimeR;

    public Image ReloadTimeL_img;
    public Image ReloadTimeR_img;

    public PopupInfoViewMobile PopupInfoViewMobilePrefab;

	/// <summary>
	/// Unscaled seconds the pointer has been held. It uses unscaled time so a paused timeScale does
	/// not freeze it, and onHoldPointUP resets it on every release.
	/// </summary>
	private float ScrollTime = 0f;

	/// <summary>
	/// Adds one frame's duration per call, so it only measures a hold if it is called every frame
	/// while the pointer is down.
	/// </summary>
	public void onHoldPointDOWN()
	{
		ScrollTime += Time.unscaledDeltaTime;
	}

	/// <summary>
	/// Treats a release under 0.2 s as a tap and opens the hold window for the given type; longer
	/// holds count as scrolling. Example: 0.15 s held opens the window, 0.5 s does nothing. Both
	/// paths reset the timer.
	/// </summary>
	public void onHoldPointUP(int window)
	{
		if (ScrollTime < 0.2f)
		{
			UI_Hold.WindowType = window;
			UI_Hold_Window.SetActive(true);
		}
		ScrollTime = 0;
	}

	/// <summary>
	/// Resolves one confirm action by priority. A highlighted map point runs its own action first.
	/// If there is none, and no fight bars are open or the ship is in a map town, it goes straight
	/// to the map. Otherwise the first open fight bar whose skip marker is not skipAllay1 is acted
	/// on and the method stops. Only when no bar qualifies are all bars closed and the map shown.
	/// </summary>
	public void Ship_Map_TimeGoStop_nodelegat()
	{
		PointOnMap b = null;

		// Scans every loaded PointOnMap on each call; the first one that is active and has its
		// ClickHighlight showing wins.
		foreach (var e in FindObjectsOfType(typeof(PointOnMap)))
        {
            if (((PointOnMap)e).gameObject.activeInHierarchy && ((PointOnMap)e).ClickHighlight.activeInHierarchy)
            {
				b = (PointOnMap)e;
				break;
			}
        }

		if (b != null)
		{
			b.GetComponent<H_UI_button>().DelegateAction();
			return;
		}

		if (Events.FightBAR_cnt == 0 || T_Core.MyShip.InMapTown)
		{
			Ship_Map_TimeGoStop();
			return;
		}

		bool skip = false;
		// Only fight bar slots 0 to 2 are examined.
		for (int i = 0; i < 3; i++)
		{
			if (Events.Singletone.FightBAR[i].activeSelf && Events.Singletone.FightBAR_skip1[i].color != Events.Singletone.skipAllay1)
			{
				Events.Singletone.FightBarAct(i);
				skip = true;
				break;
			}
		}

		if (skip)
			return;

		Events.Singletone.DisableAllFightBars();
		Ship_Map_TimeGoStop();
	}

	/// <summary>
	/// Clears the drawn route, then hands ShowMap(false, ...) a callback that resets weather, every
	/// InTown service flag and the sale list, and hides the town upgrade buttons when DLC_TOWN is
	/// set.
	/// </summary>
	public void Ship_Map_TimeGoStop(H_Core.H_delegate addIt = null)
	{
		NewGlobalMap.ClearMapTrack();

		H_Core.H_delegate borych = delegate
		{
			WeatherController.SetWeather(false);

			Events.InTown = false;
			Events.InTown_serv_repair = false;
			Events.InTown_serv_reconfig = false;
			Events.InTown_serv_storage = false;
			Events.InTown_serv_market = false;
			Events.InTown_serv_tabern = false;
			Events.InTown_serv_OFFER = 1;
			Events.InTown_sale_list = null;

			if (H_Core.DLC_TOWN)
			{
				ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
				ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
			}
		};
		bool dangerous = false;

		// In a network room, another player's map ship whose target position lies within 0.1 units
		// of ours (squared distance under 0.01) marks the move as dangerous. Example: an offset of
		// (0.05, 0, 0.05) gives 0.005, which counts.
		if (H_Network.InRoom)
			for (int i = 0; i < Ship.MapShipsArray.Length; i++)
				if (!Ship.MapShipsArray[i].GetComponent<MapShip>().OwnerOnMap)
				{
					if ((NewGlobalMap.singletone.ShipPoint.position - Ship.MapShipsArray[i].GetComponent<MapShip>().OSM_MustBeHere).sqrMagnitude < 0.01f)
					{
						dangerous = true;
						break;
					}
				}

		// A dangerous move drops the caller's extra delegate. Otherwise the two are combined, and
		// the multicast runs borych first and then addIt.
		if (addIt == null | dangerous)
			NewGlobalMap.singletone.ShowMap(false, borych);
		else
			NewGlobalMap.singletone.ShowMap(false, borych + addIt);
	}

	/// <summary>
	/// Refreshes only the journal tab that is currently active, so it opens showing current data.
	/// </summary>
	public void Call_Journal()
	{
		UI_Journal.SetActive(true);
		if (Journal.singletone.Task.activeSelf)
			Journal.singletone.Task_refresh();
		if (Journal.singletone.Legend.activeSelf)
			Journal.singletone.Legend_refresh();
		if (Journal.singletone.Goods.activeSelf)
			Journal.singletone.Goods_refresh();
		if (Journal.singletone.Status.activeSelf)
			Journal.singletone.Status_Refresh();
		if (Journal.singletone.Statistic.activeSelf)
			Journal.singletone.Statistic_Refresh();

		// The stored key makes the first-tap analytics event fire once, until PlayerPrefs is
		// cleared.
		if (PlayerPrefs.GetInt("FirstCallJournal", 0) == 0)
		{
			Analytics.singletone.EventJournalFirstTap();
			PlayerPrefs.SetInt("FirstCallJournal", 1);
			PlayerPrefs.Save();
		}
	}

	public void RotaionCamera()
	{
		H_camera.CurCamera.Rot_By_MouseMove = true;
	}

	/// <summary>
	/// base.Awake runs first. The faction button is then made the first child of the PC parent, and
	/// the mobile info bar is removed before the instance is published.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		UI_fracBtnChange.gameObject.transform.SetParent(pc_fracButtonParrent);
		UI_fracBtnChange.gameObject.transform.SetAsFirstSibling();

		Destroy(ui_InfoBar_Mobile.gameObject);
		singletne = this;

		// These two panels start active; Info_ship visibility in LateUpdate depends on them, among
		// others.
		UI_conf_team.SetActive(true);
		UI_trum_storage_market.SetActive(true);

		UIConfVisibleExtra = true;
	}
	
	void Start() 
	{
		// Hides the container two levels above the avatar image; Unity's implicit bool skips this
		// when the field is unassigned or destroyed.
		if (AvatarVK)
			AvatarVK.transform.parent.transform.parent.gameObject.SetActive(false);
	}

	void Update()
	{
		// With touch controls on, a release on pointer 0 ends camera panning.
		if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls && H_input.Up[0])
			H_camera.CurCamera.Pan_By_LMB_or_Finger = false;
	}

	/// <summary>
	/// Runs after the frame's Updates, so it sees the state they set. Later checks read the
	/// activeSelf of panels set earlier in this same pass, for example UI_fight before the morale
	/// buttons, UI_conf and the speed-up button. The tournament-spectator block near the end
	/// overrides earlier results, so reordering lines changes what is shown.
	/// </summary>
	void LateUpdate()
	{
		SetGameObjectActive(UI_map, !ConfigPanel.Singleton.BackBtn.activeSelf && NewGlobalMap.MapShowed && !UI_Journal.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
		SetGameObjectActive(UI_base_MENU_HELP, !UI_Journal.activeSelf);

		H_blackScreen bs = H_blackScreen.singletone;
		// The journal button appears outside combat (no aggro enemy and no colossus attack) or on
		// the map, with no blocking overlay and the black screen hidden or peeking, unless the
		// ship is defeated or hideJournal is set.
		SetGameObjectActive(UI_journBtn, !H_Network.TournamentMode && (NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 || NewGlobalMap.MapShowed) && (!UI_Journal.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && !UI_slot_predlog.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf) && ((bs != null && !bs.gameObject.activeSelf) || H_blackScreen.ShowingPeek) && !T_Core.MyShip.DEFEATED && !hideJournal);
		SetGameObjectActive(UI_base_down, NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !UI_Journal.activeSelf && !UI_faction_change_mobile.activeSelf);
		SetGameObjectActive(UI_town, !H_Network.TournamentSpectator && Events.InTown && !NewGlobalMap.MapShowed && !NewControlling.zoom);

		// The title shows only over the town UI with non-empty text; the faction line additionally
		// needs the title shown and its own text non-empty.
		UI_top_title_parent.gameObject.SetActive(UI_town.activeSelf && !string.IsNullOrEmpty(UI_top_title.text));
		UI_fraction_parent.gameObject.SetActive(UI_top_title_parent.gameObject.activeSelf && !string.IsNullOrEmpty(UI_fraction.text));
		Vector2 TopTitleOverrideAP;
		Vector2 FractionNameOverrideAP;
		// While fight controls are up, the title sits at y -20 and the faction at -50; otherwise
		// they sit at 0 and -30.
		if (UI_fight_controll.activeSelf)
		{
			TopTitleOverrideAP = new Vector2(0, -20);			
			FractionNameOverrideAP = new Vector2(0, -50);
		}
		else
        {
			UI_top_title_parent.anchoredPosition = new Vector2(0, 1);
			UI_fraction_parent.anchoredPosition = new Vector2(0, -47);
			TopTitleOverrideAP = new Vector2(0, 0);
			FractionNameOverrideAP = new Vector2(0, -30);
		}
		UI_top_title_parent.anchoredPosition = TopTitleOverrideAP;
		UI_fraction_parent.anchoredPosition = FractionNameOverrideAP;

		SetGameObjectActive(UI_SwitchToMap, !ConfigPanel.Singleton.BackBtn.activeSelf && !NewGlobalMap.MapShowed && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && ((bs != null && !bs.gameObject.activeSelf) || H_blackScreen.ShowingPeek) && !UI_Journal.activeSelf && !hideSwitchToMap);
		SetGameObjectActive(UI_Zoom, !ConfigPanel.Singleton.BackBtn.activeSelf && NewControlling.zoom && !NewGlobalMap.MapShowed && ((bs != null && !bs.gameObject.activeSelf) || H_blackScreen.ShowingPeek));
		SetGameObjectActive(UI_fight, !H_Network.TournamentSpectator && (NewControlling.EnemyInAGR != null || ColossusAttack.AttackCount > 0) && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !hideFight);
		// Analytics receives the fight panel state every frame.
		Analytics.singletone.CheckForGoingBattle(UI_fight.activeSelf);

		SetGameObjectActive(NewControlling.singletone.MoraleViolin, !UI_fight.activeSelf && NewControlling.AllowPlayViolin);
		SetGameObjectActive(NewControlling.singletone.MoraleDrink, NewControlling.AllowDrinkRum && !UI_fight.activeSelf);
		
		SetGameObjectActive(UI_conf, UIConfVisibleExtra && !hideConf && !NewGlobalMap.MapShowed && !NewControlling.zoom && !UI_fight.activeSelf && !UI_slot_predlog.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf && !T_Core.MyShip.DEFEATED && ((bs != null && !bs.gameObject.activeSelf) || H_blackScreen.ShowingPeek) && !H_Network.TournamentSpectator);
		SetGameObjectActive(UI_fight_controll, !H_Network.TournamentSpectator && T_Core.MyShip.UnderAbordage == null && !ConfigPanel.Singleton.BackBtn.activeSelf && !ConfigPanel.Singleton.BackBtnMobile.gameObject.activeSelf && !NewControlling.zoom && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf && !hideFight_Controll);

		// When fight controls hide, any held left or right touch is released, because no button
		// remains to receive the release.
		if (!UI_fight_controll.activeSelf)
		{
			if (NewControlling.Pressed_Left || NewControlling.Pressed_Right)
			{
				NewControlling.singletone.setLeft_touch(false);
				NewControlling.singletone.setRight_touch(false);
			}
		}

		SetGameObjectActive(UI_Compass, T_Core.MyShip.UnderAbordage == null && !ConfigPanel.Singleton.BackBtn.activeSelf && !ConfigPanel.Singleton.BackBtnMobile.gameObject.activeSelf && !NewControlling.zoom && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf);

		// Shown when at least one of artefact slots 0 to 3 is filled and either the fight controls
		// or the artefact config panel is visible. Example: slot 2 filled with the artefact panel
		// open shows the buttons even outside a fight.
		bool show_artef = ConfigPanel.__ArtefTovarLink[0] != null || ConfigPanel.__ArtefTovarLink[1] != null || ConfigPanel.__ArtefTovarLink[2] != null || ConfigPanel.__ArtefTovarLink[3] != null;
		show_artef &= UI_fight_controll.activeSelf || UI_conf_artef.activeSelf;
		SetGameObjectActive(UI_artefact_btns, show_artef);

		UI_fracBtnChange.gameObject.SetActive(!H_Network.TournamentSpectator && !UI_fight.activeSelf && !hideFracChange && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
		UI_morale.SetActive(!H_Network.TournamentSpectator && !hideMoral && !UI_evnt_revard.activeSelf && !UI_fight.activeSelf && !UI_Journal.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf);		

		// Right click toggles mouse-look on the map-free view. Turning it on enables rotation with
		// a locked cursor on both the zoom and main cameras; turning it off restores the cursor
		// and its lock state.
		if (H_input.Click[1] && !isDisabledRightClickRotation && !NewGlobalMap.MapShowed)
		{
			H_input.MouseMoveCam_ON = !H_input.MouseMoveCam_ON;
			if (H_input.MouseMoveCam_ON)
			{
				H_Settings.singletone.zoomCam.Rot_By_MouseMove = true;
				H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = true;

				H_Settings.singletone.mainCam.Rot_By_MouseMove = true;
				H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = true;

				Cursor.lockState = CursorLockMode.Locked;

				H_input.Hide_Cursor();
			}
			else
			{
				H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
				H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;

				H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
				H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;

				H_input.Show_Cursor();
				H_input.SetCursorLockState();
			}
		}

		ConfigPanel.Singleton.Info_ship.SetActive(UI_conf_decor.activeSelf || UI_conf_skill.activeSelf || UI_conf_team.activeSelf || UI_conf_equip.activeSelf || UI_trum_storage_market.activeSelf);
		// By precedence the whole && chain is grouped before the final ||, so an active repair
		// service shows the info bar regardless of the other conditions.
		SetGameObjectActive(UI_InfoBar, !H_Network.TournamentSpectator && !ConfigPanel.Singleton.BackBtn.activeSelf && !UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !hideInfoBar && ((H_blackScreen.singletone != null && !H_blackScreen.singletone.gameObject.activeSelf) || H_blackScreen.ShowingPeek)||UI_RepairServ.activeInHierarchy);

		// In a network room, the speed-up button needs isIgnoreDisableSpeedUpInRoom; offline that
		// term is always true.
		SetGameObjectActive(UI_fight_victory_speedUP, !Explore.ExploreMode && !NewControlling.zoom && !UI_fight.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf && !Events.InTown && (UI_fight_controll.activeSelf || NewGlobalMap.MapShowed) && !NewControlling.singletone.MoraleDrink.activeSelf && !NewControlling.singletone.MoraleViolin.activeSelf && ((H_Network.InRoom && NewControlling.isIgnoreDisableSpeedUpInRoom) || !H_Network.InRoom));

		// The steering arrow areas follow the touch setting, and their first child is hidden while
		// ship rotation is disabled.
		bool isOn = SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls;
		NewControlling.singletone.Arrow1_area.SetActive(isOn);
		NewControlling.singletone.Arrow2_area.SetActive(isOn);

		bool shipRotationAllowing = !NewControlling.isDisabledShipRotation;
		NewControlling.singletone.Arrow1_area.transform.GetChild(0).gameObject.SetActive(shipRotationAllowing);
		NewControlling.singletone.Arrow2_area.transform.GetChild(0).gameObject.SetActive(shipRotationAllowing);
        


		// If a back-button screen is open when combat starts, all such screens are closed, unless
		// the result window or the shop is showing.
		if (!(M_Event_ResultWin.singletone.MySelf.activeSelf) && ConfigPanel.Singleton.AnyBackButtonsActive)
		{
			if (NewControlling.EnemyInAGR != null || ColossusAttack.AttackCount > 0)
			{
				if (!ShopDialogNew.IsShopActive())
					ConfigPanel.Singleton.Call_BACK_All();
			}
		}

		bool showZoomScrollButton = !H_Network.TournamentSpectator && T_Core.MyShip.UnderAbordage == null && NewControlling.singletone.ICON_ZOOM.sprite != null && !ConfigPanel.Singleton.BackBtn.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !NewControlling.isDisabledSpyGlass;
		SetGameObjectActive(NewControlling.singletone.BTTN_ZOOM, showZoomScrollButton);

		// Spectators get a reduced layout: the bottom bar is forced on, and the map, switch and
		// compass depend only on whether the map is shown.
		if (H_Network.TournamentSpectator)
		{
			SetGameObjectActive(UI_base_down, true);
			SetGameObjectActive(UI_map, NewGlobalMap.MapShowed && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
			SetGameObjectActive(UI_SwitchToMap, !NewGlobalMap.MapShowed && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
			SetGameObjectActive(UI_Compass, !NewGlobalMap.MapShowed);
		}

		// The daily reward button is forced off here, so the container effectively follows the
		// mobile help button.
		SetGameObjectActive(UI_DailyReward_Button, false);
		SetGameObjectActive(UI_ContaierDailyRewardAndHelpButton, ConfigPanel.Singleton.GetHelpButtonMobile.gameObject.activeSelf
			|| UI_DailyReward_Button.activeSelf);
	}

	public void SetTopTitleOnMobile(string text)
	{
        
    }

    /// <summary>
    /// Calls SetActive only when the state differs, so the many per-frame checks do nothing when
    /// the state is unchanged; a null object throws.
    /// </summary>
    void SetGameObjectActive(GameObject o, bool active)
	{
		if (active && !o.activeSelf)
		{
			o.SetActive(true);
			return;
		}

		if (!active && o.activeSelf)
		{
			o.SetActive(false);
			return;
		}
	}

	/// <summary>
	/// Flips the HUD root and mirrors the new state onto each notification object. In explore or
	/// abordage mode it stops there; otherwise it sends AllowShow with the new state to every
	/// object tagged Telegraph.
	/// </summary>
	static public void ToggleUiDisplay()
	{
		var active = !singletne.gameObject.activeSelf;
		singletne.gameObject.SetActive(active);
		for (int j = 0; j < H_Notify.singletone.Notify.Length; j++)
			H_Notify.singletone.Notify[j].gameObject.SetActive(active);

		if (Explore.ExploreMode || Explore.AbordageMode)
			return;

		foreach (var t in GameObject.FindGameObjectsWithTag("Telegraph"))
			t.SendMessage("AllowShow", active);
	}

	/// <summary>
	/// Does nothing while saving is disabled; otherwise it logs the screen it came from and then
	/// opens the shop.
	/// </summary>
	public void OnGoldClicked()
	{
		if (SaveLoadUtils.isDisabledSave)
			return;

		Analytics.singletone.EventShopFrom(GetCurrentScreenName());
		ShopDialogNew.Activate();
	}

	/// <summary>
	/// Checks run in fixed priority and the first match wins. Example: the map is active while the
	/// skills panel is open, so the result is GlobalMap. The decor and team checks use the mobile
	/// panels, and any unmatched state reports Sea.
	/// </summary>
	string GetCurrentScreenName()
	{
		if (NewGlobalMap.singletone.isActiveAndEnabled)
			return "GlobalMap";
		if (UI_conf_decor_mobile.activeSelf)
			return "ShipCustomization";
		if (UI_conf_skill.activeSelf)
			return "Skills";
		if (UI_conf_qwest.activeSelf)
			return "Quests";
		if (UI_conf_artef.activeSelf)
			return "Artefact";
		if (UI_conf_equip.activeSelf)
			return "Equip";
		if (UI_conf_team_mobile.activeSelf)
			return "Team";
		if (UI_trum_storage_market.activeSelf || UI_Hold_Window.activeSelf)
			return "Market";
		
		return "Sea";
	}

	/// <summary>
	/// Opened by onHoldPointUP, and counted as Market by GetCurrentScreenName.
	/// </summary>
	public GameObject				UI_Hold_Window;
	public Alert					UI_top_alert;
	//Tutorial windows
	[Header("Tutorial additional windows")]
	public TaskWindow				taskWindow;
	public HighlightInterface		highlightInterface;
	public TaskExplanationWindow	taskExplanationWindow;
	[Space(10)]
	[SerializeField]
	AdvertisingTimer				adTimerPrefab;

	public GameObject skipTutBtn;
}
