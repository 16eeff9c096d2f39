/*
 * Runs a ship's per-frame firing, aiming, speed easing and cannon volleys, plus a simpler volley
 * routine for towers. In UpdateShipLogic each side (left and right) has its own reload timer, aim
 * timer and telegraph cone. The player ship builds its aim while a target sits in a cone and
 * shoots through CTRL_Shoot once the aim is full. Other ships pick a random ammunition kind and
 * shoot after 1.5 seconds on target. Pending volley counts in ZalpLeft and ZalpRight are then
 * spent one pooled cannonball at a time; UpdateTowerLogic spends only the left count, and only
 * from shoot points facing the target.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public partial class Ship : MonoBehaviour
{
    /// <summary>
    /// Accumulates Time.deltaTime into reload and aim timers, so it is meant to be called once per
    /// frame; timers and volley counters live on the instance and carry over between calls.
    /// </summary>
    private void UpdateShipLogic()
    {
        // Reload timers advance only during main gameplay and have no upper clamp; they keep
        // growing until a shot resets them.
        if (H_Core.Main_Gameplay)
        {
            AUTO_reload_left += Time.deltaTime;
            AUTO_reload_right += Time.deltaTime;
        }

        if (H_Core.Main_Gameplay && !DEFEATED && !Explore.ExploreMode)
        {
            // The reload threshold is __ReloadSpeed / (0.1 + Efective_Case * 0.9): with
            // __ReloadSpeed 3 and Efective_Case 0.5 it is 3 / 0.55 ≈ 5.45 s, and with
            // Efective_Case 0 it becomes ten times __ReloadSpeed. While a side is still under it,
            // that side's cone is hidden.
            if (AUTO_reload_left < ConfigPanel.__ReloadSpeed / ((0.1f) + (ConfigPanel.Efective_Case * 0.9f))) Telegraph_LEFT.SetVisible(false);
            if (AUTO_reload_right < ConfigPanel.__ReloadSpeed / ((0.1f) + (ConfigPanel.Efective_Case * 0.9f))) Telegraph_RIGHT.SetVisible(false);
        }

        // Aiming and shooting happen only while the ship is not defeated and UnderAbordage is
        // null; otherwise both cones are hidden below.
        if (!DEFEATED && UnderAbordage == null)
        {
            if (is_Me)
            {
                if (lockOnTarget) LockOnTarget();
                // Same threshold as above but with strict greater-than, so at exact equality
                // neither hides nor aims this side.
                if (AUTO_reload_left > ConfigPanel.__ReloadSpeed / ((0.1f) + (ConfigPanel.Efective_Case * 0.9f)))
                {
                    // The cone shows only when ammunition is selected and
                    // NewControlling.EnemyInAGR holds an enemy.
                    Telegraph_LEFT.SetVisible((NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null));
                    // While SyncTime is not negative, the aim timer neither grows nor fades.
                    if (SyncTime < 0)
                    {
                        // MyTargets[0] is the first target the cone reports; null means nothing is
                        // in the cone.
                        if (Telegraph_LEFT.MyTargets[0] != null)
                        {
                            // The zone is remembered so that fading after the target leaves the
                            // cone still uses the last zone.
                            myLastTargetZoneLeft = Telegraph_LEFT.MyTargZone[0];
                            // Aim gain per call is GetPrecissionDelta for the zone plus deltaTime
                            // scaled by zone (0 gives ×2, 2 gives ×0.7, any other zone ×1), all
                            // ×1.2 when totem buff 2 is active. At deltaTime 0.02 in zone 0 with
                            // the buff, the second part adds 0.048.
                            PrecissionTime_LEFT += GetPrecissionDelta(myLastTargetZoneLeft);
                            if ((int)SavesManager.Profile.totemBuffs[2] > 0) { 
                                if (Telegraph_LEFT.MyTargZone[0] == 0) PrecissionTime_LEFT += Time.deltaTime * 2f * 1.2f;
                                else if (Telegraph_LEFT.MyTargZone[0] == 2) PrecissionTime_LEFT += Time.deltaTime * 0.7f * 1.2f;
                                else PrecissionTime_LEFT += Time.deltaTime * 1.2f;
                            }
                            else
                            {
                                if (Telegraph_LEFT.MyTargZone[0] == 0) PrecissionTime_LEFT += Time.deltaTime * 2f;
                                else if (Telegraph_LEFT.MyTargZone[0] == 2) PrecissionTime_LEFT += Time.deltaTime * 0.7f;
                                else PrecissionTime_LEFT += Time.deltaTime;
                            }
                            // Clamping keeps the ratio used for the marker fill at no more than 1.
                            if (PrecissionTime_LEFT > NewControlling.PrecissionShootTime)
                            {
                                PrecissionTime_LEFT = NewControlling.PrecissionShootTime;
                            }
                            // Inside this is_Me branch the !is_Me term is false, so shooting here
                            // depends on the autoshoot setting being on and isDisabledAutoShoot
                            // being off.
                            if (PrecissionTime_LEFT >= NewControlling.PrecissionShootTime && (!is_Me || SavesManager.Instance.Settings.autoshoot && !isDisabledAutoShoot))
                            {
                                int _param = 0;
                                // Shoots only when the selected ammunition slot index is
                                // non-negative and its stock is positive; a nonzero CTRL_Shoot
                                // result counts as a shot, and the left side passes (true, false).
                                if (SavesManager.Profile.selectedAmunition_index >= 0 && (int)SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index]>0) _param = CTRL_Shoot(NewControlling.SelectedAmunition, true, false);
                                if (_param != 0)
                                {
                                    // cinematicCameraDuration is compared with a roll of 0..99, so
                                    // a value of 30 gives a 30% chance. The cooldown must be at or
                                    // below zero and the listed H_input flags must be clear.
                                    if (UnityEngine.Random.Range(0, 100) < SavesManager.Instance.Settings.cinematicCameraDuration && NewControlling.cinematic_culldown <= 0 && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                                    {
                                        // Integer Random.Range excludes its upper bound, so the
                                        // left side picks camera angles 0–3 of
                                        // LeftRightDamageCamera. The shot is centred on the
                                        // target's CameraOffsetGO when it has one.
                                        if (Telegraph_LEFT.MyTargets[0].CameraOffsetGO != null) Auto_camera.SetRakurs(LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], 3f, Telegraph_LEFT.MyTargets[0].CameraOffsetGO.transform);
                                        else Auto_camera.SetRakurs(LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], 3f, null);
                                        NewControlling.cinematic_culldown = 0f;
                                    }
                                    // After a shot the aim restarts from zero. With debuf_C_reload
                                    // the reload timer starts at -5, which adds five seconds
                                    // before the threshold is reached again.
                                    PrecissionTime_LEFT = 0;
                                    if (debuf_C_reload)
                                        AUTO_reload_left = -5f;
                                    else AUTO_reload_left = 0;
                                    Telegraph_LEFT.SetVisible(false);
                                }
                            }
                        }
                        else
                        {
                            // With no target in the cone, the aim decays through
                            // FadePrecissionTime instead of dropping straight to zero.
                            FadePrecissionTime(ref PrecissionTime_LEFT, myLastTargetZoneLeft);
                        }
                    }
                }
                // Mirror of the left side. It differs only in calling CTRL_Shoot with (false,
                // true) and using camera angles 4–7.
                if (AUTO_reload_right > ConfigPanel.__ReloadSpeed / ((0.1f) + (ConfigPanel.Efective_Case * 0.9f)))
                {
                    Telegraph_RIGHT.SetVisible((NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null));
                    if (SyncTime < 0)
                    {
                        // MyTargZone[0] gives the zone of the same first target on the right cone.
                        if (Telegraph_RIGHT.MyTargets[0] != null)
                        {
                            myLastTargetZoneRight = Telegraph_RIGHT.MyTargZone[0];
                            PrecissionTime_RIGHT += GetPrecissionDelta(myLastTargetZoneRight);
                            if ((int)SavesManager.Profile.totemBuffs[2] > 0)
                            {
                                if (Telegraph_RIGHT.MyTargZone[0] == 0) PrecissionTime_RIGHT += Time.deltaTime * 2f * 1.2f;
                                else if (Telegraph_RIGHT.MyTargZone[0] == 2) PrecissionTime_RIGHT += Time.deltaTime * 0.7f * 1.2f;
                                else PrecissionTime_RIGHT += Time.deltaTime * 1.2f;
                            }
                            else
                            {
                                if (Telegraph_RIGHT.MyTargZone[0] == 0) PrecissionTime_RIGHT += Time.deltaTime * 2f;
                                else if (Telegraph_RIGHT.MyTargZone[0] == 2) PrecissionTime_RIGHT += Time.deltaTime * 0.7f;
                                else PrecissionTime_RIGHT += Time.deltaTime;
                            }
                            if (PrecissionTime_RIGHT > NewControlling.PrecissionShootTime)
                            {
                                PrecissionTime_RIGHT = NewControlling.PrecissionShootTime;
                            }
                            if (PrecissionTime_RIGHT >= NewControlling.PrecissionShootTime && (!is_Me || SavesManager.Instance.Settings.autoshoot && !isDisabledAutoShoot))
                            {
                                int _param = 0;
                                // Same stock check as the left side; both sides draw on the single
                                // selected ammunition slot.
                                if (SavesManager.Profile.selectedAmunition_index >= 0 && (int)SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] > 0) _param = CTRL_Shoot(NewControlling.SelectedAmunition, false, true);
                                if (_param != 0)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < SavesManager.Instance.Settings.cinematicCameraDuration && NewControlling.cinematic_culldown <= 0 && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                                    {
                                        if (Telegraph_RIGHT.MyTargets[0].CameraOffsetGO != null) Auto_camera.SetRakurs(LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], 3f, Telegraph_RIGHT.MyTargets[0].CameraOffsetGO.transform);
                                        else Auto_camera.SetRakurs(LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], 3f, null);
                                        NewControlling.cinematic_culldown = 0f;
                                    }
                                    PrecissionTime_RIGHT = 0;
                                    // Same -5 start as the left side when debuf_C_reload is set.
                                    if (debuf_C_reload)
                                        AUTO_reload_right = -5f;
                                    else AUTO_reload_right = 0;
                                    Telegraph_RIGHT.SetVisible(false);
                                }
                            }
                        }
                        else
                        {
                            // Right-side decay uses the right side's own last zone.
                            FadePrecissionTime(ref PrecissionTime_RIGHT, myLastTargetZoneRight);
                        }
                    }
                }
            }
            else if (!isDisabledEnemyFiring)
            {
                // AI_Amunition of -1 means no kind has been chosen yet. A roll of 0..99 gives kind
                // 0 below 40, kind 1 from 40 to 79 and kind 2 from 80 to 99, so a roll of 55 ends
                // as kind 1.
                if (AI_Amunition == -1)
                {
                    int _vrnd = UnityEngine.Random.Range(0, 100);
                    AI_Amunition = 2;
                    if (_vrnd < 80) AI_Amunition = 1;
                    if (_vrnd < 40) AI_Amunition = 0;
                    // Distance and damage source are cleared first, so if the chosen kind's
                    // ammunition is null, AI_AmunitionDmg stays null and the distance stays 0.
                    AI_AmunitionDst = 0;
                    AI_AmunitionDmg = null;
                    if (ParamsLink != null)
                    {
                        if (AI_Amunition == 0 && ParamsLink.Amunition_case != null)
                        {
                            AI_AmunitionDmg = ParamsLink.Amunition_case;
                            AI_AmunitionDst =  ParamsLink.Amunition_case._distance;
                        }
                        else if (AI_Amunition == 1 && ParamsLink.Amunition_paru != null)
                        {
                            AI_AmunitionDmg = ParamsLink.Amunition_paru;
                            AI_AmunitionDst =  ParamsLink.Amunition_paru._distance;
                        }
                        else if (AI_Amunition == 2 && ParamsLink.Amunition_team != null)
                        {
                            AI_AmunitionDmg = ParamsLink.Amunition_team;
                            AI_AmunitionDst =  ParamsLink.Amunition_team._distance;
                        }
                        // Cone length is (ammunition distance + Base_Range) ×
                        // AdvCnfg.DistanceEtalon; distance 2, range 8 and etalon 1.5 give 15. Both
                        // cones always get the same shape.
                        Telegraph_LEFT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);

                        Telegraph_RIGHT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                    }
                }

                // AI ships compare against ParamsLink.Base_Reload as plain seconds, without the
                // ConfigPanel scaling used for the player.
                if (ParamsLink != null && AUTO_reload_left > ParamsLink.Base_Reload)
                {
                    // Only the enemy nearest the player ship shows its cone, and only within 180
                    // units; any ship that stops being nearest hides its cone. T_Core.MyShip must
                    // exist here.
                    if (!Telegraph_LEFT.GetVisiblity && this == T_Core.MyShip.NearestEnemyShip && T_Core.MyShip.NearestEnemyShip_dst < 180f)
                    {
                        Telegraph_LEFT.SetVisible(true);
                    }
                    else
                    if (Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                    {
                        Telegraph_LEFT.SetVisible(false);
                    }

                    if (Telegraph_LEFT.MyTargets[0] != null)
                    {
                        // AI aim grows at plain deltaTime with no zone weighting.
                        PrecissionTime_LEFT += Time.deltaTime;
                        // The && short-circuits, so CTRL_Shoot is only called after more than 1.5
                        // s on target, and a zero result keeps the aim counting.
                        if (PrecissionTime_LEFT > 1.5f && CTRL_Shoot(AI_AmunitionDmg, true, false) != 0)
                        {
                            Telegraph_LEFT.SetVisible(false);

                            // Ammunition is re-rolled after every successful shot, so the next
                            // shot may use another kind and a different cone length.
                            int _vrnd = UnityEngine.Random.Range(0, 100);
                            AI_Amunition = 2;
                            if (_vrnd < 80) AI_Amunition = 1;
                            if (_vrnd < 40) AI_Amunition = 0;
                            AI_AmunitionDst = 0;
                            AI_AmunitionDmg = null;
                            if (AI_Amunition == 0 && ParamsLink.Amunition_case != null)
                            {
                                AI_AmunitionDmg = ParamsLink.Amunition_case;
                                AI_AmunitionDst = ParamsLink.Amunition_case._distance;
                            }
                            else if (AI_Amunition == 1 && ParamsLink.Amunition_paru != null)
                            {
                                AI_AmunitionDmg = ParamsLink.Amunition_paru;
                                AI_AmunitionDst = ParamsLink.Amunition_paru._distance;
                            }
                            else if (AI_Amunition == 2 && ParamsLink.Amunition_team != null)
                            {
                                AI_AmunitionDmg = ParamsLink.Amunition_team;
                                AI_AmunitionDst = ParamsLink.Amunition_team._distance;
                            }

                            PrecissionTime_LEFT = 0;
                            // The AI left reload restarts at 0 with no debuf_C_reload check.
                            AUTO_reload_left = 0f;
                            Telegraph_LEFT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);

                            Telegraph_RIGHT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                        }
                    }
                    else
                    {
                        // Losing the target resets AI aim at once rather than fading it.
                        PrecissionTime_LEFT = 0;
                    }
                }
                // Mirror of the AI left side using the right cone and CTRL_Shoot(…, false, true).
                if (ParamsLink != null && AUTO_reload_right > ParamsLink.Base_Reload)
                {
                    if (!Telegraph_RIGHT.GetVisiblity && this == T_Core.MyShip.NearestEnemyShip && T_Core.MyShip.NearestEnemyShip_dst < 180f)
                    {
                        Telegraph_RIGHT.SetVisible(true);
                    }
                    else
                    if (Telegraph_RIGHT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                    {
                        Telegraph_RIGHT.SetVisible(false);
                    }
                    if (Telegraph_RIGHT.MyTargets[0] != null)
                    {
                        PrecissionTime_RIGHT += Time.deltaTime;
                        // As on the left, a shot needs more than 1.5 s on target and a nonzero
                        // CTRL_Shoot result.
                        if (PrecissionTime_RIGHT > 1.5f && CTRL_Shoot(AI_AmunitionDmg, false, true) != 0)
                        {
                            Telegraph_RIGHT.SetVisible(false);

                            // Same 40/40/20 re-roll as the left side.
                            int _vrnd = UnityEngine.Random.Range(0, 100);
                            AI_Amunition = 2;
                            if (_vrnd < 80) AI_Amunition = 1;
                            if (_vrnd < 40) AI_Amunition = 0;
                            AI_AmunitionDst = 0;
                            AI_AmunitionDmg = null;
                            if (AI_Amunition == 0 && ParamsLink.Amunition_case != null)
                            {
                                AI_AmunitionDmg = ParamsLink.Amunition_case;
                                AI_AmunitionDst = ParamsLink.Amunition_case._distance;
                            }
                            else if (AI_Amunition == 1 && ParamsLink.Amunition_paru != null)
                            {
                                AI_AmunitionDmg = ParamsLink.Amunition_paru;
                                AI_AmunitionDst = ParamsLink.Amunition_paru._distance;
                            }
                            else if (AI_Amunition == 2 && ParamsLink.Amunition_team != null)
                            {
                                AI_AmunitionDmg = ParamsLink.Amunition_team;
                                AI_AmunitionDst = ParamsLink.Amunition_team._distance;
                            }

                            PrecissionTime_RIGHT = 0;
                            if (debuf_C_reload) AUTO_reload_right = -5f;
                            AUTO_reload_right = 0f;
                            // Both cones are reshaped, since they share one ammunition choice.
                            Telegraph_LEFT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                            Telegraph_RIGHT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                        }
                    }
                    else
                    {
                        // As on the left, losing the target zeroes the aim.
                        PrecissionTime_RIGHT = 0;
                    }
                }
            }

            // Updates the aim markers on the player's current targets.
            if (is_Me)
            {
                if (NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null)
                {
                    // PP is the aim progress ratio; 0.6 s of a 1.2 s PrecissionShootTime gives a
                    // fill of 0.5.
                    float PP = (1f / NewControlling.PrecissionShootTime) * PrecissionTime_LEFT;
                    if (Telegraph_LEFT.MyTargets[0] != null)
                    {
                        if (Telegraph_LEFT.MyTargets[0].PrecisionImage != null)
                        {


                            // A marker shows the aimed state only while the cone is visible and
                            // the reload timer is positive, so not during the -5 debuff window.
                            if (Telegraph_LEFT.GetVisiblity && AUTO_reload_left > 0f) Telegraph_LEFT.MyTargets[0].ChangeMyAimState(true);



                            // Relies on the marker hierarchy: child 4 carries the fill Image and
                            // its child 1 carries the TextMesh for the number.
                            Telegraph_LEFT.MyTargets[0].MyMarker.transform.GetChild(4).GetComponent<Image>().fillAmount = PP;
                            // The shown number is ShootPrecission_z × (0.3 + 0.7 × progress), with
                            // progress read from T_Core.MyShip. ShootPrecission_z 50 at progress
                            // 0.5 gives 32.5; zone 0 adds 20, zone 2 subtracts 20 when
                            // Journal.hawk is below 100, and spotted weak areas add 15.
                            float ____value = ShootPrecission_z * (0.3f + 0.7f / NewControlling.PrecissionShootTime * T_Core.MyShip.PrecissionTime_LEFT);

                            if (Telegraph_LEFT.MyTargZone[0] == 0) ____value += 20;
                            else if (Telegraph_LEFT.MyTargZone[0] == 2 && Journal.hawk<100) ____value -= 20;

                            if (Telegraph_LEFT.MyTargets[0].Spoted_weak_areas)
                            {
                                ____value += 15;
                            }

                            // Mathf.RoundToInt rounds halves to even, so 32.5 displays as 32.
                            if (Telegraph_LEFT.GetVisiblity && AUTO_reload_left > 0f) Telegraph_LEFT.MyTargets[0].MyMarker.transform.GetChild(4).GetChild(1).GetComponent<TextMesh>().text = Mathf.RoundToInt(____value).ToString();
                        }
                    }

                    // The right side reuses PP with the right aim timer and repeats the same
                    // marker steps.
                    PP = (1f / NewControlling.PrecissionShootTime) * PrecissionTime_RIGHT;
                    if (Telegraph_RIGHT.MyTargets[0] != null)
                    {
                        // On the right, MyMarker is the reference checked before the marker is
                        // used.
                        if (Telegraph_RIGHT.MyTargets[0].MyMarker != null)
                        {

                            if (Telegraph_RIGHT.GetVisiblity && AUTO_reload_right > 0f) Telegraph_RIGHT.MyTargets[0].ChangeMyAimState(true);

                            Telegraph_RIGHT.MyTargets[0].MyMarker.transform.GetChild(4).GetComponent<Image>().fillAmount = PP;
                            float ____value = ShootPrecission_z * (0.3f + 0.7f / NewControlling.PrecissionShootTime * T_Core.MyShip.PrecissionTime_RIGHT);
                            // Same zone and weak-area adjustments as the left side.
                            if (Telegraph_RIGHT.MyTargZone[0] == 0) ____value += 20;
                            else if (Telegraph_RIGHT.MyTargZone[0] == 2 && Journal.hawk < 100) ____value -= 20;

                            if (Telegraph_RIGHT.MyTargets[0].Spoted_weak_areas)
                            {
                                ____value += 15;
                            }
                            if (Telegraph_RIGHT.GetVisiblity && AUTO_reload_right > 0f) Telegraph_RIGHT.MyTargets[0].MyMarker.transform.GetChild(4).GetChild(1).GetComponent<TextMesh>().text = Mathf.RoundToInt(____value).ToString();
                        }
                    }
                }
                // The camera panel refreshes on every call for the player ship while it is neither
                // defeated nor boarded.
                NewControlling.singletone.RefreshCamPanel();
            }
        }
        else
        {
            Telegraph_LEFT.SetVisible(false);
            Telegraph_RIGHT.SetVisible(false);
        }

        // The destruction and swim check runs on every call, whether or not the ship is defeated.
        CheckForDestroing_And_SWIM();

        if (is_Me)
        {
            // Speed eases toward the target speed through H_math.Fade with step (__ParusOpening ×
            // 0.006 + 0.01) × (0.05 + Efective_Parus × 0.95). __ParusOpening 5 gives 0.04 at
            // Efective_Parus 1 but only 0.002 at Efective_Parus 0.
            if (Ship_CurrentSpeed != Ship_TargetSpeed)
                H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, ((ConfigPanel.__ParusOpening) * 0.006f + 0.01f) * (0.05f + ConfigPanel.Efective_Parus * 0.95f), false);
        }
        else
            if (ParamsLink.Base_Parus_Open != 0)
        {
            // Other ships use Base_Parus_Open with no efficiency factor and fall back to a fixed
            // step of 0.052 when it is 0; this branch reads ParamsLink without a null check.
            if (Ship_CurrentSpeed != Ship_TargetSpeed)
                H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, (ParamsLink.Base_Parus_Open) * 0.006f + 0.01f, false);
        }
        else if (Ship_CurrentSpeed != Ship_TargetSpeed)
        {
            H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, 0.052f, false);
        }

        SailsRefresh();

        // Spends the left volley one ball per timer expiry while a target exists. ZalpLeft is
        // decremented before use, so balls are taken from canonBallsLeft[ZalpLeft-1] down to index
        // 0.
        if (ZalpLeft > 0 && TargetLeft != null)
        {
            ReloadBetweenSame_Left -= Time.deltaTime;
            if (ReloadBetweenSame_Left < 0f)
            {
                ZalpLeft--;

                if (is_Me)
                {
                    // Player ammunition is consumed per ball. itemProduct maps the selected slot
                    // to a Tovar index; a negative index or a failed DecTowarUNIVERSAL consumes
                    // nothing, but the ball is still fired below.
                    int index = (int)SavesManager.Profile.itemProduct[NewControlling.SelectedAmunition_indexDEC];
                    Tovar _curTovar = null;
                    if (index >= 0)
                    {
                        _curTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
                    }

                    if (_curTovar != null && SavesManager.Profile.DecTowarUNIVERSAL(index, 1))
                    {
                        // When stock reaches zero the rest of the volley is cancelled after this
                        // ball, a notification appears, the ammunition is deselected and both
                        // cones are hidden.
                        if ((int)SavesManager.Profile.itemCount[NewControlling.SelectedAmunition_indexDEC] <= 0)
                        {
                            ZalpLeft = 0;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(_curTovar), 7f, true, "notf_empty", false);

                            NewControlling.SelectedAmunition = null;
                            SavesManager.Profile.selectedAmunition_index = -1;
                            Telegraph_RIGHT.SetVisible(false);
                            Telegraph_LEFT.SetVisible(false);
                        }
                        NewControlling.singletone.UpdatemainPanel();
                    }
                }

                // The next ball follows 0.04–0.16 s later.
                ReloadBetweenSame_Left = UnityEngine.Random.Range(0.04f, 0.16f);
                // The left side uses the first MyShootPointCount children of MyShootPoints; the
                // right side uses the next MyShootPointCount.
                Vector3 _shootPosition = MyShootPoints.GetChild(UnityEngine.Random.Range(0, MyShootPointCount)).transform.position;

                bool __overflow = false;
                // In first person, the first balls of a volley leave from fixed ShootPoint entries
                // and set the matching Otbros entry to -0.54. __overflow then forces sound and
                // muzzle effect for those balls.
                if (is_Me && Auto_camera.FirstPerson)
                {
                    if (Canons.Length == 2)
                    {
                        // Because the count was already decremented, ZalpLeftMAX - 1 matches the
                        // first ball; with ZalpLeftMAX 6, the first ball sees ZalpLeft 5.
                        if (ZalpLeftMAX - 1 == ZalpLeft)
                        {
                            _shootPosition = ShootPoint[1].transform.position;
                            Otbros[1] = -0.54f;
                            __overflow = true;
                        }
                    }
                    else
                if (Canons.Length == 6)
                    {
                        if (ZalpLeftMAX - 1 == ZalpLeft)
                        {
                            _shootPosition = ShootPoint[3].transform.position;
                            Otbros[3] = -0.54f;
                            __overflow = true;
                        }
                        if (ZalpLeftMAX - 2 == ZalpLeft)
                        {
                            _shootPosition = ShootPoint[4].transform.position;
                            Otbros[4] = -0.54f;
                            __overflow = true;
                        }
                        if (ZalpLeftMAX - 3 == ZalpLeft)
                        {
                            _shootPosition = ShootPoint[5].transform.position;
                            Otbros[5] = -0.54f;
                            __overflow = true;
                        }
                    }
                }
                // Sound is thinned out. The player plays it on odd remaining counts or overflow,
                // so a 6-ball volley sounds at counts 5, 3 and 1; other ships play it when the
                // count mod 3 is 1.
                if ((is_Me && (ZalpLeft % 2 == 1 || __overflow) || (!is_Me && ZalpLeft % 3 == 1))) H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[UnityEngine.Random.Range(0,4)], _shootPosition, 1f, 3f, 24f);

                // The muzzle effect is thinned the other way: the player spawns it except when the
                // count mod 3 is 1 (unless overflow), other ships only on odd counts. It faces
                // +90° from the ship's heading on the left and -90° on the right.
                if (is_Me ? (!(ZalpLeft % 3 == 1) || __overflow) : (ZalpLeft % 2 == 1)) Instantiate(Shoot, _shootPosition, Quaternion.Euler(0f, Ship_RotationCurr360 + 90f, 0f));
                // A flash of light is placed for every ball, whether or not sound or effect
                // played.
                H_light.PutLight(_shootPosition, 0.5f, UnityEngine.Random.Range(9, 14), H_light.colorCanonFire);
                // Balls come from a pool and are repositioned and reactivated instead of
                // instantiated, so canonBallsLeft must hold at least as many entries as the
                // largest volley.
                CanonBall _ball = canonBallsLeft[ZalpLeft];
                _ball.transform.position = _shootPosition;
                _ball.transform.rotation = H_math.ZeroAngle;
                // A ball marked ToWater aims at the point three quarters of the way from the shoot
                // point to the target, jittered by ±0.7 in x and z at water height -0.07. A
                // shooter at (0,0) and target at (8,4) give (6,3) before jitter.
                if (canonBallsLeft[ZalpLeft].ToWater)
                {
                    Vector3 MissVec = TargetLeft.transform.position;
                    MissVec = ((MissVec * 3f) + _shootPosition) / 4f;
                    MissVec.x += Random.Range(-0.7f, 0.7f);
                    MissVec.y = -0.07f;
                    MissVec.z += Random.Range(-0.7f, 0.7f);
                    _ball.FlyToMiss = MissVec;
                }
                _ball.gameObject.SetActive(true);
                // Only the player's camera shakes.
                if (is_Me) H_camera.ShakeRegular(3f);
            }
        }

        // Mirror of the left volley using the right pool, the right timer and ZalpRightMAX.
        if (ZalpRight > 0 && TargetRight != null)
        {
            ReloadBetweenSame_Right -= Time.deltaTime;
            if (ReloadBetweenSame_Right < 0f)
            {
                ZalpRight--;

                if (is_Me)
                {
                    int index = (int)SavesManager.Profile.itemProduct[NewControlling.SelectedAmunition_indexDEC];
                    Tovar _curTovar = null;
                    if (index >= 0)
                    {
                        _curTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
                    }

                    // Same per-ball consumption and empty-stock handling as the left volley.
                    if (_curTovar != null && SavesManager.Profile.DecTowarUNIVERSAL(index, 1))
                    {
                        if ((int)SavesManager.Profile.itemCount[NewControlling.SelectedAmunition_indexDEC] <= 0)
                        {
                            ZalpRight = 0;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(_curTovar), 7f, true, "notf_empty", false);

                            NewControlling.SelectedAmunition = null;
                            SavesManager.Profile.selectedAmunition_index = -1;
                            Telegraph_RIGHT.SetVisible(false);
                            Telegraph_LEFT.SetVisible(false);
                        }
                        NewControlling.singletone.UpdatemainPanel();
                    }
                }
                ReloadBetweenSame_Right = UnityEngine.Random.Range(0.04f, 0.16f);
                // Offsetting by MyShootPointCount selects the right-hand half of the shoot points.
                Vector3 _shootPosition = MyShootPoints.GetChild(UnityEngine.Random.Range(0, MyShootPointCount) + MyShootPointCount).transform.position;
                bool __overflow = false;
                if (is_Me && Auto_camera.FirstPerson)
                {
                    if (Canons.Length == 2)
                    {
                        // With two cannons, the right side's first ball uses ShootPoint 0, while
                        // the left side uses ShootPoint 1.
                        if (ZalpRightMAX - 1 == ZalpRight)
                        {
                            _shootPosition = ShootPoint[0].transform.position;
                            Otbros[0] = -0.54f;
                            __overflow = true;
                        }
                    }
                    else
                if (Canons.Length == 6)
                    {
                        if (ZalpRightMAX - 1 == ZalpRight)
                        {
                            _shootPosition = ShootPoint[0].transform.position;
                            Otbros[0] = -0.54f;
                            __overflow = true;
                        }
                        if (ZalpRightMAX - 2 == ZalpRight)
                        {
                            _shootPosition = ShootPoint[1].transform.position;
                            Otbros[1] = -0.54f;
                            __overflow = true;
                        }
                        if (ZalpRightMAX - 3 == ZalpRight)
                        {
                            _shootPosition = ShootPoint[2].transform.position;
                            Otbros[2] = -0.54f;
                            __overflow = true;
                        }
                    }
                }
                if ((is_Me && (ZalpRight % 2 == 1 || __overflow) || (!is_Me && ZalpRight % 3 == 1))) H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[UnityEngine.Random.Range(0, 4)], _shootPosition, 1f, 3f, 24f);
                // Same effect thinning as the left side, but rotated -90° so it faces out of the
                // right side.
                if (is_Me ? (!(ZalpRight % 3 == 1) || __overflow) : (ZalpRight % 2 == 1)) Instantiate(Shoot, _shootPosition, Quaternion.Euler(0f, Ship_RotationCurr360 - 90f, 0f));
                H_light.PutLight(_shootPosition, 0.5f, UnityEngine.Random.Range(9, 14), H_light.colorCanonFire);
                CanonBall _ball = canonBallsRight[ZalpRight];
                _ball.transform.position = _shootPosition;
                _ball.transform.rotation = H_math.ZeroAngle;
                // Same three-quarter miss point as the left side, aimed at TargetRight.
                if (canonBallsRight[ZalpRight].ToWater)
                {
                    Vector3 MissVec = TargetRight.transform.position;
                    MissVec = ((MissVec * 3f) + _shootPosition) / 4f;
                    MissVec.x += Random.Range(-0.7f, 0.7f);
                    MissVec.y = -0.07f;
                    MissVec.z += Random.Range(-0.7f, 0.7f);
                    _ball.FlyToMiss = MissVec;
                }
                _ball.gameObject.SetActive(true);
                if (is_Me) H_camera.ShakeRegular(3f);
            }
        }
    }

    //TOWER
    private void UpdateTowerLogic()
    {
        // Towers run the destruction check and then spend only the left volley, with a 0.04–0.12 s
        // gap between balls. T_Core.MySelf is required because it supplies the shot sounds.
        CheckForDestroing_TOWER();

        if (ZalpLeft > 0 && TargetLeft != null && T_Core.MySelf != null)
        {

            ReloadBetweenSame_Left -= Time.deltaTime;
            if (ReloadBetweenSame_Left < 0f)
            {
                ZalpLeft--;

                ReloadBetweenSame_Left = UnityEngine.Random.Range(0.04f, 0.12f);
                // Shoot points are chosen from all 2 × MyShootPointCount children, so either side
                // of the structure can be picked.
                Vector3 _shootPosition = MyShootPoints.GetChild(UnityEngine.Random.Range(0, MyShootPointCount + MyShootPointCount)).transform.position;

                // A ball fires only if its shoot point is closer to the target than the centre
                // distance adjusted by 0.6 (+0.6 for towers, -0.6 otherwise). With a centre
                // distance of 10 a tower gets 10.6, so a point at 10.3 fires and one at 11 does
                // not. ZalpLeft is still decremented, so that ball is skipped.
                float DistanceFromShip0 = H_math.FindDistance3D(_shootPosition, TargetLeft.transform.position);
                float DistanceFromShip1 = H_math.FindDistance3D(MyTransform.position, TargetLeft.transform.position);

                // GetAngle2D's result is converted from radians to degrees and used as the muzzle
                // effect's heading.
                float ShootAngle = H_math.GetAngle2D(TargetLeft.transform.position.x, TargetLeft.transform.position.z, MyTransform.position.x, MyTransform.position.z) / H_math.PI * 180f;

                if (IsTower)
                {
                    DistanceFromShip1 += 0.6f;
                }
                else
                {
                    DistanceFromShip1 -= 0.6f;
                }

                if (DistanceFromShip1 > DistanceFromShip0) //check distance for ship
                {
                    // Sound plays only on odd remaining counts.
                    if (ZalpLeft % 2 == 1) H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[UnityEngine.Random.Range(0, 4)], _shootPosition, 1f, 3f, 24f);

                    Instantiate(Shoot, _shootPosition, Quaternion.Euler(0f, ShootAngle, 0f));
                    // Tower flashes are larger and brighter than ship flashes (radius 1.5,
                    // intensity 12–24).
                    H_light.PutLight(_shootPosition, 1.5f, UnityEngine.Random.Range(12, 25), H_light.colorCanonFire);
                    CanonBall _ball = canonBallsLeft[ZalpLeft];
                    _ball.transform.position = _shootPosition;
                    _ball.transform.rotation = H_math.ZeroAngle;

                    // Same three-quarter miss point with jitter as ship volleys.
                    if (canonBallsLeft[ZalpLeft].ToWater)
                    {
                        Vector3 MissVec = TargetLeft.transform.position;
                        MissVec = ((MissVec * 3f) + _shootPosition) / 4f;
                        MissVec.x += Random.Range(-0.7f, 0.7f);
                        MissVec.y = -0.07f;
                        MissVec.z += Random.Range(-0.7f, 0.7f);
                        _ball.FlyToMiss = MissVec;
                    }
                    _ball.gameObject.SetActive(true);
                }

            }
        }
    }
}
