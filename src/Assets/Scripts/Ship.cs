/*
 * Applies artefact spells from a ship's equipment slots and handles the one-time destruction of a
 * ship, as part of the Ship component. RunArtefact reads the slot's item and, for the local
 * player, checks artefact energy. It then runs one of sixteen effect branches chosen by the item's
 * universal index, broadcasts the cast, spends the energy and starts the slot cooldown. A branch
 * that finds no valid target clears CanDo, which skips both the broadcast and the charge.
 * CheckForDestroing_TOWER runs once when hull HP reaches zero, updating event counters, loot,
 * statistics, morale, faction standing and XP before switching to destroyed visuals.
 */
using UnityEngine;
using System;
using static AWE_global;

/// <summary>
/// "Лодка" в игре - именно так на русском проекте называется взаимодействующая аватарка корабля, управляемая игроком. Данный класс отвечает за передвижение корабля и его взаимодействия с игровым миром и игроком.
/// </summary>
public partial class Ship : MonoBehaviour {

	/// <summary>
	/// Активация заклинания из слота: проверка энергии, эффект заклинания, рассылка по сети и откат
	/// </summary>
	/// <param name="SlotActivation">Слот, из которого надо кастануть</param>
	/// <param name="power">Сила эффекта (для своего корабля берётся из предмета и перков)</param>
	/// <param name="OctoTrg">Цель осиморфная</param>
	/// <param name="MeteorFlashMortarMnogostwTrg">Цель: Метеор-Молния-Минометный-Многотарг</param>
	/// <param name="FlameThrowTrg">Цель: Огнемёт</param>
	/// <param name="AnyEnemyFar">Есть ли вообще какие то далеко-враги для такого?</param>
	/// <param name="SendNetwork">Требуется ли сообщать по сети о применении?</param>
	public void RunArtefact(int SlotActivation, float power, Ship OctoTrg, Ship MeteorFlashMortarMnogostwTrg, Ship FlameThrowTrg, bool AnyEnemyFar, bool SendNetwork)
	{
		//0.Проверки
		int ID = 0;

		// A negative or empty slot logs and returns before anything is charged or sent. The index
		// is not compared with the array length, so it must lie inside ArtefactTovar.
		if (SlotActivation >= 0 && ArtefactTovar[SlotActivation] != null) 
		{
			ID = ArtefactTovar[SlotActivation]._UnvrsalSysIndex;
		}
		else
		{
			Debug.LogError("SlotActivation: " + SlotActivation + "/n(ArtefactTovar[SlotActivation]!=null): " + (SlotActivation >= 0 && ArtefactTovar[SlotActivation]!=null));
			return;
		}

		//тут регулярка каста из своего инвентаря - активации эффекта заклинания то есть
		bool CanDo = true;
		// Only the local player's ship pays energy; for other ships this check is skipped and the
		// power passed in is used unchanged.
		if (is_Me) 
		{
			int cost = ArtefactTovar[SlotActivation]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[SlotActivation];
			// The power argument is overwritten from the item's magic power plus the slot perk.
			// For the local ship the caller's value is ignored, and this recomputed value is what
			// gets broadcast further down.
			power = (ArtefactTovar[SlotActivation]._ArtefMagicPow + ConfigPanel.Artef_perk_Power[SlotActivation]);
			//если игрок не может использовать - то отмена всякого рода
			if (SavesManager.Profile.currentArtefactPower < cost) 
			{
				// With too little energy every effect below is skipped, and because CanDo stays
				// false, so are the broadcast and the charge.
				CanDo = false;
			}
		}

		//сила
		float EtoPowerConstant = power * 0.01f;

		// Power is a percentage: the factor is power × 0.01 and scales every effect. Power 120
		// gives 1.2, so a shield adds 5 × 1.2 = 6 and an item damage of 45 becomes 54.
		if (CanDo) 
		{
			// An index below 1, or one above 16 that matches no case, runs no effect but leaves
			// CanDo true, so the broadcast and charge below still apply.
			if (ID >= 1) 
			{
				// Indices 8, 9, 10 and 12 skip the generic slot effect and drive the particle
				// systems under ArtefactGO themselves.
				if (ID != 8 && ID != 9 && ID != 10 && ID != 12) 
				{
					SetArtefactPFX_ON(SlotActivation);
				}

				switch(ID)
				{
				// The shield accumulates with +=, so repeated casts stack. Reload further down is
				// assigned instead and replaces any remaining value.
				case 1 : 
					{
						//---- A.Shield
						Artef_Shld += 5 * EtoPowerConstant;
					}
					break;

				// Heal adds 2.5 × factor, plays the healer sound and spawns a repair effect.
				case 2 : 
					{
						//---- H.Healtor активация системы локального хила
						Artef_Heal += 2.5f * EtoPowerConstant;
						//звук
						H_Sound_Music.PlayClipAt(T_Core.MySelf.Healer, transform.position, 0.6f, 4f, 15);
						//эффект
						GameObject newTony_GO = Instantiate(T_Core.MySelf.FastRepair_Pref, new Vector3(0,0,0), Quaternion.Euler(270, 0, 0));
						// The effect follows this GameObject at low alpha. Any previous MyHealer
						// reference is simply overwritten by the newest instance.
						MyHealer = newTony_GO.GetComponent<FxTexTrans>();
						MyHealer.attachto = gameObject;
						MyHealer.Alpha = 0.3f;
						MyHealer.GBcolors = 0;
					}
					break;

				// Reload uses = rather than +=, so a second cast resets the value to 3 × factor
				// instead of extending it.
				case 3 : 
					{
						//---- R.Reload МодЮль быстрой перезарядки
						Artef_Reload = 3 * EtoPowerConstant;
						//эффект
						GameObject newTony_GO = Instantiate(T_Core.MySelf.FastRELOADER_Pref, new Vector3(0,0,0), Quaternion.Euler(270, 0, 0));
						MyReload = newTony_GO.GetComponent<FxTexTrans>();
						MyReload.attachto = gameObject;
						MyReload.Alpha = 0.3f;
						MyReload.GBcolors = 0;
					}
					break;

				case 4:
					{
						//---- "Осьминог"
						if (OctoTrg != null) 
						{
							// The octopus is spawned at the target, bound to it through OctoOnMe
							// and given GoAway = 4 × factor seconds. Its hit damage is fixed at
							// 40/40/30 and does not scale with power.
							GameObject octoGO = Instantiate(T_Core.MySelf.Octopus, OctoTrg.transform.position, H_math.ZeroAngle);
							//привязка к нему
							OctoTrg.OctoOnMe = octoGO.GetComponent<Octopus>();
							OctoTrg.OctoOnMe.AttachTo = OctoTrg.gameObject;
							T_Core.MySelf.PutSinkinFast(OctoTrg.transform.position);
							OctoTrg.OctoOnMe.GoAway = 4f * EtoPowerConstant; //секунды

							// The last argument tells DamageShip whether the local player caused
							// the hit. lastHitedBy below is what CheckForDestroing_TOWER later
							// tests before granting loot and XP.
							OctoTrg.DamageShip(40,40,30,0,true,is_Me);//урон от него

							OctoTrg.lastHitedBy = this; 

							Artef_Octo = 1;
						} 
						else 
						{
							//7.Нет цели - просто так активация не пашет!
							if (is_Me) 
							{
								// Notifications only appear on the local player's ship.
								// AnyEnemyFar picks between the out-of-range and the no-target
								// message keys.
								if (AnyEnemyFar) 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false);
								}
								else 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg", false, true, false);
								}
							}

							// A failed cast sets the flag to 0.01 instead of 1 and clears CanDo,
							// so no energy is spent and nothing is broadcast.
							Artef_Octo = 0.01f;
							CanDo = false;
						}
					}
					break;

				case 5:
					{
						//---- "Метеор"
						Vector3 TargetingSpot = H_camera.CurCamera.transform.position;
						// The camera position is overwritten before use; the spot is only read
						// inside the success branch.
						if (MeteorFlashMortarMnogostwTrg != null)
						{
							Artef_Meteor = 1;

							TargetingSpot = MeteorFlashMortarMnogostwTrg.transform.position;
							if (MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>() != null) 
							{
								// The aim leads a moving target by 3.9 s of its velocity, close to
								// the 3.7 s damage start. For example, a target moving at 2
								// units/s along x gets a spot 7.8 units ahead.
								TargetingSpot += MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>().velocity * 3.9f; //фора сроком прибытия
							}
							// Y is forced to 0 so the marker sits at height 0 whatever the
							// target's height.
							TargetingSpot.y = 0;

							GameObject telegr = (GameObject)Instantiate(T_Core.MySelf._Telegraph, TargetingSpot, H_math.ZeroAngle);
							telegr.GetComponent<Telegraph>().SetParams_Circle(1);
							telegr.GetComponent<Telegraph>().StartVisiblity = true;
							telegr.GetComponent<Telegraph>().WithDamage = true;
							// The marked circle deals damage between 3.7 s and 5.3 s, with a 0.75
							// s interval, credited to the local player only when is_Me.
							telegr.GetComponent<Telegraph>().DmgStartAfterSec = 3.7f;
							telegr.GetComponent<Telegraph>().DmgEndAfterSec = 5.3f;
							telegr.GetComponent<Telegraph>().DmgFrecSec = 0.75f;
							telegr.GetComponent<Telegraph>().DmgFromMe = is_Me;
							Tovar myTowr = ArtefactTovar[SlotActivation];
							// Each damage channel is item damage × factor, rounded. For example,
							// _damage_case 45 at factor 1.2 gives 54.
							telegr.GetComponent<Telegraph>().DmgCase = Mathf.RoundToInt(myTowr._damage_case * EtoPowerConstant);
							telegr.GetComponent<Telegraph>().DmgPars = Mathf.RoundToInt(myTowr._damage_parus * EtoPowerConstant);
							telegr.GetComponent<Telegraph>().DmgTeam = Mathf.RoundToInt(myTowr._damage_team * EtoPowerConstant);

							//метеориты с отклонениями 1,2,3
							float height = 4;
							// Three meteors start diagonally above the marker at offsets of 11, 13
							// and 15 on every axis (height 4 plus 7, 9 and 11). Each is jittered
							// by up to ±0.4, and the instances are not kept.
							Vector3 posFalling = telegr.transform.position + new Vector3(height + 7, height + 7, height + 7) + new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f));
							GameObject ball1 = Instantiate(T_Core.MySelf.Meteor, posFalling, H_math.ZeroAngle) as GameObject;
							posFalling = telegr.transform.position + new Vector3(height + 9, height + 9, height + 9) + new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f));
							GameObject ball2 = Instantiate(T_Core.MySelf.Meteor, posFalling, H_math.ZeroAngle) as GameObject;
							posFalling = telegr.transform.position + new Vector3(height + 11, height + 11, height + 11) + new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f));
							GameObject ball3 = Instantiate(T_Core.MySelf.Meteor, posFalling, H_math.ZeroAngle) as GameObject;
						}
						else 
						{
							if (is_Me) 
							{
								if (AnyEnemyFar) 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false);
								}
								else 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg", false, true, false);
								}
							}

							Artef_Meteor = 0.01f;
							CanDo = false;
						}
					}
					break;

				case 6:
					{
						//---- "Молния"
						if (MeteorFlashMortarMnogostwTrg != null && WeatherController.RAIN) 
						{
							// Lightning needs both a target and rain. Its damage is applied at
							// once instead of through a delayed marker.
							Artef_Flash = 1;

							Tovar myTowr = ArtefactTovar[SlotActivation];
							T_Core.MySelf.PutFlash(MeteorFlashMortarMnogostwTrg.transform.position);

							T_Core.MySelf.PutEpicWaterSplash(MeteorFlashMortarMnogostwTrg.transform.position, 1.2f);

							//damage
							MeteorFlashMortarMnogostwTrg.DamageShip(Mathf.RoundToInt(myTowr._damage_case * EtoPowerConstant),
								Mathf.RoundToInt(myTowr._damage_parus * EtoPowerConstant),
								Mathf.RoundToInt(myTowr._damage_team * EtoPowerConstant),0,true,is_Me);
							MeteorFlashMortarMnogostwTrg.lastHitedBy = this;
						}
						else 
						{
							//7.Нет цели - просто так активация не пашет!
							if (is_Me) 
							{
								// Both problems can be reported together, since missing rain and a
								// missing target each raise their own notification.
								if (!WeatherController.RAIN) 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_rain, 3f, false, "notf_rain", false, true, false);
								}

								if (MeteorFlashMortarMnogostwTrg == null) 
								{
									if (AnyEnemyFar) 
									{
										H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false);
									}
									else 
									{
										H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg", false, true, false);
									}
								}
							}

							Artef_Flash = 0.01f;
							CanDo = false;
						}
					}
					break;

				// The speed boost is assigned, not added, at 2.25 × factor.
				case 7:
					{
						//---- "Ускорение"
						Artef_speedUP = 2.25f * EtoPowerConstant;
					}
					break;

				case 8:
					{
						//---- "Многоствол"
						if (MeteorFlashMortarMnogostwTrg != null)
						{
							//делэй, затем урон, летящее ядро
							DelayDamageProc newDelyay = Instantiate(T_Core.MySelf.DelayAttak).GetComponent<DelayDamageProc>();

							// A delay object delivers the damage 2.1–2.2 s later with MiddleHit
							// set, while the sound, light and particles fire now.
							newDelyay.TargetShip = MeteorFlashMortarMnogostwTrg;
							newDelyay.OwnerShip  = this;
							newDelyay.MiddleHit  = true;

							newDelyay.DAMAGE_case  = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_case * EtoPowerConstant);
							newDelyay.DAMAGE_parus = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_parus * EtoPowerConstant);
							newDelyay.DAMAGE_team  = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_team * EtoPowerConstant);

							newDelyay.Timer = UnityEngine.Random.Range(2.1f, 2.2f);

							Transform adv_go = ArtefactGO[SlotActivation].transform;
							// GetAngle2D gives radians on the XZ plane from this ship to the
							// target. Dividing by PI and multiplying by 180 gives degrees, so PI/2
							// becomes 90.
							float ang = H_math.GetAngle2D(transform.position.x, transform.position.z, MeteorFlashMortarMnogostwTrg.transform.position.x, MeteorFlashMortarMnogostwTrg.transform.position.z)/ H_math.PI*180;
							// The barrel's local rotation puts the angle on its X axis with fixed
							// 90/-90 offsets. The mortar branch instead sets a world Y rotation.
							adv_go.localRotation = Quaternion.Euler(ang, 90f, -90f);
							if (is_Me) 
							{
								// Only the local player's camera shakes, so casts from remote
								// ships don't shake this client's view.
								H_camera.ShakeOnce(7f);
							}

							// Random.Range with ints excludes its upper bound, so one of the first
							// four shooting clips (0–3) plays.
							H_Sound_Music.PlayClipAt(T_Core.MySelf.CustomShooting[UnityEngine.Random.Range(0, 4)], adv_go.position, UnityEngine.Random.Range(0.55f, 0.95f), 3f, 15);
							H_light.PutLight(adv_go.position, 0.5f, UnityEngine.Random.Range(9, 14), H_light.colorMeteorFire);

							// Every child of the barrel object must carry a ParticleSystem, since
							// each one emits 5 particles with no null check.
							for(int i = 0; i < adv_go.childCount; i++) 
							{
								adv_go.GetChild(i).GetComponent<ParticleSystem>().Emit(5);
							}
						}
						else 
						{
							if (is_Me) 
							{
								if (AnyEnemyFar) 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false);
								}
								else 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg", false, true, false);
								}
							}

							CanDo = false;
						}
					}
					break;

				case 9:
					{
						//---- "Мортира"
						if (MeteorFlashMortarMnogostwTrg != null)
						{
							//делэй, затем урон, летящее ядро
							DelayDamageProc newDelyay = Instantiate(T_Core.MySelf.DelayAttak).GetComponent<DelayDamageProc>();

							newDelyay.TargetShip = MeteorFlashMortarMnogostwTrg;
							newDelyay.OwnerShip  = this;
							// MiddleHit false and a 0.1–0.2 s timer set this delayed hit apart
							// from the multi-barrel's.
							newDelyay.MiddleHit  = false;

							newDelyay.DAMAGE_case  = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_case * EtoPowerConstant);
							newDelyay.DAMAGE_parus = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_parus * EtoPowerConstant);
							newDelyay.DAMAGE_team  = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_team * EtoPowerConstant);

							newDelyay.Timer = UnityEngine.Random.Range(0.1f, 0.2f);

							Transform adv_go = ArtefactGO[SlotActivation].transform;

							// The mortar always uses the clip at index 5.
							H_Sound_Music.PlayClipAt(T_Core.MySelf.CustomShooting[5], adv_go.position, UnityEngine.Random.Range(0.3f, 0.72f), 3f, 15);

							float ang = H_math.GetAngle2D(transform.position.x, transform.position.z, MeteorFlashMortarMnogostwTrg.transform.position.x, MeteorFlashMortarMnogostwTrg.transform.position.z) / H_math.PI * 180;
							adv_go.rotation = Quaternion.Euler(0, ang, 0);
							if (is_Me) 
							{
								H_camera.ShakeRegular(8f);
							}

							H_light.PutLight(adv_go.position, 0.35f, UnityEngine.Random.Range(8, 12), H_light.colorMeteorFire);

							// The loop starts at child 1, so child 0 of the mortar object emits
							// nothing; every later child emits 2 particles.
							for(int i = 1; i < adv_go.childCount; i++) 
							{
								adv_go.GetChild(i).GetComponent<ParticleSystem>().Emit(2);
							}
						}
						else 
						{
							if (is_Me) 
							{
								if (AnyEnemyFar) 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false);
								}
								else 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg", false, true, false);
								}
							}

							CanDo = false;
						}
					}
					break;

				// FlameCache is taken from the slot object before the target check, so it is set
				// even when the cast fails.
				case 10:
					{
						//---- "Огнемёт"
						FlameCache = ArtefactGO[SlotActivation].transform;

						if (FlameThrowTrg != null) 
						{
							// FlameThisShip keeps the target and Artef_Flamethrow is set to 1.5 ×
							// factor. Play(true) also starts each child system's own children.
							FlameThisShip = FlameThrowTrg;
							T_Core.MySelf.PutFlamethrower(this.transform.position);

							for(int i = 0; i < FlameCache.childCount; i++) 
							{
								FlameCache.GetChild(i).GetComponent<ParticleSystem>().Play(true);
							}

							Artef_Flamethrow = 1.5f * EtoPowerConstant;
						}
						else 
						{
							if (is_Me) 
							{
								if (AnyEnemyFar) 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false);
								}
								else 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg", false, true, false);
								}
							}

							CanDo = false;
						}
					}
					break;

				// The magnet is assigned 5 × factor and caches the slot transform in MagnCache. It
				// needs no target and never clears CanDo.
				case 11:
					{
						//---- "Тен-Магнит"
						Artef_magnetto = 5 * EtoPowerConstant;

						//выделяем трубку Б-Магнита, притягиваем добычу
						MagnCache = ArtefactGO[SlotActivation].transform;
					}
					break;

				case 12:
					{
						//---- "Бомба"
						Transform bomb_go = ArtefactGO[SlotActivation].transform;

						// The mine goes 0.4 units from the bomb slot along the negated sin/cos
						// direction of the ship heading minus PI/2. The factor is passed on to
						// PutMine, and the bomb always succeeds.
						T_Core.MySelf.PutMine(bomb_go.position + new Vector3(H_math.RADsin(Ship_RotationCurr - H_math.PI05), 0, H_math.RADcos(Ship_RotationCurr - H_math.PI05)) * (-0.4f), gameObject, EtoPowerConstant);

						H_light.PutLight(bomb_go.position, 0.3f, UnityEngine.Random.Range(4, 6), H_light.colorMinesExplosion);

						// Only the first child's particle system fires, with a single particle.
						bomb_go.GetChild(0).GetComponent<ParticleSystem>().Emit(1);
					}
					break;

				case 13:
					{
						//---- "Пропеллер"
						Artef_Rotor = 2.5f * EtoPowerConstant;

						// The rotor's first child must have an H_AnimRotation, which is cached
						// alongside the 2.5 × factor value.
						PropellerCache = ArtefactGO[SlotActivation].transform.GetChild(0).GetComponent<H_AnimRotation>();
					}
					break;

				case 14:
					{
						//---- "Ледяной дождь"
						Vector3 TargetingSpot = H_camera.CurCamera.transform.position;

						if (MeteorFlashMortarMnogostwTrg != null) 
						{
							// Ice rain follows the meteor pattern: a 3.5 s lead, circle parameter
							// 1.5, and damage every 0.3 s from 1.5 s to 6.5 s.
							Artef_Freez = 3.5f * EtoPowerConstant;

							TargetingSpot = MeteorFlashMortarMnogostwTrg.transform.position;
							if (MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>() != null) 
							{
								TargetingSpot += MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>().velocity * 3.5f; //фора сроком прибытия
							}
							TargetingSpot.y = 0;

							GameObject telegr = (GameObject)Instantiate(T_Core.MySelf._Telegraph, TargetingSpot, H_math.ZeroAngle);
							telegr.GetComponent<Telegraph>().SetParams_Circle(1.5f);
							telegr.GetComponent<Telegraph>().StartVisiblity = true;
							telegr.GetComponent<Telegraph>().WithDamage = true;
							telegr.GetComponent<Telegraph>().DmgStartAfterSec = 1.5f;
							telegr.GetComponent<Telegraph>().DmgEndAfterSec = 6.5f;
							telegr.GetComponent<Telegraph>().DmgFrecSec = 0.3f;
							telegr.GetComponent<Telegraph>().DmgFromMe = is_Me;
							Tovar myTowr = ArtefactTovar[SlotActivation];
							telegr.GetComponent<Telegraph>().DmgCase = Mathf.RoundToInt(myTowr._damage_case * EtoPowerConstant);
							telegr.GetComponent<Telegraph>().DmgPars = Mathf.RoundToInt(myTowr._damage_parus * EtoPowerConstant);
							telegr.GetComponent<Telegraph>().DmgTeam = Mathf.RoundToInt(myTowr._damage_team * EtoPowerConstant);

							//ледяной дождь при начале урона
							telegr.GetComponent<Telegraph>().DmgStartAditionalFunc = delegate () 
							{
								// This delegate runs when the marker's damage begins. It reads the
								// captured telegr's position at that moment to spawn the ice rain
								// and play its sound.
								Vector3 posFire = telegr.transform.position;
								Instantiate(T_Core.MySelf.IceRain, posFire, Quaternion.Euler(90, 0, 0));

								H_Sound_Music.PlayClipAt(T_Core.MySelf.IceRainSound, posFire, 1, 3f, 20);
							};
						}
						else 
						{
							if (is_Me) 
							{
								if (AnyEnemyFar) 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false);
								}
								else 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg", false, true, false);
								}
							}

							Artef_Freez = 0.01f;
							CanDo = false;
						}
					}
					break;

				case 15:
					{
						//---- "Яд", отравление и слепота цели
						Vector3 TargetingSpot = H_camera.CurCamera.transform.position;

						if (MeteorFlashMortarMnogostwTrg != null) 
						{
							// The TargetingSpot above is never read here. The target's timers are
							// raised with +=, so repeated casts extend them; factor 1 adds 3 to
							// poison and 3.5 to blind.
							Artef_Poison = 3.5f * EtoPowerConstant;

							MeteorFlashMortarMnogostwTrg.PoisonTimer += 3f * EtoPowerConstant;
							MeteorFlashMortarMnogostwTrg.BlindTimer  += 3.5f * EtoPowerConstant;
						}
						else 
						{
							if (is_Me) 
							{
								if (AnyEnemyFar) 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false);
								}
								else 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg", false, true, false);
								}
							}
							Artef_Poison = 0.01f;
							CanDo = false;
						}
					}
					break;

				case 16:
					{
						//---- "Осмо-Кракен", чудовищный!
						if (OctoTrg != null) 
						{
							// This matches the octopus branch but uses fixed damage 45/45/35 and
							// its own Artef_OctoKraken flag. Both branches spawn the same Octopus
							// prefab.
							GameObject octoGO = Instantiate(T_Core.MySelf.Octopus, OctoTrg.transform.position, H_math.ZeroAngle);

							//привязка к нему
							OctoTrg.OctoOnMe = octoGO.GetComponent<Octopus>();
							OctoTrg.OctoOnMe.AttachTo = OctoTrg.gameObject;
							T_Core.MySelf.PutSinkinFast(OctoTrg.transform.position);
							OctoTrg.OctoOnMe.GoAway = 4f * EtoPowerConstant; //секунды

							OctoTrg.DamageShip(45,45,35,0,true,is_Me);//урон от него

							OctoTrg.lastHitedBy = this; 

							Artef_OctoKraken = 1;
						} 
						else 
						{
							//7.Нет цели - просто так активация не пашет!
							if (is_Me) 
							{
								if (AnyEnemyFar) 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false);
								}
								else 
								{
									H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_notarg", false, true, false);
								}
							}

							Artef_OctoKraken = 0.01f;
							CanDo = false;
						}
					}
					break;

				}

			}
		}
		//--- CanDo == false Означает что кастовать это нельзя

		//рассылка по сети
		if (SendNetwork && CanDo) 
		{
			// Each absent target is sent as 50777 instead of a UniqueID, and the three targets are
			// handled independently.
			int wel = 50777; //endOfworld
			if (OctoTrg != null) 
			{
				wel = OctoTrg.UniqueID;
			}
			int mfmm = 50777;
			if (MeteorFlashMortarMnogostwTrg != null) 
			{
				mfmm = MeteorFlashMortarMnogostwTrg.UniqueID;
			}
			int flm = 50777;
			if (FlameThrowTrg != null) 
			{
				flm = FlameThrowTrg.UniqueID;
			}
			// The broadcast carries this ship's UniqueID, the slot, the power used (for the local
			// ship, the recomputed item power) and the three target IDs.
			H_Network.ArtefCaller(UniqueID, SlotActivation, power, wel, mfmm, flm);
		}
			
		//resetuem cooldown on ShipParts
		if (is_Me && CanDo) 
		{
			// The cost uses the same formula as the check above, so the two must stay in step. It
			// is deducted only after a cast that kept CanDo.
			int cost = ArtefactTovar[SlotActivation]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[SlotActivation];
			SavesManager.Profile.currentArtefactPower -= cost;

			// Cooldown is (item cooldown + perk) × 0.1, cut by 25% when totemBuffs[5] is positive
			// and floored at 0.5. For example, 35 gives 3.5, then 2.625 with the buff, while 4
			// gives 0.4, raised to 0.5.
			ConfigPanel.ArtefactACTIVATION[SlotActivation] = (ArtefactTovar[SlotActivation]._ArtefCulldown + ConfigPanel.Artef_perk_Culldown[SlotActivation])*0.1f;
			if ((int)SavesManager.Profile.totemBuffs[5] > 0) 
			{
				ConfigPanel.ArtefactACTIVATION[SlotActivation] *= 0.75f;
			}
			if(ConfigPanel.ArtefactACTIVATION[SlotActivation] < 0.5f) 
			{
				ConfigPanel.ArtefactACTIVATION[SlotActivation] = 0.5f;
			}

			//вкл
			NewControlling.singletone.Artefact_reload_culldown[SlotActivation].enabled = true;

			//buttons check
			NewControlling.singletone.CheckArtefactEnabing();
		}
	}


	/// <summary>
	/// Проверка на то, разрушена ли лодка и не затоплена ли она
	/// </summary>
	public void CheckForDestroing_TOWER() {
		// sinkin is set to -0.05 below, which makes it non-zero, so this block runs at most once
		// per object.
		if (case_HP.Get() <= 0 && sinkin == 0) 
		{
			DEFEATED = true;
			sinkin = -0.05f;

			//удаление информеров
			if (MyMarker != null) 
			{
				Destroy(MyMarker);
			}

			//EventND++
			for(int i = 0; i < Events.Singletone.NewEventsList.Count; i++) 
			{
				NewEvent searchable = Events.Singletone.NewEventsList[i];
				if (searchable.ENABLE.Get() == 1) 
				{
					int ex = searchable.EXE.Get();
					// For each enabled event, commands are scanned from the current one (EXE)
					// onward until the first DO or WAIT command. A WAIT at the current position
					// itself is passed over instead of stopping the scan.
					for(int j = ex; j < searchable.SCR.Count; j++) 
					{
						if ((j == ex && !searchable.SCR[j].WAIT) || (j != ex)) 
						{
							if (searchable.SCR[j].DO || searchable.SCR[j].WAIT) 
							{
								break;
							}

							//счётчик уничтожений врагов
							if (searchable.SCR[j].type == CommandTypes.IfDoneEnemyDestructions) 
							{
								// A param of -1 matches any fraction. Only the first matching
								// destruction counter in each event is increased, then the scan
								// stops; a non-matching counter lets it continue.
								if (searchable.SCR[j].param_int[0] == -1 || ParamsLink.Fraction == searchable.SCR[j].param_int[0]) 
								{
									searchable.SCR[j].param_int_save++;
									break;
								}
							}
						}
					}


				}
			}
			//EventND--

			//MultiPhaseSeaBattle+EventND++
			if (InitedFromHere != null) 
			{
				if (InitedFromHere.ENABLE.Get() == 1) 
				{
					// When InitedFromHere is enabled and its current command is a multi-phase sea
					// battle, that battle's destroyed-ships statistic goes up by one.
					int SECURERLSAFE_exe = InitedFromHere.EXE.Get();
					if (InitedFromHere.SCR[SECURERLSAFE_exe].type == CommandTypes.MultiPhaseSeaBattle) 
					{
						InitedFromHere.SCR[SECURERLSAFE_exe].waterMultiPhase.statistics[WaterFightCondiotonType.ShipsDestroid]++;
					}
				}
			}
			//MultiPhaseSeaBattle+EventND--

			//лут
			if (lastHitedBy == T_Core.MyShip) 
			{
				// Loot is given only when the local player's ship landed the last hit. Entries
				// whose LootSolver flag is false are skipped.
				if (LootLink != null) 
				{
					for (int i1 = 0; i1 < LootLink.TowarIndex.Length; i1++) 
					{
						//воспользуйтесь лут-солвером
						if (LootSolver[i1] == true) 
						{
							// The amount is random between TowarMin and TowarMax, rounded, then
							// raised by __LootSearching percent. For example, 20 with 15 gives 20
							// + round(0.2 × 15) = 23.
							int tov_loot = Mathf.RoundToInt(UnityEngine.Random.Range(LootLink.TowarMin[i1], LootLink.TowarMax[i1]));
							tov_loot += Mathf.RoundToInt((tov_loot / 100f) * ConfigPanel.__LootSearching);
							// Index -2 pays piastres × 13, -1 pays them as rolled, and any other
							// index is an item from the loaded goods list.
							if (LootLink.TowarIndex[i1] == -2) 
							{
								//пиастры x13
								SavesManager.Profile.ChangePiastres(tov_loot * 13, true);
								Analytics.singletone.EventPiastrIn("DestroyTower", (tov_loot * 13).ToString());
							}
							else if (LootLink.TowarIndex[i1] == -1) 
							{
								SavesManager.Profile.ChangePiastres(tov_loot, true);
								Analytics.singletone.EventPiastrIn("DestroyTower", tov_loot.ToString());
							}
							else 
							{
								Tovar InstrcutionedTovarLink = ConfigPanel.Singleton.TowarListLoad.Tovars[LootLink.TowarIndex[i1]];
								SavesManager.Profile.AddTovarUNIVERSAL(LootLink.TowarIndex[i1], tov_loot);

								// The fifth notification argument is true only for Flag or
								// Fraction goods.
								H_Notify.AddNotify(ConfigPanel.GetIconTovar(InstrcutionedTovarLink), 5f, false, "+" + tov_loot + " ",
									InstrcutionedTovarLink._Type == SlotType.Flag || InstrcutionedTovarLink._Type == SlotType.Fraction , false, true);
							}
						}
					}
				}
			}

			//не своя фракция
			if (FracIndex != T_Core.MyShip.FracIndex)
			{
				//статистика и мораль
				if (MyShootPoints.childCount > 1) 
				{
					// More than one shoot point takes the tower path; the else below handles the
					// rest as a monster. Both paths, and the XP award, sit inside the check that
					// this faction differs from the player's.
					if (lastHitedBy == T_Core.MyShip) 
					{
						SavesManager.Statictics.towersDestroyed++;
						// A tower destroyed by the player raises the statistic and applies the
						// three morale values before any standing change.
						NewControlling.singletone.ChangeMorale(7, 5, 3);

						// A negative faction index skips every standing change.
						if(FracIndex >= 0) 
						{
							//союзная или своя фракция
							if(T_Core.MyShip.FracIndex == FracIndex || T_Core.MyShip.FracIndex == FracIndex - 100 || T_Core.MyShip.FracIndex == FracIndex - 200) 
							{
								// If the player's faction equals FracIndex, FracIndex - 100 or
								// FracIndex - 200, this branch deducts frac_points plus
								// frac_points_allay from the player's own faction.
								if (lastHitedBy == T_Core.MyShip) 
								{
									SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
								}
							}
							else 
							{
								if (lastHitedBy == T_Core.MyShip) 
								{
									// Otherwise the tower's faction loses frac_points, and the
									// player's faction gains frac_points_allay unless FracIndex is
									// 1.
									SavesManager.Fractions.ChangeFrac2Player(FracIndex, -AdvCnfg.frac_points);
									if (FracIndex != 1) 
									{
										SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
									}
								}
							}
						}
					}
				}
			//монстр
			else 
			{
				// Monster kills raise the statistic and morale whoever landed the last hit.
				SavesManager.Statictics.monstersKilled++;
				NewControlling.singletone.ChangeMorale(40, 36, 32);
			}
			//опыт
			if (lastHitedBy == T_Core.MyShip) 
			{
				// XP is added locally and reported over the network only when it is positive and
				// the player landed the last hit.
				if (ParamsLink.XP_and_POP > 0)
				{
					SavesManager.Profile.ChangeXpPoints(ParamsLink.XP_and_POP);
					H_Network.GainXP_call(ParamsLink.XP_and_POP);
				}
			}
			}

			//разрушенный меш
            if (DestructibleHolder != null) 
			{
            	DestructibleHolder.GetComponent<MeshFilter>().mesh = Damaged_Tower;
            }

			//взрыв
			if (MyFirePFX != null)
			{
				// The explosion and the fire both depend on MyFirePFX, so an object without it
				// gets neither.
				T_Core.MySelf.PutEpicBoom(MyFirePFX.transform.position);
			}

			//пожар
			if (MyFirePFX != null)
			{
				FireOnShip = true;
				IsFireOnShip = true;
				MyFireSound.Play();
				MyFireSound.volume = 0.97f;
				// UnfireAuto starts at 20 as the fire flags, sound and emission are switched on.
				UnfireAuto = 20;
				MyFirePFX.enableEmission = true;
			}

			//Система вывода повреждений
			RefreshShipDamageView();
			//Хэндмейд магические фигуры
			if (DecorativeMagicTowerFX1 != null) {DecorativeMagicTowerFX1.enableEmission = false;}
			// The decorative effects and the left telegraph are optional, so each is null-checked
			// before being turned off.
			if (DecorativeMagicTowerFX2 != null) {DecorativeMagicTowerFX2.enableEmission = false;}
			if (DecorativeMagicTowerFX3 != null) {DecorativeMagicTowerFX3.enableEmission = false;}

			//Телеграф
			if (Telegraph_LEFT != null)
			{ 
				Telegraph_LEFT.SetVisible(false);
			}
		}
	}


}
