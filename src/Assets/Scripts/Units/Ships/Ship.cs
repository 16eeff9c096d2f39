/*
 * Fires a ship's broadside volleys and tears the ship down when it is destroyed. CTRL_Shoot checks
 * each side's telegraph target, decides how many balls to fire and at what hit percentage, records
 * player statistics and broadcasts the shot over the network. It then hands the volley to
 * FillCanonBalls, which replaces that side's previous cannonballs with new ones aimed either at
 * the water or at a hit point. The per-side counters, precision and target fields are instance
 * state written here. On destruction, DesroyObj removes telegraphs, decor, children and live
 * cannonballs, then forces a garbage collection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Ship : MonoBehaviour {
    #region MkSh
	/// <summary>
	/// Returns 0 when the ammo index is out of range, when no side has a valid target, or when a
	/// target list contains the ship we are boarding. It returns 1 when only the left side fired
	/// and -1 when the right side fired. ShootCount and MultiplayerPrecission default to -1,
	/// meaning the values are computed locally; passing positive values replays a volley with a
	/// fixed count and hit percentage.
	/// </summary>
	public int CTRL_Shoot(Tovar CanonTovar, bool LeftBort = true, bool RightBort = true, float Prec_mul = 1f, bool SendMultiplayer = true, float MultiplayerPrecission = -1f, int ShootCount = -1) {
		// Shots are counted only for the local player, and only while the current command of the
		// running event is a multi-phase sea battle.
		if (is_Me && Events.Singletone.initEventThis is not null && Events.Singletone.initEventThis.SCR[(int)Events.Singletone.initEventThis.EXE].type == CommandTypes.MultiPhaseSeaBattle) {
			Events.Singletone.initEventThis.SCR[(int)Events.Singletone.initEventThis.EXE].waterMultiPhase.statistics[WaterFightCondiotonType.ShotsMade]++;
		}
        // The ammo's _UnvrsalSysIndex selects the cannonball prefab that FillCanonBalls
        // instantiates. An index past the list aborts before any side's state is touched.
        if (CanonTovar._UnvrsalSysIndex < T_Core.MySelf.AllSnarTypeList.Length) {
			CanonBall_pref = T_Core.MySelf.AllSnarTypeList[CanonTovar._UnvrsalSysIndex];
		} else {
			return 0;
		}
		int Sit = 0;
		if (LeftBort) {
			// A side fires only at a first target that is not defeated and whose FracIndex differs
			// from ours by more than 50.
			if (Telegraph_LEFT.MyTargets[0] != null && !Telegraph_LEFT.MyTargets[0].DEFEATED && Mathf.Abs(Telegraph_LEFT.MyTargets[0].FracIndex - FracIndex) > 50) {
				telegrCulldownL = 7f;
				// Refuses to fire if the boarded ship is among this side's targets; returning here
				// also skips the right side.
				if (UnderAbordage != null) {
					foreach (Ship shipTarget in Telegraph_LEFT.MyTargets) {
						if (shipTarget == UnderAbordage) return 0;
					}
				}
				if (is_Me) {
					NewControlling.NoShootsYet = false;
					T_Core.MySelf.PutTeamScreem(transform.position);					
					NewControlling.SelectedAmunition_indexDEC = SavesManager.Profile.selectedAmunition_index;
				}
				// Count priority: an explicit ShootCount, then the player's configured count, then
				// the ship's params, then its number of shoot points.
				if (ShootCount != -1) {
					ZalpLeftMAX = ZalpLeft = ShootCount;
				} else if (is_Me) {
					ZalpLeftMAX = ZalpLeft = ConfigPanel.__CanonsShootCount;
				} else if (ParamsLink != null) {
					ZalpLeft = ParamsLink.Base_Shoot_count;
				} else {
					ZalpLeftMAX = ZalpLeft = MyShootPointCount;
				}
				ZalpLeft_CANON_TOVAR = CanonTovar;
				// The penalty depends on how the target's heading relates to our heading and to
				// our reversed heading. Each threshold whose H_math check returns non-zero adds 5,
				// 5, 5 or 15, so each tally runs from 0 to 30. After integer division by 3 the
				// penalty is 0 to 10; for example, a tally of 15 forward and 0 reversed gives 5.
				// Towers take no penalty.
				var angleDownFromTargets = 0;
				if (!Telegraph_LEFT.MyTargets[0].IsTower) {
					var targetShipRotation = Telegraph_LEFT.MyTargets[0].Ship_RotationCurr;
					var currentShipRotation = Ship_RotationCurr;
					var reverseMyShipRotation = Ship_RotationCurr - H_math.PI;
					var angleDownLeftUpFromTarget = 0;
					var angleDownRightUpFromTarget = 0;
					if (H_math.AngularInterpol_RAD_noTimeFactor(currentShipRotation, targetShipRotation, 15 * Mathf.Deg2Rad) != 0f) {
						angleDownLeftUpFromTarget += 5;
					}
					if (H_math.AngularInterpol_RAD_noTimeFactor(currentShipRotation, targetShipRotation, 35 * Mathf.Deg2Rad) != 0f) {
						angleDownLeftUpFromTarget += 5;
					}
					if (H_math.AngularInterpol_RAD_noTimeFactor(currentShipRotation, targetShipRotation, 50 * Mathf.Deg2Rad) != 0f) {
						angleDownLeftUpFromTarget += 5;
					}
					if (H_math.AngularInterpol_RAD_noTimeFactor(currentShipRotation, targetShipRotation, 110 * Mathf.Deg2Rad) != 0f) {
						angleDownLeftUpFromTarget += 15;
					}
					if (H_math.AngularInterpol_RAD_noTimeFactor(reverseMyShipRotation, targetShipRotation, 15 * Mathf.Deg2Rad) != 0f) {
						angleDownRightUpFromTarget += 5;
					}
					if (H_math.AngularInterpol_RAD_noTimeFactor(reverseMyShipRotation, targetShipRotation, 35 * Mathf.Deg2Rad) != 0f) {
						angleDownRightUpFromTarget += 5;
					}
					if (H_math.AngularInterpol_RAD_noTimeFactor(reverseMyShipRotation, targetShipRotation, 50 * Mathf.Deg2Rad) != 0f) {
						angleDownRightUpFromTarget += 5;
					}
					if (H_math.AngularInterpol_RAD_noTimeFactor(reverseMyShipRotation, targetShipRotation, 110 * Mathf.Deg2Rad) != 0f) {
						angleDownRightUpFromTarget += 15;
					}
					angleDownFromTargets = 0;
					if (angleDownLeftUpFromTarget > angleDownFromTargets) {
						angleDownFromTargets = angleDownLeftUpFromTarget / 3;
					}
					if (angleDownRightUpFromTarget > angleDownFromTargets) {
						angleDownFromTargets = angleDownRightUpFromTarget / 3;
					}
				}
				if (is_Me) {
					SavesManager.Statictics.canonballsShoot += ZalpLeft;
					if (CanonTovar._damage_TYPE == 1) {
						SavesManager.Statictics.SNAKE_pois_canonb += ZalpLeft;
					}
					if (CanonTovar._damage_parus > CanonTovar._damage_case && CanonTovar._damage_parus > CanonTovar._damage_team) {
						SavesManager.Statictics.SPIDER_knipp_canonb += ZalpLeft;
					}
					// Zone 0 adds 20 and zone 2 subtracts 20 after the angle penalty. For example,
					// a base of 60 with a penalty of 5 in zone 0 gives 75.
					if (Telegraph_LEFT.MyTargZone[0] == 0) {
						ZalpLeft_Precission = ShootPrecission_z - angleDownFromTargets + 20;
					} else if (Telegraph_LEFT.MyTargZone[0] == 1) {
						ZalpLeft_Precission = ShootPrecission_z - angleDownFromTargets;
					} else {
						if (Telegraph_LEFT.MyTargZone[0] == 2) {
							ZalpLeft_Precission = ShootPrecission_z - angleDownFromTargets - 20;
						}
						// In this branch, the far-shot statistic and the hawk bonus of +20
						// (granted when Journal.hawk is at least 100) apply to every zone other
						// than 0 and 1.
						SavesManager.Statictics.HAWK_far_shoot += ZalpLeft;
						if (Journal.hawk >= 100) {
							ZalpLeft_Precission += 20;
						}
					}
				}
				else {
					if (Telegraph_LEFT.MyTargZone[0] == 0) {
						ZalpLeft_Precission = ShootPrecission_z - angleDownFromTargets + 20;
					} else if (Telegraph_LEFT.MyTargZone[0] == 1) {
						ZalpLeft_Precission = ShootPrecission_z - angleDownFromTargets;
					} else if (Telegraph_LEFT.MyTargZone[0] == 2) {
						ZalpLeft_Precission = ShootPrecission_z - angleDownFromTargets - 20;
					}
				}
				// The target's _PrecissionOnUs scales precision as a percentage, so 75 with a
				// value of 80 becomes 60. The result is then multiplied by Prec_mul and the
				// weather offset.
				if (Telegraph_LEFT.MyTargets[0].is_Me) {
					ZalpLeft_Precission = ZalpLeft_Precission * 0.01f * ConfigPanel.__PrecissionOnUs;
				} else if (Telegraph_LEFT.MyTargets[0].ParamsLink != null) {
					ZalpLeft_Precission = ZalpLeft_Precission * 0.01f * Telegraph_LEFT.MyTargets[0].ParamsLink._PrecissionOnUs;
				}
				ZalpLeft_Precission *= Prec_mul;
				ZalpLeft_Precission *= WeatherController.WEA_PrecissinOffset;
				// A positive MultiplayerPrecission replaces everything computed above, so a
				// replayed volley uses the sender's value.
				if (MultiplayerPrecission > 0f) {
					ZalpLeft_Precission = MultiplayerPrecission;
				}
				if (is_Me) {
					// Adds the ball count times precision over 100, rounded; 10 balls at 40 adds
					// 4.
					SavesManager.Statictics.canonballsMiss += Mathf.RoundToInt((ZalpLeft * 0.01f) * ZalpLeft_Precission);
				}
				TargetLeft = Telegraph_LEFT.MyTargets[0].gameObject;
				// The bell plays only when the shared timer has reached zero. Setting it to 7
				// blocks further bells from any ship until the timer drops to zero again.
				if (Telegraph_LEFT.MyTargets[0].is_Me && T_Core.AlarmBellT <= 0f) {
					T_Core.AlarmBellT = 7f;
					H_Sound_Music.PlayClipAt(T_Core.MySelf.AlarmBell, Telegraph_LEFT.MyTargets[0].transform.position, UnityEngine.Random.Range(0.18f, 0.23f), 3, 20);
				}
				Sit = 1;
				if (SendMultiplayer && Telegraph_LEFT != null) {
					// Sends the final precision and count, which correspond to this method's
					// MultiplayerPrecission and ShootCount parameters.
					H_Network.ShootRPC_call_Left(UniqueID, Telegraph_LEFT.MyTargets[0].UniqueID, CanonTovar._SysIndex, Telegraph_LEFT.MyTargZone[0], ZalpLeft_Precission, ZalpLeft);
				}
				int damageDeal = 0;
				var target = TargetLeft.GetComponent<Ship>();
				FillCanonBalls(canonBallsLeft, ZalpLeft, ZalpLeft_Precission, ZalpLeft_CANON_TOVAR, target, out damageDeal);
			}
		}
		// Mirrors the left side's conditions, with Telegraph_RIGHT itself also checked for null.
		if (RightBort && Telegraph_RIGHT != null && Telegraph_RIGHT.MyTargets[0] != null && !Telegraph_RIGHT.MyTargets[0].DEFEATED && Mathf.Abs(Telegraph_RIGHT.MyTargets[0].FracIndex - FracIndex) > 50) {
			telegrCulldownR = 7f;
			if (UnderAbordage != null) {
				foreach (Ship shipTarget in Telegraph_RIGHT.MyTargets) {
					if (shipTarget == UnderAbordage) return 0;
				}
			}
			if (is_Me) {
				NewControlling.NoShootsYet = false;
				T_Core.MySelf.PutTeamScreem(transform.position);
				NewControlling.SelectedAmunition_indexDEC = SavesManager.Profile.selectedAmunition_index;
			}
			if (ShootCount != -1) {
				ZalpRightMAX = ZalpRight = ShootCount;
			} else if (is_Me) {
				ZalpRightMAX = ZalpRight = ConfigPanel.__CanonsShootCount;
			} else if (ParamsLink != null) {
				ZalpRight = ParamsLink.Base_Shoot_count;
			} else {
				ZalpRightMAX = ZalpRight = MyShootPointCount;
			}
			ZalpRight_CANON_TOVAR = CanonTovar;
			var angleDownFromTargets = 0;
			if (!Telegraph_RIGHT.MyTargets[0].IsTower) {
				var targetShipRotation = Telegraph_RIGHT.MyTargets[0].Ship_RotationCurr;
				var currentShipRotation = Ship_RotationCurr;
				var reverseMyShipRotation = Ship_RotationCurr - H_math.PI;
				var angleDownLeftUpFromTarget = 0;
				var angleDownRightUpFromTarget = 0;
				if (H_math.AngularInterpol_RAD_noTimeFactor(currentShipRotation, targetShipRotation, 15 * Mathf.Deg2Rad) != 0f) {
					angleDownLeftUpFromTarget += 5;
				}
				if (H_math.AngularInterpol_RAD_noTimeFactor(currentShipRotation, targetShipRotation, 35 * Mathf.Deg2Rad) != 0f) {
					angleDownLeftUpFromTarget += 5;
				}
				if (H_math.AngularInterpol_RAD_noTimeFactor(currentShipRotation, targetShipRotation, 50 * Mathf.Deg2Rad) != 0f) {
					angleDownLeftUpFromTarget += 5;
				}
				if (H_math.AngularInterpol_RAD_noTimeFactor(currentShipRotation, targetShipRotation, 110 * Mathf.Deg2Rad) != 0f) {
					angleDownLeftUpFromTarget += 15;
				}
				if (H_math.AngularInterpol_RAD_noTimeFactor(reverseMyShipRotation, targetShipRotation, 15 * Mathf.Deg2Rad) != 0f) {
					angleDownRightUpFromTarget += 5;
				}
				if (H_math.AngularInterpol_RAD_noTimeFactor(reverseMyShipRotation, targetShipRotation, 35 * Mathf.Deg2Rad) != 0f) {
					angleDownRightUpFromTarget += 5;
				}
				if (H_math.AngularInterpol_RAD_noTimeFactor(reverseMyShipRotation, targetShipRotation, 50 * Mathf.Deg2Rad) != 0f) {
					angleDownRightUpFromTarget += 5;
				}
				if (H_math.AngularInterpol_RAD_noTimeFactor(reverseMyShipRotation, targetShipRotation, 110 * Mathf.Deg2Rad) != 0f) {
					angleDownRightUpFromTarget += 15;
				}
				angleDownFromTargets = 0;
				if (angleDownLeftUpFromTarget > angleDownFromTargets) {
					angleDownFromTargets = angleDownLeftUpFromTarget / 3;
				}
				if (angleDownRightUpFromTarget > angleDownFromTargets) {
					angleDownFromTargets = angleDownRightUpFromTarget / 3;
				}
			}
			if (is_Me) {
				SavesManager.Statictics.canonballsShoot += ZalpRight;
				if (CanonTovar._damage_TYPE == 1) {
					SavesManager.Statictics.SNAKE_pois_canonb += ZalpRight;
				}
				if (CanonTovar._damage_parus > CanonTovar._damage_case && CanonTovar._damage_parus > CanonTovar._damage_team) {
					SavesManager.Statictics.SPIDER_knipp_canonb += ZalpRight;
				}
				// On this side, the far-shot statistic and the hawk bonus apply only to zone 2.
				if (Telegraph_RIGHT.MyTargZone[0] == 0) {
					ZalpRight_Precission = ShootPrecission_z - angleDownFromTargets + 20;
				} else if (Telegraph_RIGHT.MyTargZone[0] == 1) {
					ZalpRight_Precission = ShootPrecission_z - angleDownFromTargets;
				} else if (Telegraph_RIGHT.MyTargZone[0] == 2) {
					ZalpRight_Precission = ShootPrecission_z - angleDownFromTargets - 20;
					SavesManager.Statictics.HAWK_far_shoot += ZalpRight;
					if (Journal.hawk >= 100) {
						ZalpRight_Precission += 20;
					}
				}
			} else {
				if (Telegraph_RIGHT.MyTargZone[0] == 0) {
					ZalpRight_Precission = ShootPrecission_z - angleDownFromTargets + 20;
				} else if (Telegraph_RIGHT.MyTargZone[0] == 1) {
					ZalpRight_Precission = ShootPrecission_z - angleDownFromTargets;
				} else if (Telegraph_RIGHT.MyTargZone[0] == 2) {
					ZalpRight_Precission = ShootPrecission_z - angleDownFromTargets - 20;
				}
			}
			if (Telegraph_RIGHT.MyTargets[0].is_Me) {
				ZalpRight_Precission = ZalpRight_Precission * 0.01f * ConfigPanel.__PrecissionOnUs;
			} else if (Telegraph_RIGHT.MyTargets[0].ParamsLink != null) {
				ZalpRight_Precission = ZalpRight_Precission * 0.01f * Telegraph_RIGHT.MyTargets[0].ParamsLink._PrecissionOnUs;
			}
			ZalpRight_Precission *= Prec_mul;
			ZalpRight_Precission *= WeatherController.WEA_PrecissinOffset;
			if (MultiplayerPrecission > 0f) {
				ZalpRight_Precission = MultiplayerPrecission;
			}
			if (is_Me) {
				SavesManager.Statictics.canonballsMiss += Mathf.RoundToInt((ZalpRight * 0.01f) * ZalpRight_Precission);
			}
			TargetRight = Telegraph_RIGHT.MyTargets[0].gameObject;
			if (Telegraph_RIGHT.MyTargets[0].is_Me && T_Core.AlarmBellT <= 0f) {
				T_Core.AlarmBellT = 7f;
				H_Sound_Music.PlayClipAt(T_Core.MySelf.AlarmBell, Telegraph_RIGHT.MyTargets[0].transform.position, UnityEngine.Random.Range(0.18f, 0.23f), 3, 20);
			}
			// This overwrites the left side's 1, so a double broadside returns -1.
			Sit = -1;
			if (SendMultiplayer && Telegraph_RIGHT != null) {
				H_Network.ShootRPC_call_Right(UniqueID, Telegraph_RIGHT.MyTargets[0].UniqueID, CanonTovar._SysIndex, Telegraph_RIGHT.MyTargZone[0], ZalpRight_Precission, ZalpRight);
			}
			int damageDeal = 0;
			var target = TargetRight.GetComponent<Ship>();
			FillCanonBalls(canonBallsRight, ZalpRight, ZalpRight_Precission, ZalpRight_CANON_TOVAR, target, out damageDeal);
		}
		// The event is sent even when neither side fired, as long as the ammo check passed and no
		// boarding check returned early.
		if (is_Me) {
			InGameEventManager.SendEvent(InGameEvents.OnPlayerShoot);
		}
		return Sit;
	}
    /// <summary>
    /// Destroys the side's previous volley, then creates zalpCount inactive cannonballs. For each
    /// ball, a roll from 0 to 100 against precision decides whether it falls into the water at the
    /// target or flies to a random hit point. damageDeal sums GetDmgCaseWithDefence over hitting
    /// balls only, so a zero count leaves an empty list and 0.
    /// </summary>
    private void FillCanonBalls(List<CanonBall> canonBallsCollection, 
		int zalpCount, 
		float zalpPrecission, 
		Tovar canonTovar, 
		Ship target,
		out int damageDeal) {
        // Destroyed balls compare as false through Unity's overloaded bool, so only live ones are
        // destroyed before the list is cleared.
        foreach (var item in canonBallsCollection)
        {
			if(item)
            {
				Destroy(item.gameObject);
            }
        }
		canonBallsCollection.Clear();
		damageDeal = 0;
		for (int x = 0; x < zalpCount; x++) {
            CanonBall newCB = Instantiate(CanonBall_pref).GetComponent<CanonBall>();
            newCB.gameObject.SetActive(false);
            newCB.Owner = this;
            newCB.CanonTovar = canonTovar;
            float Prec = zalpPrecission;
            // Spotted weak areas add 15 for the player. Blindness then forces precision to 3
            // regardless of that bonus, so a blinded ship hits roughly 3% of the time.
            if (is_Me && target.Spoted_weak_areas) {
                Prec += 15;
            }
            if (BlindTimer > 0f) {
                Prec = 3;
            }
            // With Prec 70, a roll above 70 misses, so about 70% of balls hit. Because the roll
            // never exceeds 100, precision of 100 or more never misses.
            if (UnityEngine.Random.Range(0f, 100f) > Prec) {
                newCB.FlyTo = target.transform; ;
                newCB.ToWater = true;
            } else {
                Transform TGR = target.MyShootTargets;
                // When the target is being boarded in boarding mode, balls aim at its crew spawn
                // points instead. A landing marker is also spawned there, and the ball's hit
                // effects are cleared.
                if (target.UnderAbordage != null && Explore.AbordageMode) {
					TGR = target.CrewSpounPoints;
				}
                // The integer Random.Range excludes its upper bound, so every child can be picked;
                // the chosen parent needs at least one child.
                newCB.FlyTo = TGR.GetChild(UnityEngine.Random.Range(0, TGR.childCount)).transform;
				if (target.UnderAbordage != null && Explore.AbordageMode) {
					GameObject TGmarker = Instantiate(Explore.Singletone.HitFromShipTelegraph, newCB.FlyTo.position + Vector3.up * 0.005f, H_math.ZeroAngle);
					TGmarker.GetComponent<LandShoot>().shoot = true;
					TGmarker.GetComponent<LandShoot>().timer = 1.2f;
                    newCB.HitFX_layer1 = null;
                    newCB.HitFX_layer2 = null;
                    newCB.HitFX_layer3 = null;
                } 
                newCB.FlyToMiss = newCB.FlyTo.position;
                newCB.target = target.gameObject;
                newCB.targetAsShip = target;
                newCB.ToWater = false;
				damageDeal += target.GetDmgCaseWithDefence(newCB.DamageCase);
			}
			canonBallsCollection.Add(newCB);
		}
    }
    /// <summary>
    /// Shows the number as a red popup, offset from parent.
    /// </summary>
    private void ShowDamageDeal(int damageDeal,Transform parent)
    {
		H_Message.ShowPopupMessage(damageDeal.ToString(), Color.red, parent, new Vector3(0, 30, -75));

	}

    #endregion
    #region Destroy
    private void OnDestroy() {
		DesroyObj();
	}
	/// <summary>
	/// Runs from OnDestroy so that objects tied to the ship but possibly living outside its
	/// hierarchy are removed with it. These include telegraphs, markers, boarding areas, decor and
	/// cannonballs.
	/// </summary>
	private void DesroyObj() {
		if (Telegraph_LEFT != null) {
			Destroy(Telegraph_LEFT.gameObject);
		}
		if (Telegraph_RIGHT != null) {
			Destroy(Telegraph_RIGHT.gameObject);
		}
		if (CaseDET != null) {
			Destroy(CaseDET);
		}
		if (MyMarker != null) {
			Destroy(MyMarker);
		}
		RecalcShipList();
		// Destroy is deferred to the end of the frame, so childCount stays stable and the loop
		// reaches every child.
		for (int x = 0; x < gameObject.transform.childCount; x++) {
			Destroy(gameObject.transform.GetChild(x).gameObject);
		}
		if (BoardingArea1 != null) {
			Destroy(BoardingArea1.gameObject);
		}
		if (BoardingArea2 != null) {
			Destroy(BoardingArea2.gameObject);
		}
		if (PirateOnShip != null) {
			Destroy(PirateOnShip.gameObject);
		}
		if (Decor_NOSE != null) {
			for (int x = 0; x < Decor_NOSE.Length; x++) {
				if (Decor_NOSE[x] != null) {
					Destroy(Decor_NOSE[x].gameObject);
				}
			}
		}
		if (Decor_BORT != null) {
			for (int x = 0; x < Decor_BORT.Length; x++) {
				if (Decor_BORT[x] != null) {
					Destroy(Decor_BORT[x].gameObject);
				}
			}
		}
		if (Decor_AURA != null) {
			for (int x = 0; x < Decor_AURA.Length; x++) {
				if (Decor_AURA[x] != null) {
					Destroy(Decor_AURA[x].gameObject);
				}
			}
		}
		if (Decor_WATR != null) {
			for (int x = 0; x < Decor_WATR.Length; x++) {
				if (Decor_WATR[x] != null) {
					Destroy(Decor_WATR[x].gameObject);
				}
			}
		}
		if (Decor_PTCH != null) {
			for (int x = 0; x < Decor_PTCH.Length; x++) {
				if (Decor_PTCH[x] != null) {
					Destroy(Decor_PTCH[x].gameObject);
				}
			}
		}

        // Union merges both volleys without duplicates; balls already destroyed are skipped by the
        // bool check.
        foreach (var bullet in canonBallsLeft.Union(canonBallsRight))
        {
			if(bullet)
            {
				Destroy(bullet.gameObject);
            }
        }

		System.GC.Collect();
	}
	/// <summary>
	/// Recursively puts every descendant on layer 1. After each level's loop, the hull, detail,
	/// mast and sail objects are set back to layer 14, so they end on 14 even when they are
	/// descendants of go.
	/// </summary>
	private void changeLayer(Transform go) {
		for (int x = 0; x < go.childCount; x++) {
			go.GetChild(x).gameObject.layer = 1;
			changeLayer(go.GetChild(x).transform);
		}
		if (CaseLOD != null)
			CaseLOD.layer = 14;
		if (CaseDET != null)
			CaseDET.layer = 14;
		if (CaseDET_Macht != null)
			CaseDET_Macht.layer = 14;
		if(ParusesRenderer != null)
			ParusesRenderer.gameObject.layer = 14;
	}
    #endregion
}
