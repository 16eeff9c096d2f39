/*
 * Runs a scripted first battle as a per-frame state machine: LateUpdate calls QuestLogic, which
 * switches on the shared state field. A state moves forward in one of three ways: directly in
 * QuestLogic, in a callback from a tutorial text window, or from a player-shoot event handler.
 * While a window, timer or event is pending, state is parked at None so no case runs again. Launch
 * must run first: it locks controls through SetQuestParametrs and builds a throwaway profile.
 * ExitTutorial or SkipTutorial later restores everything, and LoadProfile reloads the real save.
 */
using System.Collections;
using SimpleFogOfWar;
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuest0 : AbstractQuest
{
	public enum States
	{
		None = 0,
		SpawnEnemy = 1,
		QuestPreparation = 2,
		CameraRotation = 3,
		LegendInformation = 4,
		WaitForEnemyInTelegraf = 5,
		ShootInformation = 6,
		WaitForPlayetShootFirstTime = 7,
		WaitAfterShoot = 8,
		ShowReloadInformation = 9,
		WaitForAccuracy = 10,
		WaitForPlayerShootSecondTime = 11,
		WaitForReload = 12,
		WaitForFullAccuracy = 13,
		AutoShoot = 14,
		KillEnemyAndWait3Sec = 15,
		PreparationForKraken = 16,
		WaitForKraken = 17,
		SpawnKraken = 18,
		WaitForShipDestroyed = 19,
		ExitTutorial = 20
	}

	/// <summary>
	/// Static flag set for the tutorial's duration. Launch sets it, and both ExitTutorial and
	/// SkipTutorial clear it.
	/// </summary>
	public static bool isStartQuest;

	[SerializeField]
	private Sprite[] sprites;

	[SerializeField]
	private GameObject kraken;

	/// <summary>
	/// Instance spawned by SpawnKraken. OnDestroy and ExitTutorial destroy it.
	/// </summary>
	private GameObject krakenInited;

	private Ship enemyShip;

	private HighlightInterface highlight;

	private SaveDataProfile profile;

	private States state;

	/// <summary>
	/// Seconds spent in CameraRotation. It is never reset, so that phase runs only once.
	/// </summary>
	private float timer;

	/// <summary>
	/// Analytics counter, read and then incremented by each event. In normal order this gives
	/// 0_tut_start, 1_tut_legend, 2_tut_1st_shoot, 3_tut_reload, 4_tut_accuracy, 5_tut_waitKraken
	/// and 6_tut_complete.
	/// </summary>
	private int tut_msg_step;

	public override void Launch()
	{
		tut_msg_step = 0;
		InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);
		Analytics.singletone.EventTutorial(tut_msg_step++ + "_tut_start");
		// Free camera mode is switched off so the scripted camera rotation controls the view.
		if (H_camera.FreeCameraMode)
		{
			H_camera.ToggleFreeCamera();
		}
		SetQuestParametrs(active: true);
		Events.Singletone.DisableAllFightBars();
		highlight = NEW_UI_aditional.singletne.highlightInterface;
		// The fake profile replaces the player's real one until LoadProfile reloads the save at
		// the end.
		CreateFakeProfile();
		ConfigPanel.Singleton.SetSpecialProfile(profile);
		// The map ship point and its virtual copy get the same fixed start position.
		NewGlobalMap.singletone.ShipPoint.position = (NewGlobalMap.singletone.ShipPointVirtual = new Vector3(0.117f, 0f, -0.26f));
		// State keeps its default None until the sea-load callback fires, so QuestLogic does
		// nothing until then.
		LoadSea(States.SpawnEnemy);
		isStartQuest = true;
	}

	private void LateUpdate()
	{
		// Runs every frame before QuestLogic, so notifications stay suppressed throughout the
		// tutorial.
		FasterReload();
		HideAllNotify();
		QuestLogic();
	}

	private void OnDestroy()
	{
		// All three handlers are unsubscribed here, so destruction at any stage, including
		// EndQuest on reset, leaves no dangling event subscriptions.
		InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShooted);
		InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShootedSecondTime);
		InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
		if (krakenInited != null)
		{
			Object.Destroy(krakenInited);
		}
		if (enemyShip != null)
		{
			Object.Destroy(enemyShip.gameObject);
		}
	}

	private void QuestLogic()
	{
		switch (state)
		{
		default:
			return;
		case States.SpawnEnemy:
			SpawnEnemy();
			return;
		case States.QuestPreparation:
			// Waits frame by frame until the player's ship exists.
			if (!(T_Core.MyShip == null))
			{
				Preparation();
				T_Core.MyShip.lockOnTarget = true;
				Ship.isEnableFixedUpdate = true;
				// The 2 s wait parks state at None, which stops this case from running Preparation
				// and starting new coroutines every frame.
				StartCoroutine(WaitSeconds(2f, States.CameraRotation));
			}
			return;
		case States.CameraRotation:
			// Runs for about 3 s, plus up to one frame. Starting from the 360 set in Preparation,
			// Rot_Z falls by about 150 to roughly 210, Rot_X rises by about 12 and Zoom by about
			// 3.
			if (timer < 3f)
			{
				RotateCameraTowardsEnemy();
				timer += Time.deltaTime;
			}
			else
			{
				state = States.LegendInformation;
			}
			return;
		case States.LegendInformation:
			ShowLegendInformation(States.WaitForEnemyInTelegraf);
			Analytics.singletone.EventTutorial(tut_msg_step++ + "_tut_legend");
			return;
		case States.WaitForEnemyInTelegraf:
			if (enemyShip == null)
			{
				Log.OutError("TutorialQuest0.QuestLogic() WaitForEnemyInTelegraf  enemyShip is null");
			}
			else if (enemyShip.PrecisionImage.gameObject.activeSelf)
			{
				NEW_UI_aditional.singletne.hideFight = false;
				SelectShootButton();
				state = States.ShootInformation;
			}
			return;
		case States.ShootInformation:
			ShowShootInformation(States.WaitForPlayetShootFirstTime);
			Analytics.singletone.EventTutorial(tut_msg_step++ + "_tut_1st_shoot");
			// ShowShootInformation has already set state to None, so this subscription happens
			// only once.
			InGameEventManager.Subsribe(InGameEvents.OnPlayerShoot, PlayerShooted);
			return;
		case States.WaitForPlayetShootFirstTime:
			// Re-applied every frame to hold time frozen until PlayerShooted sets it back to 1.
			H_Core.SetSlowMo(0f);
			return;
		case States.WaitAfterShoot:
			// The first-shot handler is dropped here so the later second shot cannot trigger it
			// again.
			InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShooted);
			StartCoroutine(WaitSeconds(2f, States.ShowReloadInformation));
			return;
		case States.ShowReloadInformation:
			ShowReloadInformation(States.WaitForAccuracy);
			Analytics.singletone.EventTutorial(tut_msg_step++ + "_tut_reload");
			return;
		case States.WaitForAccuracy:
			if (enemyShip == null)
			{
				Log.OutError("TutorialQuest0.QuestLogic() WaitForAccuracy  enemyShip is null");
			}
			else if (enemyShip.PrecisionImage.fillAmount > 0f)
			{
				H_Core.SetSlowMo(0f);
				SelectShootButton();
				state = States.None;
				InGameEventManager.Subsribe(InGameEvents.OnPlayerShoot, PlayerShootedSecondTime);
			}
			return;
		case States.WaitForPlayerShootSecondTime:
			InGameEventManager.Unsubsribe(InGameEvents.OnPlayerShoot, PlayerShootedSecondTime);
			highlight.Set(false, null, false, 1f);
			if (enemyShip == null)
			{
				Log.OutError("TutorialQuest0.QuestLogic() WaitForPlayerShootSecondTime  enemyShip is null");
				return;
			}
			// Child 9 of the marker is enlarged to 600x600. WaitForFullAccuracy later shrinks it
			// from this size.
			enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 600f);
			if (btnShoot == null)
			{
				Log.OutError("TutorialQuest0.QuestLogic() WaitForPlayerShootSecondTime  btnShoot is null");
			}
			else
			{
				// Shooting is blocked until the accuracy phase ends.
				SetInteractibleButton(btnShoot.gameObject, inter: false);
				isDisabledShooting = true;
				state = States.WaitForReload;
			}
			return;
		case States.WaitForReload:
			if (enemyShip == null)
			{
				Log.OutError("TutorialQuest0.QuestLogic() WaitForReload  enemyShip is null");
			}
			else if (enemyShip.PrecisionImage.gameObject.activeSelf)
			{
				state = States.None;
				ShowAccuracyInfo(States.WaitForFullAccuracy);
				Analytics.singletone.EventTutorial(tut_msg_step++ + "_tut_accuracy");
			}
			return;
		case States.WaitForFullAccuracy:
			WaitForFullAccuracy();
			return;
		case States.AutoShoot:
			// Fires once on the player's behalf and moves straight on, so the shot is not repeated
			// on the next frame.
			NewControlling.singletone.Manual_Shoot();
			state = States.KillEnemyAndWait3Sec;
			SingletonMonoBehaviour<SavesManager>.Instance.Settings.autoshoot = true;
			return;
		case States.KillEnemyAndWait3Sec:
			if (enemyShip != null)
			{
				// Enemy HP is forced to zero rather than left to the shot's damage, so this step
				// never depends on whether the shot hits.
				enemyShip.case_HP.Set(0);
			}
			NEW_UI_aditional.singletne.hideFight = true;
			StartCoroutine(WaitSeconds(3f, States.PreparationForKraken));
			return;
		case States.PreparationForKraken:
			// Sails go to zero speed before the kraken appears.
			NewControlling.singletone.SetParusSpeed(0f);
			NewControlling.singletone.PickUP();
			if (T_Core.MyShip == null)
			{
				Log.OutError("TutorialQuest0.QuestLogic() PreparationForKraken  MyShip is null");
			}
			else
			{
				T_Core.MyShip.lockOnTarget = false;
				Ship.isEnableFixedUpdate = false;
				StartCoroutine(WaitSeconds(1f, States.WaitForKraken));
			}
			return;
		case States.WaitForKraken:
			// State parks at None before the window opens, so the window is shown only once. The
			// button callback advances to SpawnKraken.
			state = States.None;
			M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t29_2", null, null, "", "t_mobile_0", delegate
			{
				state = States.SpawnKraken;
			});
			Analytics.singletone.EventTutorial(tut_msg_step++ + "_tut_waitKraken");
			return;
		case States.SpawnKraken:
			SpawnKraken();
			if (T_Core.MyShip == null)
			{
				Log.OutError("TutorialQuest0.QuestLogic() SpawnKraken  MyShip is null");
			}
			else
			{
				// The first argument is current HP minus 200. For example, HP 1000 passes 800.
				T_Core.MyShip.DamageShip(T_Core.MyShip.case_HP.Get() - 200, 0, 0, 0);
				state = States.WaitForShipDestroyed;
			}
			return;
		case States.WaitForShipDestroyed:
			if (T_Core.MyShip == null)
			{
				Log.OutError("TutorialQuest0.QuestLogic() WaitForShipDestroyed  MyShip is null");
				return;
			}
			// These indicators are hidden again on every frame until the ship is defeated.
			T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
			T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
			krakenInited.GetComponent<Ship>().MyMarker.transform.GetChild(4).gameObject.SetActive(value: false);
			if (T_Core.MyShip.DEFEATED)
			{
				if (NEW_UI_aditional.singletne.skipTutBtn != null)
				{
					NEW_UI_aditional.singletne.skipTutBtn.SetActive(value: false);
				}
				// The skip button is hidden first, so a skip cannot cut into the final 6 s wait.
				StartCoroutine(WaitSeconds(6f, States.ExitTutorial));
			}
			return;
		case States.ExitTutorial:
			isStartQuest = false;
			NewControlling.singletone.PickUP();
			if (H_camera.CurCamera == null)
			{
				Log.OutError("TutorialQuest0.QuestLogic() ExitTutorial  H_camera.CurCamera is null");
				return;
			}
			H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
			H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
			M_Event_ResultWin.singletone.ClearAdditionalTextFields();
			if (M_Event_ResultWin.singletone.MySelf.activeSelf)
			{
				M_Event_ResultWin.singletone.MySelf.SetActive(value: false);
			}
			if (krakenInited != null)
			{
				Object.Destroy(krakenInited);
			}
			if (enemyShip != null)
			{
				Object.Destroy(enemyShip.gameObject);
			}
			HideAllUI(status: false);
			H_Core.SetSlowMo(1f);
			// LoadProfile is the black-screen callback, so the real save reloads during that
			// transition.
			H_blackScreen.CallBlackScreen(LoadProfile);
			H_Settings.singletone.mainCam.Pan_As_Align_To_Object = Auto_camera.singletone.transform;
			// Unity's Destroy takes effect at the end of the frame, so the lines below still run.
			Object.Destroy(base.gameObject);
			if (Events.ShowText_Event != null)
			{
				// Any pending text event is answered forward and handed back to the event system.
				Events.ShowText_Event.Answer_FORVARD = true;
				Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.ShowText_Event);
				Events.ShowText_Event = null;
			}
			Analytics.singletone.EventTutorial(tut_msg_step++ + "_tut_complete");
			state = States.None;
			break;
		}
	}

	protected override void OnResetProgress(object obj)
	{
		EndQuest();
	}

	/// <summary>
	/// Does nothing until the enemy's precision image is active. The marker's child 9 then shrinks
	/// by 600 px per second toward 200. At 60 fps each frame removes about 10 px, so going from 600
	/// to 200 takes about 0.67 s. The last step can land slightly under 200. A full precision fill
	/// sets enemy HP to 200 and moves on to AutoShoot.
	/// </summary>
	private void WaitForFullAccuracy()
	{
		if (enemyShip.PrecisionImage.gameObject.activeSelf)
		{
			enemyShip.MyMarker.transform.GetChild(9).gameObject.SetActive(value: true);
			if (!(enemyShip.PrecisionImage.fillAmount >= 1f))
			{
				if (enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.x > 200f)
				{
					float num = Time.deltaTime;
					float num2 = 600f * num;
					enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta = new Vector2(enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.x - num2, enemyShip.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.y - num2);
				}
			}
			else
			{
				enemyShip.case_HP.Set(200);
				state = States.AutoShoot;
			}
		}
	}

	private void SpawnKraken()
	{
		// The kraken appears 2 units along +x and 2 units along -z from the player's ship, turned
		// -45 degrees.
		Vector3 position = new Vector3(T_Core.MyShip.transform.position.x + 2f, T_Core.MyShip.transform.position.y, T_Core.MyShip.transform.position.z - 2f);
		Quaternion rotation = Quaternion.Euler(0f, -45f, 0f);
		krakenInited = Object.Instantiate(kraken, position, rotation);
	}

	private void SpawnEnemy()
	{
		// While the global map is showing, state stays SpawnEnemy and this check repeats on every
		// frame.
		if (!NewGlobalMap.MapShowed)
		{
			// Hides the first three fight bars.
			for (int i = 0; i < 3; i++)
			{
				if (Events.Singletone.FightBAR[i].activeSelf)
				{
					Events.Singletone.FightBAR[i].SetActive(value: false);
				}
			}
			H_camera.CurCamera.Rot_By_LMB_or_Finger = false;
			H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = false;
			if (M_Event_ResultWin.singletone.MySelf.activeSelf)
			{
				M_Event_ResultWin.singletone.MySelf.SetActive(value: false);
			}
			SetupSkipTutorialBtn();
			SetInteractibleButton(btnShoot.gameObject, inter: true);
			isDisabledShooting = false;
			// The transform and Ship_RotationCurr360 are both set to 122 degrees so they agree.
			T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, 122f, 0f);
			T_Core.MyShip.Ship_RotationCurr360 = 122f;
			HideAllUI(status: true);
			ConfigPanel.Singleton.CurrentHelpDataMobile = null;
			enemyShip = SpawnEnemyShip();
			state = States.QuestPreparation;
		}
	}

	private void LoadProfile()
	{
		// Reverses the tutorial setup: events are re-enabled and the real profile is loaded. The
		// tutorialAsked flag is set, the restrictions are lifted, and the game saves globally.
		Events.isDisabledEvents = false;
		H_Core.STRICT_LOAD_INSTANT(false, false, false, false);
		SavesManager.Profile.tutorialAsked = true;
		SetQuestParametrs(active: false);
		H_Core.GLOBAL_SAVE();
		Events.Singletone.NEW_DisablingEnablingEventsPoint();
		FogOfWarSystem.Instance.ExternalUpdateViewDistance(NewGlobalMap.singletone.ShipPoint.position, 80f);
	}

	private Ship SpawnEnemyShip()
	{
		enemyShip = null;
		// The spawn point passed to InitShipAsPlayer is later replaced by the fixed position
		// below.
		Vector3 vector = T_Core.MyShip.transform.position - T_Core.MyShip.transform.forward * 3f - T_Core.MyShip.transform.right * 2f;
		// Uses the first entry with the matching ID, then takes the ship just spawned from
		// T_Core.LastSpounedShip.
		for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
		{
			if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "Пират_3")
			{
				T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams[i], -1, 0, vector.x, vector.y, 45f, false, true, 0.5f, true, true, 0);
				enemyShip = T_Core.LastSpounedShip;
				break;
			}
		}
		// Places the enemy 9 units along -x and 1 unit along -z from the player, keeping the
		// enemy's own height.
		enemyShip.transform.position = new Vector3(T_Core.MyShip.transform.position.x - 9f, enemyShip.transform.position.y, T_Core.MyShip.transform.position.z - 1f);
		return enemyShip;
	}

	/// <summary>
	/// One switch for every tutorial restriction: true locks them for Launch, false lifts them in
	/// LoadProfile. The listed buttons take the opposite value.
	/// </summary>
	private void SetQuestParametrs(bool active)
	{
		isDisabledFreeCamera = active;
		isDisabledSave = active;
		isDisabledShipRotation = active;
		isDisabledShipSails = active;
		isDisabledTornado = active;
		isDisabledJournalCall = active;
		isDisabledEnemyFiring = active;
		isDisabledBackButton = active;
		isDisabledMenuSettings = active;
		isDisabledAnalytics = active;
		isDisabledAdditionalCannons = active;
		isDisabledShooting = active;
		isDisabledAmmunitionSwitch = active;
		isDisabledEnemyShipSpawning = active;
		isDisabledAutoShoot = active;
		isDisabledPointToSwim = active;
		isDisabledCannonRotation = active;
		Events.isDisabledEvents = active;
		NEW_UI_aditional.singletne.isDisabledRightClickRotation = active;
		ConfigPanel.Singleton.SetActiveMoneyPanel(!active);
		H_camera.isDisabledZoom = active;
		Ship.isDisabledAbordage = active;
		SetEnabledButton(btnChooseAmmunition.gameObject, !active);
		SetInteractibleButton(btnShoot.gameObject, !active);
		SetEnabledButton(btnNetwork.gameObject, !active);
		SetEnabledButton(btnNetworkRegion.gameObject, !active);
	}

	private void Preparation()
	{
		_ = T_Core.MyShip.transform.position - T_Core.MyShip.transform.forward * 6f - T_Core.MyShip.transform.right * 4f;
		// Repeats the enemy placement from SpawnEnemyShip, because the ship may have moved since
		// it spawned.
		enemyShip.transform.position = new Vector3(T_Core.MyShip.transform.position.x - 9f, enemyShip.transform.position.y, T_Core.MyShip.transform.position.z - 1f);
		ConfigPanel.Singleton.CurrentHelpDataMobile = null;
		// The player's ship gets both current and target speed 1, and the enemy gets 0.5.
		T_Core.MyShip.Ship_CurrentSpeed = (T_Core.MyShip.Ship_TargetSpeed = 1f);
		enemyShip.Ship_CurrentSpeed = (enemyShip.Ship_TargetSpeed = 0.5f);
		H_camera.CurCamera.Rot_X = 360f;
		H_camera.CurCamera.Rot_Z = 360f;
		NewControlling.PointTarget = false;
		NewControlling.singletone.TrackHlight.Stop();
	}

	/// <summary>
	/// Parks state at None so the calling case cannot run again or start extra coroutines, then
	/// sets nextState after the delay. SkipTutorial stops these coroutines so a pending one cannot
	/// overwrite ExitTutorial.
	/// </summary>
	private IEnumerator WaitSeconds(float time, States nextState)
	{
		state = States.None;
		yield return new WaitForSeconds(time);
		state = nextState;
	}

	private void RotateCameraTowardsEnemy()
	{
		if (!(H_camera.CurCamera == null) && !(enemyShip == null))
		{
			// The changes are scaled by deltaTime, so the rotation speed does not depend on frame
			// rate.
			H_camera.CurCamera.Rot_Z -= 50f * Time.deltaTime;
			H_camera.CurCamera.Rot_X += 4f * Time.deltaTime;
			H_camera.CurCamera.Zoom += Time.deltaTime;
			// The enemy's heading is fixed at -45 degrees for the whole camera move.
			enemyShip.transform.rotation = Quaternion.Euler(0f, -45f, 0f);
		}
	}

	private void SelectShootButton()
	{
		// Camera input returns at the same moment the shoot button is unlocked and highlighted.
		H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
		H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
		SetInteractibleButton(btnShoot.gameObject, inter: true);
		highlight.Set(true, NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform);
	}

	/// <summary>
	/// Each Show method follows the same pattern. It parks state at None, opens one window, and the
	/// window's callback restores the given next state.
	/// </summary>
	private void ShowLegendInformation(States nextState)
	{
		state = States.None;
		M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_start", null, null, "", "t_mobile_0", delegate
		{
			state = nextState;
		});
	}

	private void ShowShootInformation(States nextState)
	{
		state = States.None;
		// The local array hides the field of the same name, so the field is read through this.
		Sprite[] sprites = new Sprite[1] { this.sprites[1] };
		string[] additionalTextFields = new string[1] { "t_mobile_1_0" };
		M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", additionalTextFields, sprites, "", "t_mobile_0", delegate
		{
			state = nextState;
		});
	}

	private void ShowReloadInformation(States nextState)
	{
		state = States.None;
		Sprite[] sprites = new Sprite[2] { this.sprites[0], this.sprites[1] };
		string[] additionalTextFields = new string[2] { "t_mobile_1_1", "t_mobile_1_2" };
		M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_1", additionalTextFields, sprites, "", "t_mobile_0", delegate
		{
			state = nextState;
		});
	}

	private void ShowAccuracyInfo(States nextState)
	{
		state = States.None;
		Sprite[] sprites = new Sprite[2] { this.sprites[4], this.sprites[5] };
		string[] additionalTextFields = new string[2] { "t_mobile_2_1", "t_mobile_2_2" };
		M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", additionalTextFields, sprites, "", "t_mobile_0", delegate
		{
			state = nextState;
		});
	}

	/// <summary>
	/// State stays unchanged until Ship_Map_TimeGoStop invokes the callback.
	/// </summary>
	private void LoadSea(States nextState)
	{
		NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(delegate
		{
			state = nextState;
		});
	}

	private void PlayerShooted(object obj)
	{
		H_Core.SetSlowMo(1f);
		// Always leaves parus_HP at -1. For example, 50 becomes 50 - 51 = -1.
		enemyShip.parus_HP -= enemyShip.parus_HP + 1;
		highlight.Set(false, null, false, 1f);
		// Unfreezes time, removes the highlight and hands control back to QuestLogic.
		state = States.WaitAfterShoot;
	}

	private void PlayerShootedSecondTime(object obj)
	{
		H_Core.SetSlowMo(1f);
		state = States.WaitForPlayerShootSecondTime;
	}

	private void ShowMap()
	{
		NewGlobalMap.singletone.ShowMap(true);
	}

	/// <summary>
	/// Builds a new profile holding one ShipL1 item. The loop finds that item's slot index and
	/// stores it in equipment slot 59; if several slots matched, the last one would win. It then
	/// adds 10 each of two team rank items.
	/// </summary>
	private void CreateFakeProfile()
	{
		profile = new SaveDataProfile();
		profile.CheckValues();
		profile.AddTovarUNIVERSAL(TowarListLoad.singletone.GetTypeByID("ShipL1"), 1, 0, autoIndex: true);
		for (int i = 0; i < profile.itemWhere.Length; i++)
		{
			// Negative product values mark empty slots, so they are skipped before being used as
			// an index.
			if (profile.itemProduct[i] >= 0 && ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[i]]._ID == "ShipL1")
			{
				profile.allSlotsEqIndx[59].Set(i);
			}
		}
		profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 10, 0);
		profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 10, 0);
	}

	/// <summary>
	/// Sets the same value on every listed HUD hide flag: true during the tutorial, false on exit.
	/// </summary>
	private void HideAllUI(bool status)
	{
		NEW_UI_aditional.singletne.hideFight = status;
		NEW_UI_aditional.singletne.hideFight_Controll = status;
		NEW_UI_aditional.singletne.hideInfoBar = status;
		NEW_UI_aditional.singletne.hideConf = status;
		NEW_UI_aditional.singletne.hideFracChange = status;
		NEW_UI_aditional.singletne.hideMoral = status;
		NEW_UI_aditional.singletne.hideJournal = status;
		NEW_UI_aditional.singletne.hideSwitchToMap = status;
		NEW_UI_aditional.singletne.hidePickUp = status;
	}

	private void HideAllNotify()
	{
		// Every notification hide timer is reset to zero on each frame.
		for (int i = 0; i < H_Notify.HideNotify.Length; i++)
		{
			H_Notify.HideNotify[i] = 0f;
		}
	}

	private void SkipTutorial()
	{
		isStartQuest = false;
		// Undoes the pause set when the skip dialog opened.
		H_Core.Pause = false;
		if (NEW_UI_aditional.singletne != null && NEW_UI_aditional.singletne.skipTutBtn != null)
		{
			NEW_UI_aditional.singletne.skipTutBtn.SetActive(value: false);
		}
		if ((bool)Analytics.singletone)
		{
			Analytics.singletone.EventTutorial(tut_msg_step++ + "_tut_skip");
		}
		H_Core.tutorSkiped = true;
		StopAllCoroutines();
		// ExitTutorial then runs the normal cleanup on the next LateUpdate.
		state = States.ExitTutorial;
	}

	private void SetupSkipTutorialBtn()
	{
		if (NEW_UI_aditional.singletne.skipTutBtn != null)
		{
			NEW_UI_aditional.singletne.skipTutBtn.SetActive(value: true);
			// Existing listeners are removed first, so repeated setup never stacks click handlers.
			NEW_UI_aditional.singletne.skipTutBtn.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
			NEW_UI_aditional.singletne.skipTutBtn.GetComponentInChildren<Button>().onClick.AddListener(OnSkipTutorBtnClick);
		}
	}

	private void OnSkipTutorBtnClick()
	{
		// The game stays paused while the dialog is open. "Yes" runs SkipTutorial, and "no" runs
		// CloseMessage, which unpauses.
		H_Core.Pause = true;
		H_Message.ShowMessage("ExitTutor", "yes", "no", SkipTutorial, CloseMessage);
	}

	private void CloseMessage()
	{
		H_Core.Pause = false;
	}
}
