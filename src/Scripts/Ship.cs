/*
 * Sets up a ship or a tower when it enters the scene, and runs its per-frame work. Awake runs
 * first: it caches MyTransform, looks up ParamsLink for towers by ID, hides the aiming helper
 * renderers and resets combat state. Start then reads those values to set faction, defence,
 * health, the marker UI, artefacts and loot rolls, branching on whether the object is the player's
 * own ship (is_Me), an AI or a tower. OnCollisionEnter applies ram damage guarded by the BlockRam
 * cooldown, and LateUpdate counts that cooldown down while it aligns the telegraphs and cannons.
 * Update and FixedUpdate share MyUpdate, and isEnableFixedUpdate picks which of the two drives it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public partial class Ship : MonoBehaviour {

	private void Start()
	{
		// Buoyancy correction is switched on only when a Buoyancy component sits on this same
		// transform; ships without one skip it.
		Buoyancy buoyancy = base.transform.GetComponent<Buoyancy>();
		if (buoyancy != null)
		{
			buoyancy.correction_enabled = true;
		}

		this.shipRigid = base.gameObject.GetComponent<Rigidbody>();
		
		// Non-player ships in a town get faction 10. The tower branch below can still overwrite
		// this.
		if(!is_Me && Events.InTown)
		{
			FracIndex = 10;
		}

		// The hull LOD, detail hull, mast detail and sails renderer are each put on layer 14, and
		// each is null-checked separately.
		if (this.CaseLOD != null)
		{
			CaseLOD.layer = 14;
		}

		if (this.CaseDET != null)
		{
			CaseDET.layer = 14;
		}

		if (this.CaseDET_Macht != null)
		{
			CaseDET_Macht.layer = 14;
		}

		if (ParusesRenderer)
			ParusesRenderer.gameObject.layer = 14;

		// Derives an ID from the spawn pose when none was assigned. Example: x+offset 12.34,
		// z+offset -5.67 and yaw 90.0 give "12.34-5.6790.0", which becomes "1234567900" once
		// stripped. The commas are removed because ToString follows the current culture, which may
		// use a comma as the decimal mark. With x non-negative the even positions are kept, giving
		// "13570", and 13570 / 2 = 6785.
		if(UniqueID == 0 && !is_Me)
		{
			string idsource = ( 
				(transform.position.x+NewGlobalMap.OFFSET.x).ToString("0.00")+
				(transform.position.z+NewGlobalMap.OFFSET.z).ToString("0.00")+
				(transform.rotation.eulerAngles.y).ToString("0.0")
				);
				
			idsource = idsource.Replace("-","");
			idsource = idsource.Replace(".", "");	
			idsource = idsource.Replace(",", "");		
				
			string result = "";
			for(int i = 0; i < idsource.Length; i++)
			{
				// The sign of the offset x coordinate decides whether even-indexed or odd-indexed
				// digits survive.
				if((i % 2 == 0 && transform.position.x + NewGlobalMap.OFFSET.x >= 0) || (i % 2 != 0 && transform.position.x + NewGlobalMap.OFFSET.x < 0))
				{
					result += idsource[i].ToString();
				}			
			}	
				
			UniqueID = int.Parse(result) / 2;
		}

		// Tower faction rules. FracIndex 900 or above resets to 200 with flag 0. In a town with a
		// fort faction, the tower adopts that faction and gets +200 when the player belongs to
		// another faction or has standing below -250 with it. That pushes it past 100, where
		// SetAllayOrEnemyView takes the non-ally branch.
		if (this.IsTower)
		{
			if (this.FracIndex < 900)
			{
				if (Events.InTownFortFraction != -1)
				{
					this.FracIndex = Events.InTownFortFraction;
					this.FlagIndex = Events.InTownFortFraction;

					if (T_Core.MyShip.FracIndex == Events.InTownFortFraction)
					{
						if (SavesManager.Fractions.fractionToPlayer[T_Core.MyShip.FracIndex].Get() < -250)
						{
							this.FracIndex += 200;
						}
					}
					else
					{
						this.FracIndex += 200;
					}
				}
				else // calc by type
				{
					// Towers with more than one shoot point keep FlagIndex as their faction.
					// Single-point towers become faction 500 with no flag.
					if (this.MyShootPoints.childCount > 1)
					{
						this.FracIndex = this.FlagIndex;
					}
					else
					{
						this.FracIndex = 500;
						this.FlagIndex = -1;
					}
				}

				// Quest towers are shifted by +100. The marker's quest child (index 7) is shown
				// later only when IsQwest and FracIndex >= 100.
				if (this.IsQwest)
				{
					this.FracIndex += 100;
				}
			}
			else
			{
				this.FracIndex = 200;
				this.FlagIndex = 0;
			}

			// Each tower starts with its own random reload value between -2 and 12 on both sides.
			AUTO_reload_left = UnityEngine.Random.Range(-2f, 12f);
			AUTO_reload_right = UnityEngine.Random.Range(-2f, 12f);
		}

		if (!is_Me)
		{
			// Non-player objects drop the first-person camera anchor (except in preview), the
			// pirate object and the side damage cameras.
			if (FirstPersonCampos != null && !is_Preview)
				DestroyImmediate(FirstPersonCampos.gameObject);

			if (PirateOnShip != null)
				DestroyImmediate(PirateOnShip);

			for (int i = 0; i < this.LeftRightDamageCamera.Length; i++)
			{
				Destroy(this.LeftRightDamageCamera[i].gameObject);
			}			

				if (!IsTower)
				{
					// Enemy defence scales with the ship's class, the player's defence settings
					// and the player's hull HP above base. Example: ParamsLink.CaseIndex 5 gives
					// test 4. With def 12 and casehp 1200, the default formula gives 4+3+2+2+2 =
					// 13.
					int def = ConfigPanel.__Def_case + ConfigPanel.__Def_pars;
					int casehp = T_Core.MyShip.case_HP.Get() - ParamsLink.Base_MaxHP_Case;

					int test = ParamsLink.CaseIndex - 1;
					if (test > 8)
					{
						test = 8;
					}

					int difficultis =  (test + 3 + (test / 2) + (def / 6) + (casehp / 600));
					// Difficulty is matched exactly against 1 and 1.4. Any other value keeps the
					// default formula. With the same example inputs, difficulty 1 gives 4+2+4+1+2
					// = 13.
					if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty == 1f)
					{
						difficultis = test + 2 + test + (def / 7) + (casehp / 450);
					}
					else if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty == 1.4f)
					{
						difficultis = test + 1 + test + (def / 7) + (casehp / 320);
					}

					float coef1 = 0f;
					float coef2 = 0f;
					float coef3 = 0f;

					// Random.Range with int bounds excludes 5, so there are five profiles (0 to
					// 4). Each one splits the total between hull, sails and crew differently.
					int type = UnityEngine.Random.Range(0, 5);
					if (type == 0)
					{
						coef3 = 0.1f;
						coef2 = 0.3f;
						coef1 = 0.4f;
					}
					else if (type == 1)
					{
						coef3 = 0.3f;
						coef2 = 0.1f;
						coef1 = 0.3f;
					}
					else if (type == 2)
					{
						coef3 = 0f;
						coef2 = 0.2f;
						coef1 = 0.6f;
					}
					else if (type == 3)
					{
						coef3 = 0.7f;
						coef2 = 0.1f;
						coef1 = 0f;
					}
					else if (type >= 4)
					{
						coef3 = 0.2f;
						coef2 = 0.2f;
						coef1 = 0.2f;
					}

					// Example with 13 and profile 0: DefenceCase = round(5.2) = 5, DefenceParus =
					// round(1.3) = 1, DefenceTeam = round(6.5 * 0.3) = 2.
					DefenceCase = Mathf.RoundToInt(difficultis * coef1);
					DefenceParus = Mathf.RoundToInt(difficultis * coef3);
					DefenceTeam = Mathf.RoundToInt((difficultis * 0.5f) * coef2);
					
					// Each defence value is capped at 11, whatever the difficulty.
					if (DefenceCase > 11) DefenceCase = 11;
					if (DefenceParus > 11) DefenceParus = 11;
					if (DefenceTeam > 11) DefenceTeam = 11;
				}
				else if (this.MyShootPoints.childCount > 1)
				{
					// Armed towers (more than one shoot point) use their base defence values
					// unchanged.
					DefenceCase = ParamsLink.Base_DefCase;
					DefenceTeam = ParamsLink.Base_DefTeam;
					DefenceParus = ParamsLink.Base_DefParu;
				}
				else
				{
					// Single-point towers scale hull defence with the player's class, capped at 8.
					// A player CaseIndex of 3 gives Base_DefCase exactly.
					int factor = T_Core.MyShip.CaseIndex - 1;
					if (factor > 8)
					{
						factor = 8;
					}
					DefenceCase = ParamsLink.Base_DefCase - 2 + factor;
					DefenceTeam = ParamsLink.Base_DefTeam;
					DefenceParus = ParamsLink.Base_DefParu;
				}
		}
		else 
		{
			if (Auto_camera.singletone != null)
			{
				// The player's side damage cameras copy the main camera's culling mask so they
				// draw the same layers.
				for (int i = 0; i < this.LeftRightDamageCamera.Length; i++)
				{
					LeftRightDamageCamera[i].cullingMask = Auto_camera.singletone.MainCamera.GetComponent<Camera>().cullingMask;
				}
			}


			this.OnLanguageChanged();

			// Sets the first-person map's starting offset. Its material follows the current map
			// number; numbers other than 0 to 2 leave the material as it is.
			ShowHide = -0.023f;
			MapFP.transform.localPosition = new Vector3(-0.0154f, ShowHide, 0.01335f);

			if (SavesManager.Profile.map.currentMapNumber == 0)
			{
				MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall0;
			}
			else if (SavesManager.Profile.map.currentMapNumber == 1)
			{
				MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall1;
			}
			else if (SavesManager.Profile.map.currentMapNumber == 2)
			{
				MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall2;
			}
		}


		this.SetShipView(Ship.ViewType.Default);

		if(this.ParamsLink == null)
		{
			// Without parameters, shot precision falls back to 50.
			this.ShootPrecission_z = 50f;
		}
		else
		{
			this.ShootPrecission_z = this.ParamsLink.Base_Precission;
		}

		// positionAround is advanced by 0.4 and wrapped once by PI2 before this ship keeps its own
		// copy in mypositionAround.
		positionAround += 0.4f;
		if (positionAround > H_math.PI2)
		{
			positionAround -= H_math.PI2;
		}
		this.mypositionAround = positionAround;

		if (this.IsTower)
		{
			if (this.MyShootPoints.childCount > 1)
			{		
				// Only armed towers spawn a telegraph. It is placed at water level (y = 0), and
				// only the left slot is filled.
				GameObject GO = (GameObject)Instantiate(T_Core.MySelf._Telegraph);
				this.Telegraph_LEFT = GO.GetComponent<Telegraph>();
				if (this.Telegraph_LEFT != null)
				{
					this.Telegraph_LEFT.SetOwner(this);
				}

				Vector3 Pos = base.transform.position;
				Pos.y = 0f;
				GO.transform.position = Pos;
			}
			else
			{
				// Single-point towers end on faction 500 here, overriding any faction chosen
				// above.
				this.FracIndex = 500;
			}
		}
		else
		{
			if(this.Telegraph_LEFT != null)
			{
				this.Telegraph_LEFT.SetOwner(this);
			}

			if (this.Telegraph_RIGHT != null)
			{
				this.Telegraph_RIGHT.SetOwner(this);
			}

			SailsRefresh();
		}

		if (this.is_Me)
		{
			this.HerbIndex = ConfigPanel.HerbIndex;

			// The player's ship is healed on start when it was left defeated or with no hull HP.
			if (T_Core.MyShip.DEFEATED || case_HP.Get() <= 0)
			{
				T_Core.HEAL_SHIP(false);
			}
		}
		else
		{
			// Non-player ships start at full health taken from their base parameters.
			this.Max_HP_case = new int_z(ParamsLink.Base_MaxHP_Case);
			this.Max_HP_parus = new int_z(ParamsLink.Base_MaxHP_Paru);
			this.Max_HP_team = new int_z(ParamsLink.Base_MaxHP_Team);

			this.case_HP = new int_z(ParamsLink.Base_MaxHP_Case);
			this.parus_HP = new int_z(ParamsLink.Base_MaxHP_Paru);
			this.team_HP = new int_z(ParamsLink.Base_MaxHP_Team);

			// Ships of fraction 1 get their own surrender thresholds of -0.35 for hull and crew.
			if(ParamsLink.Fraction == 1)
			{
				AI_surrender_value = -0.35f;
				AI_surrender_value_team = -0.35f;
			}

			if (!is_Preview)
			{
				// The marker is built, tinted by faction, trimmed for towers, parented with zero
				// offset, and given the multiplayer name only for ships that are neither the
				// player nor AI.
				this.MyMarker = (GameObject)UnityEngine.Object.Instantiate(T_Core.MySelf.Marker);

				Canvas MarkerCanvas = this.MyMarker.GetComponent<Canvas>();
				if (MarkerCanvas != null)
				{
					MarkerCanvas.sortingLayerName = "Horizon";
				}

				this.SetAllayOrEnemyView();

				if (IsTower)
				{
					MyMarker.transform.GetChild(1).gameObject.SetActive(false);
					MyMarker.transform.GetChild(3).gameObject.SetActive(false);
					MyMarker.transform.GetChild(2).localScale = new Vector3(1.19f, 2.9953f, 1.837f);
					MyMarker.transform.GetChild(2).GetChild(1).gameObject.SetActive(false);
					MyMarker.transform.GetChild(2).GetChild(2).gameObject.SetActive(false);
				}

				this.MyMarker.transform.SetParent(base.transform);
				this.MyMarker.transform.localPosition = Vector3.zero;
				this.MyMarker.transform.GetChild(7).gameObject.SetActive(this.IsQwest && this.FracIndex >= 100);

				if (this.MyMarker.transform.GetChild(8).GetComponent<Text>() != null)
				{
					MyMarkerLabel = this.MyMarker.transform.GetChild(8).GetComponent<Text>();
					if(!is_Me && !this.is_AI) 
					{
						MyMarkerLabel.text = MultiplayerName;
						MyMarkerLabel.gameObject.SetActive(true);
					}
				}
			}
		}

		// The damage view is refreshed after health is assigned, so it reflects the starting HP.
		this.RefreshShipDamageView();


		SetDecor_Aura(DecoInx_Aura);
		SetDecor_Bort(DecoInx_Bort);
		SetDecor_Nose(DecoInx_Nose);
		SetDecor_Patch(DecoInx_Path);
		SetDecor_Water(DecoInx_Watr);

		// RecalcShipList runs after faction and markers are settled.
		RecalcShipList();

		if (is_Me)
		{
			// Only the player's ship moves to layer 1, and its hierarchy goes through changeLayer.
			// Other ships lose their night light.
			gameObject.layer = 1;
			changeLayer(base.transform);
		}
		else if (MyNightLight != null)
		{
			Destroy(MyNightLight.gameObject);
			MyNightLight = null;
		}

		if (MyNightLightsPFX != null)
		{
			MyNightLightsPFX.enableEmission = false;
		}

		if (is_AI)
		{	
			// A tower uses 5 artefact charges and can arm only slot 0, with a 59% chance (rolls 41
			// to 99). Rolls of 3, 7, 10 or 12 are cleared to 0.
			for(int i = 0; i < ArtefactsLimit; i++)
			{
				if (IsTower)
				{
					ArtefUseCount = 5;
					
					if(i == 0 && UnityEngine.Random.Range(0, 100) > 40)
					{
						ArtefactOnBoard[i] = UnityEngine.Random.Range(0, 13);
						if (H_math.In(ArtefactOnBoard[i], new int[] { 3, 7, 10, 12, 13 }))
						{
							ArtefactOnBoard[i] = 0;
						}

						if(ArtefactOnBoard[i] != 0)
						{
							// The Tovar for the chosen artefact is the first artefact entry in the
							// loaded list whose index matches.
							for (int c = 0; c < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; c++)
							{
								Tovar tov = ConfigPanel.Singleton.TowarListLoad.Tovars[c];
								if (tov._Type == AWE_global.SlotType.Artefact && tov._UnvrsalSysIndex == ArtefactOnBoard[i])
								{
									ArtefactTovar[i] = tov;
									break;
								}
							}
						}
					}
				}
				else
				{
					// Ships get 2 + CaseIndex + CaseIndex/2 charges, so class 5 gives 9. Each slot
					// copies the template's artefact, or becomes 0 when the template slot is
					// empty.
					ArtefUseCount = 2 + CaseIndex + CaseIndex / 2;
					if(ParamsLink.ArtefactOnBoard[i] != null)
					{
						if (ParamsLink.CaseIndex <= 3 && UnityEngine.Random.Range(0, 100) < 60)
						{
							ArtefactOnBoard[i] = ParamsLink.ArtefactOnBoard[i]._UnvrsalSysIndex;
							ArtefactTovar[i] = ParamsLink.ArtefactOnBoard[i];
						}
						else
						{
							ArtefactOnBoard[i] = ParamsLink.ArtefactOnBoard[i]._UnvrsalSysIndex;
							ArtefactTovar[i] = ParamsLink.ArtefactOnBoard[i];
						}
					}
					else
                    {
						ArtefactOnBoard[i] = 0;
					}
				}
			} 

			// ResetMyArtefacts runs only after every slot has been filled.
			ResetMyArtefacts();
		}

		if (is_Me)
		{
			// The player's camera pans relative to CameraOffsetGO.
			H_camera.CurCamera.Pan_As_Align_To_Object = this.CameraOffsetGO.transform;
		}


		if(this.LootLink != null)
		{
			this.LootSolver = new bool[this.LootLink.TowarIndex.Length];

			for (int i = 0; i < this.LootLink.TowarIndex.Length; i++)
			{
				// Each loot entry is rolled once at spawn. A chance of 30 plus a LootSearching of
				// 5 keeps the item on rolls of 35 or less.
				this.LootSolver[i] = ((UnityEngine.Random.Range(0f, 100f) <= this.LootLink.TowarChance[i] + ConfigPanel.__LootSearching));
			}
		}

		// The starting yaw is cached. LateUpdate uses it to orient a non-player ship's telegraphs.
		Ship_RotationCurr360 = MyTransform.rotation.eulerAngles.y;
	}

	private void Awake()
	{
		if (this.CaseDET != null)
		{
			// Stores the detail hull's original local pose.
			this.DetailCaseCoord = this.CaseDET.transform.localPosition;
			this.DetailCaseRot = this.CaseDET.transform.localRotation;
		}

		// One recoil offset per cannon. LateUpdate fades these toward zero.
		this.Otbros = new float[this.Canons.Length];

		// When no paintable parts are configured, the hull LOD and detail renderers are collected.
		// So are renderers up to three levels below CaseDET whose sharedMaterial is null. The
		// array grows by one for each match, and both hull references must be set whenever
		// CaseIndex > 0.
		if (this.PaintParts.Length == 0 && this.CaseIndex > 0)
		{
			Array.Resize(ref this.PaintParts, 2);
			this.PaintParts[0] = this.CaseLOD.GetComponent<Renderer>();
			this.PaintParts[1] = this.CaseDET.GetComponent<Renderer>();
			for (int i = 0; i < this.CaseDET.transform.childCount; i++)
			{
				if (this.CaseDET.transform.GetChild(i).childCount > 0)
				{
					for (int j = 0; j < this.CaseDET.transform.GetChild(i).childCount; j++)
					{
						if (this.CaseDET.transform.GetChild(i).GetChild(j).childCount > 0)
						{
							for (int k = 0; k < this.CaseDET.transform.GetChild(i).GetChild(j).childCount; k++)
							{
								if (this.CaseDET.transform.GetChild(i).GetChild(j).GetChild(k).GetComponent<Renderer>() != null && this.CaseDET.transform.GetChild(i).GetChild(j).GetChild(k).GetComponent<Renderer>().sharedMaterial == null)
								{
									Array.Resize(ref this.PaintParts, this.PaintParts.Length + 1);
									this.PaintParts[this.PaintParts.Length - 1] = this.CaseDET.transform.GetChild(i).GetChild(j).GetChild(k).GetComponent<Renderer>();
								}
							}
						}
						if (this.CaseDET.transform.GetChild(i).GetChild(j).GetComponent<Renderer>() != null && this.CaseDET.transform.GetChild(i).GetChild(j).GetComponent<Renderer>().sharedMaterial == null)
						{
							Array.Resize(ref this.PaintParts, this.PaintParts.Length + 1);
							this.PaintParts[this.PaintParts.Length - 1] = this.CaseDET.transform.GetChild(i).GetChild(j).GetComponent<Renderer>();
						}
					}
				}
				if (this.CaseDET.transform.GetChild(i).GetComponent<Renderer>() != null && this.CaseDET.transform.GetChild(i).GetComponent<Renderer>().sharedMaterial == null)
				{
					Array.Resize(ref this.PaintParts, this.PaintParts.Length + 1);
					this.PaintParts[this.PaintParts.Length - 1] = this.CaseDET.transform.GetChild(i).GetComponent<Renderer>();
				}
			}
		}
		if (this.WithCollisionsOrRigid.Length == 0 && this.CaseIndex > 0)
		{
			// Collects the objects of every collider under the detail hull, including inactive
			// ones.
			this.WithCollisionsOrRigid = Array.ConvertAll<Collider, GameObject>(this.CaseDET.GetComponentsInChildren<Collider>(true),(Collider item)=> { return item.gameObject; });
		}

		debuf_C_reload = false;
		debuf_P_slow = false;
		debuf_P_freez = false;
		// Random starting timers keep ships from using artefacts or scanning on the same frame.
		ArtefUseTimer = UnityEngine.Random.Range(5f, 22f);
		AutoScanTimer = UnityEngine.Random.Range(0f, 3f);
		ESC_SURREND = false;

		RadialTarget = UnityEngine.Random.Range(0f, H_math.PI2);
		// MyTransform is cached here because Start and LateUpdate read it.
		MyTransform = transform;

		// Named tower - osobiy id
		if (Location_Load.ReconfigCreatures.Length > 1)
        {
			// A pending creature ID is taken once and the static field is cleared, so the next
			// spawned object does not inherit it. Strings of length 1 or less are ignored.
			Sys_config = Location_Load.ReconfigCreatures;
			Location_Load.ReconfigCreatures = "";
		}

		if (!IsTower)
		{

			if ((MyTransform.GetChild(0) != null) && (MyTransform.GetChild(0).childCount > 0))
			{
				// The visual transform is the first grandchild when the first child has children;
				// otherwise it is the first child itself.
				MyVisualTransform = MyTransform.GetChild(0).GetChild(0);
			}
			else
			{
				MyVisualTransform = MyTransform.GetChild(0);
			}

			MyNewVisualTransform = MyTransform.GetChild(0);
		}
		else
		{
			MyVisualTransform = MyTransform.GetChild(0);

			if (Sys_config.Length > 1)
			{
				// Towers look up their parameters by the pending ID, or by the default fort ID.
				// The loop does not stop at a match, so the last matching entry wins, and no match
				// leaves ParamsLink unchanged.
				for(int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
				{
					if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == Sys_config)
					{
						ParamsLink = ShipListLoader.SingletoneEnemy.ShipParams[i];
						LootLink = ParamsLink.ShipLoot;
					}
				}
			}
			else
			{
				for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
				{
					if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "SYS_fort_tow")
					{
						ParamsLink = ShipListLoader.SingletoneEnemy.ShipParams[i];
						LootLink = ParamsLink.ShipLoot;
					}
				}
			}
		}

		if (this.MyFirePFX != null)
		{
			// When fire effects exist, smoke is assumed to exist too, and both start off.
			this.MyFirePFX.enableEmission = false;
			this.MySmokePFX.enableEmission = false;
			this.MyFireSound = base.gameObject.GetComponent<AudioSource>();
		}
		else
		{
			this.MyFirePFX = null;
			this.MySmokePFX = null;
		}

		// Shoot points are counted in pairs, so 6 children give 3.
		this.MyShootPointCount = this.MyShootPoints.childCount / 2;
		if (this.MyPoison != null)
		{
			this.MyPoison.enableEmission = false;
		}
		if (this.MyBlindness != null)
		{
			this.MyBlindness.enableEmission = false;
		}
		this.Ship_CurrentSpeed = 0f;
		this.sinkin = 0f;
		this.FireOnShip = false;
		this.IsFireOnShip = false;
		this.UnfireAuto = 0f;
		this.UnfireInt = 0;
		// The target and shoot-point containers are active but their renderers are hidden, so they
		// work as invisible helpers.
		this.MyShootTargets.gameObject.SetActive(true);
		this.MyShootPoints.gameObject.SetActive(true);

		if(this.ArtefactPlacingGO != null)
		{
			this.ArtefactPlacingGO.gameObject.SetActive(true);
			for (int i = 0; i < this.ArtefactPlacingGO.childCount; i++)
			{
				this.ArtefactPlacingGO.GetChild(i).GetComponent<Renderer>().enabled = false;
			}
		}

		for (int i = 0; i < this.MyShootTargets.childCount; i++)
		{
			this.MyShootTargets.GetChild(i).GetComponent<Renderer>().enabled = false;
		}
		for (int i = 0; i < this.MyShootPoints.childCount; i++)
		{
			this.MyShootPoints.GetChild(i).GetComponent<Renderer>().enabled = false;
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Collisions are ignored entirely during boarding.
		if (!Explore.AbordageMode)
		{
			// Impact speed is clamped to 0.25. That caps the camera shake at 0.25 * 110 = 27.5.
			float magnitude = collision.relativeVelocity.magnitude;
			if (magnitude > 0.25f)
			{
				magnitude = 0.25f;
			}
			if (!isDisabledShipRam && magnitude > 0.18f)
			{
				T_Core.MySelf.PutCollision(collision.contacts[0].point);

				// A player ram needs the cooldown to be clear and the target not under boarding,
				// and it deals damage only when Journal.ram exceeds 100.
				if (is_Me && collision.collider.GetComponent<Ship>() != null && BlockRam <= 0f)
				{
					Ship SH = collision.collider.GetComponent<Ship>();
					if (SH.UnderAbordage == null)
					{
						SavesManager.Statictics.RAM_hits++;

						bool EndSH = SH.case_HP.Get() <= 0;
						if (Journal.ram > 100)
						{
							// The ram deals 14% of the target's max hull, capped at 120: max 600
							// gives 84, max 1000 gives 120. Both ships then get a 3-second
							// cooldown.
							int d_value = Mathf.RoundToInt(SH.Max_HP_case.Get() * 0.14f); // коэффициент
							if (d_value > 120)
							{
								d_value = 120;
							}
							SH.DamageShip(d_value);
							BlockRam = 3f;
							SH.BlockRam = 3f;

							// The achievement counts only when this hit took the target from above
							// zero to zero.
							if (!EndSH && SH.case_HP.Get() <= 0)
							{
								SavesManager.Profile.achievements.UpdateAchievement(Achievement.RamKills, 1);
							}
						}
					}
				}

				// Class 8 hulls take 14% self-damage on every hit, regardless of cooldown. Other
				// hulls take 7%, capped at 60, only when BlockRam has expired. After a damaging
				// player ram the cooldown was just set, so the player takes no self-damage from
				// that hit.
				if (ParamsLink.CaseIndex == 8)
				{
					DamageShip(Mathf.RoundToInt(Max_HP_case.Get() * 0.14f));
				}
				else if (BlockRam <= 0f)
				{
					bool EndSH = case_HP.Get() <= 0;

					int FV = Mathf.RoundToInt(Max_HP_case.Get() * 0.07f);
					if (FV > 60)
					{
						FV = 60;
					}

					DamageShip(FV);
					BlockRam = 3f;

					if (!EndSH && case_HP.Get() <= 0)
					{
						SavesManager.Profile.achievements.UpdateAchievement(Achievement.RamKills, 1);
					}
				}
			}

			if(magnitude > 0.08f && is_Me)
			{
				H_camera.ShakeRegular(magnitude * 110f);
			}
		}
	}

	public void SetAllayOrEnemyView()
	{
		if (MyMarker == null)
		{
			return;
		}
		// Factions under 100 get the blue ally tints on marker children 1 to 3. Any other faction
		// gets a red child 3, and child 6 is hidden.
		if (this.FracIndex < 100)
		{
			this.MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(85, 208, 255, 155);
			this.MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(13, 88, 176, 144);
			this.MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(68, 177, 255, 152);
		}
		else
		{
			this.MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(210, 64, 54, 255);
			this.MyMarker.transform.GetChild(6).gameObject.SetActive(false);
		}
	}

	public void SailsRefresh()
	{
		// Sails show full when forced; otherwise they follow current speed. In first person, a
		// non-junk ship shows 47% of that: speed 0.8 gives 0.376.
		float speedForSails = AlwaysShowFullSails ? 1 : Ship_CurrentSpeed;
		if (Auto_camera.FirstPerson && !IsJunk())
		{
			speedForSails *= 0.47f;
		}
		if (sailsController != null)
		{
			sailsController.SetSails(speedForSails);
		}
	}

	public void EnableShipMarker()
	{
		if (this.MyMarker != null)
		{
			// Only marker children 0 to 3 are switched on; the rest keep their state.
			this.MyMarker.transform.GetChild(0).gameObject.SetActive(true);
			this.MyMarker.transform.GetChild(1).gameObject.SetActive(true);
			this.MyMarker.transform.GetChild(2).gameObject.SetActive(true);
			this.MyMarker.transform.GetChild(3).gameObject.SetActive(true);
		}
	}

	private void LateUpdate()
	{
		if (is_Preview)
		{
			return;
		}

		if(BlockRam > 0f)
        {
			// Counting down by frame time makes a BlockRam of 3 last about 3 seconds.
			BlockRam -= Time.deltaTime;
		}

		// Tournament spectators always see markers, restored whenever child 0 has been hidden.
		if (H_Network.TournamentSpectator && !MyMarker.transform.GetChild(0).gameObject.activeSelf)
		{
			EnableShipMarker();
		}

		if (!IsTower)
		{
			if (is_Me)
			{
				// The player's telegraphs are yawed ±90 around the current shoot angles and
				// mirrored on x at ±0.088. In first person, z follows the camera anchor's height.
				Vector3 telegraphEuler = Telegraph_LEFT.transform.localRotation.eulerAngles;
				telegraphEuler.y = 90f + NewControlling.ShootRotationL;
				Telegraph_LEFT.transform.localRotation = Quaternion.Euler(telegraphEuler);

				telegraphEuler = Telegraph_RIGHT.transform.localRotation.eulerAngles;
				telegraphEuler.y = -90f + NewControlling.ShootRotationR;
				Telegraph_RIGHT.transform.localRotation = Quaternion.Euler(telegraphEuler);

				Vector3 telegraphPos = new Vector3(0.088f, 0f, 0f);
				if (Auto_camera.FirstPerson)
				{
					telegraphPos.z = FirstPersonCampos.localPosition.y * 0.4f;
				}
				Telegraph_LEFT.transform.localPosition = telegraphPos;
				telegraphPos.x = -telegraphPos.x;
				Telegraph_RIGHT.transform.localPosition = telegraphPos;

				for (int i = 0; i < Canons.Length; i++)
				{
					// A recoil offset pushes the cannon along local x and decays toward 0 each
					// frame.
					if (Otbros[i] != 0f)
					{
						Canons[i].transform.localPosition = new Vector3(Otbros[i], 0f, 0f);
						H_math.Fade(ref Otbros[i], 0f, 0.2f, false);
					}

					if (Auto_camera.FirstPerson)
					{
						// In first person, the first half of the cannons follow the right shoot
						// angle and the second half follow the left.
						if (i < Canons.Length / 2)
						{
							Canons[i].transform.localRotation = Quaternion.Euler(0f, 0f, NewControlling.ShootRotationR);
						}
						else
						{
							Canons[i].transform.localRotation = Quaternion.Euler(0f, 0f, NewControlling.ShootRotationL);
						}
					}
				}
			}
			else
			{
				// Other ships place their telegraphs in world space, 0.05 above the hull, yawed
				// ±90 from the cached rotation.
				Telegraph_LEFT.transform.position = base.transform.position + Vector3.up * 0.05f;
				Vector3 telegraphEuler = Telegraph_LEFT.transform.rotation.eulerAngles;
				telegraphEuler.y = Ship_RotationCurr360 + 90f;
				Telegraph_LEFT.transform.rotation = Quaternion.Euler(telegraphEuler);

				Telegraph_RIGHT.transform.position = base.transform.position + Vector3.up * 0.05f;
				telegraphEuler = Telegraph_RIGHT.transform.rotation.eulerAngles;
				telegraphEuler.y = Ship_RotationCurr360 - 90f;
				Telegraph_RIGHT.transform.rotation = Quaternion.Euler(telegraphEuler);
			}
		}
		else if (Telegraph_LEFT != null)
		{
			// A tower's telegraph is only repositioned, never rotated.
			Telegraph_LEFT.transform.position = base.transform.position + Vector3.up * 0.05f;
		}
	}

    private void FixedUpdate()
    {
        // The flag decides whether MyUpdate runs on physics steps or on render frames. Only one of
        // the two paths runs it.
        if (isEnableFixedUpdate) MyUpdate();
    }

    private void Update()
    {
        if (!isEnableFixedUpdate) MyUpdate();
    }
}
