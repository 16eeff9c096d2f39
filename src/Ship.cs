/*
 * Runs one frame of behaviour for a computer-controlled ship or tower. First, a timer rotates
 * through the artefact slots and fires stocked artefacts at targets found with FindNearesShip.
 * Then a ship picks a heading: it orbits the ship in T_Core.MyShip, chases or flanks its nearest
 * enemy, or flees once its surrender thresholds are crossed. A raycast scan every 1.5 s can
 * override that heading to steer around obstacles. A tower instead turns its aiming cone toward
 * the nearest enemy in weapon range, narrows the cone over two seconds and then fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class Ship : MonoBehaviour
{
    private void UpdateAI()
    {
        // Artefacts are only considered while uses remain, the ship has slots, SyncTime has gone
        // negative, nobody is boarding it and its team HP is nonzero.
        if (this.ArtefUseCount > 0 && this.ArtefactsLimit > 0 && this.SyncTime < 0f && this.UnderAbordage == null && this.team_HP.Get() != 0)
        {
            this.ArtefUseTimer -= Time.deltaTime;

            if (this.ArtefUseTimer < 0f)
            {
                // A slot value of 0 counts as empty. The slot index advances with wraparound to 0,
                // and the timer gets 2 to 4 extra seconds, because the integer Random.Range
                // excludes its upper bound.
                if (this.ArtefactOnBoard[this.ArtefUse] == 0)
                {
                    this.ArtefUse++;
                    if (this.ArtefUse >= this.ArtefactsLimit)
                    {
                        this.ArtefUse = 0;
                    }
                    // The delay is added rather than assigned, so any overshoot below zero is
                    // carried into the next wait.
                    this.ArtefUseTimer += UnityEngine.Random.Range(2, 5);
                }
                else
                {
                    if (!this.DEFEATED)
                    {
                        // The use is spent before the freeze check and before the network check,
                        // so it is used up even when this client does not run the artefact.
                        this.ArtefUseCount--;

                        // The three searches fill NearestEnemyShip in turn, so each result must be
                        // copied before the next call overwrites it.
                        this.FindNearesShip(false, 210f, true, true);
                        Ship farTargetA = this.NearestEnemyShip;
                        this.FindNearesShip(true, 210f, false, true);
                        Ship farTargetB = this.NearestEnemyShip;
                        this.FindNearesShip(true, 2.7f, false, true);
                        Ship closeTarget = this.NearestEnemyShip;
                        // The slot holding artefact id 12 is skipped while debuf_P_freez is set,
                        // but the cooldown and wait bookkeeping below still run.
                        if ((this.ArtefactOnBoard[this.ArtefUse] == 12 && !this.debuf_P_freez) || (this.ArtefactOnBoard[this.ArtefUse] != 12))
                        {
                            // Inside a network room only the master client runs the artefact,
                            // passing true as the last argument. Offline play runs it locally with
                            // false.
                            if (H_Network.InRoom)
                            {
                                if (H_Network.IsMasterClient())
                                {
                                    this.RunArtefact(this.ArtefUse, 100f, farTargetA, farTargetB, closeTarget, false, true);
                                }
                            }
                            else
                            {
                                this.RunArtefact(this.ArtefUse, 100f, farTargetA, farTargetB, closeTarget, false, false);
                            }
                        }

                        // The base wait is a fifth of the artefact's cooldown, so a cooldown of 20
                        // gives a 4 s wait.
                        this.ArtefUseTimer = this.ArtefactTovar[this.ArtefUse]._ArtefCulldown * 0.2f;

                        this.Artef_Wait++;
                        // A cooldown of 30 or less takes the burst pattern. For example, a
                        // cooldown of 20 gives 2, which is at most 3. The 3rd use adds a 7 to 16 s
                        // pause, and the 6th use adds 3 to 9 s and moves to the next slot.
                        if (this.ArtefactTovar[this.ArtefUse]._ArtefCulldown * 0.1f <= 3f)
                        {
                            if (this.Artef_Wait == 3)
                            {
                                this.ArtefUseTimer += UnityEngine.Random.Range(7, 17);
                            }
                            if (this.Artef_Wait == 6)
                            {
                                this.Artef_Wait = 0;
                                this.ArtefUseTimer += UnityEngine.Random.Range(3, 10);
                                this.ArtefUse++;
                                if (this.ArtefUse >= this.ArtefactsLimit)
                                {
                                    this.ArtefUse = 0;
                                }
                            }
                        }
                        else
                        {
                            // Longer cooldowns pay 2 to 4 extra seconds after each use and move to
                            // the next slot after every second use.
                            if (this.Artef_Wait == 1)
                            {
                                this.ArtefUseTimer += UnityEngine.Random.Range(2, 5);
                            }
                            if (this.Artef_Wait == 2)
                            {
                                this.Artef_Wait = 0;
                                this.ArtefUseTimer += UnityEngine.Random.Range(2, 5);
                                this.ArtefUse++;
                                if (this.ArtefUse >= this.ArtefactsLimit)
                                {
                                    this.ArtefUse = 0;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Steering and tower logic both need the ship in T_Core.MyShip as their reference, so
        // nothing below runs without it or once this ship is defeated.
        if (!this.DEFEATED && T_Core.MyShip != null)
        {
            if (!this.IsTower)
            {
                // The orbit radius is 1.4, or 3.4 when FracIndex is below 100. The same radius
                // also sizes the flanking offsets around enemies below.
                float orbitRadius = 1.4f;
                if (this.FracIndex < 100)
                {
                    orbitRadius = 3.4f;
                }
                // This is the default heading: toward a point on a circle of orbitRadius around
                // T_Core.MyShip, placed by mypositionAround. The heading is kept whenever no
                // branch below overrides it.
                float targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, T_Core.MyShip.transform.position.x + H_math.RADsin(this.mypositionAround) * orbitRadius, T_Core.MyShip.transform.position.z + H_math.RADcos(this.mypositionAround) * orbitRadius);

                // Sail health scales speed between 0.2 and 1. For example, 50 of 100 sail HP gives
                // 0.5 × 0.8 + 0.2 = 0.6, and 0 HP still leaves 0.2.
                float sailFactor = ((float)this.parus_HP.Get() / (float)this.Max_HP_parus.Get()) * 0.8f + 0.2f;
                if (sailFactor > 1f)
                {
                    sailFactor = 1f;
                }
                float enemyDistance = 0f;

                // A defeated target is dropped, so the unbounded search below replaces it in the
                // same frame.
                if ((NearestEnemyShip != null) && (NearestEnemyShip.DEFEATED))
                {
                    NearestEnemyShip = null;
                }

                if (NearestEnemyShip == null)
                {
                    FindNearesShip(true, 1111111f, false, false);
                }

                enemyDistance = this.NearestEnemyShip_dst;
                bool retreat = false;

                // Once ESC_SURREND is set it latches, and these checks are never repeated.
                if (!this.ESC_SURREND)
                {
                    if (this.AI_surrender_value > 0f)
                    {
                        // Retreat starts when hull HP or team HP falls below its own threshold.
                        // The check only runs when AI_surrender_value is positive.
                        if (case_HP.Get() < AI_surrender_value || team_HP.Get() < AI_surrender_value_team)
                        {
                            retreat = true;
                        }
                    }
                    
                    // Surrender is only committed once the nearest enemy is farther than 150 or
                    // NewControlling.EnemyInAGR is empty. Until then the ship merely retreats this
                    // frame.
                    if ((retreat && this.NearestEnemyShip_dst > 150f) || (retreat && NewControlling.EnemyInAGR == null))
                    {
                        this.ESC_SURREND = true;
                        if (this.MyMarker != null)
                        {
                            // Each marker image is blended toward grey. Color.gray × 2 is
                            // (1,1,1,2), so red (1,0,0,1) becomes (2,1,1,3) × 0.25 =
                            // (0.5,0.25,0.25,0.75), which also lowers alpha.
                            this.MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = (this.MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color + Color.gray * 2f) * 0.25f;
                            this.MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color = (this.MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color + Color.gray * 2f) * 0.25f;
                            this.MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = (this.MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color + Color.gray * 2f) * 0.25f;
                        }
                        if (this.FracIndex >= 100)
                        {
                            H_Notify.AddNotify(H_Notify.singletone.Escape, 5f, true, "notf_escape", false, false, false, -1, false);
                        }
                    }
                }

                if (this.ESC_SURREND)
                {
                    retreat = true;
                }

                if (retreat || this.NearestEnemyShip == null)
                {
                    this.Ship_TargetSpeed = 1f * sailFactor;
                    // Fleeing heads directly away from T_Core.MyShip at full sail-scaled speed.
                    // Adding PI reverses the bearing.
                    targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z) + H_math.PI;
                }
                else
                {
                    if (this.NearestEnemyShip != null)
                    {
                        // UniqueID modulo 3 spreads ships over different approach patterns, so a
                        // group does not stack on one path.
                        int tactic = this.UniqueID % 3;
                        // This applies when T_Core.MyShip targets this ship while frozen and not
                        // boarding, and this ship keeps over 80% team HP. The ship then steers
                        // straight at T_Core.MyShip.
                        if (T_Core.MyShip.NearestEnemyShip == this && T_Core.MyShip.debuf_P_freez && this.team_HP.Get() > (float)this.Max_HP_team.Get() * 0.8f && T_Core.MyShip.UnderAbordage == null)
                        {
                            if (T_Core.MyShip.NearestEnemyShip_dst < 20f)
                            {
                                // Zeroing the scan timer every frame inside 20 stops the obstacle
                                // scan from ever reaching 1.5 s, so the close approach is not
                                // deflected.
                                this.AutoScanTimer = 0f;
                                this.Ship_TargetSpeed = 0.5f * sailFactor;
                            }
                            else
                            {
                                this.Ship_TargetSpeed = 1f * sailFactor;
                            }
                            targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z);
                        }
                        else
                        {
                            // Only enemies inside Events.EnemyAgressiveArea_SQR are engaged.
                            // Beyond it the orbit heading from above stays in force.
                            if (enemyDistance < Events.EnemyAgressiveArea_SQR)
                            {
                                if (tactic == 0)
                                {
                                    if (enemyDistance < 35f)
                                    {
                                        this.Ship_TargetSpeed = 0.75f * sailFactor;
                                        // Close in, the ship turns off the direct bearing by 1.2 ×
                                        // H_math.PI05, so it runs alongside the enemy instead of
                                        // ramming it.
                                        targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, this.NearestEnemyShip.transform.position.x, this.NearestEnemyShip.transform.position.z) - H_math.PI05 * 1.2f;
                                    }
                                    else
                                    {
                                        this.Ship_TargetSpeed = 1f * sailFactor;
                                        // Farther out, the ship aims at a point offset from the
                                        // enemy by RadialTarget at orbitRadius + 0.3, so ships
                                        // sharing a target close in from different sides.
                                        targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, this.NearestEnemyShip.transform.position.x - H_math.RADsin(this.RadialTarget) * (orbitRadius + 0.3f), this.NearestEnemyShip.transform.position.z - H_math.RADcos(this.RadialTarget) * (orbitRadius + 0.3f));
                                    }
                                }
                                else if (tactic == 1)
                                {
                                    if (enemyDistance < 40f)
                                    {
                                        this.Ship_TargetSpeed = 0.42f * sailFactor;
                                        // This pattern offsets to the opposite side from pattern 0
                                        // and slows to 0.42 of sail speed.
                                        targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, this.NearestEnemyShip.transform.position.x, this.NearestEnemyShip.transform.position.z) + H_math.PI05 * 1.2f;
                                    }
                                    else
                                    {
                                        this.Ship_TargetSpeed = 1f * sailFactor;
                                        targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, this.NearestEnemyShip.transform.position.x - H_math.RADsin(this.RadialTarget) * orbitRadius, this.NearestEnemyShip.transform.position.z - H_math.RADcos(this.RadialTarget) * orbitRadius);
                                    }
                                }
                                else if (tactic == 2)
                                {
                                    if (enemyDistance < 36f)
                                    {
                                        this.Ship_TargetSpeed = 0.52f * sailFactor;
                                        targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, this.NearestEnemyShip.transform.position.x, this.NearestEnemyShip.transform.position.z) - H_math.PI05 * 1.2f;
                                    }
                                    else
                                    {
                                        this.Ship_TargetSpeed = 1f * sailFactor;
                                        // The offset sign here is reversed compared with patterns
                                        // 0 and 1, placing the approach point on the enemy's other
                                        // side.
                                        targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, this.NearestEnemyShip.transform.position.x + H_math.RADsin(this.RadialTarget) * (orbitRadius - 0.2f), this.NearestEnemyShip.transform.position.z + H_math.RADcos(this.RadialTarget) * (orbitRadius - 0.2f));
                                    }
                                }
                                else if (tactic == 3)
                                {
                                    if (enemyDistance < 40f)
                                    {
                                        this.Ship_TargetSpeed = 0.42f * sailFactor;
                                        targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, this.NearestEnemyShip.transform.position.x, this.NearestEnemyShip.transform.position.z) + H_math.PI05 * 1.2f;
                                    }
                                    else
                                    {
                                        this.Ship_TargetSpeed = 1f * sailFactor;
                                        targetAngle = H_math.GetAngle2D(this.MyTransform.position.x, this.MyTransform.position.z, this.NearestEnemyShip.transform.position.x - H_math.RADsin(this.RadialTarget) * (orbitRadius + 0.3f), this.NearestEnemyShip.transform.position.z - H_math.RADcos(this.RadialTarget) * (orbitRadius + 0.3f));
                                    }
                                }
                            }
                        }
                    }
                }
                // Sails are refreshed after Ship_TargetSpeed is set for this frame.
                this.SailsRefresh();

                // The result is used as a signed turning error. Within ±0.2 the rudder relaxes to
                // 0 at the end of the method.
                float angleDelta = H_math.AngularInterpol_RAD_noTimeFactor(this.Ship_RotationCurr, targetAngle, 0.7f);
                this.AutoScanTimer += Time.deltaTime;
                if (this.AutoScanTimer > 1.5f)
                {
                    // Subtracting 1.5 instead of zeroing keeps the scan on an even 1.5 s beat
                    // despite uneven frame times.
                    this.AutoScanTimer -= 1.5f;
                    int hitsPlus = 0;
                    int hitsMinus = 0;
                    Vector3 position = base.transform.position;
                    // Ray pairs fan out at ±0.07, ±0.27, ±0.7 and ±1.3 rad around the negated
                    // sine/cosine of Ship_RotationCurr. Wider rays are shorter: 7.4, 6, 4.5 and
                    // 2.3.
                    Vector3 ray1Plus = new Vector3(-1f * H_math.RADsin(this.Ship_RotationCurr + 0.07f), 0f, -1f * H_math.RADcos(this.Ship_RotationCurr + 0.07f));
                    Vector3 ray1Minus = new Vector3(-1f * H_math.RADsin(this.Ship_RotationCurr - 0.07f), 0f, -1f * H_math.RADcos(this.Ship_RotationCurr - 0.07f));
                    Vector3 ray2Plus = new Vector3(-1f * H_math.RADsin(this.Ship_RotationCurr + 0.27f), 0f, -1f * H_math.RADcos(this.Ship_RotationCurr + 0.27f));
                    Vector3 ray2Minus = new Vector3(-1f * H_math.RADsin(this.Ship_RotationCurr - 0.27f), 0f, -1f * H_math.RADcos(this.Ship_RotationCurr - 0.27f));
                    Vector3 ray3Plus = new Vector3(-1f * H_math.RADsin(this.Ship_RotationCurr + 0.7f), 0f, -1f * H_math.RADcos(this.Ship_RotationCurr + 0.7f));
                    Vector3 ray3Minus = new Vector3(-1f * H_math.RADsin(this.Ship_RotationCurr - 0.7f), 0f, -1f * H_math.RADcos(this.Ship_RotationCurr - 0.7f));
                    Vector3 ray4Plus = new Vector3(-1f * H_math.RADsin(this.Ship_RotationCurr + 1.3f), 0f, -1f * H_math.RADcos(this.Ship_RotationCurr + 1.3f));
                    Vector3 ray4Minus = new Vector3(-1f * H_math.RADsin(this.Ship_RotationCurr - 1.3f), 0f, -1f * H_math.RADcos(this.Ship_RotationCurr - 1.3f));
                    if (H_Core.DEV_MODE)
                    {
                        Debug.DrawLine(position, position + ray1Plus * 7.4f, Color.red);
                        Debug.DrawLine(position, position + ray1Minus * 7.4f, Color.green);
                        Debug.DrawLine(position, position + ray2Plus * 6f, Color.red);
                        Debug.DrawLine(position, position + ray2Minus * 6f, Color.green);
                        Debug.DrawLine(position, position + ray3Plus * 4.5f, Color.red);
                        Debug.DrawLine(position, position + ray3Minus * 4.5f, Color.green);
                        Debug.DrawLine(position, position + ray4Plus * 2.3f, Color.red);
                        Debug.DrawLine(position, position + ray4Minus * 2.3f, Color.green);
                    }
                    if (Physics.Raycast(position, ray1Plus, 7.4f))
                    {
                        hitsPlus++;
                    }
                    if (Physics.Raycast(position, ray2Plus, 6f))
                    {
                        hitsPlus++;
                    }
                    if (Physics.Raycast(position, ray3Plus, 4.5f))
                    {
                        hitsPlus++;
                    }
                    if (Physics.Raycast(position, ray4Plus, 2.3f))
                    {
                        hitsPlus++;
                    }
                    if (Physics.Raycast(position, ray1Minus, 7.4f))
                    {
                        hitsMinus++;
                    }
                    if (Physics.Raycast(position, ray2Minus, 6f))
                    {
                        hitsMinus++;
                    }
                    if (Physics.Raycast(position, ray3Minus, 4.5f))
                    {
                        hitsMinus++;
                    }
                    if (Physics.Raycast(position, ray4Minus, 2.3f))
                    {
                        hitsMinus++;
                    }
                    // More hits on the plus side arm the R alarm for 2 s, which steers toward −1.
                    // The reverse arms the L alarm.
                    if (hitsPlus > hitsMinus)
                    {
                        this.AlarmSygnal_R_2sec = 2f;
                        this.AlarmSygnal_L_2sec = 0f;
                    }
                    else if (hitsPlus < hitsMinus)
                    {
                        this.AlarmSygnal_L_2sec = 2f;
                        this.AlarmSygnal_R_2sec = 0f;
                    }
                    else if (hitsPlus + hitsMinus > 0)
                    {
                        // On a tie with hits, the side already alarmed is kept, to avoid
                        // flip-flopping. If neither alarm is set, R wins. With no hits at all,
                        // both alarms are left to run out.
                        if (this.AlarmSygnal_L_2sec > this.AlarmSygnal_R_2sec)
                        {
                            this.AlarmSygnal_L_2sec = 2f;
                            this.AlarmSygnal_R_2sec = 0f;
                        }
                        else
                        {
                            this.AlarmSygnal_L_2sec = 0f;
                            this.AlarmSygnal_R_2sec = 2f;
                        }
                    }
                }
                // The L alarm is checked first, then R, then the heading error. Each branch
                // returns, so only one rudder target applies per frame.
                if (this.AlarmSygnal_L_2sec > 0f)
                {
                    this.AlarmSygnal_L_2sec -= Time.deltaTime;
                    H_math.Fade(ref this.Ship_RotationChange, 1f, 0.7f, false);
                    return;
                }
                if (this.AlarmSygnal_R_2sec > 0f)
                {
                    this.AlarmSygnal_R_2sec -= Time.deltaTime;
                    H_math.Fade(ref this.Ship_RotationChange, -1f, 0.7f, false);
                    return;
                }
                if (angleDelta < -0.2f)
                {
                    H_math.Fade(ref this.Ship_RotationChange, -1f, 0.7f, false);
                    return;
                }
                if (angleDelta > 0.2f)
                {
                    H_math.Fade(ref this.Ship_RotationChange, 1f, 0.7f, false);
                    return;
                }
                // Inside the dead zone the rudder fades back to 0 at rate 2.
                H_math.Fade(ref this.Ship_RotationChange, 0f, 2f, false);
                return;
            }
            else
            {
                // A tower never moves. It only counts reload time, aims and fires.
                this.AUTO_reload_left += Time.deltaTime;
                // Weapon range is (ammo distance + Base_Range) × DistanceEtalon, with ammo
                // distance counting as 0 when no ammo is set. It is squared before the search, so
                // 2 + 3 with an etalon of 10 gives 50, which is passed as 2500.
                float dst = ((this.ParamsLink.Amunition_case != null)) ? ((this.ParamsLink.Amunition_case._distance + this.ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon) : (this.ParamsLink.Base_Range * AdvCnfg.DistanceEtalon);
                dst *= dst;
                FindNearesShip(false, dst);
                if (this.NearestEnemyShip != null) 
                {
                    // The aiming cone's Y rotation is converted from degrees to radians, turned
                    // toward the enemy bearing plus PI, and converted back.
                    float telegraphAngle = this.Telegraph_LEFT.transform.rotation.eulerAngles.y / 180f * H_math.PI;
                    float enemyAngle = H_math.GetAngle2D(this.transform.position.x, this.transform.position.z, NearestEnemyShip.transform.position.x, NearestEnemyShip.transform.position.z) + H_math.PI;
                   
                    H_math.AngularInterpol_RAD(ref telegraphAngle, enemyAngle, 0.4f);
                    this.Telegraph_LEFT.transform.rotation = Quaternion.Euler(0f, telegraphAngle / H_math.PI * 180f, 0f);
                }
                else
                {
                    // With no target, accumulated aiming precision decays toward 0.
                    H_math.Fade(ref this.PrecissionTime_LEFT, 0f, 0.7f, false);
                }
             
                // Aiming and firing start only after Base_Reload has elapsed and MyShootPoints has
                // more than one child.
                if (this.AUTO_reload_left > this.ParamsLink.Base_Reload && this.MyShootPoints.childCount > 1) 
                {
                    if (!this.Telegraph_LEFT.GetVisiblity)
                    {
                        // The cone is shown only when the target is T_Core.MyShip and that ship's
                        // NearestEnemyShip_dst is under 180. It is hidden again once the target
                        // changes.
                        if (this.NearestEnemyShip == T_Core.MyShip && T_Core.MyShip.NearestEnemyShip_dst < 180f)
                        {
                            this.Telegraph_LEFT.SetVisible(true);
                            Telegraph_LEFT.SetParams_Cone(((ParamsLink.Amunition_case != null ? ParamsLink.Amunition_case._distance : 0f) + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                        }
                    }
                    else if (this.NearestEnemyShip != T_Core.MyShip)
                    {
                        this.Telegraph_LEFT.SetVisible(false);
                    }

                    if (this.NearestEnemyShip != null)
                    {
                        // Precision builds up with time and is capped at 2 s.
                        this.PrecissionTime_LEFT += Time.deltaTime;                       
                        if (this.PrecissionTime_LEFT > 2f)
                        {
                            this.PrecissionTime_LEFT = 2f;
                        }

                        if (this.Telegraph_LEFT != null && !this.Telegraph_LEFT.Circle)
                        {
                            // The cone narrows as precision builds: width − t × width × 0.4. A
                            // width of 10 becomes 6 at 1 s and 2 at 2 s.
                            Telegraph_LEFT.SetParams_Cone(((ParamsLink.Amunition_case != null ? ParamsLink.Amunition_case._distance : 0f) + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width - PrecissionTime_LEFT * ParamsLink.Base_Width * 0.4f);
                        }

                        if (this.PrecissionTime_LEFT >= 2f)
                        {
                            // A shot happens only at full precision. If CTRL_Shoot returns 0,
                            // nothing resets, and the tower tries again next frame.
                            if (this.CTRL_Shoot(this.ParamsLink.Amunition_case, true, false, 1f, false) != 0)
                            {
                                this.Telegraph_LEFT.SetVisible(false);
                                
                                if (this.debuf_C_reload)
                                {
                                    // Under debuf_C_reload the reload counter restarts at −5,
                                    // adding 5 s before the next shot.
                                    this.AUTO_reload_left = -5f;
                                }
                                else
                                {
                                    this.AUTO_reload_left = 0f;
                                }
                                this.PrecissionTime_LEFT = 0f;
                            }
                        }
                    }
                    else
                    {
                        // With no target in range, precision settles at 0.25 instead of 0, so
                        // aiming restarts slightly ahead.
                        H_math.Fade(ref this.PrecissionTime_LEFT, 0.25f, 0.7f, false);
                    }
                }
                // While reloading, the cone is forced hidden every frame, so it only appears
                // during the aiming window.
                if (this.AUTO_reload_left < this.ParamsLink.Base_Reload && this.MyShootPoints.childCount > 1) 
                {
                    this.Telegraph_LEFT.SetVisible(false);
                }
                
                return;
            }
        }
    }
}
