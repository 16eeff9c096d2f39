/*
 * Runs a ship's per-frame logic. MyUpdate updates the player's artefact cooldown labels, counts
 * down artefact effects through UpdateArtefacts, and runs a 0.1-second tick for status effects and
 * fire damage. It then handles boarding pull, ship or tower logic, the marker bars and AI
 * switching, and ends with UpdateMultiplayer. UpdateSails runs every 3 seconds. FireFreq and
 * Artef_01_period each read zero only on the frame their tick fires, so the code paces periodic
 * damage and healing by testing them for zero.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Ship : MonoBehaviour 
{
	void MyUpdate()
	{
		// Preview ships skip all simulation, including timers and fire.
		if (is_Preview) return;

		if (!NewGlobalMap.MapShowed)
		{
			UpdateSails();
		}

		if (is_Me)
		{
			// Each slot's activation value counts down in real seconds. Its label shows whole
			// seconds above 1 and one decimal below, for example 0.4 shows as "0.4".
			for (int i = 0; i < ArtefactsLimit; i++)
			{
				if (ConfigPanel.ArtefactACTIVATION[i] > 0)
				{
					ConfigPanel.ArtefactACTIVATION[i] -= Time.deltaTime;

					if (ConfigPanel.ArtefactACTIVATION[i] > 1)
					{
						NewControlling.singletone.Artefact_reload_culldown[i].text =
							ConfigPanel.ArtefactACTIVATION[i].ToString("0");
					}
					else
					{
						NewControlling.singletone.Artefact_reload_culldown[i].text =
							ConfigPanel.ArtefactACTIVATION[i].ToString("0.0");
					}

					// When a slot's timer runs out, the code hides its label and asks the
					// controller to recheck which artefacts can be used.
					if (ConfigPanel.ArtefactACTIVATION[i] <= 0)
					{
						NewControlling.singletone.Artefact_reload_culldown[i].enabled = false;
						NewControlling.singletone.CheckArtefactEnabing();// recheck active artefacts
					}
				}
			}
		}

		UpdateArtefacts();

		// FireFreq collects frame time and resets to 0 once it passes 0.1 s, so the block below
		// runs about ten times a second.
		FireFreq += Time.deltaTime;
		if(FireFreq>0.1f)
		{

			// For an AI ship of faction index 3 with artefact 6 in both of the first two slots,
			// each tick takes 0.37 off ArtefUseTimer (about 3.7 per second) and forces the use
			// count to 3.
			if (FracIndex == 3 && ArtefactOnBoard[0] == 6 && ArtefactOnBoard[1] == 6 && is_AI) //corsars elosia spell
			{
				ArtefUseTimer -= 0.37f;
				ArtefUseCount = 3;
			}
			
			FireFreq = 0f;

			// The officer sprite shows only within 50 units of the camera. For the player it also
			// needs a nonzero maximum crew.
			if (Officers1 != null && AllowOffixerSprite)
			{
				float summDist = H_math.FindDistance3D_opt(MyTransform.position, H_camera.CurCamera.transform.position);
				if (is_Me)
				{
					Officers1.gameObject.SetActive(summDist < 50 && Max_HP_team.Get() != 0);
				}
				else
				{
					Officers1.gameObject.SetActive(summDist < 50);
				}
			}

			// Blind and poison timers lose 0.1 per tick, so they last roughly their value in
			// seconds. Notifications appear only for the player.
			if (BlindTimer > 0f)
			{
				BlindTimer -= 0.1f;
				if(is_Me)H_Notify.AddNotify(H_Notify.singletone.Blinded , BlindTimer, true, Mathf.RoundToInt(BlindTimer)+ H_Localization.GetTextLang("sec"), false, true, false);
			}
			if (PoisonTimer > 0f)
			{
				PoisonTimer -= 0.1f;
				if(is_Me)H_Notify.AddNotify(H_Notify.singletone.Poisoned , PoisonTimer, true, Mathf.RoundToInt(PoisonTimer)+ H_Localization.GetTextLang("sec"), false, true, false);
				// Poison removes 1 crew per tick, but crew is then held at no less than 15% of
				// maximum. With a maximum of 200, crew stops at 30.
				team_HP -= 1;
				if (team_HP.Get() < Max_HP_team.Get() * 0.15f) team_HP.Set(Mathf.RoundToInt(Max_HP_team.Get() * 0.15f));//poison can reaff. trough team for 15%
			}

			// A ship without the particle system has its timer zeroed, so the effect cannot
			// persist unseen.
			if (MyBlindness != null)
			{
				MyBlindness.enableEmission = BlindTimer > 0f;
			}
			else
			{
				BlindTimer = 0;
			}
			
			if (MyPoison != null)
			{
				MyPoison.enableEmission = PoisonTimer > 0f;
			}
			else
			{
				PoisonTimer = 0;
			}
			
		}
		
		if (is_AI)
		{
			UpdateAI();
		}
		
		
		// UnfireAuto is the fire's remaining time. The notification is refreshed only when its
		// rounded second changes, and reaching zero puts the fire out.
		if (UnfireAuto > 0)
		{
			UnfireAuto -= Time.deltaTime;

			if (is_Me && Mathf.RoundToInt(UnfireAuto) != UnfireInt)
			{
				UnfireInt = Mathf.RoundToInt(UnfireAuto);
				H_Notify.AddNotify(H_Notify.singletone.Fire , UnfireAuto, true, Mathf.RoundToInt((float)UnfireInt)+H_Localization.GetTextLang("sec"), false, true, false);

			}

			if (UnfireAuto <= 0)
			{
				FireOnShip = false;
			}
		}

		// The fire's effects, sound and timer start only on the first frame FireOnShip is seen. If
		// a timer is already running, for example 7.7 s set by a flamethrower, that value is kept
		// instead of the weather's fire time.
		if (FireOnShip && MyFirePFX != null)
		{
			if (!IsFireOnShip)
			{
				IsFireOnShip = true;
				MyFirePFX.enableEmission = true;
				MyFireSound.Play();
				MyFireSound.volume = 0.97f;

				if (UnfireAuto <= 0)
				{
					UnfireAuto = WeatherController.WEA_FireTime;
				}
			}

			// FireFreq equals 0 only on the frame the 0.1 s tick fired, so fire deals 2/2/2 damage
			// once per tick.
			if (FireFreq == 0)
			{
				if (!NewGlobalMap.MapShowed)
				{
					DamageShip(2, 2, 2, 0, true);
				}
				else
				{ 
					//disabke fire damadge in map
					UnfireAuto = 0.01f; //sec before fire is over
				}
			}
		}
		else
		{
			// On the first frame without fire, only the particles stop. On later frames the sound
			// fades toward zero and pauses once the volume is exactly zero.
			if (IsFireOnShip)
			{
				IsFireOnShip = false;

				if (MyFirePFX != null)
				{
					MyFirePFX.enableEmission = false;
				}
			}
			else
			{
				if (MyFireSound != null && MyFireSound.isPlaying)
				{
					float Cvol = MyFireSound.volume;
					H_math.Fade(ref Cvol, 0, 0.15f);
					MyFireSound.volume = Cvol;

					if (Cvol == 0) MyFireSound.Pause();
				}
			}
		}


		
		// Sail HP is clamped at zero here, after fire damage for this frame.
		if (parus_HP.Get() < 0) parus_HP.Set(0);

		// A ship being boarded is pulled toward the boarding ship with a force of half their
		// offset, and its target speed is forced to zero. Nothing happens while paused.
		if(UnderAbordage!=null && !H_Core.Pause)
		{
			Vector3 PosDelta = UnderAbordage.transform.position - transform.position;
			
			if(GetComponent<Rigidbody>()!=null)
			{
				GetComponent<Rigidbody>().AddForce(PosDelta * 0.5f, ForceMode.Force);
			}
            Ship_TargetSpeed = 0;
		}
		
		
		// While the global map is shown, ships also run UpdateTowerLogic instead of
		// UpdateShipLogic.
		if(!IsTower && !NewGlobalMap.MapShowed)
		{
			UpdateShipLogic();
		}
		else
		{
			UpdateTowerLogic();
		}
		
		// Marker child 1 holds sails, child 2 crew and child 3 hull. Towers show only hull, on
		// child 2.
		if(!is_Me && MyMarker!=null)
		{
			if(IsTower)
			{
				((Slider)MyMarker.transform.GetChild(1).GetComponent(typeof(Slider))).value = 0f;
				((Slider)MyMarker.transform.GetChild(2).GetComponent(typeof(Slider))).value = ((float)case_HP.Get())/((float)Max_HP_case.Get());
				((Slider)MyMarker.transform.GetChild(3).GetComponent(typeof(Slider))).value = 0f;
			}
			else
			{
				((Slider)MyMarker.transform.GetChild(1).GetComponent(typeof(Slider))).value = ((float)parus_HP.Get())/((float)Max_HP_parus.Get());
				((Slider)MyMarker.transform.GetChild(2).GetComponent(typeof(Slider))).value = ((float)team_HP.Get())/((float)Max_HP_team.Get());
				((Slider)MyMarker.transform.GetChild(3).GetComponent(typeof(Slider))).value = ((float)case_HP.Get())/((float)Max_HP_case.Get());
			}
		}
		
		// An AI ship boarded by a ship other than the player's stops its AI.
		if(is_AI && !is_Me){if(UnderAbordage!=null && (!UnderAbordage.is_Me)){is_AI=false;}}
		
		if(!is_AI && !is_Me){if(UnderAbordage==T_Core.MyShip){is_AI=true;}}//если захватили нас то включаем ИИ для себя
		
		UpdateMultiplayer();
	}

    void UpdateSails()
    {
        // WindFreq throttles this work to once every 3 seconds.
        WindFreq -= Time.deltaTime;
        if (WindFreq < 0)
        {
            WindFreq = 3;

            if (ParusesModelCloth)
            {
                float WindDirection = GetWindDirection();
                // The force has magnitude 10 along the wind direction offset by 15 degrees.
                Vector3 Force = new Vector3(H_math.GRADsin(WindDirection - 15) * 10f, 0f, H_math.GRADcos(WindDirection - 15) * 10f);
                if (IsJunk())
                {
                    // Only the first junk sail is checked for a Cloth on child 0. That single
                    // check decides whether every sail uses child 0 or child 1.
                    if (ParusJunk[0].GetChild(0).GetComponent<Cloth>() != null)
                    {
                        //стандарт паруса
                        for (int i = 0; i < ParusJunk.Length; i++)
                        {
                            ParusJunk[i].GetChild(0).GetComponent<Cloth>().externalAcceleration = Force;
                        }
                    }
                    else
                    {
                        //паруса наборных кораблей
                        for (int i = 0; i < ParusJunk.Length; i++)
                        {
                            ParusJunk[i].GetChild(1).GetComponent<Cloth>().externalAcceleration = Force;
                        }
                    }
                }
                
                ParusesModelCloth.GetComponent<Cloth>().externalAcceleration = Force;
            }

            // Night emitters follow the map's night state on every ship, but the night light
            // follows it only for the player's ship.
            bool CN = SavesManager.Profile.map.IsNightTime();
            if (MyNightLightsPFX != null)
            {
                MyNightLightsPFX.enableEmission = CN;
            }

            if (is_Me && MyNightLight != null)
            {
                MyNightLight.enabled = CN;
            }
        }
    }
    
    void UpdateArtefacts()
    {
	    // Artef_01_period resets to 0 after 0.1 s. Healing and flamethrower damage test it for
	    // zero, which gives them a 0.1 s rate.
	    Artef_01_period += Time.deltaTime;
        if (Artef_01_period > 0.1f) Artef_01_period = 0;

        if (Artef_Shld > 0)
        {
            Artef_Shld -= Time.deltaTime;

            if (Artef_Shld <= 0)
            {
                SetArtefactPFX_OFF(1);
            }
        }

        if (Artef_Heal > 0)
        {
            Artef_Heal -= Time.deltaTime;

            if (case_HP.Get() >= 0 && Artef_01_period == 0 && !DEFEATED)
            {
                // Each heal tick adds 7 hull, 5 sails and 2 crew, then clamps each to its maximum.
                case_HP += 7;
                parus_HP += 5;
                team_HP += 2;

                if (case_HP.Get() > Max_HP_case.Get())
                {
                    case_HP.Set(Max_HP_case.Get());
                }

                if (parus_HP.Get() > Max_HP_parus.Get())
                {
                    parus_HP.Set(Max_HP_parus.Get());
                }

                if (team_HP.Get() > Max_HP_team.Get())
                {
                    team_HP.Set(Max_HP_team.Get());
                }

                if (is_Me)
                {
                    // CaseIndex is 1-based, so the profile arrays are indexed at CaseIndex - 1.
                    SavesManager.Profile.shipCaseHP[CaseIndex - 1] = case_HP;
                    SavesManager.Profile.shipSailsHP[CaseIndex - 1] = parus_HP;
                }

                // Debuffs are recomputed after healing. Hull below 50% slows reloading, and sails
                // below 60% and 15% set slow and freeze. With 400 max sails, those limits are 240
                // and 60.
                debuf_C_reload = case_HP.Get() < Max_HP_case.Get() * 0.5f;
                debuf_P_slow = parus_HP.Get() < Max_HP_parus.Get() * 0.6f;
                debuf_P_freez = parus_HP.Get() < Max_HP_parus.Get() * 0.15f;

                // Once sails rise above the freeze limit, both boarding areas are hidden.
                if (!debuf_P_freez && !IsTower)
                {
                    BoardingArea1.SetActive(false);
                    BoardingArea2.SetActive(false);
                }


                RefreshShipDamageView();
            }

            H_math.Fade(ref MyHealer.GBcolors, 1f, 0.7f);
            H_math.Flow(ref MyHealer.Alpha, 0.8f, 4);

            if (Artef_Heal <= 0)
            {
                SetArtefactPFX_OFF(2);
            }
        }

        // For ships that are neither the player nor AI, CPC applies the same 15% sail test
        // directly.
        bool CPC = false;
        if (!is_Me && !is_AI)
        {
            CPC = parus_HP.Get() < Max_HP_parus.Get() * 0.15f;
        }

        if (
            (debuf_P_freez || CPC) && //оружие заблокировано после повреждений И оружие заблокировано НПС
            !IsTower && 
            UnderAbordage == null && //не взяты на абордаж
            !isDisabledAbordage && //не запрещен абордаж
            !DEFEATED && //этот корабль тонет
           !T_Core.MyShip.DEFEATED && //мой корабль не тонет
            true
            )
	        
        {
            // A value of 1000 marks "no opponent", which leaves the areas unchanged. Otherwise the
            // area nearer the opponent by squared distance is enabled, and only if MultiplayerName
            // has at most one character, crew is above zero and the ship is not defeated.
            float mydist = 1000;
            float hisdist = 1000;

            if (!is_Me)
            {
                //противник
                mydist = (BoardingArea1.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                hisdist = (BoardingArea2.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
            }
            else if (NearestEnemyShip != null)
            {
                //моя цель
                mydist = (BoardingArea1.transform.position - NearestEnemyShip.transform.position).sqrMagnitude;
                hisdist = (BoardingArea2.transform.position - NearestEnemyShip.transform.position).sqrMagnitude;
            }

            if (mydist != 1000)
            {
                if (mydist > hisdist)
                {
                    BoardingArea1.SetActive(false);
                    BoardingArea2.SetActive(MultiplayerName.Length <= 1 && team_HP.Get() > 0 && !DEFEATED);
                }
                else
                {
                    BoardingArea1.SetActive(MultiplayerName.Length <= 1 && team_HP.Get() > 0 && !DEFEATED);
                    BoardingArea2.SetActive(false);
                }
            }

            // Both areas are forced off while the boarding result screen is open or the crew is
            // gone, whatever the distance choice above.
            if (NewControlling.singletone.BoardingResult.activeSelf)
            {
                //скрываем зону абордажа если был заспавнен абордажный экран
                BoardingArea1.SetActive(false);
                BoardingArea2.SetActive(false);
            }

            if (team_HP.Get() == 0)
            {
                BoardingArea1.SetActive(false);
                BoardingArea2.SetActive(false);
            }
        }

        if (Artef_Flamethrow > 0)
        {
            Artef_Flamethrow -= Time.deltaTime;

            if (FlameThisShip != null)
            {
                //Fixing flame startpoint rotation to opponent
                float FlameRotAngle = H_math.GetAngle2D(FlameCache.transform.position.x, FlameCache.transform.position.z,
                    FlameThisShip.transform.position.x, FlameThisShip.transform.position.z) / H_math.PI * 180;
                FlameCache.rotation = Quaternion.Euler(0, FlameRotAngle, 0);

                if (is_Me)
                {
                    H_camera.ShakeRegular(4);
                }
            }

            // Each tick of flame deals 4/10/10 damage and credits this ship as the last attacker.
            // It also resets the target's fire timer to 7.7 s, so the fire lit when the
            // flamethrower ends keeps that duration.
            if (Artef_01_period == 0 && FlameThisShip != null)
            {
                FlameThisShip.DamageShip(4, 10, 10, 0, true, is_Me);
                FlameThisShip.UnfireAuto = 7.7f;
                FlameThisShip.lastHitedBy = this;
            }

            if (Artef_Flamethrow <= 0 && FlameThisShip != null)
            {
                FlameThisShip.FireOnShip = true;
            }
        }

        if (Artef_Reload > 0)
        {
            // The reload artefact runs out at 1.2 times real time and adds 2 per second to both
            // side reload counters.
            Artef_Reload -= 1.2f * Time.deltaTime;
            
            AUTO_reload_left += 2f * Time.deltaTime;
            AUTO_reload_right += 2f * Time.deltaTime;

            H_math.Fade(ref MyReload.GBcolors, 0f, 0.7f);
            H_math.Flow(ref MyReload.Alpha, 0.8f, 4);

            if (Artef_Reload <= 0)
            {
                SetArtefactPFX_OFF(3);
            }
        }

        if (Artef_Octo > 0)
        {
            Artef_Octo -= Time.deltaTime;


            if (Artef_Octo <= 0)
            {
                SetArtefactPFX_OFF(4);
            }
        }
        
        if (Artef_OctoKraken > 0)
        {
            Artef_OctoKraken -= Time.deltaTime;

            if (Artef_OctoKraken <= 0)
            {
                SetArtefactPFX_OFF(16);
            }
        }

        if (Artef_Meteor > 0)
        {
            Artef_Meteor -= Time.deltaTime;

            if (Artef_Meteor <= 0)
            {
                SetArtefactPFX_OFF(5);
            }
        }

        if (Artef_Flash > 0)
        {
            Artef_Flash -= Time.deltaTime;

            if (Artef_Flash <= 0)
            {
                SetArtefactPFX_OFF(6);
            }
        }

        if (Artef_speedUP > 0)
        {
            Artef_speedUP -= Time.deltaTime;

            if (Artef_speedUP <= 0)
            {
                SetArtefactPFX_OFF(7);
            }
        }
        
        if (Artef_magnetto > 0)
        {
            Artef_magnetto -= Time.deltaTime;

            float posX = MyTransform.position.x;
            float posZ = MyTransform.position.z;

            // Any cannonball tagged cball within 1.1 units of the ship on x and z, and not fired
            // by this ship, is destroyed with light and particle effects. For the player it also
            // adds one unit of the ball's goods item to the profile.
            foreach (GameObject CNB in GameObject.FindGameObjectsWithTag("cball"))
            {
                if (CNB.transform.position.x > posX - 1.1f && CNB.transform.position.x < posX + 1.1f &&
                    CNB.transform.position.z > posZ - 1.1f && CNB.transform.position.z < posZ + 1.1f)
                {
                    CanonBall CBB = CNB.GetComponent<CanonBall>();
                    if (CBB.Owner != this)
                    {
                        if (is_Me)
                        {
							SavesManager.Profile.AddTovarUNIVERSAL(CBB.CanonTovar._SysIndex, 1,0,false,true);
                            H_camera.ShakeRegular(3);
                        }

                        H_light.PutLight(MagnCache.position, 0.35f, UnityEngine.Random.Range(8,12), H_light.colorCanonFire);

                        MagnCache.GetChild(1).GetComponent<ParticleSystem>().Emit(5);
                        T_Core.MySelf.PutCatchCanonball(CNB.transform.position);
                        DestroyImmediate(CNB.gameObject);
                    }
                }
            }

            if (Artef_magnetto <= 0)
            {
                SetArtefactPFX_OFF(11);
            }
        }

        if (Artef_Rotor > 0)
        {
            Artef_Rotor -= Time.deltaTime;
            // The propeller speeds up by 600 per frame, capped at 1000, so it reaches the cap on
            // the second frame.
            PropellerCache.SpeedZ += 600f;

            if (PropellerCache.SpeedZ > 1000f) PropellerCache.SpeedZ = 1000f;

            if (Artef_Rotor <= 0)
            {
                SetArtefactPFX_OFF(13);
            }
        }
        
        
        // The remaining effects only count down. When each runs out, its own index switches off
        // its particles.
        if (Artef_Freez > 0)
        {
            Artef_Freez -= Time.deltaTime;

            if (Artef_Freez <= 0)
            {
                SetArtefactPFX_OFF(14);
            }
        }
        
        if (Artef_Poison > 0)
        {
            Artef_Poison -= Time.deltaTime;

            if (Artef_Poison <= 0)
            {
                SetArtefactPFX_OFF(15);
            }
        }
    }
}
