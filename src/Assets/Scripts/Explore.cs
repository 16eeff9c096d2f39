/*
 * Runs the on-foot part of the game: boarding fights between the player's ship and a grappled
 * enemy ship, scripted landings (totems, quest, arena), and free exploration of a map-3 island.
 * InitBoarding sets up a fight directly. Update consumes the static signals ExploreSignal,
 * QuestExploreSignal and ArenaSignal, or notices the ship near an island landing, and starts a
 * coroutine behind a black screen; that coroutine creates an AbstractExploreLogic component and
 * then runs LoadLandingScene. While ExploreMode is set, Update turns mouse, keyboard, gamepad and
 * on-screen input into camera and body rotation, then calls CharacterControlls (animation,
 * movement, sword, pistol), SetZcoord (ground height) and BackgroundMechanics (auto-equip, cannon
 * barrages, reload). ExitBoarding and sysExitDlcChina undo the setup and give control back to the
 * sea-mode systems. Much of the state is static and is reached by other classes through
 * Explore.Singletone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Awake stores the latest instance in the static Singletone, and the static helpers and several
/// methods here call back through that reference.
/// </summary>
public class Explore : MonoBehaviour
{
	/// <summary>
	/// Does no setup; Unity builds MonoBehaviours itself, and every initial state is set in Awake
	/// and the Init/Load methods.
	/// </summary>
	public Explore()
	{
	}

	/// <summary>
	/// Name of an extra loaded scene. ExitBoarding unloads it only when it is non-empty, then makes
	/// mainScene active again; Awake clears it.
	/// </summary>
	public string mainlandScene { get; set; }

	/// <summary>
	/// When true, Update skips both the ExitTimer count and the distance test against
	/// ExitAreaInited on scripted landings, so the player cannot leave through the exit area.
	/// </summary>
	public bool lockExitArea { get; set; }

	/// <summary>
	/// Cleared on every exit and on death. With Level_Type 2, BackgroundMechanics forces EnemyNear
	/// while this is false and the player's z is past 1.98.
	/// </summary>
	public bool Winner { get; set; }

	/// <summary>
	/// Reveals the landing's exit. It turns on the last child of the central background chosen by
	/// LocationBG_Type in the mainland's TotemsMissionAdditionalData, opens the gate, and spawns
	/// the exit-area prefab at a fixed spot. Needs exploreLogic to be set, because the mainland
	/// comes from it. Once ExitAreaInited exists, Update polls the player's distance to it, and
	/// pistol shots and barrel blasts stop doing damage.
	/// </summary>
	public void OpenGates()
	{
		TotemsMissionAdditionalData data = exploreLogic.GetMainLand().GetComponent<TotemsMissionAdditionalData>();
		Transform CentralBGTransform = data.CentralBG[LocationBG_Type].transform;
		CentralBGTransform.GetChild(CentralBGTransform.childCount - 1).gameObject.SetActive(true);
		// The gate is looked up by scene name only once and then kept in MainGate for later calls.
		if (MainGate == null)
		{
			MainGate = GameObject.Find("MainGateFnd").GetComponent<Gates>();
		}
		MainGate.Opened = true;
		ExitAreaInited = UnityEngine.Object.Instantiate<GameObject>(this.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.283f), H_math.ZeroAngle);
	}

	/// <summary>
	/// Runs before any landing or boarding. It registers the singleton, hides every weapon and
	/// lantern mesh except lanterns, clears mainlandScene, pins the two HUD buttons to screen
	/// corners, and subscribes to profile loading, so settings is filled before Update reads key
	/// bindings from it.
	/// </summary>
	private void Awake()
	{
		Explore.Singletone = this;
		this.MiniMapDLC.SetActive(false);
		this.Rapire.SetActive(false);
		this.Pistol.SetActive(false);
		this.WOM_Rapire.SetActive(false);
		this.WOM_Pistol.SetActive(false);
		this.mainlandScene = null;
		// The chained assignment sets anchorMin, anchorMax and pivot all to (1,0), the
		// bottom-right corner. The offset of (-3, 3) then pulls the shoot button three units in
		// from that corner.
		this.UI_Shoot.anchorMax = (this.UI_Shoot.anchorMin = (this.UI_Shoot.pivot = new Vector2(1f, 0f)));
		this.UI_Shoot.anchoredPosition = new Vector2(-3f, 3f);
		// Pins the cannon-volley button to the bottom-left corner with no offset.
		this.UI_CanonZalp.pivot = (this.UI_CanonZalp.anchorMin = (this.UI_CanonZalp.anchorMax = Vector2.zero));
		this.UI_CanonZalp.anchoredPosition = Vector2.zero;
		SavesManager.Subscribe(this.OnProfileLoaded);
	}

	/// <summary>
	/// Keeps the profile's settings object. Every settings.keys[n] binding, shadowsOnLand,
	/// mainCameraSensitivity and the inverted-axis flags read later in this class come from this
	/// cached reference.
	/// </summary>
	private void OnProfileLoaded(object obj)
	{
		settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
	}

	/// <summary>
	/// Updates the forces slider and decides whether a boarding fight has ended. It does nothing
	/// outside AbordageMode. InitBoarding calls it once after spawning, and DamagePlayer calls it
	/// after every hit on the player. Skeleton deaths reach it through callers outside this class.
	/// </summary>
	public void RefreshForcesBar()
	{
		if (Explore.AbordageMode)
		{
			// The player's own HP, read from the UI_HP slider, counts toward the allied side. It
			// is clamped at 0 because DamagePlayer can push the value below zero.
			float allied = this.UI_HP.value;
			if (allied < 0f)
			{
				allied = 0f;
			}
			// Only living skeletons (HP > 0) count. Example: player 60, allies 120 and 100,
			// enemies 130, so allied = 280, enemy total = 130, and the slider is 280 / 410 ≈ 0.68.
			float peruns = 0f;
			foreach (Skeleton skeleton in Explore.AllEnemOrAllay)
			{
				if (skeleton.HP > 0f)
				{
					if (skeleton.Allay)
					{
						allied += skeleton.HP;
					}
					else
					{
						peruns += skeleton.HP;
					}
				}
			}
			this.ForcesSlider.value = allied / (allied + peruns);
			// BoardingFinished latches the result so defeat or victory is handled only once.
			// InitBoarding and LoadLandingScene reset it.
			if (!Explore.BoardingFinished)
			{
				// Defeat: enemies remain and no allied HP is left. The ship's crew HP is zeroed
				// and a failed boarding is counted only if crew HP was still positive. Then the
				// main camera is restored and ExitBoarding runs at once.
				if (peruns > 0f && allied <= 0f)
				{
					Explore.BoardingFinished = true;
					if (T_Core.MyShip.team_HP.Get() > 0)
					{
						T_Core.MyShip.team_HP.Set(0);
						SavesManager.Statictics.abordagesFailed++;
					}
					H_camera.ChangeCamera("H_Camera_Main");
					ExitBoarding(true, true);
					return;
				}
				// Victory: no enemy HP remains. Each survivor gets its Victory value set to 1, and
				// the boarded ship is copied into WasUnderBoarding before ExitBoarding later
				// clears UnderAbordage. Then the result panel opens, the cursor is freed for it,
				// and statistics, quest counting and the no-deaths achievement are updated.
				if (peruns <= 0f)
				{
					H_Sound_Music.PlayClipAt(this.VictoryCrowd, this.Personague.position, 0.9f, 0.7f, 5f);
					int i = 0;
					while (i < Explore.AllEnemOrAllay.Length)
					{
						if (Explore.AllEnemOrAllay[i] != null && Explore.AllEnemOrAllay[i].HP > 0f)
						{
							Explore.AllEnemOrAllay[i].Victory = 1f;
						}
						i++;
					}
					Explore.BoardingFinished = true;
					NewControlling.singletone.WasUnderBoarding = T_Core.MyShip.UnderAbordage;
					this.ActivateAbordageFinalPanel();
					H_input.SetCursorLockState();
					H_input.Show_Cursor();
					SavesManager.Statictics.abordagesTotal++;
					T_Core.MyShip.UnderAbordage.CountItQuest(true, true, true);
					// The boarding achievement is granted only if NoDeaths is still true;
					// InitBoarding sets it to true at the start of each fight.
					if (this.NoDeaths)
					{
                        SavesManager.Profile.achievements.UpdateAchievement(Achievement.Boarding, 1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the boarding result panel. The no-repair banner shows when sails and hull are both at
	/// full HP, and the no-recruit banner shows when the four crew item counts reach __TeamMAX. The
	/// boarded ship's disable flags can only turn these banners on, never off. The trophy icon is
	/// the first SHIP item, from list index 30 onward, whose _UnvrsalSysIndex equals the enemy hull
	/// CaseIndex. When nothing matches, the icon is left as it was and no analytics event is sent.
	/// </summary>
	private void ActivateAbordageFinalPanel()
	{
		NewControlling.singletone.BRcannotRepair.SetActive(T_Core.MyShip.parus_HP.Get() == T_Core.MyShip.Max_HP_parus.Get() && T_Core.MyShip.case_HP.Get() == T_Core.MyShip.Max_HP_case.Get());
		// Example: 10 + 5 + 3 + 2 = 20 crew items against a __TeamMAX of 20, so the recruit banner
		// is shown.
		int towersCount = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
		towersCount += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon, 0);
		towersCount += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus, 0);
		towersCount += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded, 0);
		NewControlling.singletone.BRcannotDobor.SetActive(towersCount >= ConfigPanel.__TeamMAX);
		for (int i = 30; i < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++)
		{
			Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[i];
			if (tovar._Type == AWE_global.SlotType.SHIP)
			{
				if (tovar._UnvrsalSysIndex == T_Core.MyShip.UnderAbordage.ParamsLink.CaseIndex)
				{
					Analytics.singletone.EventShipAchieved(tovar._ID);
					NewControlling.singletone.TrophyShipIcon.sprite = ConfigPanel.GetIconTovar(tovar);
					break;
				}
			}
		}
		if (T_Core.MyShip.UnderAbordage.isDisabledRecruitment)
		{
			NewControlling.singletone.BRcannotDobor.SetActive(true);
		}
		if (T_Core.MyShip.UnderAbordage.isDisabledRepair)
		{
			NewControlling.singletone.BRcannotRepair.SetActive(true);
		}
		NewControlling.singletone.BoardingResult.SetActive(true);
	}

	/// <summary>
	/// Rebuilds the landing texts from localization keys with Level_Type appended, so Level_Type 2
	/// reads "Land_Title_2", "Land_Desc_2" and "Land_Cnt_2". LoadLandingScene subscribes it to
	/// LanguageChanged and OnExit3rdPerson unsubscribes it.
	/// </summary>
	public void OnLanguageChanged()
	{
		this.LandQwestTitle.text = H_Localization.GetTextLang("Land_Title_" + Explore.Level_Type, "");
		this.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_" + Explore.Level_Type, "");
		this.LandQwestCounterTitle.text = H_Localization.GetTextLang("Land_Cnt_" + Explore.Level_Type, "");
	}

	/// <summary>
	/// Sets up a boarding fight between T_Core.MyShip and its UnderAbordage ship. It resets combat
	/// state, freezes and lines up both ships, merges their deck outlines into one walkable area,
	/// spawns both crews with HP scaled by crew damage, switches to the explore camera, turns off
	/// the sea-mode systems, and queues the captain or pistol choice. ExitBoarding reverses it.
	/// </summary>
	public void InitBoarding()
	{
		this.FREE_EXPLORE = false;
		this.Totems.SetActive(false);
        this.ArenaUI.SetActive(false);
        // Level_Type -1 marks boarding, so Update does not record a land achievement and the
        // Level_Type 2 and 8 rules stay off.
        Explore.Level_Type = -1;
		this.LandQwestWin.SetActive(false);
		if (NewControlling.zoom)
		{
			NewControlling.SetZoom(false);
		}
		// Picks one of two boarding music tracks at random, each with even odds.
		if (UnityEngine.Random.value > 0.5f)
		{
			H_Sound_Music.playTrack(15);
		}
		else
		{
			H_Sound_Music.playTrack(16);
		}
		// Clears every combat timer and flag left from an earlier fight, so CharacterControlls
		// starts in plain idle with the rapier sheathed and aim layer weight 0.
		Explore.CameraSetTimer = 0f;
		this.Weapon = false;
		this.NoDeaths = true;
		Explore.Attack = 0f;
		this.DamageAction = 0f;
		this.showRapire = 0f;
		this.Block = false;
		this.AIM = false;
		Explore.MinShootTimer = 0f;
		this.AIM_breaked = false;
		Explore.showAimWeight = 0f;
		Explore.showRapireWeight = 0f;
		this.Pers.SetLayerWeight(1, 0f);
		// Boarding uses 2.42 here and land uses 0.42. In this class the value is only tested for
		// being above zero, in BackgroundMechanics.
		Explore.AgrRadius = 2.42f;
		Explore.BoardingFinished = false;
		this.ForcesBar.SetActive(true);
		this.Personague.gameObject.SetActive(true);
		this.JungleSound.Stop();
		this.BoardingSound.Play();
		this.SeaAmbient.volume = 0.22f;
		Explore.AbordageMode = true;
		this.PlayerDied = false;
		// The lanterns on both character models are shown only at night on the saved map.
		bool islandLighting = SavesManager.Profile.map.IsNightTime();
		this.Fonar.SetActive(islandLighting);
		this.WOM_Fonar.SetActive(islandLighting);
		// Without a player ship or a boarded ship it stops after the shared reset: no ships are
		// moved and no crews spawn.
		if (T_Core.MyShip == null || T_Core.MyShip.UnderAbordage == null)
		{
			return;
		}
		// Both ships are frozen in the same way: speeds zeroed, rigidbody kinematic, capsule
		// collider and Ship component off, visuals reset to a level pose, and boarding view on.
		// This way physics and the ship's own update cannot move the decks during the fight.
		Ship mainShip = T_Core.MyShip;
		Ship enemy = T_Core.MyShip.UnderAbordage;
		mainShip.Telegraph_LEFT.gameObject.SetActive(false);
		mainShip.Telegraph_RIGHT.gameObject.SetActive(false);
		mainShip.Telegraph_LEFT.SetVisible(false);
		mainShip.Telegraph_RIGHT.SetVisible(false);
		mainShip.BoardingArea1.SetActive(false);
		mainShip.BoardingArea2.SetActive(false);
		mainShip.Ship_CurrentSpeed = 0f;
		mainShip.Ship_TargetSpeed = 0f;
		mainShip.SailsRefresh();
		mainShip.GetComponent<Rigidbody>().isKinematic = true;
		mainShip.GetComponent<CapsuleCollider>().enabled = false;
		mainShip.enabled = false;
		mainShip.MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		mainShip.MyVisualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		mainShip.SetShipView(Ship.ViewType.Boarding);
		mainShip.transform.rotation = H_math.ZeroAngle;
		mainShip.MyFireSound.Pause();
		if (mainShip.MyMarker != null)
		{
			mainShip.MyMarker.SetActive(false);
		}
		enemy.Telegraph_LEFT.SetVisible(false);
		enemy.Telegraph_RIGHT.SetVisible(false);
		enemy.BoardingArea1.SetActive(false);
		enemy.BoardingArea2.SetActive(false);
		enemy.Ship_CurrentSpeed = 0f;
		enemy.Ship_TargetSpeed = 0f;
		// Ships with Sails_GrimReaper furl every sail at once; the others just refresh their sails
		// at zero speed.
		Sails_GrimReaper grimReaper = enemy.GetComponent<Sails_GrimReaper>();
		if (grimReaper != null)
		{
			grimReaper.ForceFurlAllSails();
		}
		else
		{
			enemy.SailsRefresh();
		}
		enemy.GetComponent<Rigidbody>().isKinematic = true;
		enemy.GetComponent<CapsuleCollider>().enabled = false;
		enemy.enabled = false;
		enemy.MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		enemy.MyVisualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		enemy.SetShipView(Ship.ViewType.Boarding);
		// The enemy is turned 180 degrees to face the player ship. CharacterMovementOnShip relies
		// on this when it mirrors x and z for the enemy deck.
		enemy.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		enemy.MyFireSound.Pause();
		if (enemy.MyMarker != null)
		{
			enemy.MyMarker.SetActive(false);
		}
		// The player ship keeps its x and z but sits at its hull's height. The enemy is placed at
		// the player ship's position plus both BoardingSizer local offsets, at its own hull
		// height. Example: ship at (5, y, 0) with sizers (-0.3, 0, 0) and (-0.25, 0, 0) puts the
		// enemy at (4.45, h, 0).
		Vector3 MainShipCoord = mainShip.transform.position;
		MainShipCoord.y = this.GetShipHeight(mainShip.CaseIndex);
		mainShip.transform.position = MainShipCoord;
		MainShipCoord = mainShip.transform.position + mainShip.BoardingSizer.localPosition + enemy.BoardingSizer.localPosition;
		MainShipCoord.y = this.GetShipHeight(enemy.CaseIndex);
		enemy.transform.position = MainShipCoord;
		// Builds the walkable outline. It starts from the shared boarding strip: the player hull's
		// own strip when both hulls share a CaseIndex, otherwise the smaller strip of the two. It
		// joins that strip to the player deck polygon, then joins the enemy polygon, mapped into
		// the player collider's space. Walls are built from the final outline, and the original
		// points are put back afterwards so the player ship's collider shape is unchanged;
		// ExitBoarding then calls Clean().
		PolygonCollider colliderMainShip = mainShip.boardingCollider;
		PolygonCollider colliderEnemy = enemy.boardingCollider;
		Vector3[] areaShared;
		if (mainShip.CaseIndex == enemy.CaseIndex)
		{
			areaShared = colliderMainShip.GetBoardingAreaAsPolygon();
		}
		else
		{
			areaShared = colliderMainShip.GetSmallestBoardingAreaAsPolygon(colliderEnemy);
		}
		Vector3[] mainPolygon = colliderMainShip.GetPoints();
		List<Vector3> vector3s = colliderMainShip.FindPolygonUnion(areaShared);
		colliderMainShip.SetPoints(vector3s.ToArray());
		vector3s = colliderMainShip.FindPolygonUnion(colliderEnemy.GetPolygonTransformed(colliderMainShip));
		colliderMainShip.SetPoints(vector3s.ToArray());
		colliderMainShip.BuildWallCollider(vector3s.ToArray());
		colliderMainShip.SetPoints(mainPolygon);
		// The player starts at the ship's first-person camera point. With AbordageMode on,
		// SetZcoord places them on the deck through CharacterMovementOnShip.
		Transform playerSpawnPos = mainShip.FirstPersonCampos;
		this.Personague.position = playerSpawnPos.position;
		Vector3 TargetCoord = this.Personague.position;
		this.Personague.position = TargetCoord;
		this.SetZcoord(this.Personague, 0f, false);
		this.ExplorCamera.Rot_X = 0f;
		this.SmoothRot = (this.Rot = 180f);
		this.Personague.rotation = Quaternion.Euler(0f, this.SmoothRot, 0f);
		// Allied crew spawn points are filled in order, highest rank first: A5, then A4 down to
		// A1. Points beyond the total captain count stay empty. Random.Range with ints excludes
		// its upper bound, so A5 uses prefab 8 or 9, A4 6 or 7, A3 4 or 5, A2 2 or 3, and A1
		// always 1. Example: A5 = 1, A3 = 2, A1 = 3 with eight points gives point 0 rank A5,
		// points 1 to 2 rank A3, points 3 to 5 rank A1, and points 6 to 7 nothing.
		int CaptainsCount_A1 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex);
		int CaptainsCount_A2 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex);
		int CaptainsCount_A3 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex);
		int CaptainsCount_A4 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex);
		int CaptainsCount_A5 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex);
		int DockCaptainHPval = mainShip.team_HP.Get();
		int DockCaptainHPval_MAX = mainShip.Max_HP_team.Get();
		// Allied HP starts at 120 and drops at each crew-HP threshold the ship has fallen below;
		// the drops add up. Example: crew 45/100 is below 80%, 75% and 50%, so 120 − 60 = 60.
		// Below 25% every step applies and the level is 30.
		int DockHPlevel = 120;
		if (DockCaptainHPval < DockCaptainHPval_MAX * 0.8f)
		{
			DockHPlevel -= 20;
		}
		if (DockCaptainHPval < DockCaptainHPval_MAX * 0.75f)
		{
			DockHPlevel -= 20;
		}
		if (DockCaptainHPval < DockCaptainHPval_MAX * 0.5f)
		{
			DockHPlevel -= 20;
		}
		if (DockCaptainHPval < DockCaptainHPval_MAX * 0.4f)
		{
			DockHPlevel -= 15;
		}
		if (DockCaptainHPval < DockCaptainHPval_MAX * 0.25f)
		{
			DockHPlevel -= 15;
		}
		// Zombie-crewed ships take their prefabs from the zombie list, indexed the same way.
		GameObject[] CrewPrefabByMyType = mainShip.isZombieCrew ? this.ZombieCrewPrefabList : this.CrewPrefab;
		for (int k = 0; k < mainShip.CrewSpounPoints.childCount; k++)
		{
			GameObject FriendPers = null;
			Vector3 coord = mainShip.CrewSpounPoints.GetChild(k).position + Vector3.up * 0.01f;
			if (k < CaptainsCount_A5)
			{
				FriendPers = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[UnityEngine.Random.Range(8, 10)], coord, Quaternion.identity);
			}
			else if (k < CaptainsCount_A5 + CaptainsCount_A4)
			{
				FriendPers = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[UnityEngine.Random.Range(6, 8)], coord, Quaternion.identity);
			}
			else if (k < CaptainsCount_A5 + CaptainsCount_A4 + CaptainsCount_A3)
			{
				FriendPers = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[UnityEngine.Random.Range(4, 6)], coord, Quaternion.identity);
			}
			else if (k < CaptainsCount_A5 + CaptainsCount_A4 + CaptainsCount_A3 + CaptainsCount_A2)
			{
				FriendPers = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[UnityEngine.Random.Range(2, 4)], coord, Quaternion.identity);
			}
			else if (k < CaptainsCount_A5 + CaptainsCount_A4 + CaptainsCount_A3 + CaptainsCount_A2 + CaptainsCount_A1)
			{
				FriendPers = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[1], coord, Quaternion.identity);
			}
			if (FriendPers != null)
			{
				FriendPers.GetComponent<Skeleton>().Allay = true;
				FriendPers.GetComponent<Skeleton>().HP = DockHPlevel;
			}
		}
		// Enemy ranks split the spawn points into fifths, and the remainder from integer division
		// goes to the top rank. Example: 12 points gives 2 each to A1 through A4 and 12 − 8 = 4 to
		// A5.
		CaptainsCount_A1 = mainShip.UnderAbordage.CrewSpounPoints.childCount / 5;
		CaptainsCount_A2 = CaptainsCount_A1;
		CaptainsCount_A3 = CaptainsCount_A1;
		CaptainsCount_A4 = CaptainsCount_A1;
		CaptainsCount_A5 = mainShip.UnderAbordage.CrewSpounPoints.childCount - CaptainsCount_A1 - CaptainsCount_A2 - CaptainsCount_A3 - CaptainsCount_A4;
		// Enemy crew HP starts at 130 and drops 20 at each of the same five thresholds, so the
		// lowest is 30.
		int EnemyDockCaptainHPval = mainShip.UnderAbordage.team_HP.Get();
		int EnemyDockCaptainHPval_MAX = mainShip.UnderAbordage.Max_HP_team.Get();
		int EnemyDockHPlevel = 130;
		if (EnemyDockCaptainHPval < EnemyDockCaptainHPval_MAX * 0.8f)
		{
			EnemyDockHPlevel -= 20;
		}
		if (EnemyDockCaptainHPval < EnemyDockCaptainHPval_MAX * 0.75f)
		{
			EnemyDockHPlevel -= 20;
		}
		if (EnemyDockCaptainHPval < EnemyDockCaptainHPval_MAX * 0.5f)
		{
			EnemyDockHPlevel -= 20;
		}
		if (EnemyDockCaptainHPval < EnemyDockCaptainHPval_MAX * 0.4f)
		{
			EnemyDockHPlevel -= 20;
		}
		if (EnemyDockCaptainHPval < EnemyDockCaptainHPval_MAX * 0.25f)
		{
			EnemyDockHPlevel -= 20;
		}
		CrewPrefabByMyType = mainShip.UnderAbordage.isZombieCrew ? ZombieCrewPrefabList : CrewPrefab;
		if (mainShip.UnderAbordage.CrewSpounPoints != null)
		{
			// The loop runs one step past the last spawn point on purpose. On that extra step,
			// ships whose FracIndex % 100 is not 1 spawn a captain from prefab 10 just behind the
			// wheel. For ships whose FracIndex % 100 is 1, every point gets CrewPrefabSkel and the
			// extra step spawns nothing.
			for (int k = 0; k <= mainShip.UnderAbordage.CrewSpounPoints.childCount; k++)
			{
				bool dock = false;
				GameObject skeleton = null;
				if (mainShip.UnderAbordage.FracIndex % 100 != 1)
				{
					if (k == mainShip.UnderAbordage.CrewSpounPoints.childCount)
					{
						dock = true;
						skeleton = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[10], mainShip.UnderAbordage.Wheel.transform.position - Vector3.forward * 0.1f, H_math.ZeroAngle);
					}
					else if (k < CaptainsCount_A5)
					{
						skeleton = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[UnityEngine.Random.Range(8, 10)], mainShip.UnderAbordage.CrewSpounPoints.GetChild(k).position + Vector3.up * 0.01f, Quaternion.identity);
					}
					else if (k < CaptainsCount_A5 + CaptainsCount_A4)
					{
						skeleton = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[UnityEngine.Random.Range(6, 8)], mainShip.UnderAbordage.CrewSpounPoints.GetChild(k).position + Vector3.up * 0.01f, Quaternion.identity);
					}
					else if (k < CaptainsCount_A5 + CaptainsCount_A4 + CaptainsCount_A3)
					{
						skeleton = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[UnityEngine.Random.Range(4, 6)], mainShip.UnderAbordage.CrewSpounPoints.GetChild(k).position + Vector3.up * 0.01f, Quaternion.identity);
					}
					else if (k < CaptainsCount_A5 + CaptainsCount_A4 + CaptainsCount_A3 + CaptainsCount_A2)
					{
						skeleton = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[UnityEngine.Random.Range(2, 4)], mainShip.UnderAbordage.CrewSpounPoints.GetChild(k).position + Vector3.up * 0.01f, Quaternion.identity);
					}
					else if (k < CaptainsCount_A5 + CaptainsCount_A4 + CaptainsCount_A3 + CaptainsCount_A2 + CaptainsCount_A1)
					{
						skeleton = UnityEngine.Object.Instantiate<GameObject>(CrewPrefabByMyType[1], mainShip.UnderAbordage.CrewSpounPoints.GetChild(k).position + Vector3.up * 0.01f, Quaternion.identity);
					}
				}
				else
				{
					if (k < mainShip.UnderAbordage.CrewSpounPoints.childCount)
					{
						skeleton = UnityEngine.Object.Instantiate<GameObject>(Explore.Singletone.CrewPrefabSkel, mainShip.UnderAbordage.CrewSpounPoints.GetChild(k).position + Vector3.up * 0.01f, Quaternion.identity);
					}
				}
				// Side and HP are set only on spawned skeletons that have a UnityHighlight. Others
				// keep their prefab values.
				if (skeleton != null && skeleton.GetComponent<Skeleton>().UnityHighlight != null)
				{
					skeleton.GetComponent<Skeleton>().Allay = false;
					// The captain's HP is the average of 140 and the crew level. Example: level 90
					// gives (140 + 90) / 2 = 115.
					if (dock)
					{
						skeleton.GetComponent<Skeleton>().HP = (140f + EnemyDockHPlevel) / 2f;
					}
					else
					{
						skeleton.GetComponent<Skeleton>().HP = EnemyDockHPlevel;
					}
					skeleton.GetComponent<Skeleton>().UnityHighlight.color = Color.red;
					// The highlight tint depends on HumanMode. When it is false, the highlight and
					// its glow turn green; when true, the glow turns red. Both branches recolor
					// children 0 to 6 under the highlight's first child, so the prefab needs at
					// least seven of them.
					if (skeleton.GetComponent<Skeleton>().UnityHighlight.transform.childCount > 0)
					{
						if (skeleton.GetComponent<Skeleton>().HumanMode == false)
						{
							skeleton.GetComponent<Skeleton>().UnityHighlight.color = new Color32(68, 118, 0, 255);
							skeleton.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(83, 144, 0, 109);
							for (int l = 0; l < 7; l++)
							{
								skeleton.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetChild(l).GetComponent<SpriteRenderer>().color = new Color32(75, 167, 0, 144);
							}
						}
						else
						{
							skeleton.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255, 0, 0, 109);
							for (int l = 0; l < 7; l++)
							{
								skeleton.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetChild(l).GetComponent<SpriteRenderer>().color = new Color32(255, 16, 0, 144);
							}
						}
					}
				}
			}
			
		}
		// A snapshot of every Skeleton in the scene, allies and enemies. RefreshForcesBar,
		// BackgroundMechanics and SplashDamage iterate it, so skeletons created after this point
		// are left out until the array is assigned again.
		Explore.AllEnemOrAllay = (FindObjectsOfType(typeof(Skeleton)) as Skeleton[]);
		this.RefreshForcesBar();
		T_Core.MyShip.SetShipView(Ship.ViewType.Boarding);
		H_camera.ChangeCamera("CameraEXPLORE");
		H_camera.CurCamera.Zoom = 0f;
		H_input.Show_Cursor();
		Cursor.lockState = CursorLockMode.None;
		T_Core.MyShip.Ship_CurrentSpeed = 0f;
		T_Core.MyShip.Ship_TargetSpeed = 0f;
		T_Core.MyShip.SailsRefresh();
		// Sea-mode controllers and HUD panels are turned off. Shadows are made short and sharp for
		// the close camera; ExitBoarding puts back 27 and 0.05.
		Events.Singletone.enabled = false;
		QualitySettings.shadowDistance = 1.5f;
		WeatherController.Singleton.mainLight.shadowBias = 0.005f;
		NewGlobalMap.singletone.enabled = false;
        NewControlling.singletone.enabled = false;
        NEW_UI_aditional.singletne.enabled = false;
		NEW_UI_aditional.singletne.UI_town.SetActive(false);
		NEW_UI_aditional.singletne.UI_fight_controll.SetActive(false);
		NEW_UI_aditional.singletne.UI_fight.SetActive(false);
		NEW_UI_aditional.singletne.UI_morale.SetActive(false);
		NEW_UI_aditional.singletne.UI_artefact_btns.SetActive(false);
		NEW_UI_aditional.singletne.UI_conf.SetActive(false);
		NEW_UI_aditional.singletne.UI_journBtn.SetActive(false);
		NEW_UI_aditional.singletne.UI_SwitchToMap.SetActive(false);
		// ActionAfterFrame runs the captain or pistol choice on a later frame. That screen pauses
		// the game, and SelectPistol unpauses it.
		this.ActionAfterFrame(new Action(this.ShowCaptainSelectScreen));
		SwitchCaptainAppereance();
		this.UI_Target.gameObject.SetActive(false);
		Explore.ExploreMode = true;
		ConfigPanel.Singleton.CurrentHelpDataMobile = null;
	}

	/// <summary>
	/// Ends boarding and scripted landings and goes back to sailing. It destroys the fight's
	/// skeletons and the exit area, gives the ships their physics and default view back, turns sea
	/// systems and normal shadows back on, resets the character's combat state, unloads the extra
	/// landing scene, settles the event or quest that started the landing, and tears down any
	/// loaded island detail. ChangeCamera false is used when the map screen takes over the camera.
	/// Victory only affects the scripted-event answer.
	/// </summary>
	public void ExitBoarding(bool ChangeCamera = true, bool Victory = true)
	{
		T_Core.MyShip.Telegraph_LEFT.gameObject.SetActive(true);
		T_Core.MyShip.Telegraph_RIGHT.gameObject.SetActive(true);
		OnExit3rdPerson();
		// Only LoadLandingScene saves originalOceanScale, so the ocean scale is restored only when
		// leaving a landing, not a boarding.
		if (!Explore.AbordageMode)
		{
			Ocean.Singleton.scale = this.originalOceanScale;
		}
		this.SeaAmbient.volume = 0.22f;
		H_Sound_Music.playTrack(-1);
		// DestroyImmediate removes the exit area at once, so later checks in the same frame
		// already see it as gone.
		if (ExitAreaInited)
		{
			UnityEngine.Object.DestroyImmediate(ExitAreaInited);
		}
		this.JungleSound.Stop();
		this.LandQwestWin.SetActive(false);
		Winner = false;
		// ExitTimer goes back to 1. CharacterControlls allows attacks only while it is above 0.2.
		Explore.ExitTimer = 1f;
		Explore.PistolSelected = null;
		if (Explore.AllEnemOrAllay != null)
		{
			foreach (Skeleton skeleton in Explore.AllEnemOrAllay)
			{
				if (skeleton != null)
				{
					UnityEngine.Object.DestroyImmediate(skeleton.gameObject);
				}
			}
		}
		this.Personague.gameObject.SetActive(false);
		// Clearing ExploreMode stops Update's on-foot branch from the next frame on.
		Explore.AbordageMode = false;
		ExploreMode = false;
		Auto_camera.singletone.enabled = true;
		T_Core.MyShip.BoardingArea1.SetActive(false);
		T_Core.MyShip.BoardingArea2.SetActive(false);
		// The boarded ship's physics come back and the link is cleared on both sides, so no later
		// code sees the fight as still running.
		if (T_Core.MyShip.UnderAbordage != null)
		{
			T_Core.MyShip.UnderAbordage.BoardingArea1.SetActive(false);
			T_Core.MyShip.UnderAbordage.BoardingArea2.SetActive(false);
		}
		if (ChangeCamera)
		{
			H_camera.CurCamera.Exit_firstPerson();
		}
		T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = true;
		T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;
		T_Core.MyShip.enabled = true;
		if (T_Core.MyShip.UnderAbordage != null)
		{
			T_Core.MyShip.UnderAbordage.GetComponent<CapsuleCollider>().enabled = true;
			T_Core.MyShip.UnderAbordage.GetComponent<Rigidbody>().isKinematic = false;
			T_Core.MyShip.UnderAbordage.enabled = true;
			T_Core.MyShip.UnderAbordage.UnderAbordage = null;
			T_Core.MyShip.UnderAbordage.SetShipView(Ship.ViewType.Default);
			T_Core.MyShip.UnderAbordage = null;
		}
		T_Core.MyShip.SetShipView(Ship.ViewType.Default);
		T_Core.MyShip.boardingCollider.Clean();
		this.ForcesBar.SetActive(false);
		// A player who died during the fight pays the death penalty here, once, before PlayerDied
		// is cleared below.
		if (this.PlayerDied)
		{
			Ship.ChargeDeathPenalty(true);
		}
		QualitySettings.shadowDistance = 27f;
		WeatherController.Singleton.mainLight.shadowBias = 0.05f;
		Events.Singletone.enabled = true;
		NewGlobalMap.singletone.enabled = true;
		NewControlling.singletone.enabled = true;
		NEW_UI_aditional.singletne.enabled = true;
		this.UI_Land.SetActive(false);
		this.UI_HP.value = 100f;
		this.PlayerDied = false;
		this.Pers.SetTrigger("idle");
		Explore.showAimWeight = 0f;
		Explore.showRapireWeight = 0f;
		this.Pers.SetLayerWeight(1, 0f);
		this.ImStandWalkRun = 0;
		Explore.MinShootTimer = 0f;
		this.AIM_breaked = true;
		IK_hand.WeightIK = 0f;
		this.AIM = false;
		Explore.MicroReload = 0f;
		if (Auto_camera.FirstPerson && ChangeCamera)
		{
			H_camera.CurCamera.Exit_firstPerson();
		}

		// A landing that loaded an extra scene unloads it, makes the saved mainScene active again,
		// and puts the ship back at the origin. The open world is then rebuilt, or only cleared
		// when the map has taken over.
		Log.OutDebug("mainlandScene=" + this.mainlandScene);
		if (!string.IsNullOrEmpty(this.mainlandScene))
        {
			SceneManager.UnloadSceneAsync(this.mainlandScene);
			this.mainlandScene = null;
			SceneManager.SetActiveScene(this.mainScene);
			T_Core.MyShip.transform.position = Vector3.zero;
			T_Core.MyShip.transform.rotation= Quaternion.Euler(0,0,0);
			if (ChangeCamera)
			{
				NewGlobalMap.singletone.OpenWorld(false, false);
			}
			else
				NewGlobalMap.singletone.ClearOpenWorld();
		}
		// For an event-started landing, only a camera-changing victory answers the event forward
		// and passes localization keys built from Level_Type. The reference is cleared in every
		// case.
		if (ExploreAnsver != null)
		{
			if (ChangeCamera)
			{
				if (Victory)
				{
					ExploreAnsver.Answer_FORVARD = true;
					Events.Singletone.NEW_DisablingEnablingEventsPoint(ExploreAnsver, false, false, "Land_Win_" + Explore.Level_Type, "Land_Title_" + Explore.Level_Type);
				}
			}
			ExploreAnsver = null;
		}
		// For a quest landing, the step index is read before it may move forward. If the step's
		// active land condition (selected by param_int_save) has type 0, the next quest is enabled
		// when named and EXE moves to the next step. That step's nextQuest is then emptied in
		// every case, so it cannot be enabled a second time.
		if (QuestExploreAnsver != null)
		{
			int step = (int)QuestExploreAnsver.EXE;
			if (QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.conditions[QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].param_int_save].type == 0)
			{
				if (QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.nextQuest != string.Empty)
				{
					Events.Singletone.EnableQuest(QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.nextQuest);
				}
                QuestExploreAnsver.EXE = (int_z)((int)QuestExploreAnsver.EXE + 1);
				QuestExploreAnsver.debug_EXE++;
			}
			QuestExploreAnsver.SCR[step].landTasks.nextQuest = string.Empty;
            QuestExploreAnsver = null;
		}
        if (ArenaAnsver != null)
        {
            ArenaAnsver = null;
        }
		// Island detail loaded for this landing is unloaded and destroyed; currentIsland itself
		// stays set here.
		if (this.currentIsland != null && this.currentIsland.InitedDetail != null)
		{
			this.currentIsland.InitedDetail.GetComponent<TerrianIniterDet>().UnloadAllLocations();
			UnityEngine.Object.DestroyImmediate(this.currentIsland.InitedDetail);
		}
	}

	/// <summary>
	/// Leaves free island exploration. It removes the fight's skeletons and adds DeltaCoordWrld
	/// back to every island terrain, the ship's three follow targets, the ship itself and the
	/// character, so the sea world lines up again. Then it turns the chunk streaming back on, gives
	/// the ship its physics back, and restores sea systems and character state. It needs
	/// currentIsland to be set, because it ends by calling the island's exit setup and clearing it.
	/// </summary>
	public void sysExitDlcChina()
	{
		this.JungleSound.Stop();
		H_Sound_Music.playTrack(-1);
		Explore.ExitTimer = 1f;
		Explore.PistolSelected = null;
		if (Explore.AllEnemOrAllay != null)
		{
			foreach (Skeleton skeleton in Explore.AllEnemOrAllay)
			{
				if (skeleton != null)
				{
					UnityEngine.Object.DestroyImmediate(skeleton.gameObject);
				}
			}
		}
		this.Personague.gameObject.SetActive(false);
		Explore.AbordageMode = false;
		Explore.ExploreMode = false;
		this.MiniMapDLC.SetActive(false);
		Ocean.Singleton.scale = this.originalOceanScale;
		int islands = SingletonMonoBehaviour<MapController>.Instance.GetIslandsCount();
		for (int i = 0; i < islands; i++)
		{
			Island island = SingletonMonoBehaviour<MapController>.Instance.GetIsland(i);
			if (island.terrainIniter != null)
			{
				island.terrainIniter.transform.position += Explore.DeltaCoordWrld;
			}
		}
		// The ship's three follow targets move by the same delta as its transform, so all four
		// stay in agreement after the shift.
		T_Core.MyShip.PrevMustBeHere += Explore.DeltaCoordWrld;
		T_Core.MyShip.MustBeHereSmooth += Explore.DeltaCoordWrld;
		T_Core.MyShip.MustBeHere += Explore.DeltaCoordWrld;
		T_Core.MyShip.transform.position += Explore.DeltaCoordWrld;
		this.Personague.position += Explore.DeltaCoordWrld;
		MapController mapController = SingletonMonoBehaviour<MapController>.Instance;
		mapController.SetChunksControllerActive(true);
		mapController.UpdateIslands(mapController.transform.position);
		Auto_camera.singletone.enabled = true;
		T_Core.MyShip.BoardingArea1.SetActive(false);
		T_Core.MyShip.BoardingArea2.SetActive(false);
		if (T_Core.MyShip.UnderAbordage != null)
		{
			T_Core.MyShip.UnderAbordage.BoardingArea1.SetActive(false);
			T_Core.MyShip.UnderAbordage.BoardingArea2.SetActive(false);
		}
		T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = true;
		T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;
		T_Core.MyShip.enabled = true;
		T_Core.MyShip.SetShipView(Ship.ViewType.Default);
		QualitySettings.shadowDistance = 27f;
		WeatherController.Singleton.mainLight.shadowBias = 0.05f;
		Events.Singletone.enabled = true;
		NewGlobalMap.singletone.enabled = true;
		NewControlling.singletone.enabled = true;
		NEW_UI_aditional.singletne.enabled = true;
		this.UI_Land.SetActive(false);
		this.UI_HP.value = 100f;
		this.PlayerDied = false;
		this.Pers.SetTrigger("idle");
		Explore.showAimWeight = 0f;
		Explore.showRapireWeight = 0f;
		this.Pers.SetLayerWeight(1, 0f);
		this.ImStandWalkRun = 0;
		Explore.MinShootTimer = 0f;
		this.AIM_breaked = true;
		IK_hand.WeightIK = 0f;
		this.AIM = false;
		Explore.MicroReload = 0f;
		// First-person view is left only when the map is not showing.
		if (!NewGlobalMap.MapShowed&&Auto_camera.FirstPerson)
		{
			H_camera.CurCamera.Exit_firstPerson();
		}
		this.FREE_EXPLORE = false;
		this.currentIsland.ExitLandingAditionalSetup();
		this.currentIsland = null;
	}

	/// <summary>
	/// Starts the leave-island sequence once. It is refused while a chest opening holds the player,
	/// and again until ExitLandDlcChina clears isExitInitiated. The actual exit runs as the
	/// black-screen callback.
	/// </summary>
	public void ExitLandDLC()
	{
		if (!Explore.LockForChest && !this.isExitInitiated)
		{
			this.isExitInitiated = true;
			H_blackScreen.ShowBlackScreen(new H_Core.H_delegate(this.ExitLandDlcChina));
		}
	}

	/// <summary>
	/// Keeps the black screen up, checking once per frame, until the DLC islands factory reports
	/// LoadingDone.
	/// </summary>
	private IEnumerator WaitForUnloadDLC()
	{
		while (!RecourcesFactoriesManager.GetDLCIslandsFactory().LoadingDone)
		{
			yield return null;
		}
		H_blackScreen.HideBlackScreen();
		yield break;
	}

	/// <summary>
	/// The black-screen callback for leaving an island. It stops chunk streaming for the island
	/// detail and sets BoardingFinished so Update's exit checks stay quiet. Next it destroys the
	/// landing logic, switches to the main camera, runs the world shift in sysExitDlcChina, frees
	/// unused assets, and waits for loading to finish before the screen is revealed.
	/// </summary>
	private void ExitLandDlcChina()
	{
		if (currentIsland != null && currentIsland.GetInitedDetail != null)
		{
			currentIsland.GetInitedDetail.GetComponent<TerrianIniterDet>().GetChunksController.active = false;
		}
		BoardingFinished = true;
		ExitToShipFromFreeLanding.SetActive(false);
		OnExit3rdPerson();
		H_camera.ChangeCamera("H_Camera_Main");
		sysExitDlcChina();
		Resources.UnloadUnusedAssets();
		isExitInitiated = false;
		StartCoroutine(WaitForUnloadDLC());	
	}

	/// <summary>
	/// Starts free island exploration only if no landing logic is active. The ExploreLandingChina
	/// component stays disabled until LoadLandingScene has finished its Prepare step.
	/// </summary>
	private IEnumerator GoLandingChina()
	{
		bool flag = this.exploreLogic != null;
		if (!flag)
		{
			GameObject LandingLogic = new GameObject("LandingChina", new Type[]
			{
				typeof(ExploreLandingChina)
			});
			this.exploreLogic = LandingLogic.GetComponent<ExploreLandingChina>();
			this.exploreLogic.enabled = false;
			NewControlling.SetZoom(false);
			yield return this.LoadLandingScene();
		}
		yield break;
	}

	/// <summary>
	/// Shared cleanup for every landing exit. It stops language updates, allows pistol and cannons
	/// again, and removes the landing logic. The object is deactivated first because Destroy only
	/// takes effect at the end of the frame.
	/// </summary>
	private void OnExit3rdPerson()
	{
		H_Localization.LanguageChanged -= this.OnLanguageChanged;
		canUsePistol = true;
		canUseCannons = true;
		if (this.exploreLogic != null)
		{
			this.exploreLogic.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(this.exploreLogic.gameObject);
			this.exploreLogic = null;
		}
	}

	/// <summary>
	/// Clears the sea before a landing by destroying every ship except the player's ship and
	/// towers, plus every reparentIt object. Unity's Destroy is deferred to the end of the frame.
	/// </summary>
	public static void DestroySeaContent()
	{
		for (int i = 0; i < Ship.ShipsArray.Length; i++)
		{
			if (Ship.ShipsArray[i] != T_Core.MyShip && !Ship.ShipsArray[i].IsTower)
			{
				UnityEngine.Object.Destroy(Ship.ShipsArray[i].gameObject);
			}
		}
		foreach (reparentIt it in UnityEngine.Object.FindObjectsOfType(typeof(reparentIt)))
		{
			UnityEngine.Object.Destroy(it.gameObject);
		}
	}

	/// <summary>
	/// Runs every frame. In explore mode it handles hotkeys, land shadows and the death sequence.
	/// Outside explore mode it watches for landing triggers. Otherwise it drives the character.
	/// Afterwards it clears the one-frame UI pulses, polls the exits, and on free islands keeps the
	/// character off steep or sunken ground.
	/// </summary>
	private void Update()
	{
		if (Explore.ExploreMode)
		{
			// The three toggles each accept a primary and an alternate key binding. They work only
			// when no map or configuration panel is open.
			if (!NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !NEW_UI_aditional.singletne.UI_conf_team.activeSelf && !NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
			{
				if (Input.GetKeyDown(settings.keys[38]) || Input.GetKeyDown(settings.keys[39]))
				{
					NEW_UI_aditional.ToggleUiDisplay();
					UI_Land.SetActive(NEW_UI_aditional.singletne.gameObject.activeSelf);
				}
				if (Input.GetKeyDown(settings.keys[40]) || Input.GetKeyDown(settings.keys[41]))
				{
					H_Core.ToggleSlowMo();
				}
				if (Input.GetKeyDown(settings.keys[42]) || Input.GetKeyDown(settings.keys[43]))
				{
					H_camera.ToggleFreeCamera();
				}
			}
			// Land shadows follow the shadowsOnLand setting. Only None and Soft are swapped, so
			// any other shadow mode is left alone.
			if (!Explore.AbordageMode)
			{
				if (this.settings.shadowsOnLand && WeatherController.Singleton.mainLight.shadows == LightShadows.None)
				{
					WeatherController.Singleton.mainLight.shadows = LightShadows.Soft;
				}
				if (!this.settings.shadowsOnLand && WeatherController.Singleton.mainLight.shadows == LightShadows.Soft)
				{
					WeatherController.Singleton.mainLight.shadows = LightShadows.None;
				}
			}
			// The death sequence waits 3.5 seconds, then jumps the timer to 5.5 so that the block
			// runs only once. In a boarding fight the killed camera is placed at the ship, at the
			// height of the first crew spawn point. On land the player respawns, a free island is
			// left first, and the map opens with a callback that finishes the exit, saves, and
			// allows movement and loot spawning again.
			if (this.PlayerDied && Explore.CameraSetTimer < 5f)
			{
				Explore.CameraSetTimer += Time.deltaTime;
				if (Explore.CameraSetTimer > 3.5f)
				{
					Explore.CameraSetTimer = 5.5f;
					Winner = false;
					if (Explore.AbordageMode)
					{
						UI_Target.gameObject.SetActive(false);
						H_camera.ChangeCamera("H_Camera_Killed");
						Vector3 cameraTransformPosition = T_Core.MyShip.transform.position;
						cameraTransformPosition.y = T_Core.MyShip.CrewSpounPoints.GetChild(0).transform.position.y;
						Auto_camera.singletone.transform.position = cameraTransformPosition;

						H_input.SetCursorLockState();
						H_input.Show_Cursor();
					}
					else
					{
						Ship.PlayerRespawn();
						BoardingFinished = true;
						if (FREE_EXPLORE)
						{
							sysExitDlcChina();
						}
						H_Core.H_delegate method = delegate
						{
							this.ExitBoarding(false, true);
							NewGlobalMap.singletone.ClearOpenWorld();
							H_Core.GLOBAL_SAVE(true, true, true, true);
                            NewGlobalMap.AnyMapMovement = true;
							NewGlobalMap.AllowSpounLoot = true;
						};
						NewGlobalMap.singletone.ShowMap(true, method, false);
					}
				}
			}
		}
		// On map 3, when no fight UI is open and no island is current, the ship lands on the first
		// active landing point within a squared distance of 0.7 (about 0.84 units). Nearby ships
		// are removed, and the island load runs behind a black screen.
		if (!Explore.ExploreMode)
		{
			if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && SavesManager.Profile.map.currentMapNumber == 3 && SingletonMonoBehaviour<MapController>.Instance != null && currentIsland == null)
			{
				int islands = SingletonMonoBehaviour<MapController>.Instance.GetIslandsCount();
				for (int i = 0; i < islands; i++)
				{
					Island island = SingletonMonoBehaviour<MapController>.Instance.GetIsland(i);
					if (island.terrainIniter != null && island.terrainIniter.NearestLanding != null && island.terrainIniter.NearestLanding.gameObject.activeSelf && (T_Core.MyShip.transform.position - island.terrainIniter.NearestLanding.transform.position).sqrMagnitude < 0.7f)
					{
						currentIsland = island.terrainIniter;
						H_Core.SetSlowMo(1f);
						NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
						Explore.DestroySeaContent();
						ConnectedToTerrian = currentIsland.terrain;
						SpounFX = false;
						H_blackScreen.ShowBlackScreen(new H_Core.H_delegate(LoadIslandScene));
						ConfigPanel.Singleton.CurrentHelpDataMobile = null;
					}
				}
			}
			// Each landing signal is a one-shot flag. It is cleared, normal speed is restored, the
			// sea is emptied, and the matching coroutine runs as the black-screen callback. Only
			// the totem signal shows the quest-win panel (except on free islands) and hides child
			// 5 of the additional UI.
			if (Explore.ExploreSignal)
			{
				Explore.ExploreSignal = false;
				H_Core.SetSlowMo(1f);
				NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
				Explore.DestroySeaContent();
				SpounFX = false;
				if (!FREE_EXPLORE)
				{
					this.LandQwestWin.SetActive(true);
				}
				H_blackScreen.ShowBlackScreen(new H_Core.H_delegate(LandingTotemsLoad));
				NEW_UI_aditional.singletne.transform.GetChild(5).gameObject.SetActive(false);
				ConfigPanel.Singleton.CurrentHelpDataMobile = null;
			}
			if (Explore.QuestExploreSignal)
			{
				Explore.QuestExploreSignal = false;
				H_Core.SetSlowMo(1f);
				NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
				Explore.DestroySeaContent();
				SpounFX = false;
				H_blackScreen.ShowBlackScreen(new H_Core.H_delegate(LandingQuestLoad));
				ConfigPanel.Singleton.CurrentHelpDataMobile = null;
			}
			if (Explore.ArenaSignal)
			{
				Explore.ArenaSignal = false;
				H_Core.SetSlowMo(1f);
				NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
				Explore.DestroySeaContent();
				SpounFX = false;
				H_blackScreen.ShowBlackScreen(new H_Core.H_delegate(this.LandingArenaLoad));
				ConfigPanel.Singleton.CurrentHelpDataMobile = null;
			}			
		}
		else
		{
			// While the pistol choice or the captain choice is open, the cursor is kept free and
			// no character input is read.
			if (this.UI_PistolsPanel.gameObject.activeSelf || this.SwitchPers.gameObject.activeSelf)
			{
				if (Cursor.lockState != CursorLockMode.None)
				{
					H_input.Show_Cursor();
					Cursor.lockState = CursorLockMode.None;
				}
			}
			else if (!H_Core.Pause && !this.PlayerDied)
			{
				// PimpaOffset acts like a virtual stick built from gamepad direction buttons, each
				// giving ±50. Movement needs more than 20 on an axis, and between 20 and 44 counts
				// as walking.
				this.PimpaOffset.x = 0f;
				this.PimpaOffset.y = 0f;
				if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[18]])
				{
					this.PimpaOffset.x = -50f;
				}
				if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[19]])
				{
					this.PimpaOffset.x = 50f;
				}
				if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]])
				{
					this.PimpaOffset.y = 50f;
				}
				if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]])
				{
					this.PimpaOffset.y = -50f;
				}
				// Mouse deltas are scaled by the input divider. They are zeroed while reward,
				// market or crew panels are open or the free camera is active, so the view does
				// not turn behind those panels.
				float BtnH = Input.GetAxis("Mouse X") * H_input.DivMultiplayer * 20f;
				float BtnV = Input.GetAxis("Mouse Y") * H_input.DivMultiplayer * 10f;
				if (NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf || NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf || NEW_UI_aditional.singletne.UI_conf_team.activeSelf || NEW_UI_aditional.singletne.UI_conf_skill.activeSelf || H_camera.FreeCameraMode)
				{
					BtnH = 0f;
					BtnV = 0f;
				}
				// Gamepad look turns slower while aiming (0.2 per second) than while moving freely
				// (0.9).
				if (this.AIM)
				{
					if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[20]])
					{
						BtnH += 0.2f * Time.deltaTime;
					}
					if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[21]])
					{
						BtnH -= 0.2f * Time.deltaTime;
					}
				}
				else
				{
					if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[20]])
					{
						BtnH += 0.9f * Time.deltaTime;
					}
					if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[21]])
					{
						BtnH -= 0.9f * Time.deltaTime;
					}
				}
				if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[22]])
				{
					BtnV -= 0.3f * Time.deltaTime;
				}
				if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[23]])
				{
					BtnV += 0.3f * Time.deltaTime;
				}
				// Sensitivity scales every look step. Example: mainCameraSensitivity 0.3 gives 120
				// × (0.7 + 0.3) = 120 degrees per unit of input.
				if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedY)
				{
					Explore.RotCZ += BtnV * 120f * (0.7f + this.settings.mainCameraSensitivity);
				}
				else
				{
					Explore.RotCZ -= BtnV * 120f * (0.7f + this.settings.mainCameraSensitivity);
				}
				if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX)
				{
					this.Rot -= BtnH * 120f * (0.7f + this.settings.mainCameraSensitivity);
				}
				else
				{
					this.Rot += BtnH * 120f * (0.7f + this.settings.mainCameraSensitivity);
				}
				// Despite their names, minRot (35) is the upper limit and maxRot (−30) the lower
				// limit on the camera pitch RotCZ.
				if (Explore.RotCZ > minRot)
				{
					Explore.RotCZ = minRot;
				}
				if (Explore.RotCZ < maxRot)
				{
					Explore.RotCZ = maxRot;
				}
				this.ExplorCamera.Rot_X = Explore.RotCZ;
				// AngularFlow_GRAD is called three times per frame to pull SmoothRot toward the
				// target yaw Rot. The character's root turns to the smoothed value.
				H_math.AngularFlow_GRAD(ref this.SmoothRot, this.Rot, 1, 2);
				H_math.AngularFlow_GRAD(ref this.SmoothRot, this.Rot, 1, 2);
				H_math.AngularFlow_GRAD(ref this.SmoothRot, this.Rot, 1, 2);
				this.Personague.rotation = Quaternion.Euler(0f, this.SmoothRot, 0f);
				// SubRot is the body's yaw relative to the root. While aiming or armed it returns
				// to 0 so the character faces the camera. Unarmed, it turns toward the pressed
				// direction: ±90 for sideways, ±45 and ±135 for diagonals, 180 for backwards (sign
				// picked from the current side), so unarmed movement along the body's forward
				// follows the input.
				if (this.AIM || this.Weapon)
				{
					H_math.AngularFlow_GRAD(ref this.SubRot, 0f, 1, 2);
					H_math.AngularFlow_GRAD(ref this.SubRot, 0f, 1, 2);
				}
				else if (Input.GetKey(settings.keys[2]) || Input.GetKey(settings.keys[12]) || this.PimpaOffset.x < -20f)
				{
					if (Input.GetKey(settings.keys[0]) || Input.GetKey(settings.keys[10]) || this.PimpaOffset.y > 20f)
					{
						H_math.AngularFlow_GRAD(ref this.SubRot, -45f, 1, 2);
						H_math.AngularFlow_GRAD(ref this.SubRot, -45f, 1, 2);
					}
					else if (Input.GetKey(settings.keys[1]) || Input.GetKey(settings.keys[11]) || this.PimpaOffset.y < -20f)
					{
						H_math.AngularFlow_GRAD(ref this.SubRot, -135f, 1, 2);
						H_math.AngularFlow_GRAD(ref this.SubRot, -135f, 1, 2);
					}
					else
					{
						H_math.AngularFlow_GRAD(ref this.SubRot, -90f, 1, 2);
						H_math.AngularFlow_GRAD(ref this.SubRot, -90f, 1, 2);
					}
				}
				else if (Input.GetKey(settings.keys[3]) || Input.GetKey(settings.keys[13]) || this.PimpaOffset.x > 20f)
				{
					if (Input.GetKey(settings.keys[0]) || Input.GetKey(settings.keys[10]) || this.PimpaOffset.y > 20f)
					{
						H_math.AngularFlow_GRAD(ref this.SubRot, 45f, 1, 2);
						H_math.AngularFlow_GRAD(ref this.SubRot, 45f, 1, 2);
					}
					else if (Input.GetKey(settings.keys[1]) || Input.GetKey(settings.keys[11]) || this.PimpaOffset.y < -20f)
					{
						H_math.AngularFlow_GRAD(ref this.SubRot, 135f, 1, 2);
						H_math.AngularFlow_GRAD(ref this.SubRot, 135f, 1, 2);
					}
					else
					{
						H_math.AngularFlow_GRAD(ref this.SubRot, 90f, 1, 2);
						H_math.AngularFlow_GRAD(ref this.SubRot, 90f, 1, 2);
					}
				}
				else if (Input.GetKey(settings.keys[1]) || Input.GetKey(settings.keys[11]) || this.PimpaOffset.y < -20f)
				{
					if (this.SubRot <= 0f)
					{
						H_math.AngularFlow_GRAD(ref this.SubRot, -180f, 1, 2);
						H_math.AngularFlow_GRAD(ref this.SubRot, -180f, 1, 2);
					}
					else
					{
						H_math.AngularFlow_GRAD(ref this.SubRot, 180f, 1, 2);
						H_math.AngularFlow_GRAD(ref this.SubRot, 180f, 1, 2);
					}
				}
				else
				{
					H_math.AngularFlow_GRAD(ref this.SubRot, 0f, 1, 2);
					H_math.AngularFlow_GRAD(ref this.SubRot, 0f, 1, 2);
				}
				// During an attack, a block reaction or a hit reaction, mouse yaw builds up in
				// CameraOffset with the opposite sign, which keeps the body's facing while the
				// camera turns. When the action ends, the offset is folded into SubRot and
				// cleared.
				if (Explore.Attack != 0f || this.BlockAction != 0f || this.DamageAction != 0f)
				{
					if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX)
					{
						this.CameraOffset += BtnH * 80f * (0.7f + this.settings.mainCameraSensitivity);
					}
					else
					{
						this.CameraOffset -= BtnH * 80f * (0.7f + this.settings.mainCameraSensitivity);
					}
				}
				else if (this.CameraOffset != 0f)
				{
					this.SubRot += this.CameraOffset;
					this.CameraOffset = 0f;
				}
				this.PersonagueSubRot.localRotation = Quaternion.Euler(0f, this.SubRot + this.CameraOffset, 0f);
				// EquipToggle runs whenever an enemy nearby does not match the armed state. It
				// refuses during attacks, blocks, aiming or draw animations, so the toggle is
				// retried every frame until it succeeds.
				if (this.EnemyNear != this.Weapon)
				{
					this.EquipToggle();
				}
				this.CharacterControlls();
				this.SetZcoord(this.Personague, 0f, true);
				// FoliageReactOnIt[1] is returned to the origin every frame. Barrel explosions
				// move it to the blast point, so foliage reacts for that one frame only.
				this.FoliageReactOnIt[1].transform.position = Vector3.zero;
				this.BackgroundMechanics();
			}
			else
			{
				// While paused or dead, only CharacterControlls runs, which lets the death
				// animation play.
				this.CharacterControlls();
			}
		}
		// These on-screen button signals are one-frame pulses and are cleared after use. The block
		// and shoot signals are held states that only SetUISignal changes.
		UIBTN_SignalAttakc = false;
		UIBTN_SignalCanons = false;
		UIBTN_SignalW = false;
		UIBTN_SignalA = false;
		UIBTN_SignalS = false;
		UIBTN_SignalD = false;
		UIBTN_SignalSLOW_walk = false;
		// On a free island the player leaves through the exit key or button shown by
		// ExitToShipFromFreeLanding, or by standing within a squared distance of 0.003 (about
		// 0.055) of the exit point. Death after BoardingFinished is set also triggers the exit.
		if (FREE_EXPLORE)
		{
            if (ExitToShipFromFreeLanding.activeSelf)
			{
				if (Input.GetKeyDown(settings.keys[9]) || Input.GetKeyDown(settings.keys[19]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[13]])
				{
					ExitLandDLC();
				}
			}
			if (TerrianIniter.NearestExitLanding != null)
			{
				Explore.ExitTimer += Time.deltaTime;
				if ((TerrianIniter.NearestExitLanding.GetChild(2).position - this.Personague.position).sqrMagnitude < 0.003f || this.PlayerDied && Explore.BoardingFinished)
				{
					ExitLandDLC();
				}
			}
		}
		else if (ExitAreaInited != null&&!lockExitArea)
		{
			// Scripted landings use the same 0.055 radius around the exit area. The exit area is
			// destroyed at once so this block cannot fire again, and the land achievement is
			// recorded unless Level_Type is -1. ExitBoarding then runs behind the black screen
			// with Victory set to the opposite of PlayerDied.
			Explore.ExitTimer += Time.deltaTime;				
			if ((this.ExitAreaInited.transform.position - this.Personague.position).sqrMagnitude < 0.003f || this.PlayerDied && Explore.BoardingFinished)
			{
				if (Explore.Level_Type != -1)
				{
                    SavesManager.Profile.achievements.UpdateLandGameplayAchivement(Explore.Level_Type);
				}
				if (ExitAreaInited)
				{
					UnityEngine.Object.DestroyImmediate(ExitAreaInited);
				}
				H_blackScreen.CallBlackScreen(delegate
				{
					H_camera.ChangeCamera("H_Camera_Main");
					if (this.PlayerDied)
					{
						this.ExitBoarding(true, false);
					}
					else
					{
						this.ExitBoarding(true, true);
					}
				});
			}
		}
		// Keeps the free-island character on walkable ground. The move is undone unless the new
		// ground is above −0.035 or higher than before, and the height step is under 0.025.
		// Example: ground going from 0.00 to 0.03 is a 0.03 step, so it is blocked. Development
		// mode skips the check.
		if (FREE_EXPLORE && this.ConnectedToTerrian != null)
		{
			float MinHt = -0.035f;
			Vector3 oldPos = this.SetZcoordTerra(Explore.WasPersCoord, this.ConnectedToTerrian, 0f, true);
			Vector3 newPos = this.SetZcoordTerra(this.Personague.position, this.ConnectedToTerrian, 0f, true);
			if (!((newPos.y > MinHt || newPos.y > oldPos.y) && Mathf.Abs(oldPos.y - newPos.y) < 0.025f)
				&& !H_Core.DEV_MODE)
			{
				this.PersonagueRig.velocity = Vector3.zero;
				this.Personague.position = Explore.WasPersCoord;
			}
			Explore.WasPersCoord = this.Personague.position;
		}
	}

	/// <summary>
	/// Fixed deck height for each hull CaseIndex, used to seat both ships for boarding. An index
	/// not listed here, such as 9, logs an error and returns 0.
	/// </summary>
	private float GetShipHeight(int caseIndex)
	{
		if (caseIndex == 1)
		{
			return 0.1905f;
		}
		else if (caseIndex == 2)
		{
			return 0.19f;
		}
		else if (caseIndex == 3)
		{
			return 0.1855f;
		}
		else if (caseIndex == 4)
		{
			return 0.1491f;
		}
		else if (caseIndex == 5)
		{
			return 0.1514f;
		}
		else if (caseIndex == 6)
		{
			return 0.0908f;
		}
		else if (caseIndex == 7)
		{
			return 0.088f;
		}
		else if (caseIndex == 8)
		{
			return 0.0196f;
		}
		else if (caseIndex == 10)
		{
			return 0.1168f;
		}
		else if (caseIndex == 11)
		{
			return 0.1939f;
		}
		else if (caseIndex == 12)
		{
			return 0.1918f;
		}
		else if (caseIndex == 13)
		{
			return 0.1867f;
		}
		Debug.LogError("Please add ship height for caseIndex " + caseIndex);
		return 0;
	}

	/// <summary>
	/// Used as black-screen callbacks; each one only starts its landing coroutine.
	/// </summary>
	private void LandingTotemsLoad()
	{
		base.StartCoroutine(this.GoLandingTotems());
	}

	private void LandingQuestLoad()
	{
		base.StartCoroutine(this.GoLandingQuest());
	}

    private void LandingArenaLoad()
    {
        base.StartCoroutine(this.GoLandingArena());
    }

    /// <summary>
    /// Starts a totem landing only if no landing logic exists. Pistol and cannons are both allowed,
    /// and the ExploreLandingTotems component stays disabled until LoadLandingScene has finished
    /// its Prepare step.
    /// </summary>
    private IEnumerator GoLandingTotems()
	{
		bool flag = this.exploreLogic != null;
		if (flag)
		{
			yield break;
		}
        canUsePistol = true;
        canUseCannons = true;
		
		GameObject explore_logic_totems = new GameObject("LandingTotemLogic", new Type[]
		{
			typeof(ExploreLandingTotems)
		});
		this.exploreLogic = explore_logic_totems.GetComponent<ExploreLandingTotems>();
		this.exploreLogic.enabled = false;
		yield return this.LoadLandingScene();
		yield break;
	}

	/// <summary>
	/// Starts a quest landing. The current quest step decides whether cannons (param_bool[0]) and
	/// the pistol (param_bool[1]) may be used. These are set before LoadLandingScene, because the
	/// pistol screen it queues reads canUsePistol.
	/// </summary>
	private IEnumerator GoLandingQuest()
	{
		bool flag = this.exploreLogic != null;
		if (!flag)
		{
			GameObject explore_logic_totems = new GameObject("LandingQuestLogic", new Type[]
			{
				typeof(ExploreLandingQuest)
			});
			this.exploreLogic = explore_logic_totems.GetComponent<ExploreLandingQuest>();
			this.exploreLogic.enabled = false;
			this.canUseCannons = QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].param_bool[0];
			this.canUsePistol = QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].param_bool[1];
			yield return this.LoadLandingScene();
			// After loading, the cannon button is shown only when cannons are allowed and this is
			// not a boarding fight.
			this.UI_CanonZalp.gameObject.SetActive(!Explore.AbordageMode && this.canUseCannons);
		}
		yield break;
	}

    /// <summary>
    /// Starts an arena landing. The arena step decides whether cannons may be used, and the pistol
    /// is always allowed. The logic object reuses the quest name but holds an ExploreLandingArena.
    /// </summary>
    private IEnumerator GoLandingArena()
    {
        bool flag = this.exploreLogic != null;
        if (!flag)
        {
            GameObject explore_logic_totems = new GameObject("LandingQuestLogic", new Type[]
            {
                typeof(ExploreLandingArena)
            });
            this.exploreLogic = explore_logic_totems.GetComponent<ExploreLandingArena>();
            this.exploreLogic.enabled = false;
            this.canUseCannons = ArenaAnsver.SCR[ArenaAnsver.EXE].param_bool[0];
            this.canUsePistol = true;
            yield return this.LoadLandingScene();
            this.UI_CanonZalp.gameObject.SetActive(!Explore.AbordageMode && this.canUseCannons);
        }
        yield break;
    }

    /// <summary>
    /// The shared landing setup. It remembers the active scene and render settings so the exit can
    /// restore them, waits one frame, and then switches everything to land mode. After that it lets
    /// the landing logic prepare the location, enables the logic, and queues the captain or pistol
    /// choice before revealing the screen. currentIsland is set only for island landings, so other
    /// landings call Prepare with the field's current value.
    /// </summary>
    private IEnumerator LoadLandingScene()
	{
		H_Localization.LanguageChanged += this.OnLanguageChanged;
		this.mainScene = SceneManager.GetActiveScene();
		SingletonMonoBehaviour<RenderSettingsSaver>.Instance.SaveSettings();
		Explore.BoardingFinished = false;
		PlayerDied = false;
		// Waits one frame so the black screen is up before the sea is cleared and the scene
		// changes.
		yield return null;
		Explore.DestroySeaContent();
		Explore.Attack = 0f;
		DamageAction = 0f;
		H_Sound_Music.playTrack(-1);
		H_Core.SetSlowMo(1f);
		// Land state: the smaller radius, no boarding mode, no forces bar, and the root turned to
		// −45 degrees.
		Explore.AgrRadius = 0.42f;
		Explore.CameraSetTimer = 0f;
		Explore.AbordageMode = false;
		this.ForcesBar.SetActive(false);
		bool islandLighting = SavesManager.Profile.map.IsNightTime();
		this.Fonar.SetActive(islandLighting);
		this.WOM_Fonar.SetActive(islandLighting);
		Explore.ExploreMode = true;
		T_Core.MyShip.SetShipView(Ship.ViewType.Default);
		NewGlobalMap.singletone.ClearOpenWorld();
		this.Personague.gameObject.SetActive(true);
		this.ExplorCamera.Rot_X = 0f;
		this.SmoothRot = (this.Rot = -45f);
		this.Personague.rotation = Quaternion.Euler(0f, this.SmoothRot, 0f);
		H_camera.ChangeCamera("CameraEXPLORE");
		H_input.Show_Cursor();
		Cursor.lockState = CursorLockMode.None;
		// The ship and its three follow targets all move to the origin together, so the ship is
		// not pulled back toward an old target.
		T_Core.MyShip.PrevMustBeHere = (T_Core.MyShip.MustBeHereSmooth = (T_Core.MyShip.MustBeHere = (T_Core.MyShip.transform.position = Vector3.zero)));
		T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
		T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
		T_Core.MyShip.BoardingArea1.SetActive(false);
		T_Core.MyShip.BoardingArea2.SetActive(false);
		T_Core.MyShip.Ship_CurrentSpeed = 0f;
		T_Core.MyShip.Ship_TargetSpeed = 0f;
		T_Core.MyShip.Ship_RotationChange = 0f;
		T_Core.MyShip.SailsRefresh();
		Events.Singletone.enabled = false;
		QualitySettings.shadowDistance = 1.5f;
		WeatherController.Singleton.mainLight.shadowBias = 0.005f;
		// The sea's scale is saved before the landing value is applied; ExitBoarding and
		// sysExitDlcChina put it back.
		this.originalOceanScale = Ocean.Singleton.scale;
		Ocean.Singleton.scale = this.landingOceanScale;
		NewGlobalMap.singletone.enabled = false;
		NewControlling.singletone.enabled = false;
		NEW_UI_aditional.singletne.enabled = false;
		NEW_UI_aditional.singletne.UI_town.SetActive(false);
		NEW_UI_aditional.singletne.UI_fight_controll.SetActive(false);
		NEW_UI_aditional.singletne.UI_fight.SetActive(false);
		NEW_UI_aditional.singletne.UI_morale.SetActive(false);
		NEW_UI_aditional.singletne.UI_artefact_btns.SetActive(false);
		NEW_UI_aditional.singletne.UI_conf.SetActive(false);
		NEW_UI_aditional.singletne.UI_journBtn.SetActive(false);
		NEW_UI_aditional.singletne.UI_SwitchToMap.SetActive(false);
		NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
		SwitchCaptainAppereance();
		// Waits for the landing logic's Prepare to finish before enabling it, so its updates never
		// run on a location that is not ready.
		yield return exploreLogic.Prepare(currentIsland);
		exploreLogic.enabled = true;
		Explore.showAimWeight = 0f;
		Explore.showRapireWeight = 0f;
		this.Pers.SetLayerWeight(1, 0f);
		// Render settings saved at the start are restored once the location is ready, and fog
		// density is then set to 0.3.
		SingletonMonoBehaviour<RenderSettingsSaver>.Instance.RestoreSettings();
		RenderSettings.fogDensity = 0.3f;
		NewGlobalMap.singletone.SaveRespawnParameters();
		this.ActionAfterFrame(new Action(this.ShowCaptainSelectScreen));		
		H_blackScreen.HideBlackScreen();
	}

	private void LoadIslandScene()
	{
		base.StartCoroutine(GoLandingChina());
	}

	/// <summary>
	/// Returns to the male model without touching layer weights or the choice UI, unlike
	/// SwithPlayerToMan.
	/// </summary>
	public void ResetCharacter() {
    	WOMAN_PERS = false;
    	Pers = PersMen;
    	PersWoman.gameObject.SetActive(false);
    	PersMen.gameObject.SetActive(true);
    }

	public void ZoomDlcMap() {
    }

	[SerializeField]
	private float minRot = 35f;

	[SerializeField]
	private float maxRot = -30f;

	/// <summary>
	/// Controls the shoot button, aiming, the pistol meshes and the pistol choice. Each landing
	/// coroutine sets it, and OnExit3rdPerson turns it back on.
	/// </summary>
	private bool canUsePistol = true;

	private bool canUseCannons = true;

	[SerializeField]
	private float landingOceanScale = 0.5f;

	/// <summary>
	/// −1 means no totem buff has been picked yet. EnaTotPow draws one from 0 to 8 the first time
	/// it runs.
	/// </summary>
	public int AwaitTotEnergy = -1;

	/// <summary>
	/// Remaining magazine as a fraction. Each shot takes away 1 / Shoots, and below 0.1 a reload is
	/// needed. Example: 3 shots goes 1 → 0.67 → 0.33 → ~0, then refills at 1 / PistolData.Reload
	/// per second.
	/// </summary>
	private float Reload = 1f;

	private SaveDataSettings settings;

	public static int LandQwestWaves = 0;

	public static int LandQwestKeys = 0;

	/// <summary>
	/// With Level_Type 8 and this above 0, cannon barrages aim at FortShootTo's children instead of
	/// the ground ahead.
	/// </summary>
	public static int LandFortHP = 100;

	public static GameObject FortShootFrom = null;

	/// <summary>
	/// While set, the player cannot be damaged, cannot leave an island, and plays the chest
	/// animation.
	/// </summary>
	public static bool LockForChest = false;

	public bool NoDeaths = true;

	/// <summary>
	/// Attacks need this above 0.2. Exits reset it to 1, and exit-area polling adds time to it.
	/// </summary>
	public static float ExitTimer = 1f;

	public static bool SpounFX = false;

	public static bool SpounSFX = false;

	public static float CameraSetTimer = 0f;

	/// <summary>
	/// In this class the value is only tested for being above zero, which turns on the enemy-near
	/// check.
	/// </summary>
	public static float AgrRadius = 0.42f;

	/// <summary>
	/// Added back to island terrains, the ship and the character when leaving free exploration.
	/// </summary>
	public static Vector3 DeltaCoordWrld;

	public static bool AbordageMode = false;

	/// <summary>
	/// Yaw built up while the body is locked in an action; Update folds it into SubRot afterwards.
	/// </summary>
	[SerializeField]
	private float CameraOffset;

	public static bool PlayerExitFromLocation = false;

	/// <summary>
	/// Set to 0.5 after each shot and faded to 0 in BackgroundMechanics; aiming can start only when
	/// it is 0 or below.
	/// </summary>
	public static float MicroReload = 0f;

	public static float showRapireWeight = 0f;

	public static float showAimWeight = 0f;

	/// <summary>
	/// Attack timeline. 0 means no attack, and a value of exactly 1 marks the first frame. It grows
	/// by frame time, the sword deals damage past 1.15, and it resets after 1.6 once the clip is
	/// 65% done.
	/// </summary>
	public static float Attack = 0f;

	/// <summary>
	/// Set to 1 when aiming starts and faded to 0. While it is above zero, aiming continues even
	/// after the button is released, which gives a minimum aim time before the shot.
	/// </summary>
	public static float MinShootTimer = 0f;

	/// <summary>
	/// While set, DamagePlayer subtracts nothing from the player's HP.
	/// </summary>
	public static bool isLockedMyCaptainHP = false;

	[SerializeField]
	private GameObject SwitchPers;

	/// <summary>
	/// When set, the next shot uses this hit instead of a raycast and then clears it.
	/// </summary>
	private RaycastHit? autoHit;

	[SerializeField]
	public GameObject MiniMapDLC;

	[SerializeField]
	public GameObject[] MiniMapView;

	[SerializeField]
	private GameObject dlcMapShadow;

	private Vector3 dlc_map_scale;

	private Vector3 dlc_map_pos;

	private bool dlcMapZoomed;

	public GameObject ExitToShipFromFreeLanding;

	public Transform MMap_ship;

	public Transform MMap_exit;

	public Transform MMap_player;

	public Transform MMap_quest;

	public Transform[] MMap_loca;

	public Transform[] MMap_vis;

	/// <summary>
	/// Marks free island exploration. It switches ground height to terrain sampling, picks the exit
	/// route and footstep sounds, and requires the ship to be nearby for cannon fire.
	/// </summary>
	public bool FREE_EXPLORE;

	[Space(10f)]
	public Terrain ConnectedToTerrian;

	/// <summary>
	/// SwitchCaptainAppereance sets both captain meshes to the zombie or the normal material
	/// arrays, chosen by the ship's isZombieCrew.
	/// </summary>
	[HeaderAttribute("Настройки для внешнего вида капитанов")]
	[SerializeField]
    [Tooltip("Меш МУЖСКОГО персонажа")]
    private SkinnedMeshRenderer manCaptainMesh;

	[SerializeField]
	[Tooltip("Стандартный материал")]
	public Material[] manCaptainMat;

	[SerializeField]
	[Tooltip("Зомби материал")]
	public Material[] zombieManCaptainMat;

	[SerializeField]
	[Tooltip("Меш ЖЕНСКОГО персонажа")]
	private SkinnedMeshRenderer womanCaptainMesh;

	[SerializeField]
	[Tooltip("Стандартный материал ")]
	private Material[] womanCaptainMat;

	[SerializeField]
	[Tooltip("Зомби материал")]
	private Material[] zombieWomanCaptainMat;

	public bool WOMAN_PERS;

	/// <summary>
	/// Set by BackgroundMechanics once per second; Update keeps Weapon in line with it through
	/// EquipToggle.
	/// </summary>
	private bool EnemyNear;

	/// <summary>
	/// Animation state code that stops triggers from firing again every frame. 0/1 mean idle, 2/3
	/// walk/run, 4–11 armed walk directions, 12–19 armed run directions, 20–23 turning on the spot,
	/// 100–104 attack, block hit, block hold, hit and chest, and 200/201 aiming walk and idle.
	/// </summary>
	[SerializeField]
	private int ImStandWalkRun;

	/// <summary>
	/// Random clip number put into state names such as "HQ_A (n)"; attack lunge speed is chosen
	/// from it.
	/// </summary>
	[SerializeField]
	private int Z;

	private bool PlayedDieANim;

	[SerializeField]
	private GameObject arenaUI;

    [SerializeField]
    private Text arenaPointsText;

    [SerializeField]
    private Text arenaTimeLeftText;

	[SerializeField]
	private List<EnemySettings> arenaEnemyList;

	private TerrianIniter currentIsland;

	/// <summary>
	/// Sea scale saved by LoadLandingScene and restored on exit.
	/// </summary>
	private float originalOceanScale;

	/// <summary>
	/// Signed yaw still left between Rot and SmoothRot; it drives the turn animation and the
	/// turn-in-place triggers.
	/// </summary>
	private float RotDelta;

	public GameObject TotLightL;

	public GameObject TotLightR;

	public GameObject TotLightBOTH;

	public Image TotPower;

	public Sprite[] TotPowIcons;

	public Sprite KeyIcon;

	public GameObject FortShootTo;

	[Header("Variables for Landing Totems")]
	public GameObject SupportPrefab;

    public GameObject zombieSupportPrefab;


    public GameObject SupportPrefabWillage;

	public GameObject LandQwestWin;

	public Text LandQwestTitle;

	public Text LandQwestDescribe;

	public GameObject LandQwestCounter;

	public Slider CntBar;

	public Text LandQwestCounterTitle;

	public GameObject ExitAreaPref;

	public GameObject ExitAreaPrefLand;

	/// <summary>
	/// Exit area spawned by OpenGates. While it exists, pistol and barrel damage are off and Update
	/// polls the player's distance to it.
	/// </summary>
	public GameObject ExitAreaInited;

	public GameObject SkelSpounPref;

	public AudioSource JungleSound;

	public AudioSource BoardingSound;

	public AudioSource SeaAmbient;

	public GameObject ForcesBar;

	public Slider ForcesSlider;

	public GameObject Totems;

	public Slider TotemL;

	public Slider TotemR;

	public GameObject[] CrewPrefab;

    public GameObject[] ZombieCrewPrefabList;
    public GameObject CrewPrefabSkel;

	public GameObject CradPrefab;

	/// <summary>
	/// Set once a fight or landing has ended; it stops pistol and barrel damage and makes death
	/// trigger the exit.
	/// </summary>
	public static bool BoardingFinished = false;

	/// <summary>
	/// World scale factor. SetZcoord divides positions by it to compare with its height table, and
	/// speeds and ranges are multiplied by it.
	/// </summary>
	public const float Scaler = 0.238f;

	[SerializeField]
	private List<EnemiesRankPrefabs> enemiesTypes;

	public bool PlayerDied = false;

	public RectTransform Pimpa;

	public Vector2 PimpaOffset;

	public bool UIBTN_SignalAttakc;

	public bool UIBTN_SignalBlock;

	public bool UIBTN_SignalShoot;

	public bool UIBTN_SignalCanons;

	public bool UIBTN_SignalW;

	public bool UIBTN_SignalA;

	public bool UIBTN_SignalS;

	public bool UIBTN_SignalD;

	public bool UIBTN_SignalSLOW_walk;

	public RectTransform UI_CanonZalp;

	public RectTransform UI_Shoot;

	public GameObject UI_HPbar;

	public GameObject UI_block;

	public GameObject UI_hit;

	public GameObject UI_hitL;

	public GameObject UI_HPbarShadow;

	public RectTransform UI_Target;

	public AudioClip[] Footstep;

	public AudioClip[] FootstepStone;

	public AudioClip[] FootstepSand;

	public AudioClip[] FootstepBridge;

	public AudioClip[] FootstepBoarding;

	public AudioClip[] SwordHit;

	public AudioClip[] SwordWhoos;

	public AudioClip[] Leaves;

	public AudioClip[] BlockHit;

	public AudioClip[] Hurt;

	public AudioClip[] Might;

	public AudioClip[] Explosions;

	public AudioClip[] SkelIdle;

	public AudioClip[] SkelHrrr;

	public AudioClip[] SkelDestroy;

	public AudioClip[] SkelStep;

	public AudioClip[] HurtWoman;

	public AudioClip[] MightWoman;

	public AudioClip Equip;

	public AudioClip UnEquip;

	public AudioClip AIMing;

	public AudioClip VictoryCrowd;

	/// <summary>
	/// Seconds since the last proximity check; the check runs when this passes 1.
	/// </summary>
	private float EquipUnequipDecide;

	/// <summary>
	/// Countdown to the next footstep sound. Running lowers it by 0.5 per second and walking by
	/// 0.3, so steps come about every 0.4 s and 0.67 s from the 0.2 reset.
	/// </summary>
	private float footstepFreq;

	public GameObject UI_Land;

	public Transform UI_PistolsPanel;

	public PistolSelect UI_PistolSelectPrefab;

	public PistolData[] PistolsData;

	public GameObject[] UI_HideShow;

	public Image CanonsReload;

	public Image CanonsIcon;

	public GameObject ExplosionPrefab;

	public GameObject ExplosionPrefabHuge;

	public GameObject HitFromShipTelegraph;

	public GameObject HitFromShip;

	/// <summary>
	/// Impact point of the next cannon shot in a barrage.
	/// </summary>
	public Vector3 trace;

	/// <summary>
	/// Seconds until the next extra impact, and how many extra impacts remain.
	/// </summary>
	private float setSeveral;

	private int setSeveralCnt;

	public Image UI_ShootIcon;

	public Image UI_ShootReload;

	public Slider UI_HP;

	/// <summary>
	/// Pistol chosen at the start of a landing or fight; null means the character has no pistol.
	/// </summary>
	private static PistolData PistolSelected;

	private bool NeedReload;

	/// <summary>
	/// The active animator, either PersMen or PersWoman.
	/// </summary>
	public Animator Pers;

	public Animator PersWoman;

	public Animator PersMen;

	public Gates MainGate;

	public GameObject Fonar;

	public GameObject Rapire;

	public ParticleSystem BulletTrail;

	public ParticleSystem BulletHit;

	public GameObject Pistol;

	public GameObject WOM_Fonar;

	public GameObject WOM_Rapire;

	public GameObject WOM_Pistol;

	public ParticleSystem ShootPFX;

	[SerializeField]
	private float showRapire;

	public bool Block;

	public ParticleSystem BlockSparks;

	public ParticleSystem WOM_BlockSparks;

	public bool AIM;

	public bool AIM_breaked;

	public GameObject MySwordDamageGroup;

	public GameObject MySwordDamageGroupLeg;

	public GameObject WOM_MySwordDamageGroup;

	public GameObject WOM_MySwordDamageGroupLeg;

	public bool Weapon;

	private float DamageAction;

	private float BlockAction;

	[SerializeField]
	private LayerMask PirsTown;

	private Scene mainScene;

	public static Explore Singletone;

	public H_camera ExplorCamera;

	public Transform Personague;

	public Rigidbody PersonagueRig;

	public CapsuleCollider PersonagueCol;

	public Transform PersonagueSubRot;

	private float SubRot;

	private float Rot;

	private float SmoothRot;

	/// <summary>
	/// Index 1 marks the explosion point for foliage; SelectPistol turns on entries from index 2
	/// onward.
	/// </summary>
	public Transform[] FoliageReactOnIt;

	public GameObject Barrel;

	public GameObject BushCircle;

	public GameObject BushLine;

	public GameObject[] Fol_Low;

	public GameObject[] Fol_Mid;

	public GameObject[] Fol_Big;

	public GameObject[] Fol_Larg;

	public GameObject[] Fol_Huge;

	[SerializeField]
	public GameObject mainHero;

	[SerializeField]
	private GameObject fraction;

	/// <summary>
	/// The skeleton snapshot made in InitBoarding and read by the force, proximity and splash code.
	/// </summary>
	public static Skeleton[] AllEnemOrAllay;

	public static FoliageDestr[] AllFoliageDestr;

	public static ChestOpening[] AllChests;

	/// <summary>
	/// −1 during boarding. Localization keys are built from it, and values 2 and 8 turn on the
	/// special rules in BackgroundMechanics and SplashDamage.
	/// </summary>
	public static int Level_Type = -1;

	public static int LocationBG_Type = 0;

	public static bool ExploreMode = false;

	/// <summary>
	/// Camera pitch, limited between maxRot and minRot.
	/// </summary>
	public static float RotCZ = 0f;

	private bool isExitInitiated;

	private AbstractExploreLogic exploreLogic;

	/// <summary>
	/// Each signal is a one-shot request read by Update. The Ansver field after it holds the event
	/// that the exit code settles.
	/// </summary>
	public static bool ExploreSignal = false;

	public static NewEvent ExploreAnsver = null;

	public static bool QuestExploreSignal = false;

	public static NewEvent QuestExploreAnsver = null;

	public static bool ArenaSignal = false;

	public static NewEvent ArenaAnsver = null;

	/// <summary>
	/// Last accepted position; the free-island ground check moves the character back here.
	/// </summary>
	public static Vector3 WasPersCoord;

    /// <summary>
    /// Pauses the game and hides the HUD. If the profile owns item 356, the captain choice screen
    /// appears; otherwise it goes straight to the pistol choice. SelectPistol later unpauses.
    /// </summary>
    private void ShowCaptainSelectScreen()
	{
		H_Core.Pause = true;
		for (int i = 0; i < UI_HideShow.Length; i++)
		{
			UI_HideShow[i].SetActive(false);
		}
		UI_Land.SetActive(true);
		if (SavesManager.Profile.GetTowarCountUNIVERSAL(356) > 0)
		{
			SwitchPers.SetActive(true);
		}
		else
		{
			SwitchPers.SetActive(false);
			ShowPistols();
		}
	}

	/// <summary>
	/// Switches to the female model and animator with both layer weights cleared, closes the
	/// captain choice, then opens the pistol choice.
	/// </summary>
	public void SwithPlayerToWoman()
	{
		WOMAN_PERS = true;
		Pers = PersWoman;
		Explore.showAimWeight = 0f;
		Explore.showRapireWeight = 0f;
		Pers.SetLayerWeight(1, 0f);
		PersWoman.gameObject.SetActive(true);
		PersMen.gameObject.SetActive(false);
		SwitchPers.SetActive(false);
		ShowPistols();
	}

	public void SwithPlayerToMan()
	{
		WOMAN_PERS = false;
		Pers = PersMen;
		Explore.showAimWeight = 0f;
		Explore.showRapireWeight = 0f;
		Pers.SetLayerWeight(1, 0f);
		PersWoman.gameObject.SetActive(false);
		PersMen.gameObject.SetActive(true);
		SwitchPers.SetActive(false);
		ShowPistols();
	}

	/// <summary>
	/// Both meshes are updated whichever one is active, so switching models keeps the same crew
	/// look.
	/// </summary>
	private void SwitchCaptainAppereance()
	{
		womanCaptainMesh.materials = T_Core.MyShip.isZombieCrew ? zombieWomanCaptainMat : womanCaptainMat;
		manCaptainMesh.materials = T_Core.MyShip.isZombieCrew ? zombieManCaptainMat : manCaptainMat;
	}

	/// <summary>
	/// Fills the pistol choice with one entry per pistol the profile owns. If pistols are not
	/// allowed, or none are owned, it calls SelectPistol(null) at once, which closes the screen and
	/// unpauses.
	/// </summary>
	private void ShowPistols()
	{
		if (!canUsePistol)
		{
			SelectPistol(null);
			return;
		}
		UI_PistolsPanel.DestroyChildren();
		UI_PistolsPanel.gameObject.SetActive(true);
		foreach (PistolData pistol in this.PistolsData)
		{
			if (SavesManager.Profile.GetTowarCountUNIVERSAL(pistol.Id) > 0)
			{
				PistolSelect pChild = UnityEngine.Object.Instantiate<PistolSelect>(UI_PistolSelectPrefab);
				pChild.transform.SetParent(UI_PistolsPanel, false);
				pChild.Init(pistol);
			}
		}
		if (UI_PistolsPanel.childCount == 0)
		{
			SelectPistol(null);
		}
	}

	/// <summary>
	/// Drives the character each frame: footsteps, attack and block input, aiming and shooting,
	/// then one animation state chosen by priority (death, chest, hit reaction, block reaction,
	/// block hold, attack, movement), then the rapier draw timeline and the sword damage window.
	/// </summary>
	private void CharacterControlls()
	{
		// The footstep clip depends on where the character is: the boarding deck, a free island,
		// then fixed z positions and the bridge range of the built-in landing, with grass as the
		// fallback.
		if (this.footstepFreq < 0f)
		{
			this.footstepFreq = 0.2f;
			if (AbordageMode)
			{
				H_Sound_Music.PlayClipAt(this.FootstepBoarding[UnityEngine.Random.Range(0, FootstepBoarding.Length)], Personague.position, UnityEngine.Random.Range(0.4f, 0.6f), 0.2f, 0.4f);
			}
			else if (this.FREE_EXPLORE)
			{
				H_Sound_Music.PlayClipAt(this.FootstepStone[UnityEngine.Random.Range(0, FootstepStone.Length)], Personague.position, UnityEngine.Random.Range(0.35f, 0.6f), 0.2f, 0.4f);
			}
			else if (Personague.position.z == 0.1f)
			{
				H_Sound_Music.PlayClipAt(this.FootstepSand[UnityEngine.Random.Range(0, FootstepSand.Length)], Personague.position, 1f, 0.2f, 0.4f);
			}
			else if (Personague.position.z == 1.121f || Personague.position.z == 0.5304f || Personague.position.z == 0.3061f)
			{
				H_Sound_Music.PlayClipAt(this.FootstepStone[UnityEngine.Random.Range(0, FootstepStone.Length)], Personague.position, 1f, 0.2f, 0.4f);
			}
			else if (Personague.position.z >= 12.492f && Personague.position.z <= 14.509f)
			{
				H_Sound_Music.PlayClipAt(this.FootstepBridge[UnityEngine.Random.Range(0, FootstepBridge.Length)], Personague.position, UnityEngine.Random.Range(0.35f, 0.6f), 0.2f, 0.4f);
			}
			else
			{
				H_Sound_Music.PlayClipAt(this.Footstep[UnityEngine.Random.Range(0, Footstep.Length)], Personague.position, 1f, 0.25f, 0.4f);
			}
		}
		if (!this.PlayerDied)
		{
			// A new attack starts only when armed, not aiming, with hand IK almost off, every
			// other action idle, no result panel open, and ExitTimer past 0.2.
			if (H_input.Down[0] || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[3]] || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[15]] || this.UIBTN_SignalAttakc)
			{
				if (Weapon && IK_hand.WeightIK <= 0.1f && Attack == 0f && !Block && DamageAction == 0f && BlockAction == 0f && this.showRapire == 0f && !NewControlling.singletone.BoardingResult.activeSelf && Explore.ExitTimer > 0.2f && !this.AIM)
				{
					Explore.Attack = 1f;
					H_Sound_Music.PlayClipAt(this.SwordWhoos[UnityEngine.Random.Range(0, this.SwordWhoos.Length)], this.Personague.position, 0.5f, 0.2f, 0.4f);
					// Random.Range(0, 100) gives 0 to 99, so values 51 to 99 play a grunt: a 49%
					// chance.
					if (UnityEngine.Random.Range(0, 100) > 50)
					{
						if (WOMAN_PERS)
						{
							H_Sound_Music.PlayClipAt(this.MightWoman[UnityEngine.Random.Range(0, this.MightWoman.Length)], this.Personague.position, 0.95f, 0.1f, 0.4f);
						}
						else
						{
							H_Sound_Music.PlayClipAt(this.Might[UnityEngine.Random.Range(0, this.Might.Length)], this.Personague.position, 0.8f, 0.1f, 0.4f);
						}
					}
				}
			}
			// Block is held by keys, gamepad or the held UI signal, and stays on while a block
			// reaction plays. It is never on while aiming or unarmed, and it cancels any attack
			// that has started.
			this.Block = ((Input.GetKey(settings.keys[20]) || Input.GetKey(settings.keys[21]) || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[5]] || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[14]] || this.UIBTN_SignalBlock || BlockAction != 0) && !this.AIM && Weapon);
			if (this.Block)
			{
				Attack = 0f;
			}
			// Pistol handling runs only when armed and a pistol is chosen and allowed.
			if (Weapon && PistolSelected != null && canUsePistol)
			{
				H_math.Fade(ref MinShootTimer, 0f, 1.5f);
				bool aimHeld = false;
				// Holding aim, or the minimum aim time still running, keeps aiming when nothing
				// else is busy. The first frame plays the cock sound and starts the minimum timer.
				// The field of view narrows toward 32 and hand IK rises to full.
				if (H_input.Downed[1] || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[13]] || MinShootTimer != 0f || this.UIBTN_SignalShoot)
				{
					if (!this.NeedReload && MicroReload <= 0f && !this.AIM_breaked && Attack == 0f && !Block && BlockAction == 0f && this.DamageAction == 0f && this.showRapire == 0f)
					{
						if (!this.AIM)
						{
							H_Sound_Music.PlayClipAt(this.AIMing, Explore.Singletone.Personague.position, 0.3f, 0.119f, 5.95f);
							MinShootTimer = 1f;
						}
						if (!this.AIM)
						{
							this.AIM = true;
							this.Pers.SetTrigger("AIM");
						}
						H_math.Fade(ref Explore.showAimWeight, 1f, 6f);
						float CamZoom = H_camera.CurCamera.GetComponent<Camera>().fieldOfView;
						H_math.AngularFlow_GRAD(ref this.SubRot, 0f, 1, 2);
						H_math.AngularFlow_GRAD(ref this.SubRot, 0f, 1, 2);
						PersonagueSubRot.localRotation = Quaternion.Euler(0f, SubRot, 0f);
						H_math.Fade(ref IK_hand.WeightIK, 1f, 3f);
						H_math.Fade(ref CamZoom, 32f, 70f);
						H_camera.CurCamera.GetComponent<Camera>().fieldOfView = CamZoom;
						if (H_camera.Stereo3D)
						{
							H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = CamZoom;
							H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = CamZoom;
						}
						aimHeld = true;
					}
				}
				// Any frame without aiming resets the aim-break flag. If the previous frame was
				// aiming, this frame fires the shot. Either way, the view and IK then ease back
				// toward 57 and 0.
				if (!aimHeld)
				{
					this.AIM_breaked = false;
					float CamZoom2 = H_camera.CurCamera.GetComponent<Camera>().fieldOfView;
					if (this.AIM)
					{
						Explore.MinShootTimer = 0f;
						this.ShootPFX.Play();
						H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingShoot[UnityEngine.Random.Range(0, 3)], this.ShootPFX.transform.position, 1f, 0.5f, 3f);
						H_light.PutLight(this.ShootPFX.transform.position, 0.595f, 5f, H_light.colorGunFire);
						this.AIM = false;
						Explore.MicroReload = 0.5f;
						// Each shot uses up one part of the magazine. At the threshold the icon is
						// dimmed and NeedReload blocks further aiming until BackgroundMechanics
						// refills it.
						Reload -= 1f / PistolSelected.Shoots;
						if (Reload < 0.1f)
						{
							this.NeedReload = true;
							this.UI_ShootIcon.color = Color.white * 0.7f;
							Reload = 0f;
						}
						// The bullet trail starts at whichever pistol model is visible, points
						// along the camera, and is pushed 0.6 × Scaler ahead.
						if (Pistol.activeInHierarchy)
						{
							BulletTrail.transform.position = this.Pistol.transform.position;
							BulletTrail.transform.rotation = Quaternion.LookRotation(ExplorCamera.transform.forward);
							BulletTrail.transform.Translate(BulletTrail.transform.forward * 0.6f * Scaler, Space.World);
							BulletTrail.Play();
						}
						else if (WOM_Pistol.activeInHierarchy)
						{
							BulletTrail.transform.position = this.WOM_Pistol.transform.position;
							BulletTrail.transform.rotation = Quaternion.LookRotation(ExplorCamera.transform.forward);
							BulletTrail.transform.Translate(BulletTrail.transform.forward * 0.6f * Scaler, Space.World);
							BulletTrail.Play();
						}
						// The stored automatic hit wins over the raycast; otherwise a ray of up to
						// 10 units is cast from GetShootOrigin along the camera's forward
						// direction.
						RaycastHit hit;
						bool hasHit = false;
						if (autoHit != null)
						{
							hasHit = true;
							hit = autoHit.Value;
							autoHit = null;
						}
						else 
						{
							hasHit = Physics.Raycast(GetShootOrigin(), this.ExplorCamera.CameraComponent.transform.forward, out hit, 10f);
						}

						if (hasHit)
						{
							BulletHit.transform.position = hit.point + hit.normal * 0.01f;
							BulletHit.Play();
							H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingHit[UnityEngine.Random.Range(0, T_Core.MySelf.BoardingHit.Length)], hit.point, 1f, 0.119f, 0.714f);
							if (hit.collider)
							{
								Skeleton Skul = hit.collider.GetComponent<Skeleton>();
								if (Skul && !Skul.Allay)
								{
									if (ExitAreaInited == null && !Explore.BoardingFinished)
									{
										// Damage is the pistol's value plus __AbordReload, plus 7
										// while totem buff 6 is active, and integer-halved against
										// crabs. Example: 25 + 5 + 7 = 37, or 18 against a crab.
										int PistolDamage = PistolSelected.Damage + ConfigPanel.__AbordReload;
										if (SavesManager.Profile.totemBuffs[6].Get() > 0)
										{
											PistolDamage += 7;
										}
	                                    if (Skul.IsCrabe)
	                                    {
											PistolDamage /= 2;
	                                    }
										Skul.DamageIt(PistolDamage, true, false, Personague, true);
									}
								}
								else if (hit.collider.gameObject.name[0] == 'B' && hit.collider.gameObject.name[1] == 'O' && hit.collider.gameObject.name[2] == 'C')
								{
									// Colliders whose names start with "BOC" explode. The object
									// is hidden, a blast of radius 0.15 and damage 70 is applied
									// while the fight is still running, and on land the foliage
									// marker moves to the blast.
									UnityEngine.Object.Instantiate<GameObject>(ExplosionPrefab, hit.collider.transform.position, H_math.ZeroAngle);
									hit.collider.gameObject.SetActive(false);
									H_light.PutLight(hit.collider.transform.position + Vector3.up * 0.01f, 0.595f, 5f, H_light.colorBarrelExplosion);
									if (ExitAreaInited == null && !Explore.BoardingFinished)
									{
										Explore.Singletone.SplashDamage(hit.collider.transform.position, 0.15f, 70f, true);
									}
									if (ExitAreaInited == null && !Explore.BoardingFinished && !Explore.AbordageMode)
									{
										Explore.Singletone.FoliageReactOnIt[1].transform.position = hit.collider.transform.position;
									}
									H_camera.ShakeOnce(20f);
									H_Sound_Music.PlayClipAt(this.Explosions[UnityEngine.Random.Range(0, Explosions.Length)], hit.collider.transform.position, 1f, 0.3f, 1.8f);
								}
							}
						}
					}
					H_math.Fade(ref Explore.showAimWeight, 0f, 6f);
					H_math.Fade(ref IK_hand.WeightIK, 0f, 8f);
					H_math.Fade(ref CamZoom2, 57f, 70f);
					H_camera.CurCamera.GetComponent<Camera>().fieldOfView = CamZoom2;
					if (H_camera.Stereo3D)
					{
						H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = CamZoom2;
						H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = CamZoom2;
					}
				}
			}
		}
		// Death plays one random "Death0" to "Death4" clip once; PlayedDieANim is cleared again
		// when the movement branch runs.
		if (this.PlayerDied)
		{
			if (!this.PlayedDieANim)
			{
				this.PlayedDieANim = true;
				this.Pers.Play("Death" + UnityEngine.Random.Range(0, 5).ToString());
			}
		}
		else if (Explore.LockForChest)
		{
			if (this.ImStandWalkRun != 104)
			{
				this.ImStandWalkRun = 104;
				Explore.Singletone.Pers.Play("Chest", 0);
			}
		}
		else if (this.DamageAction > 0f)
		{
			// DamageAction is exactly 1 only on its first frame, set by DamagePlayer. That frame
			// plays a hurt sound and one of twelve hit clips. The character is pushed back during
			// the first half of the clip, and the reaction ends after 1.6 s once the clip is 90%
			// done.
			if (this.DamageAction == 1f)
			{
				if (WOMAN_PERS)
				{
					H_Sound_Music.PlayClipAt(this.HurtWoman[UnityEngine.Random.Range(0, this.HurtWoman.Length)], this.Personague.position, 1f, 0.08f, 0.25f);
				}
				else
				{
					H_Sound_Music.PlayClipAt(this.Hurt[UnityEngine.Random.Range(0, this.Hurt.Length)], this.Personague.position, 0.9f, 0.08f, 0.25f);
				}
				this.Z = UnityEngine.Random.Range(0, 12);
				this.Pers.Play("Hited (" + this.Z.ToString() + ")");
				this.ImStandWalkRun = 103;
			}
			this.DamageAction += Time.deltaTime;
			if (Pers.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
			{
				PersonagueRig.velocity = (-PersonagueSubRot.forward * 1.8f * Time.deltaTime);
			}
			if (DamageAction > 1.6f)
			{
				if (Pers.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
				{
					DamageAction = 0f;
				}
			}
		}
		else if (BlockAction > 0f)
		{
			// A block reaction works the same way: a grunt, a clang and sparks from the visible
			// rapier on the first frame, a pushback every frame, and an end after 1.6 s once the
			// clip is half done.
			if (BlockAction == 1f)
			{
				
				if (WOMAN_PERS)
				{
					H_Sound_Music.PlayClipAt(MightWoman[UnityEngine.Random.Range(0, MightWoman.Length)], this.Personague.position, 0.92f, 0.1f, 0.7f);
				}
				else
				{
					H_Sound_Music.PlayClipAt(this.Might[UnityEngine.Random.Range(0, Might.Length)], this.Personague.position, 0.8f, 0.1f, 0.7f);
				}
				H_Sound_Music.PlayClipAt(Explore.Singletone.BlockHit[UnityEngine.Random.Range(0, Explore.Singletone.BlockHit.Length)], this.Personague.position, 0.9f, 0.2f, 1.2f);
				if (this.Rapire.activeInHierarchy)
				{
					this.BlockSparks.Play();
					H_light.PutLight(this.BlockSparks.transform.position, 0.476f, 3f, H_light.colorSparks);
				}
				else
				{
					WOM_BlockSparks.Play();
					H_light.PutLight(this.WOM_BlockSparks.transform.position, 0.476f, 3f, H_light.colorSparks);
				}
				this.Z = UnityEngine.Random.Range(0, 16);
				this.Pers.Play("Block (" + this.Z.ToString() + ")");
				this.ImStandWalkRun = 101;
			}
			this.BlockAction += Time.deltaTime;
			PersonagueRig.velocity = (-PersonagueSubRot.forward * 1.8f * Time.deltaTime);
			if (this.BlockAction > 1.6f)
			{
				if (Pers.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
				{
					this.BlockAction = 0f;
				}
			}
		}
		else if (this.Block)
		{
			if (this.ImStandWalkRun != 102)
			{
				this.ImStandWalkRun = 102;
				this.Pers.SetTrigger("Block");
			}
		}
		else if (Explore.Attack > 0f)
		{
			// The first attack frame picks one of 36 swing clips. Listed clips lunge forward at
			// 0.5, 0.8 or 1.5, the rest stand still, and the velocity is scaled by frame time.
			if (Explore.Attack == 1f)
			{
				this.Z = UnityEngine.Random.Range(0, 36);
				this.Pers.Play("HQ_A (" + this.Z.ToString() + ")");
				this.ImStandWalkRun = 100;
			}
			Explore.Attack += Time.deltaTime;
			float speed = 0f;
			if (Z == 2 || Z == 3 || Z == 5 || Z == 8 || Z == 12 || Z == 13 || Z == 14 || Z == 16
				|| Z == 17 || Z == 18 || Z == 19 || Z == 23 || Z == 24 || Z == 25 || Z == 26)
			{
				speed = 0.5f;
			}
			if (Z == 11 || Z == 21 || Z == 22 || Z == 27 || Z == 28)
			{
				speed = 0.8f;
			}
            if (Z == 1 || Z == 4)
            {
				speed = 1.5f;
            }
			PersonagueRig.velocity = this.PersonagueSubRot.forward * speed * 1.4f * Time.deltaTime;
			if (Explore.Attack > 1.6f)
			{
				if (this.Pers.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.65f)
				{
					Explore.Attack = 0f;
				}
			}
		}
		else if (!this.PlayerDied)
		{
			// Opposite inputs cancel in a fixed order: up beats down and left beats right.
			this.PlayedDieANim = false;
			bool UP_KEY = Input.GetKey(settings.keys[0]) || Input.GetKey(settings.keys[10]) || this.PimpaOffset.y > 20f;
			bool DOWN_KEY = Input.GetKey(settings.keys[1]) || Input.GetKey(settings.keys[11]) || this.PimpaOffset.y < -20f;
			bool LEFT_KEY = Input.GetKey(settings.keys[2]) || Input.GetKey(settings.keys[12]) || this.PimpaOffset.x < -20f;
			bool RIGHT_KEY = Input.GetKey(settings.keys[3]) || Input.GetKey(settings.keys[13]) || this.PimpaOffset.x > 20f;
			// Running is the default. It needs both Shift keys up and each stick axis at or under
			// 20 or at 44 and above. Example: a stick x of 30 gives a walk, and the gamepad's
			// fixed 50 gives a run.
			bool walkOrRun = !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && (Mathf.Abs(this.PimpaOffset.x) <= 20f || Mathf.Abs(this.PimpaOffset.x) >= 44f) && (Mathf.Abs(this.PimpaOffset.y) <= 20f || Mathf.Abs(this.PimpaOffset.y) >= 44f);
			if (UP_KEY)
			{
				DOWN_KEY = false;
			}
			else
			{
				if (DOWN_KEY)
				{
					UP_KEY = false;
				}
			}
			if (LEFT_KEY)
			{
				RIGHT_KEY = false;
			}
			else
			{
				if (RIGHT_KEY)
				{
					LEFT_KEY = false;
				}
			}
			Vector3 MovingDir = Vector3.zero;
			if (UP_KEY)
			{
				MovingDir = this.PersonagueSubRot.forward;
			}
			else if (DOWN_KEY)
			{
				MovingDir = -this.PersonagueSubRot.forward;
			}
			if (LEFT_KEY)
			{
				if (MovingDir == Vector3.zero)
				{
					MovingDir = -this.PersonagueSubRot.right;
				}
				else
				{
					// Diagonals are scaled by 0.7, so the combined vector is about 0.99 long
					// instead of 1.41.
					MovingDir += -this.PersonagueSubRot.right;
					MovingDir *= 0.7f;
				}
			}
			else if (RIGHT_KEY)
			{
				if (MovingDir == Vector3.zero)
				{
					MovingDir = this.PersonagueSubRot.right;
				}
				else
				{
					MovingDir += this.PersonagueSubRot.right;
					MovingDir *= 0.7f;
				}
			}
			// Turn still left, wrapped from below −180. Example: Rot −10 and SmoothRot 200 give
			// −210, which becomes 150. Any busy action sets it to 0 so no turn animation plays.
			this.RotDelta = this.Rot - this.SmoothRot;
			this.RotDelta %= 360f;
			if (this.RotDelta < -180f)
			{
				this.RotDelta += 360f;
			}
			if (this.Block || this.AIM || Explore.Attack != 0f || this.showRapire != 0f || Explore.LockForChest || this.DamageAction != 0f)
			{
				this.RotDelta = 0f;
			}
			// Example: 20 degrees left to turn gives a RotSpeed of 20 × 0.09 = 1.8.
			this.Pers.SetFloat("RotSpeed", Mathf.Abs(this.RotDelta) * 0.09f);
			if (UP_KEY || DOWN_KEY || LEFT_KEY || RIGHT_KEY)
			{
				if (this.AIM)
				{
					// Speeds scaled by Scaler: walking and aiming walk about 0.63 × 0.9 × 0.238 ≈
					// 0.135, running about 1.19 × 0.9 × 0.238 ≈ 0.255.
					this.PersonagueRig.velocity = (MovingDir * 0.63f * 0.9f * Scaler);
					this.footstepFreq -= 0.3f * Time.deltaTime;
					if (this.ImStandWalkRun != 200)
					{
						this.ImStandWalkRun = 200;
						this.Pers.SetTrigger("AIMwalk");
					}
				}
				else if (walkOrRun)
				{
					if (Weapon)
					{
						this.PersonagueRig.velocity = (MovingDir * 1.19f * 0.9f * Scaler);
						if (UP_KEY && !LEFT_KEY && !RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 12)
							{
								this.ImStandWalkRun = 12;
								this.Pers.SetTrigger("EQrunW");
							}
						}
						else if (DOWN_KEY && !LEFT_KEY && !RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 13)
							{
								this.ImStandWalkRun = 13;
								this.Pers.SetTrigger("EQrunS");
							}
						}
						else if (LEFT_KEY && !DOWN_KEY && !UP_KEY)
						{
							if (this.ImStandWalkRun != 14)
							{
								this.ImStandWalkRun = 14;
								this.Pers.SetTrigger("EQrunA");
							}
						}
						else if (RIGHT_KEY && !DOWN_KEY && !UP_KEY)
						{
							if (this.ImStandWalkRun != 15)
							{
								this.ImStandWalkRun = 15;
								this.Pers.SetTrigger("EQrunD");
							}
						}
						else if (UP_KEY & LEFT_KEY && !RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 16)
							{
								this.ImStandWalkRun = 16;
								this.Pers.SetTrigger("EQrunWA");
							}
						}
						else if (UP_KEY && !LEFT_KEY && RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 17)
							{
								this.ImStandWalkRun = 17;
								this.Pers.SetTrigger("EQrunWD");
							}
						}
						else if (DOWN_KEY & LEFT_KEY && !RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 18)
							{
								this.ImStandWalkRun = 18;
								this.Pers.SetTrigger("EQrunSA");
							}
						}
						else if (DOWN_KEY && !LEFT_KEY && RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 19)
							{
								this.ImStandWalkRun = 19;
								this.Pers.SetTrigger("EQrunSD");
							}
						}
					}
					else
					{
						// Unarmed movement always goes along the body's forward, which Update has
						// already turned toward the input.
						this.PersonagueRig.velocity = (PersonagueSubRot.forward * 1.19f * 0.9f * Scaler);
						if (this.ImStandWalkRun != 3)
						{
							this.ImStandWalkRun = 3;
							this.Pers.SetTrigger("Run");
						}
					}
					this.footstepFreq -= 0.5f * Time.deltaTime;
				}
				else
				{
					if (Weapon)
					{
						this.PersonagueRig.velocity = (MovingDir * 0.63f * 0.9f * Scaler);
						if (UP_KEY && !LEFT_KEY && !RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 4)
							{
								this.ImStandWalkRun = 4;
								this.Pers.SetTrigger("EQwalkW");
							}
						}
						else if (DOWN_KEY && !LEFT_KEY && !RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 5)
							{
								this.ImStandWalkRun = 5;
								this.Pers.SetTrigger("EQwalkS");
							}
						}
						else if (LEFT_KEY && !DOWN_KEY && !UP_KEY)
						{
							if (this.ImStandWalkRun != 6)
							{
								this.ImStandWalkRun = 6;
								this.Pers.SetTrigger("EQwalkA");
							}
						}
						else if (RIGHT_KEY && !DOWN_KEY && !UP_KEY)
						{
							if (this.ImStandWalkRun != 7)
							{
								this.ImStandWalkRun = 7;
								this.Pers.SetTrigger("EQwalkD");
							}
						}
						else if (UP_KEY & LEFT_KEY && !RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 8)
							{
								this.ImStandWalkRun = 8;
								this.Pers.SetTrigger("EQwalkWA");
							}
						}
						else if (UP_KEY && !LEFT_KEY && RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 9)
							{
								this.ImStandWalkRun = 9;
								this.Pers.SetTrigger("EQwalkWD");
							}
						}
						else if (DOWN_KEY & LEFT_KEY && !RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 10)
							{
								this.ImStandWalkRun = 10;
								this.Pers.SetTrigger("EQwalkSA");
							}
						}
						else if (DOWN_KEY && !LEFT_KEY && RIGHT_KEY)
						{
							if (this.ImStandWalkRun != 11)
							{
								this.ImStandWalkRun = 11;
								this.Pers.SetTrigger("EQwalkSD");
							}
						}
					}
					else
					{
						this.PersonagueRig.velocity = (PersonagueSubRot.forward * 0.63f * 0.9f * Scaler);
						if (this.ImStandWalkRun != 2)
						{
							this.ImStandWalkRun = 2;
							this.Pers.SetTrigger("Walk");
						}
					}
					this.footstepFreq -= 0.3f * Time.deltaTime;
				}
			}
			else
			{
				// When standing still, turns larger than 1 degree trigger the turn-on-the-spot
				// clips. Idle plays only within ±0.1 degrees.
				if (this.AIM)
				{
					if (this.ImStandWalkRun != 201)
					{
						this.ImStandWalkRun = 201;
						this.Pers.SetTrigger("AIMidle");
					}
				}
				else if (Weapon)
				{
					if (this.RotDelta < -1f && this.ImStandWalkRun != 22)
					{
						this.ImStandWalkRun = 22;
						this.Pers.SetTrigger("EQRotCW");
					}
					if (this.RotDelta > 1f && this.ImStandWalkRun != 23)
					{
						this.ImStandWalkRun = 23;
						this.Pers.SetTrigger("EQRotCCW");
					}
				}
				else
				{
					if (this.RotDelta < -1f && this.ImStandWalkRun != 20)
					{
						this.ImStandWalkRun = 20;
						this.Pers.SetTrigger("RotCW");
					}
					if (this.RotDelta > 1f && this.ImStandWalkRun != 21)
					{
						this.ImStandWalkRun = 21;
						this.Pers.SetTrigger("RotCCW");
					}
				}
				if (!this.AIM && this.RotDelta >= -0.1f && this.RotDelta <= 0.1f)
				{
					if (Weapon)
					{
						if (this.ImStandWalkRun != 1)
						{
							this.ImStandWalkRun = 1;
							this.Pers.SetTrigger("EQidle");
						}
					}
					else if (this.ImStandWalkRun != 0)
					{
						this.ImStandWalkRun = 0;
						this.Pers.SetTrigger("Idle");
					}
				}
			}
		}
		// Draw and sheathe timeline set to 1 by EquipToggle. The blend layer rises until 1.3 and
		// falls after 1.7. Draw shows the rapier and pistol after 1.24, sheathe hides them after
		// 1.6, and the timeline ends after 2.
		if (this.showRapire > 0f)
		{
			if (this.showRapire < 1.3f)
			{
				H_math.Fade(ref showRapireWeight, 1f, 6f);
			}
			else if (this.showRapire > 1.7f)
			{
				H_math.Fade(ref showRapireWeight, 0f, 6f);
			}
			if (this.showRapire == 1f)
			{
				if (this.Weapon)
				{
					this.Pers.SetTrigger("Equip");
				}
				if (!this.Weapon)
				{
					this.Pers.SetTrigger("Unequip");
				}
			}
			this.showRapire += Time.deltaTime;
			if (this.Weapon)
			{
				if (this.showRapire > 1.24f)
				{
					this.Rapire.SetActive(true);
					this.WOM_Rapire.SetActive(true);
					this.Pistol.SetActive(PistolSelected != null && canUsePistol);
					this.WOM_Pistol.SetActive(PistolSelected != null && canUsePistol);
				}
			}
			else
			{
				if (this.showRapire > 1.6f)
				{
					this.Rapire.SetActive(false);
					this.Pistol.SetActive(false);
					this.WOM_Rapire.SetActive(false);
					this.WOM_Pistol.SetActive(false);
				}
			}
			if (this.showRapire > 2f)
			{
				this.showRapire = 0f;
				this.Pers.SetLayerWeight(1, 0f + Explore.showAimWeight);
			}
		}
		// Layer 1 weight is the aim weight plus the draw weight.
		this.Pers.SetLayerWeight(1, Explore.showAimWeight + Explore.showRapireWeight);
		// The sword colliders are live from 0.15 s into a swing until the clip is 65% done, on
		// both character models.
		bool MySwordVeryActive_DoDamage = ((Explore.Attack > 1.15f) && this.Weapon && this.Pers.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.65f);
		this.MySwordDamageGroupLeg.SetActive(MySwordVeryActive_DoDamage);
		this.MySwordDamageGroup.SetActive(MySwordVeryActive_DoDamage);
		this.WOM_MySwordDamageGroupLeg.SetActive(MySwordVeryActive_DoDamage);
		this.WOM_MySwordDamageGroup.SetActive(MySwordVeryActive_DoDamage);
	}

	/// <summary>
	/// Background work for the landing. Once per second it decides EnemyNear; every frame it runs
	/// the landing logic, fires barrage impacts, handles the cannon button and refill, and reloads
	/// the pistol. While a chest or the boarding result holds the player, only the cannon refill
	/// goes on.
	/// </summary>
	private void BackgroundMechanics()
	{
		if (!Explore.LockForChest && !NewControlling.singletone.BoardingResult.activeSelf)
		{
			this.EquipUnequipDecide += Time.deltaTime;
			if (this.EquipUnequipDecide > 1f)
			{
				this.EquipUnequipDecide = 0f;
				this.EnemyNear = false;
				
				if (AllEnemOrAllay != null)
				{
					foreach (Skeleton SK in AllEnemOrAllay)
					{
						// An enemy counts as near within a squared distance of 0.7 (about 0.84
						// units).
						if (Explore.AgrRadius > 0f && SK != null && SK.gameObject.activeSelf && !SK.Allay && SK.HP > 0f)
						{
							if ((SK.transform.position - this.Personague.position).sqrMagnitude < 0.7f)
							{
								this.EnemyNear = true;
								break;
							}
						}
					}
				}
				// An unopened chest within a squared distance of 0.02 (about 0.14) skips the
				// foliage check. Living destructible foliage within 0.03 (about 0.17) also counts
				// as near, so the weapon is drawn.
				bool ChestNear = false;
				if (!this.EnemyNear && !Explore.AbordageMode && Explore.AllChests != null)
				{
					foreach (ChestOpening CHC in Explore.AllChests)
					{
						if (CHC != null && !CHC.Take1)
						{
							if ((CHC.OpenArea.position - this.Personague.position).sqrMagnitude < 0.02f)
							{
								ChestNear = true;
								break;
							}
						}
					}
				}
				if (!ChestNear && !Explore.AbordageMode && Explore.AllFoliageDestr != null)
				{
					foreach (FoliageDestr FLR in Explore.AllFoliageDestr)
					{
						if (FLR != null && FLR.gameObject.activeSelf && FLR.HP > 0f)
						{
							if ((FLR.transform.position - this.Personague.position).sqrMagnitude < 0.03f)
							{
								this.EnemyNear = true;
								break;
							}
						}
					}
				}
				if(!ChestNear && Level_Type == 2 && !Winner && Personague.position.z > 1.98f)
                {
					EnemyNear = true;
                }
			}
			if (this.exploreLogic != null)
			{
				this.exploreLogic.UpdateBackgroundMechanics();
			}
			// Each follow-up impact waits a random 0.15 to 0.6 s. In the fort case it hits a
			// random fort target at double size; otherwise it lands up to ±0.35 × Scaler from the
			// previous point, on the ground.
			if (this.setSeveralCnt > 0)
			{
				this.setSeveral -= Time.deltaTime;
				if (this.setSeveral < 0f)
				{
					this.setSeveralCnt--;

					if (Level_Type == 8 && LandFortHP > 0)
					{
						this.setSeveral = UnityEngine.Random.Range(0.15f, 0.6f);
                        trace = FortShootTo.transform.GetChild(UnityEngine.Random.Range(0, FortShootTo.transform.childCount)).position;
						UnityEngine.Object.Instantiate<GameObject>(HitFromShipTelegraph, trace, Quaternion.Euler(90,0,0)).transform.localScale*=2;
					}
					else
					{
						this.setSeveral = UnityEngine.Random.Range(0.15f, 0.6f);
						trace.x += UnityEngine.Random.Range(-0.35f, 0.35f) * Scaler;
						trace.z += UnityEngine.Random.Range(-0.35f, 0.35f) * Scaler;
						if (FREE_EXPLORE)
						{
							this.trace = this.SetZcoordTerra(this.trace, this.ConnectedToTerrian, 0.00119f, false);
						}
						else
						{
							this.trace.y = this.SetZcoord(this.trace) + 0.00119f;
						}
						UnityEngine.Object.Instantiate<GameObject>(this.HitFromShipTelegraph, this.trace, H_math.ZeroAngle);
					}					
				}
			}
			// Cannons fire only on land, when fully reloaded and allowed. The fort case drops
			// seven follow-up impacts on fort targets. Otherwise the first impact lands 0.65 ×
			// Scaler ahead of the character, followed by four more. On free islands the ship must
			// be within a squared distance of 575 (about 24 units).
			if (!Explore.AbordageMode && this.CanonsReload.fillAmount >= 1f && canUseCannons)
			{
				if (Input.GetKeyDown(settings.keys[4]) || Input.GetKeyDown(settings.keys[14]) || this.UIBTN_SignalCanons || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[12]])
				{
					if (Level_Type == 8 && LandFortHP > 0)
					{
						this.CanonsIcon.color = Color.white * 0.7f;
						this.CanonsReload.fillAmount = 0f;
						this.trace = FortShootTo.transform.GetChild(UnityEngine.Random.Range(0, FortShootTo.transform.childCount)).position;
						this.setSeveral = UnityEngine.Random.Range(0.15f, 0.6f);
						this.setSeveralCnt = 7;
						UnityEngine.Object.Instantiate<GameObject>(this.HitFromShipTelegraph, trace, Quaternion.Euler(90, 0, 0)).transform.localScale *= 2;
					}
					else
					{
						bool IsShipNeer = true;
						if (FREE_EXPLORE)
						{
							IsShipNeer = (T_Core.MyShip.transform.position - Personague.position).sqrMagnitude < 575;
						}
						if (IsShipNeer)
						{
							this.CanonsIcon.color = Color.white * 0.7f;
							this.CanonsReload.fillAmount = 0f;
							this.trace = this.Personague.position + this.Personague.forward * 0.65f * Scaler + Vector3.up * 2f * Scaler;
							this.trace.x += UnityEngine.Random.Range(-0.07f, 0.07f) * Scaler;
							this.trace.z += UnityEngine.Random.Range(-0.07f, 0.07f) * Scaler;
							if (FREE_EXPLORE)
							{
								this.trace = this.SetZcoordTerra(this.trace, this.ConnectedToTerrian, 0.00119f, false);
							}
							else
							{
								this.trace.y = this.SetZcoord(this.trace) + 0.00119f;
							}
							this.setSeveral = UnityEngine.Random.Range(0.15f, 0.6f);
							this.setSeveralCnt = 4;
							UnityEngine.Object.Instantiate<GameObject>(this.HitFromShipTelegraph, this.trace, H_math.ZeroAngle);
						}
						else
						{
							H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar");
						}						
					}
				}
			}
			else
			{
				// Refills at 0.05 per second, so an empty bar takes 20 s. The icon turns bright
				// again when full.
				this.CanonsReload.fillAmount += 0.05f * Time.deltaTime;
				if (this.CanonsReload.fillAmount >= 1f)
				{
					this.CanonsIcon.color = Color.white;
				}
			}
			// Pistol reload. Example: a Reload of 4 refills from 0 in 4 s, then NeedReload clears
			// and the icon turns bright again.
			if (PistolSelected != null)
			{
				H_math.Fade(ref Explore.MicroReload, 0f, 1f);
				if (this.NeedReload)
				{
					this.Reload += 1f / PistolSelected.Reload * Time.deltaTime;
					if (this.Reload >= 1f)
					{
						this.NeedReload = false;
						this.Reload = 1f;
						this.UI_ShootIcon.color = Color.white;
					}
				}
				this.UI_ShootReload.fillAmount = this.Reload;
				return;
			}
		}
		else if (!Explore.AbordageMode && this.CanonsReload.fillAmount < 1f)
		{
			this.CanonsReload.fillAmount += 0.05f * Time.deltaTime;
			if (this.CanonsReload.fillAmount >= 1f)
			{
				this.CanonsIcon.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Starts the shot ray on the camera axis, as far out as the front of the player's capsule, so
	/// objects between the camera and the character are not hit.
	/// </summary>
	private Vector3 GetShootOrigin()
	{
		float magnitude = (PersonagueCol.bounds.center + Personague.transform.forward * PersonagueCol.radius - ExplorCamera.transform.position).magnitude;
		return ExplorCamera.transform.position + ExplorCamera.transform.forward * magnitude;
	}

	/// <summary>
	/// Turns the totem lights on or off together. On success it sets the chosen totem buff to 140
	/// and refreshes the buff display. It enables only the matching result event (GET on success,
	/// FAIL otherwise), disables the other, and resets the run position of both.
	/// </summary>
	public void EnaTotPow(bool Get = true)
	{
		this.TotLightBOTH.SetActive(Get);
		this.TotLightL.SetActive(Get);
		this.TotLightR.SetActive(Get);
		if (AwaitTotEnergy == -1)
		{
			AwaitTotEnergy = UnityEngine.Random.Range(0, 9);
		}
		if (Get)
		{
			SavesManager.Profile.totemBuffs[AwaitTotEnergy].Set(140);
			ConfigPanel.Singleton.RefreshBufs();
		}
		foreach (NewEvent nev in Events.Singletone.NewEventsList)
		{
			if (nev.ID == "DLC_TotPowerGET" || nev.ID == "DLC_TotPowerFAIL")
			{
				if((Get&&nev.ID == "DLC_TotPowerGET") || (nev.ID == "DLC_TotPowerFAIL" && !Get))
                {
					nev.ENABLE.Set(1);
				}
				else
                {
					nev.ENABLE.Set(0);
                }
				nev.EXE.Set(0);
				nev.debug_EXE = 0;
			}
		}
	}

	public List<EnemiesRankPrefabs> EnemiesTypes
	{
		get
		{
			return this.enemiesTypes;
		}
		set
		{
			this.enemiesTypes = value;
		}
	}

    public Text ArenaPointsText
    {
        get
        {
            return this.arenaPointsText;
        }
        set
        {
            this.arenaPointsText = value;
        }
    }

    public GameObject ArenaUI
    {
        get
        {
            return this.arenaUI;
        }
        set
        {
            this.arenaUI = value;
        }
    }

    public Text ArenaTimeLeftText
    {
        get
        {
            return this.arenaTimeLeftText;
        }
        set
        {
            this.arenaTimeLeftText = value;
        }
    }

    public List<EnemySettings> ArenaEnemyList
    {
        get
        {
            return this.arenaEnemyList;
        }
        set
        {
            this.arenaEnemyList = value;
        }
    }

	/// <summary>
	/// Codes from on-screen buttons: 0 attack pulse, 1/−1 block hold on/off, 2 cannon pulse, 3/4
	/// shoot hold on/off.
	/// </summary>
	public void SetUISignal(int a)
    {
		if (a == 0)
		{
			UIBTN_SignalAttakc = true;
		}
		if (a == 1)
		{
			UIBTN_SignalBlock = true;
		}
		if (a == -1)
		{
			UIBTN_SignalBlock = false;
		}
		if (a == 2)
		{
			UIBTN_SignalCanons = true;
		}
		if (a == 3)
		{
			UIBTN_SignalShoot = true;
		}
		if (a == 4)
		{
			UIBTN_SignalShoot = false;
		}
	}

	/// <summary>
	/// Blast at a point. Skeletons within radius × Scaler × 2.3 take full damage. On Level_Type 2,
	/// fire trails within radius × 1.1 × Scaler × 2 catch fire when Burn is set, or by a 2% chance.
	/// Rigidbodies within radius × 0.8 are pushed. The player is hit for 30 as a shot, which cannot
	/// be blocked. Example: radius 0.15 reaches skeletons within ≈0.082 and pushes within 0.12.
	/// </summary>
	public void SplashDamage(Vector3 coord, float radius, float Damage, bool Burn = false)
	{
		foreach (Skeleton skeleton in Explore.AllEnemOrAllay)
		{
			if (skeleton != null && skeleton.transform != null && skeleton.gameObject.activeSelf && skeleton.HP > 0f)
			{
				if ((skeleton.transform.position - coord).magnitude < radius * Scaler * 2.3f)
				{
					skeleton.DamageIt(Damage, false, false, null, true);
				}
			}
		}
		if (Level_Type==2)
		{
			if (Burn || UnityEngine.Random.value > 0.98f)
			{
				foreach (FireTrail FT in FindObjectsOfType(typeof(FireTrail)))
				{
					if (FT != null && FT.gameObject.activeSelf && !FT.Trail)
					{
						if ((FT.transform.position - coord).magnitude < (radius * 1.1f * Scaler) * 2.0f)
						{
							FT.BurnIt();
						}
					}
				}
			}
		}
		Collider[] array = Physics.OverlapSphere(coord, radius * 0.8f);
		if (array.Length != 0)
		{
			foreach (Collider collider_i in array)
			{
				if (collider_i != null && collider_i.GetComponent<Rigidbody>() != null)
				{
					collider_i.GetComponent<Rigidbody>().AddExplosionForce(0.4f, coord, radius * 1.2f, 0.02f, ForceMode.Impulse);
					// Each pushed "BOC" barrel has a 50% chance to explode in turn, calling this
					// method again with radius 0.15 and damage 70, so barrels can set off chains.
					if (collider_i.gameObject.name[0] == 'B' && collider_i.gameObject.name[1] == 'O' && collider_i.gameObject.name[2] == 'C' && UnityEngine.Random.value > 0.5f)
					{
						UnityEngine.Object.Instantiate<GameObject>(ExplosionPrefab, collider_i.transform.position,H_math.ZeroAngle);
						collider_i.gameObject.SetActive(false);
						H_light.PutLight(collider_i.transform.position + Vector3.up * 0.01f, 0.595f, 5f, H_light.colorBarrelExplosion);
						if (ExitAreaInited == null && !Explore.BoardingFinished)
						{
							Explore.Singletone.SplashDamage(collider_i.transform.position, 0.15f, 70f, true);
						}
						if (ExitAreaInited == null && !Explore.BoardingFinished && !Explore.AbordageMode)
						{
							Explore.Singletone.FoliageReactOnIt[1].transform.position = collider_i.transform.position;
						}
						H_camera.ShakeOnce(20f);
						H_Sound_Music.PlayClipAt(this.Explosions[UnityEngine.Random.Range(0, Explosions.Length)], collider_i.transform.position, 1f, 0.3f, 1.8f);
					}
				}
			}
		}
		if ((Personague.position - coord).magnitude < radius * Scaler * 2.3f)
		{
			this.DamagePlayer(30f, true,true);
		}
	}

	/// <summary>
	/// Flips between armed and unarmed, but only when no attack, block, aim or draw is in progress.
	/// Arming may start a random combat track if no music is playing. Disarming cancels aiming,
	/// resets the view to 57 and may stop the music on free islands. Both start the draw timeline.
	/// </summary>
	public void EquipToggle()
	{
		if (Explore.Attack == 0f && !this.Block && !this.AIM && this.showRapire == 0f)
		{
			if (this.Weapon == false)
			{
				this.Weapon = true;
				H_Sound_Music.PlayClipAt(Explore.Singletone.Equip, Explore.Singletone.Personague.position, 0.8f, 0.05f, 0.5f);
			}
			else
			{
				this.Weapon = false;
				H_Sound_Music.PlayClipAt(Explore.Singletone.UnEquip, Explore.Singletone.Personague.position, 0.8f, 0.05f, 0.5f);
			}
			if (this.Weapon)
			{
				if (H_Sound_Music.singletone.PlayIt == -1 && !Explore.AbordageMode)
				{
					if (UnityEngine.Random.value > 0.5f)
					{
						H_Sound_Music.playTrack(17);
					}
					else
					{
						H_Sound_Music.playTrack(18);
					}
				}
				this.showRapire = 1f;
				this.UI_Shoot.gameObject.SetActive(PistolSelected != null && canUsePistol);
				this.UI_block.SetActive(false);
				this.UI_hit.SetActive(false);
				this.UI_hitL.SetActive(false);
				return;
			}
			if (this.FREE_EXPLORE)
			{
				H_Sound_Music.playTrack(-1);
			}
			this.showRapire = 1f;
			Explore.MinShootTimer = 0f;
			this.AIM_breaked = true;
			IK_hand.WeightIK = 0f;
			Explore.showAimWeight = 0f;
			this.AIM = false;
			Explore.MicroReload = 0f;
			H_camera.CurCamera.GetComponent<Camera>().fieldOfView = 57f;
			this.UI_Shoot.gameObject.SetActive(false);
			this.UI_block.SetActive(false);
			this.UI_hit.SetActive(false);
			this.UI_hitL.SetActive(false);
		}
	}

	/// <summary>
	/// Finishes the start screen: stores the pistol (null for none), closes both choice screens,
	/// shows the HUD with the shoot and cannon buttons as allowed, locks and hides the cursor,
	/// turns on the foliage reactors, and unpauses. An aim in progress is marked as broken so it
	/// does not fire.
	/// </summary>
	public void SelectPistol(PistolData choose)
	{
		Explore.PistolSelected = choose;
		this.UI_PistolsPanel.gameObject.SetActive(false);
		this.UI_PistolsPanel.DestroyChildren();
		SwitchPers.SetActive(false);
		for (int i = 0; i < this.UI_HideShow.Length; i++)
		{
			this.UI_HideShow[i].SetActive(false);
		}
		this.UI_HPbarShadow.SetActive(true);
		this.UI_HPbar.SetActive(true);
		this.UI_CanonZalp.gameObject.SetActive(!Explore.AbordageMode && canUseCannons);
		this.UI_Target.gameObject.SetActive(true);
		if (this.AIM)
		{
			this.AIM_breaked = true;
		}
		this.UI_ShootReload.fillAmount = 1f;
		this.UI_Shoot.gameObject.SetActive(PistolSelected != null && canUsePistol);
		if (!this.Weapon)
		{
			this.UI_block.SetActive(false);
			this.UI_hit.SetActive(false);
			this.UI_hitL.SetActive(false);
		}
		if (PistolSelected != null && canUsePistol)
		{
			this.UI_ShootIcon.sprite = PistolSelected.Icon;
		}
		H_input.Hide_Cursor();
		Cursor.lockState = CursorLockMode.Locked;
		for (int i = 2; i < FoliageReactOnIt.Length; i++)
		{
			this.FoliageReactOnIt[i].gameObject.SetActive(true);
		}
		H_Core.Pause = false;
	}

	/// <summary>
	/// Returns the point placed on the terrain height, minus the fixed offset between terrain and
	/// world space, plus offset. In a town, a downward ray from 20 units above against the pier
	/// layer can raise the point onto the pier. Without a terrain, the point is returned unchanged.
	/// </summary>
	public Vector3 SetZcoordTerra(Vector3 what, Terrain terr, float offset = 0f, bool CheckPirs = false)
	{
		if (terr == null)
		{
			Debug.LogError("No terrain in SetZcoordTerra");
			return what;
		}
		float block_value = terr.SampleHeight(what) - 15.7f - 0.19929f;
		if (CheckPirs && TerrianIniterDet.Nearest != null && TerrianIniterDet.Nearest.Town)
		{
			Vector3 start = what + Vector3.up * 20;
			RaycastHit hit;
			if (Physics.Raycast(start, Vector3.down, out hit, 40f, this.PirsTown))
			{
				start = hit.point;
				if (start.y > block_value)
				{
					block_value = start.y;
				}
			}
		}
		what.y = block_value + offset;
		return what;
	}

	/// <summary>
	/// Deck height for the boarding fight, taken from fixed ramps for each hull. Points left of the
	/// player ship's BoardingSizer use the enemy hull, with x and z mirrored because the enemy is
	/// turned 180 degrees. The base deck height is 0.2293, raised over sloped stretches of local z.
	/// Example (hull 3): z 0.32 gives 0.2293 + (0.0687 / 0.0675) × 0.033 ≈ 0.263. Without a
	/// boarding, the position is returned unchanged.
	/// </summary>
	private Vector3 CharacterMovementOnShip(Transform character, float offset)
	{
		if (T_Core.MyShip == null)
		{
			return character.position;
		}
		if (T_Core.MyShip.UnderAbordage == null)
		{
			return character.position;
		}
		Vector3 local = character.position - T_Core.MyShip.transform.position;
		Transform boardingSizer = T_Core.MyShip.BoardingSizer;
		float block_value = 0.2293f;
		int caseType = T_Core.MyShip.CaseIndex;
		if (local.x < boardingSizer.transform.localPosition.x)
		{
			caseType = T_Core.MyShip.UnderAbordage.CaseIndex;
			local = character.position - T_Core.MyShip.UnderAbordage.transform.position;
			boardingSizer = T_Core.MyShip.UnderAbordage.BoardingSizer;
			local.x *= -1f;
			local.z *= -1f;
		}
		// Example: z 0.32 gives 0.2293 + 1.4763942 × 0.025 ≈ 0.266; past 0.3416 the value is
		// 0.295.
		if (caseType == 2)
		{
			if (local.z >= 0.295f && local.z <= 0.3416f)
			{
				block_value = 0.2293f + 1.4763942f * (local.z - 0.295f);
			}
			else if (local.z > 0.3416f)
			{
				block_value = 0.295f;
			}
		}
		else if (caseType == 3)
		{
			float point_a = 0.2293f;
			float point_b = 0.298f;
			float frameBack = 0.287f;
			float frameForward = 0.3545f;
			if (local.z >= frameBack && local.z <= frameForward)
			{
				block_value = point_a + (point_b - point_a) / (frameForward - frameBack) * (local.z - frameBack);
			}
			else if (local.z > frameForward)
			{
				block_value = point_b;
			}
		}
		else if (caseType == 4)
		{
			float point_a = 0.2303f;
			float point_b = 0.294f;
			float frameBack = 0.318f;
			float frameForward = 0.3832f;
			if (local.z >= frameBack && local.z <= frameForward)
			{
				block_value = point_a + (point_b - point_a) / (frameForward - frameBack) * (local.z - frameBack);
			}
			else if (local.z > frameForward)
			{
				block_value = point_b;
			}
		}
		else if (caseType == 5)
		{
			float point_a = 0.229f;
			float point_b = 0.297f;
			float point_c = 0.275f;
			float frameForward = 0.3175f;
			float frameForward_count = 0.3879f;
			float frameBack = -0.3303f;
			float frameBack_count = -0.3802f;
			if (local.z >= frameForward && local.z <= frameForward_count)
			{
				block_value = point_a + (point_b - point_a) / (frameForward_count - frameForward) * (local.z - frameForward);
			}
			else if (local.z >= frameBack_count && local.z <= frameBack)
			{
				block_value = point_a + (point_c - point_a) / (frameBack_count - frameBack) * (local.z - frameBack);
			}
			else if (local.z > frameForward_count)
			{
				block_value = point_b;
			}
			else if (local.z < frameBack_count)
			{
				block_value = point_c;
			}
		}
		else if (caseType == 6)
		{
			float point_a = 0.2285f;
			float point_b = 0.305f;
			float point_c = 0.28f;
			float point_d = 0.354f;
			float frameForward = 0.3384f;
			float frameForward_count = 0.4153f;
			float frameForwardPlus = 0.5547f;
			float frameForwardPlus_count = 0.6091f;
			float frameBack = -0.4153f;
			float frameBack_count = -0.4719f;
			if (local.z >= frameForward && local.z <= frameForward_count)
			{
				block_value = point_a + (point_b - point_a) / (frameForward_count - frameForward) * (local.z - frameForward);
			}
			else if (local.z >= frameForwardPlus && local.z <= frameForwardPlus_count)
			{
				block_value = point_b + (point_d - point_b) / (frameForwardPlus_count - frameForwardPlus) * (local.z - frameForwardPlus);
			}
			else if (local.z >= frameBack_count && local.z <= frameBack)
			{
				block_value = point_a + (point_c - point_a) / (frameBack_count - frameBack) * (local.z - frameBack);
			}
			else if (local.z > frameForwardPlus_count)
			{
				block_value = point_d;
			}
			else if (local.z > frameForward_count)
			{
				block_value = point_b;
			}
			else if (local.z < frameBack_count)
			{
				block_value = point_c;
			}
		}
		else if (caseType == 7)
		{
			float point_a = 0.2293f;
			float point_b = 0.313f;
			float point_c = 0.2889f;
			float point_d = 0.366f;
			float frameForward = 0.502f;
			float frameForward_count = 0.597f;
			float frameForwardPlus = 0.728f;
			float frameForwardPlus_count = 0.797f;
			float frameBack = -0.4727f;
			float frameBack_count = -0.54f;
			if (local.z >= frameForward && local.z <= frameForward_count)
			{
				block_value = point_a + (point_b - point_a) / (frameForward_count - frameForward) * (local.z - frameForward);
			}
			else if (local.z >= frameForwardPlus && local.z <= frameForwardPlus_count)
			{
				block_value = point_b + (point_d - point_b) / (frameForwardPlus_count - frameForwardPlus) * (local.z - frameForwardPlus);
			}
			else if (local.z >= frameBack_count && local.z <= frameBack)
			{
				block_value = point_a + (point_c - point_a) / (frameBack_count - frameBack) * (local.z - frameBack);
			}
			else if (local.z > frameForwardPlus_count)
			{
				block_value = point_d;
			}
			else if (local.z > frameForward_count)
			{
				block_value = point_b;
			}
			else if (local.z < frameBack_count)
			{
				block_value = point_c;
			}
		}
		else if (caseType == 8)
		{
			float point_a = 0.2293f;
			float point_b = 0.316f;
			float point_c = 0.2913f;
			float point_d = 0.3707f;
			float frameForward = 0.4949f;
			float frameForward_count = 0.5848f;
			float frameForwardPlus = 0.7226f;
			float frameForwardPlus_count = 0.7986f;
			float frameBack = -0.4992f;
			float frameBack_count = -0.5679f;
			if (local.z >= frameForward && local.z <= frameForward_count)
			{
				block_value = point_a + (point_b - point_a) / (frameForward_count - frameForward) * (local.z - frameForward);
			}
			else if (local.z >= frameForwardPlus && local.z <= frameForwardPlus_count)
			{
				block_value = point_b + (point_d - point_b) / (frameForwardPlus_count - frameForwardPlus) * (local.z - frameForwardPlus);
			}
			else if (local.z >= frameBack_count && local.z <= frameBack)
			{
				block_value = point_a + (point_c - point_a) / (frameBack_count - frameBack) * (local.z - frameBack);
			}
			else if (local.z > frameForwardPlus_count)
			{
				block_value = point_d;
			}
			else if (local.z > frameForward_count)
			{
				block_value = point_b;
			}
			else if (local.z < frameBack_count)
			{
				block_value = point_c;
			}
		}
		else if (caseType == 10)
		{
			float point_a = 0.2263f;
			float point_b = 0.313f;
			float point_c = 0.313f;
			float point_d = 0.3511f;
			float point_e = 0.4294f;
			float point_f = 0.4433f;
			float frameForwardMap = -0.0342f;
			float frameForwardMap_count = 0.0388f;
			float frameForward = 0.4271f;
			float frameForward_count = 0.4627f;
			float frameForwardPlus = 0.5208f;
			float frameForwardPlus_count = 0.5862f;
			float frameForwardPlusPlus = 0.8243f;
			float frameBack = -0.3286f;
			float frameBack_count = -0.4022f;
			if (local.z >= frameForwardMap && local.z <= frameForwardMap_count)
			{
				block_value = point_a + (point_b - point_a) / (frameForwardMap_count - frameForwardMap) * (local.z - frameForwardMap);
			}
			else if (local.z >= frameForward && local.z <= frameForward_count)
			{
				block_value = point_b + (point_d - point_b) / (frameForward_count - frameForward) * (local.z - frameForward);
			}
			else if (local.z >= frameForwardPlus && local.z <= frameForwardPlus_count)
			{
				block_value = point_d + (point_e - point_d) / (frameForwardPlus_count - frameForwardPlus) * (local.z - frameForwardPlus);
			}
			else if (local.z >= frameForwardPlus_count && local.z <= frameForwardPlusPlus)
			{
				block_value = point_e + (point_f - point_e) / (frameForwardPlusPlus - frameForwardPlus_count) * (local.z - frameForwardPlus_count);
			}
			else if (local.z >= frameBack_count && local.z <= frameBack)
			{
				block_value = point_a + (point_c - point_a) / (frameBack_count - frameBack) * (local.z - frameBack);
			}
			else if (local.z > frameForward_count)
			{
				block_value = point_d;
			}
			else if (local.z > frameForwardMap_count)
			{
				block_value = point_b;
			}
			else if (local.z < frameBack_count)
			{
				block_value = point_c;
			}
		}
		else if (caseType == 11)
		{
			float point_a = 0.2293f;
			float point_b = 0.2417f;
			float point_c = 0.2461f;
			float point_d = 0.3079f;
			float frameForwardMap = 0.006f;
			float frameForwardMap_count = 0.0165f;
			float frameForward = 0.2622f;
			float frameForward_count = 0.2924f;
			float frameBack = -0.3673f;
			float frameBack_count = -0.4654f;
			if (local.z >= frameForwardMap && local.z <= frameForwardMap_count)
			{
				block_value = point_a + (point_b - point_a) / (frameForwardMap_count - frameForwardMap) * (local.z - frameForwardMap);
			}
			else if (local.z >= frameForward && local.z <= frameForward_count)
			{
				block_value = point_b + (point_d - point_b) / (frameForward_count - frameForward) * (local.z - frameForward);
			}
			else if (local.z >= frameBack_count && local.z <= frameBack)
			{
				block_value = point_a + (point_c - point_a) / (frameBack_count - frameBack) * (local.z - frameBack);
			}
			else if (local.z > frameForward_count)
			{
				block_value = point_d;
			}
			else if (local.z > frameForwardMap_count)
			{
				block_value = point_b;
			}
			else if (local.z < frameBack_count)
			{
				block_value = point_c;
			}
		}
		else if (caseType == 12)
		{
			float point_a = 0.2293f;
			float point_b = 0.3155f;
			float point_c = 0.2869f;
			float point_d = 0.3213f;
			float frameForwardMap = 0.187f;
			float frameForwardMap_count = 0.3196f;
			float frameForward = -0.0302f;
			float frameBack = -0.5066f;
			float frameBack_count = -0.5066f;
			float frameBackPlus = -0.7143f;
			if (local.z >= frameForwardMap && local.z <= frameForwardMap_count)
			{
				block_value = point_a + (point_b - point_a) / (frameForwardMap_count - frameForwardMap) * (local.z - frameForwardMap);
			}
			else if (local.z >= frameBack && local.z <= frameForward)
			{
				block_value = point_a + (point_c - point_a) / (frameBack - frameForward) * (local.z - frameForward);
			}
			else if (local.z <= frameBack_count)
			{
				block_value = point_c + (point_d - point_c) / (frameBackPlus - frameBack_count) * (local.z - frameBack_count);
			}
			else if (local.z > frameForwardMap_count)
			{
				block_value = point_b;
			}
		}
		// Hull 13 uses its own profile, with the base height 0.222 wherever no ramp applies.
		if (caseType == 13)
		{
			float point_a = 0.222f;
			float point_b = 0.3353f;
			float point_b2 = 0.2947f;
			float point_c = 0.2748f;
			float point_d = 0.222f;
			float point_e = 0.2996f;
			float point_f = 0.3218f;
			float frameForwardMap = 0.08218f;
			float frameForwardMap_count = 0.62f;
			float frameForward = 0.065097f;
			float frameBack = 0.023881f;
			float frameBack_count = -0.0227f;
			float frameBackPlusPlus = -0.2462f;
			float frameBackPlusPlusPlus = -0.3f;
			float frameBackPlusPlusPlusPlus = -0.51f;
			if (local.z >= frameForwardMap && local.z <= frameForwardMap_count)
			{
				block_value = point_b2 + (point_b - point_b2) / (frameForwardMap_count - frameForwardMap) * (local.z - frameForwardMap);
			}
			else if (local.z >= frameForward && local.z <= frameForwardMap)
			{
				block_value = point_c + (point_b2 - point_c) / (frameForwardMap - frameForward) * (local.z - frameForward);
			}
			else if (local.z >= frameBack && local.z <= frameForward)
			{
				block_value = point_c;
			}
			else if (local.z >= frameBack_count && local.z <= frameBack)
			{
				block_value = point_d + (point_c - point_d) / (frameBack - frameBack_count) * (local.z - frameBack_count);
			}
			else if (local.z >= frameBackPlusPlusPlus && local.z <= frameBackPlusPlus)
			{
				block_value = point_d + (point_e - point_d) / (frameBackPlusPlusPlus - frameBackPlusPlus) * (local.z - frameBackPlusPlus);
			}
			else if (local.z >= frameBackPlusPlusPlusPlus && local.z <= frameBackPlusPlusPlus)
			{
				block_value = point_e + (point_f - point_e) / (frameBackPlusPlusPlusPlus - frameBackPlusPlusPlus) * (local.z - frameBackPlusPlusPlus);
			}

			else
			{
				block_value = point_a;
			}
		}
		// On the hull 13 base deck, a center strip rises. It is at full height 0.25771 within 0.03
		// of the BoardingSizer x and tapers to 0.222 at 0.08, ramping in at both z ends. Example:
		// 0.055 off center gives a top of 0.222 + 0.03571 × 0.5 ≈ 0.240.
		if (caseType == 13)
		{
			float point_a = 0.222f;
			float point_b = 0.25771f;
			float point_c = -0.03966f;
			float point_d = -0.05423f;
			float point_e = -0.226594f;
			float point_f = -0.211939f;
			float point_g = 0.03f;
			float point_h = 0.08f;
			if (block_value == point_a)
			{
				float end;
				float y = Math.Abs(boardingSizer.transform.localPosition.x - local.x);
				if (y <= point_h)
				{
				    if (y <= point_g)
				    {
					    end = point_b;
				    } 
				    else
				    {
						end = point_a + (point_b - point_a) * (point_h - y) / (point_h - point_g);
					}
					if (local.z >= point_d && local.z <= point_c)
					{
						block_value = point_a + (end - point_a) / (point_d - point_c) * (local.z - point_c);
					}
					else if (local.z >= point_e && local.z <= point_f)
					{
						block_value = point_a + (end - point_a) / (point_f - point_e) * (local.z - point_e);
					}
					else if (local.z > point_f && local.z < point_d)
					{
						block_value = end;
					}
				}
			}
		}
		else
		{
			// On other hulls, low deck values get a center bump of 0.45 × (0.07 − distance from
			// center), never below zero. Example: 0.03 off center adds 0.018.
			if (block_value <= 0.2417f)
			{
				float ThisShipX = Math.Abs(boardingSizer.transform.localPosition.x - local.x);
				ThisShipX = 0.07f - ThisShipX;
				if (ThisShipX < 0)
				{
					ThisShipX = 0;
				}
				block_value = block_value + ThisShipX * 0.45f;
			}
		}
		Vector3 TargetCoord = character.position;
		TargetCoord.y = block_value + offset;
		return TargetCoord;
	}

	/// <summary>
	/// Sets a transform's height for the current mode: terrain and piers on free islands (nothing
	/// happens if there is no terrain), the deck profile in boarding, otherwise the fixed landing
	/// profile.
	/// </summary>
	public void SetZcoord(Transform what, float offset = 0f, bool CheckPirs = false)
	{
		if (FREE_EXPLORE)
		{
			if (this.ConnectedToTerrian != null)
			{
				Vector3 MeMeMe = what.position;
				float block_value = this.ConnectedToTerrian.SampleHeight(MeMeMe) - 15.7f - 0.19929f;
				if (CheckPirs && TerrianIniterDet.Nearest != null && TerrianIniterDet.Nearest.Town)
				{
					Vector3 start = what.position + Vector3.up * 20;
					RaycastHit hit;
					if (Physics.Raycast(start, Vector3.down, out hit, 40f, this.PirsTown))
					{
						start = hit.point;
						if (start.y > block_value)
						{
							block_value = start.y;
						}
					}
				}
				MeMeMe.y = block_value + offset;
				what.position = MeMeMe;
				return;
			}
		}
		else
		{
			if (Explore.AbordageMode)
			{
				what.position = CharacterMovementOnShip(what, offset);
				return;
			}
			// The fixed profile works in unscaled z. Base height 0.1 ramps to 0.321 over
			// 5.227–5.391 and to 0.537 over 8.214–8.386. The bridge from 12.492 to 14.509 climbs
			// to 1.121 less a RADsin sag of up to 0.2 whose argument runs from 0 to PI, and 1.121
			// applies beyond that. The result is multiplied by Scaler again.
			float map = 0.537f;
			float map2 = 0.321f;
			Vector3 CurrentCoord = what.position / Scaler;
			float block_value = 0.1f;
			if (CurrentCoord.z >= 5.227f && CurrentCoord.z <= 5.391f)
			{
				block_value = 0.1f + (map2 - 0.1f) / 0.16399956f * (CurrentCoord.z - 5.227f);
			}
			else if (CurrentCoord.z >= 8.214f && CurrentCoord.z <= 8.386f)
			{
				block_value = map2 + (map - map2) / 0.17199993f * (CurrentCoord.z - 8.214f);
			}
			else if (CurrentCoord.z >= 12.492f && CurrentCoord.z <= 14.509f)
			{
				block_value = map + (1.121f - map) / 2.0170002f * (CurrentCoord.z - 12.492f);
				block_value -= H_math.RADsin((CurrentCoord.z - 12.492f) / 2.017f * H_math.PI) * 0.2f;
			}
			else if (CurrentCoord.z > 14.509f)
			{
				block_value = 1.121f;
			}
			else if (CurrentCoord.z > 8.386f)
			{
				block_value = map;
			}
			else if (CurrentCoord.z > 5.391f)
			{
				block_value = map2;
			}
			Vector3 TargetCoord = what.position;
			TargetCoord.y = block_value * Scaler + offset;
			what.position = TargetCoord;
		}
	}

	/// <summary>
	/// The same fixed profile, but returning the height only; cannon targeting uses it outside free
	/// islands.
	/// </summary>
	public float SetZcoord(Vector3 what)
	{
		float map = 0.537f;
		float map2 = 0.321f;
		what /= Scaler;
		float block_value = 0.1f;
		if (what.z >= 5.227f && what.z <= 5.391f)
		{
			block_value = 0.1f + (map2 - 0.1f) / 0.16399956f * (what.z - 5.227f);
		}
		else if (what.z >= 8.214f && what.z <= 8.386f)
		{
			block_value = map2 + (map - map2) / 0.17199993f * (what.z - 8.214f);
		}
		else if (what.z >= 12.492f && what.z <= 14.509f)
		{
			block_value = map + (1.121f - map) / 2.0170002f * (what.z - 12.492f);
			block_value -= H_math.RADsin((what.z - 12.492f) / 2.017f * H_math.PI) * 0.2f;
		}
		else if (what.z > 14.509f)
		{
			block_value = 1.121f;
		}
		else if (what.z > 8.386f)
		{
			block_value = map;
		}
		else if (what.z > 5.391f)
		{
			block_value = map2;
		}
		return block_value * Scaler;
	}

	private void HideAllIn_UI_LAND()
	{
		int childCount = UI_Land.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			this.UI_Land.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Applies damage to the player. A held block against melee, when no draw is running, reduces
	/// the hit to 1–2 and starts a block reaction. While a draw is running the full hit lands with
	/// no reaction. With Ouch, a hit reaction starts, any attack is cancelled and aiming breaks.
	/// Without it there is a 50% chance of a hurt sound. The HP slider falls, the boarding result
	/// is checked again, and at 0 or below the player dies.
	/// </summary>
	public void DamagePlayer(float Value, bool IsShoot = false, bool Ouch = true)
	{
		if (this.PlayerDied || Explore.LockForChest)
		{
			return;
		}
		if (this.Block && !IsShoot && this.showRapire == 0f)
		{
			Value = UnityEngine.Random.Range(1f, 2f);
			this.BlockAction = 1f;
		}
		else if (this.showRapire == 0f)
		{
			if (!IsShoot)
			{
				H_Sound_Music.PlayClipAt(Explore.Singletone.SwordHit[UnityEngine.Random.Range(0, Explore.Singletone.SwordHit.Length)], this.Personague.position, 1f, 0.3f, 1f);
			}
			if (Ouch)
			{
				if (this.DamageAction == 0f)
				{
					this.DamageAction = 1f;
				}
				Attack = 0f;
				if (this.AIM)
				{
					Explore.MinShootTimer = 0f;
					this.AIM_breaked = true;
					IK_hand.WeightIK = 0f;
					Explore.showAimWeight = 0f;
					Explore.showRapireWeight = 0f;
					this.AIM = false;
					Explore.MicroReload = 0f;
				}
			}
			else if (UnityEngine.Random.value > 0.5f)
			{
				if (WOMAN_PERS)
				{
					H_Sound_Music.PlayClipAt(this.HurtWoman[UnityEngine.Random.Range(0, this.HurtWoman.Length)], this.Personague.position, 1f, 0.08f, 0.25f);
				}
				else
				{
					H_Sound_Music.PlayClipAt(this.Hurt[UnityEngine.Random.Range(0, this.Hurt.Length)], this.Personague.position, 0.9f, 0.08f, 0.25f);
				}
			}
		}
		// The captain lock removes the damage after the reactions above have played.
		if (isLockedMyCaptainHP)
		{
			Value = 0f;
		}
		this.UI_HP.value -= Value;
		this.RefreshForcesBar();
		// On death, pending reactions are cleared, the land HUD is hidden, the forces bar is
		// shown, and every camera returns to a field of view of 57.
		if (this.UI_HP.value <= 0f)
		{
			this.DamageAction = 0f;
			this.BlockAction = 0f;
			this.PlayerDied = true;
			this.HideAllIn_UI_LAND();
			this.ForcesBar.SetActive(true);
			H_camera.CurCamera.GetComponent<Camera>().fieldOfView = 57f;
			if (H_camera.Stereo3D)
			{
				H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = 57f;
				H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = 57f;
			}
		}
	}
}
