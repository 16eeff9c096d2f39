/*
 * Applies one hit to a Ship and redraws its damage state. DamageShip checks that it may run,
 * reduces the incoming values through the GetDmg*WithDefence methods, and subtracts them from
 * case_HP, parus_HP and team_HP. It then applies HP floors and, for the player's own ship, writes
 * HP to SavesManager.Profile and spends crew goods through the static ConfigPanel.DamageAccumC/P
 * counters. Next it sets debuff flags and status effects, and finally calls RefreshShipDamageView,
 * which reads the updated HP to switch damage objects, deck objects, sail textures and smoke. The
 * two static Recalc methods rebuild cached scene-wide ship lists.
 */
using System;
using UnityEngine;

public partial class Ship : MonoBehaviour
{
	/// <summary>
	/// _case, _parus and _team are raw damage amounts before defence. _type picks an extra effect:
	/// 1 poison, 2 blind, 3 fire, 4 artefact charge, 5 heal of T_Core.MyShip. FromUs marks hits
	/// that come from the player's ship.
	/// </summary>
	public void DamageShip(int _case, int _parus = 0, int _team = 0, int _type = 0, bool RefreshView = true, bool FromUs = false)
	{
		// Both checks run before the guard, so a missing profile or player ship throws even for a
		// hit that would otherwise be ignored.
		if (SavesManager.Profile == null)
		{
			throw new ArgumentNullException("Profile is null");
		}
		if (T_Core.MyShip == null)
		{
			throw new ArgumentNullException("MyShip is null");
		}
		// The whole hit is dropped while UnderAbordage is set, or when this is the player's ship
		// and Events.InTown is true.
		if (!(UnderAbordage != null) && (!is_Me || (is_Me && !Events.InTown)))
		{
			// Only the HP change and the debuff, poison, blind and fire effects wait for SyncTime
			// < 0 (towers skip this check). The _type 4/5 effects, lastHitedBy and the refresh
			// below still run while SyncTime is not negative.
			if (SyncTime < 0f || IsTower)
			{
				// Uses case_HP from before this hit is subtracted. For example, with Max_HP_case
				// 1000 a hull below 350 catches fire on 20 of the 100 possible rolls (0–19).
				if (_case > 0 && (float)(int)case_HP < (float)(int)Max_HP_case * 0.35f && UnityEngine.Random.Range(0, 100) < 20)
				{
					FireOnShip = true;
				}
				int dmgCaseWithDefence = GetDmgCaseWithDefence(_case);
				int dmgParusWithDefence = GetDmgParusWithDefence(_parus);
				int dmgTeamWithDefence = GetDmgTeamWithDefence(_team);
				if (is_Me)
				{
					case_HP -= dmgCaseWithDefence;
					parus_HP -= dmgParusWithDefence;
					team_HP -= dmgTeamWithDefence;
					// While locked, case_HP and parus_HP cannot drop below 55% of max. For
					// example, with Max_HP_case 1000 any lower value becomes 550.
					if (isLockedMyShipHP)
					{
						if ((float)(int)case_HP < (float)(int)Max_HP_case * 0.55f)
						{
							case_HP = (int)Mathf.RoundToInt((float)(int)Max_HP_case * 0.55f);
						}
						if ((float)(int)parus_HP < (float)(int)Max_HP_parus * 0.55f)
						{
							parus_HP = Mathf.RoundToInt((float)(int)Max_HP_parus * 0.55f);
						}
					}
					// CaseIndex is treated as 1-based. team_HP is not persisted here, only case_HP
					// and parus_HP.
					SavesManager.Profile.shipCaseHP[CaseIndex - 1] = case_HP;
					SavesManager.Profile.shipSailsHP[CaseIndex - 1] = parus_HP;
					// Any nonzero crew damage clamps team_HP up to 15% of max. When Max_HP_team is
					// 20, team_HP is set to round(3) = 3 whatever its value was.
					if (dmgTeamWithDefence != 0 && ((float)(int)team_HP < (float)(int)Max_HP_team * 0.15f || (int)Max_HP_team == 20))
					{
						team_HP = Mathf.RoundToInt((float)(int)Max_HP_team * 0.15f);
					}
					// The accumulators are static, so damage carries over across hits and ships
					// until the crew checks below spend it.
					ConfigPanel.DamageAccumP += dmgParusWithDefence;
					ConfigPanel.DamageAccumC += dmgCaseWithDefence;
					if (!isLockedMyShipHP)
					{
						// The threshold for each rank is 8 × that rank's _CaseHP or _ParuHP. num2
						// lowers the bar for the wound roll: with PercentKill 70 and healChance 2,
						// rolls above 60 (61–99, 39 of 100) add a wounded item.
						int num = 8;
						int num2 = (int)SavesManager.Skills.healChance * 5;
						// The ranks are tested in order, once each per call. Each success removes
						// one crew item and subtracts its threshold before the next rank is
						// tested, so one heavy hit can take up to five ranks from each
						// accumulator. A rank with no stock in the profile is skipped, and its
						// share stays in the accumulator.
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C1._CaseHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 1, 0);
							ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C1._CaseHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C1), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1, 0, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -1, -1);
						}
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C2._CaseHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 1, 0);
							ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C2._CaseHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C2), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1, 1, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -1, -2);
						}
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C3._CaseHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 1, 0);
							ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C3._CaseHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C3), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 1, 0, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -1, -2);
						}
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C4._CaseHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 1, 0);
							ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C4._CaseHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C4), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 1, 0, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -1, -2);
						}
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C5._CaseHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 1, 0);
							ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C5._CaseHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C5), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 1, 0, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -2, -2);
						}
						// Same sequence as the ranks above, but it draws on DamageAccumP and the P
						// ranks' _ParuHP.
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P1._ParuHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 1, 0);
							ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P1._ParuHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P1), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1, 0, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -1, -1);
						}
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P2._ParuHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 1, 0);
							ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P2._ParuHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P2), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1, 0, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -1, -2);
						}
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P3._ParuHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 1, 0);
							ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P3._ParuHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P3), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 1, 0, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -1, -2);
						}
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P4._ParuHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 1, 0);
							ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P4._ParuHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P4), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 1, 0, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -2, -2);
						}
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P5._ParuHP * num && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0) >= 1)
						{
							SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 1, 0);
							ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P5._ParuHP * num;
							H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P5), 3f, false, "-1 ", false, true, false, -1, false);
							if (UnityEngine.Random.Range(0, 100) > AdvCnfg.PercentKill - num2)
							{
								SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 1, 0, false, false);
							}
							NewControlling.singletone.ChangeMorale(-1, -2, -2);
						}
					}
				}
				else
				{
					case_HP -= dmgCaseWithDefence;
					parus_HP -= dmgParusWithDefence;
					team_HP -= dmgTeamWithDefence;
					// Enemy ships have separate locks: case_HP is floored at 55% of max and
					// parus_HP at 16%. For example, with Max_HP_parus 500, parus_HP will not fall
					// below 80.
					if (isLockedEnemyShipCaseHP)
					{
						if ((float)(int)case_HP < (float)(int)Max_HP_case * 0.55f)
						{
							case_HP = Mathf.RoundToInt((float)(int)Max_HP_case * 0.55f);
						}
					}
					if (isLockedEnemyShipParusHP)
					{
						if ((float)(int)parus_HP < (float)(int)Max_HP_parus * 0.16f)
						{
							parus_HP = Mathf.RoundToInt((float)(int)Max_HP_parus * 0.16f);
						}
					}
					if (dmgTeamWithDefence != 0 && ((float)(int)team_HP < (float)(int)Max_HP_team * 0.15f || (int)Max_HP_team == 20))
					{
						team_HP = Mathf.RoundToInt((float)(int)Max_HP_team * 0.15f);
					}
				}
				// The flags are recomputed from current HP on every applied hit, so they also
				// clear once HP rises above the thresholds: reload under 50% of case, slow under
				// 60% and freeze under 15% of parus.
				debuf_C_reload = ((int)case_HP < (int)Max_HP_case * 0.5f);
				debuf_P_slow = ((int)parus_HP < (int)Max_HP_parus * 0.6f);
				debuf_P_freez = ((int)parus_HP < (int)Max_HP_parus * 0.15f);
				// The player is notified on every applied hit while a flag holds. Freeze hides the
				// slow notice because freeze below 15% always implies slow below 60%.
				if (is_Me)
				{
					if (debuf_C_reload)
					{
						H_Notify.AddNotify(H_Notify.singletone.Debuf_reload, 7f, true, "notf_reload", false, true, false, -1, false);
					}
					if (debuf_P_freez)
					{
						H_Notify.AddNotify(H_Notify.singletone.Freez, 7f, true, "notf_freez", false, true, false, -1, false);
					}
					else if (debuf_P_slow)
					{
						H_Notify.AddNotify(H_Notify.singletone.Slower, 7f, true, "notf_slow", false, true, false, -1, false);
					}
				}
				switch (_type)
				{
				case 3:
					FireOnShip = true;
					break;
				case 1:
					// Poison from the player's ship gains 1 second per hit once Journal.snake
					// reaches 100. Every other poison hit adds 0.5.
					if (FromUs)
					{
						if (Journal.snake >= 100)
						{
							PoisonTimer += 1f;
						}
						else
						{
							PoisonTimer += 0.5f;
						}
					}
					else
					{
						PoisonTimer += 0.5f;
					}
					break;
				case 2:
					BlindTimer += 0.7f;
					break;
				}
			}
			// Artefact power gains 1, plus 1 more on rolls 76–99 (24 of 100). It is then capped at
			// ConfigPanel.__ArtefMagicMax before the availability check.
			if (_type == 4 && FromUs)
			{
				SavesManager.Profile.currentArtefactPower++;
				if (UnityEngine.Random.Range(0, 100) > 75)
				{
					SavesManager.Profile.currentArtefactPower++;
				}
				if (SavesManager.Profile.currentArtefactPower > ConfigPanel.__ArtefMagicMax)
				{
					SavesManager.Profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax;
				}
				NewControlling.singletone.CheckArtefactEnabing();
			}
			else if (_type == 5 && FromUs)
			{
				if ((int)T_Core.MyShip.case_HP > 0)
				{
					T_Core.MyShip.case_HP += 5;
				}
				if ((int)T_Core.MyShip.team_HP > 0)
				{
					T_Core.MyShip.team_HP += 1;
				}
				T_Core.MyShip.parus_HP += 2;
				if ((int)T_Core.MyShip.case_HP > (int)T_Core.MyShip.Max_HP_case)
				{
					T_Core.MyShip.case_HP = (int)T_Core.MyShip.Max_HP_case;
				}
				if ((int)T_Core.MyShip.parus_HP > (int)T_Core.MyShip.Max_HP_parus)
				{
					T_Core.MyShip.parus_HP = (int)T_Core.MyShip.Max_HP_parus;
				}
				if ((int)T_Core.MyShip.team_HP > (int)T_Core.MyShip.Max_HP_team)
				{
					T_Core.MyShip.team_HP = (int)T_Core.MyShip.Max_HP_team;
				}
				SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
				SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
				// Debuff flags are recomputed for MyShip here because this branch runs without the
				// HP block above.
				T_Core.MyShip.debuf_C_reload = ((int)T_Core.MyShip.case_HP < (int)T_Core.MyShip.Max_HP_case * 0.5f);
				T_Core.MyShip.debuf_P_slow = ((int)T_Core.MyShip.parus_HP < (int)T_Core.MyShip.Max_HP_parus * 0.6f);
				T_Core.MyShip.debuf_P_freez = ((int)T_Core.MyShip.parus_HP < (int)T_Core.MyShip.Max_HP_parus * 0.15f);
				// The boarding areas are turned off once parus_HP is at or above 15% of max.
				if (!T_Core.MyShip.debuf_P_freez)
				{
					T_Core.MyShip.BoardingArea1.SetActive(false);
					T_Core.MyShip.BoardingArea2.SetActive(false);
				}
			}
			if (!is_Me && FromUs)
			{
				lastHitedBy = T_Core.MyShip;
			}
			// Callers applying several hits in a row can pass false and refresh once at the end.
			if (RefreshView)
			{
				RefreshShipDamageView();
			}
		}
	}

	public void RefreshShipDamageView()
	{
		// Each layer compares a quantised HP level with the Cur* value it last applied and only
		// touches objects when the level changes. Towers only get the smoke update.
		if (!IsTower)
		{
			// case_HP / Max_HP_case is mapped to 0–6. For example, 450/1000 × 6 = 2.7 rounds to 3,
			// so Damages[0..2] are shown and Damages[3..5] are hidden. A non-empty Damages needs
			// at least six entries.
			NewTexCase = Mathf.Clamp(Mathf.RoundToInt((float)(int)case_HP / (float)(int)Max_HP_case * 6f), 0, 6);
			if (CurTexCase != NewTexCase && Damages.Length != 0)
			{
				CurTexCase = NewTexCase;
				Damages[0].SetActive(NewTexCase < 6);
				Damages[1].SetActive(NewTexCase < 5);
				Damages[2].SetActive(NewTexCase < 4);
				Damages[3].SetActive(NewTexCase < 3);
				Damages[4].SetActive(NewTexCase < 2);
				Damages[5].SetActive(NewTexCase < 1);
			}
			// team_HP is mapped to 0–3. For example, 40/100 × 3 = 1.2 rounds to 1, which hides
			// DamagesDeck[0] and [1] and shows [2] onward. A sixth deck entry is optional.
			NewTexTeam = Mathf.Clamp(Mathf.RoundToInt((float)(int)team_HP / (float)(int)Max_HP_team * 3f), 0, 3);
			if (CurTexTeam != NewTexTeam)
			{
				if (DamagesDeck.Length != 0)
				{
					DamagesDeck[0].SetActive(NewTexTeam < 1);
					DamagesDeck[1].SetActive(NewTexTeam < 1);
					DamagesDeck[2].SetActive(NewTexTeam < 2);
					DamagesDeck[3].SetActive(NewTexTeam < 2);
					DamagesDeck[4].SetActive(NewTexTeam < 3);
					if (DamagesDeck.Length == 6)
					{
						DamagesDeck[5].SetActive(NewTexTeam < 3);
					}
				}
				if (AllowOffixerSprite)
				{
					// A zero Max_HP_team hides Officers1 instead of setting a percentage.
					// Otherwise team_HP / Max_HP_team is clamped to 0–1 and mapped to 0.1–1.0, so
					// the value never drops below 0.1.
					if ((int)Max_HP_team == 0)
					{
						Officers1.gameObject.SetActive(false);
					}
					else
					{
						if (!Officers1.gameObject.activeSelf)
						{
							Officers1.gameObject.SetActive(true);
						}
						Officers1.PercentHP = Mathf.Clamp01((float)(int)team_HP / (float)(int)Max_HP_team) * 0.9f + 0.1f;
						CurTexTeam = NewTexTeam;
					}
				}
			}
			// parus_HP is mapped to 0–2 and the texture index is reversed: full HP uses
			// ParusesDamage[0] and none uses [2]. For example, 300/1000 × 2 = 0.6 rounds to 1,
			// which picks [1].
			NewTexPrs1 = Mathf.RoundToInt((float)(int)parus_HP / (float)(int)Max_HP_parus * 2f);
			NewTexPrs1 = Mathf.Clamp(NewTexPrs1, 0, 2);
			if (CurTexPrs1 != NewTexPrs1)
			{
				CurTexPrs1 = NewTexPrs1;
				SetSailsTextureAndMaterial(GetHerbTexture(), ParusesDamage[2 - NewTexPrs1]);
			}
			// SetHerb runs on every refresh, not only when the sail texture changes.
			SetHerb(HerbIndex);
		}
		if (MySmokePFX != null)
		{
			// Smoke is emitted while case_HP is below 60% of Max_HP_case, and stops again above
			// it.
			MySmokePFX.enableEmission = ((int)case_HP < (int)Max_HP_case * 0.6f);
		}
	}

	/// <summary>
	/// FindObjectsOfType scans the scene for active Ship components. Call it when ships are added
	/// or removed rather than every frame, because ShipsArray keeps the result until the next call.
	/// </summary>
	public static void RecalcShipList()
	{
		ShipsArray = UnityEngine.Object.FindObjectsOfType<Ship>();
	}

	/// <summary>
	/// Only active objects tagged "MapShip" are returned, as GameObjects, not Ship components.
	/// Unity throws if that tag is not defined in the project.
	/// </summary>
	public static void RecalcMapShipList()
	{
		MapShipsArray = GameObject.FindGameObjectsWithTag("MapShip");
	}
}
