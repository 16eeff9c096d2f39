/*
 * Runs the ship's repeated update: it sets Speed, detects defeat from hull or team HP, then sinks
 * the ship, drops loot, and starts a respawn or the global map. While the ship is alive it turns
 * throttle and turn input into rigidbody forces, scaled by stats, debuffs, wind and artefacts. The
 * other methods apply flag, herb, hull colour and decor visuals, search the shared ShipsArray for
 * enemies or allies, and rebuild artefact objects when the on-board list changes. The wind step
 * reads Ship_RotationCurr360 before the movement code refreshes it, so it uses the heading from
 * the previous call.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using ExitGames.Client.Photon;

public partial class Ship : MonoBehaviour
{
    /// <summary>
    /// Uses Time.deltaTime, so each call advances by the frame's elapsed time. A living ship may
    /// become defeated here. A ship that was already defeated only advances sinkin until it is
    /// destroyed or the map opens. The movement block at the end runs only while DEFEATED is still
    /// false.
    /// </summary>
    public void CheckForDestroing_And_SWIM()
    {
        if (shipRigid)
			this.Speed = shipRigid.velocity.magnitude;
        else
            this.Speed = 0;

        // Defeat is decided only while H_Core.Main_Gameplay is set, so outside it a ship stays
        // alive even at zero HP.
        if (!DEFEATED)
        {
            if (H_Core.Main_Gameplay)
            {
                if (case_HP.Get() <= 0)
                {
                    DEFEATED = true;
                }

                // Team HP counts only when Max_HP_team is positive and the fight UI is active, so
                // a ship with no team pool is never defeated by its team HP of zero.
                if (team_HP.Get() <= 0 && Max_HP_team.Get() > 0 && NEW_UI_aditional.singletne.UI_fight.activeSelf)
                {
                    DEFEATED = true;
                }

                // Credits the achievement only for a non-AI ship that belongs to someone else and
                // was last hit by the local player's ship.
                if (DEFEATED && !is_Me && this.lastHitedBy == T_Core.MyShip)
                {
                    if (!is_AI)
                        SavesManager.Profile.achievements.UpdateAchievement(Achievement.Multiplayer, 1);
                }

                // This block runs in the single call that sets DEFEATED, because later calls take
                // the sinking branch instead.
                if (DEFEATED)
                {
                    BoardingArea1.SetActive(false);
                    BoardingArea2.SetActive(false);

                    RefreshShipDamageView();

                    // When the local ship falls, the markers of every ship are hidden.
                    if (is_Me)
                    {
                        foreach (Ship ship in ShipsArray)
                        {
                            if (ship.MyMarker != null)
                            {
                                ship.MyMarker.SetActive(false);
                            }
                        }
                    }

                    // On a team-HP defeat only the local ship sinks. On a hull defeat any ship
                    // sinks, with the extra explosion.
                    if (team_HP.Get() <= 0 && Max_HP_team.Get() > 0)
                    {
                        if (is_Me)
                            SinkShip();
                    }
                    else
                    {
                        SinkShip(true);
                    }


                    // Other ships count toward quests and may drop loot, while the local ship
                    // respawns instead.
                    if (!is_Me)
                    {
                        CountItQuest(true, true,false);
                        // AlreadyLooted is set before the drops, so one ship's loot is scattered
                        // at most once.
                        if (!AlreadyLooted && LootLink != null && ( is_Me||!AlreadyLooted) )
                        {
                            AlreadyLooted = true;
                            // Random.Range with ints excludes its maximum. CaseIndex 0–1 gives a
                            // scatter of 1 or 2, 2–3 gives 2 or 3, 4–5 gives 3 or 4, and 6–8 gives
                            // 4 or 5. Any higher index keeps 1.
                            int MAXlootChanceSplash = 1;
                            if (ParamsLink.CaseIndex <= 1)
                            {
                                MAXlootChanceSplash = UnityEngine.Random.Range(1, 3);
                            }
                            else
                            if (ParamsLink.CaseIndex <= 3)
                            {
                                MAXlootChanceSplash = UnityEngine.Random.Range(2, 4);
                            }
                            else
                            if (ParamsLink.CaseIndex <= 5)
                            {
                                MAXlootChanceSplash = UnityEngine.Random.Range(3, 5);
                            }
                            else
                            if (ParamsLink.CaseIndex <= 8)
                            {
                                MAXlootChanceSplash = UnityEngine.Random.Range(4, 6);
                            }

                            int LS = 0;
                            // LootSolver, TowarMin, TowarMax and TowarChance are read in step with
                            // TowarIndex, so each must be at least as long.
                            for (int i = 0; i < LootLink.TowarIndex.Length; i++)
                            {
                                if (LootSolver[i])
                                {
                                    // The float Range includes both ends and is then rounded. For
                                    // example, min 2 and max 5 gives an amount from 2 to 5.
                                    int EXITAMT = Mathf.RoundToInt(UnityEngine.Random.Range(LootLink.TowarMin[i], LootLink.TowarMax[i]));
                                    if (LootLink.TowarChance[i] >= 100)
                                    {
                                        // Only entries with a chance of 100 or more get the bonus.
                                        // With an amount of 10 and __LootSearching 20, this adds
                                        // 10/100*20 = 2, giving 12.
                                        EXITAMT += Mathf.RoundToInt((float)EXITAMT / 100f * ConfigPanel.__LootSearching);

                                    }
                                    LS++;
                                    // Each pickup is offset on x and z by up to ±0.25 times the
                                    // scatter, so a scatter of 4 spreads pickups up to ±1 from the
                                    // hull.
                                    float xx = UnityEngine.Random.Range(-0.25f, 0.25f);
                                    float yy = UnityEngine.Random.Range(-0.25f, 0.25f);
                                    Vector3 vvv = (new Vector3(xx, 0f, yy)) * (float)MAXlootChanceSplash;

                                    T_Core.MySelf.Put_PickUp(MyTransform.position + vvv, LootLink.TowarIndex[i], EXITAMT, false, null); 
                                }
                            }
                        }
                    }
                    else
                    {
                        PlayerRespawn();
                    }
                }
            } //if (Main_Gameplay)           
        }
        else
        {
            // Sinking advances 0.02 per second, and only at zero hull HP or for the local ship. A
            // ship beaten only by team HP with hull left does not sink further.
            if (case_HP.Get() <= 0 || is_Me)
            {
                sinkin += 0.02f * Time.deltaTime;
            }            

            // At 0.02 per second, CaseIndex 8 needs about 142 seconds to pass 2.85 and is then
            // destroyed even if it is the local ship. Other ships need 42.5 seconds to pass 0.85,
            // and the local ship 15 seconds to pass 0.3.
            if (ParamsLink.CaseIndex == 8)
            {
                if (sinkin > 2.85f)
                {
                    if (MyMarker != null)
                        GameObject.Destroy(MyMarker);
                    GameObject.Destroy(this.gameObject);
                }
            }
            else
            {
                if ((is_Me && sinkin > 0.3f)
                || (!is_Me && sinkin > 0.85f))
                {

                    // The callback passed to ShowMap clears the open world and then runs the
                    // global save.
                    if (is_Me)
                    {
                        H_Core.H_delegate Exister = delegate
                        {

                            NewGlobalMap.singletone.ClearOpenWorld();
                            H_Core.GLOBAL_SAVE(true, true, true, true);
                        };

                        NewGlobalMap.singletone.ShowMap( true, Exister, false);
                    }
                    else
                    {
                        if (MyMarker != null)
                            GameObject.Destroy(MyMarker);
                        GameObject.Destroy(this.gameObject);
                    }
                }
            }
        }





        // Resetting sinkin while alive means sinking always starts from zero after a defeat.
        if (!DEFEATED)
        {
            sinkin = 0f;
         
            // Ship_CurrentSpeed is the throttle, and it is multiplied by the stats below.
            float TrySpeed = this.Ship_CurrentSpeed;





            if (is_Me)
            {
                // For the local ship with GRUZOPODJOMmul at 0 during a fight, a fixed 0.2 takes
                // its place, and Journal.rabbit ≥ 100 adds 3 to __Speed. For example, throttle 1,
                // __Speed 10 and Efective_Parus 1 give 1*10*1.0*0.07*0.2 = 0.14.
                if (ConfigPanel.GRUZOPODJOMmul == 0f && NEW_UI_aditional.singletne.UI_fight.activeSelf)
                {
                    if (Journal.rabbit >= 100)
                    {
                        TrySpeed = TrySpeed * (ConfigPanel.__Speed + 3f) * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f*0.2f;
                    }
                    else
                    {
                        TrySpeed = TrySpeed * (ConfigPanel.__Speed) * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f*0.2f;
                    }
                }
                else
                {
                    if (Journal.rabbit >= 100)
                    {
                        TrySpeed = TrySpeed * (ConfigPanel.__Speed + 3f) * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * ConfigPanel.GRUZOPODJOMmul;
                    }
                    else
                    {
                        TrySpeed = TrySpeed * (ConfigPanel.__Speed) * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * ConfigPanel.GRUZOPODJOMmul;
                    }
                }
            }                
            else
            {
                // Ships that are not the local one use their own ParamsLink.Base_Speed and skip
                // the sail and cargo factors.
                TrySpeed = TrySpeed * ParamsLink.Base_Speed * 0.07f; 
            }


           // The debuffs multiply together, so a ship that is both frozen and slowed keeps 0.1*0.6
           // = 0.06 of its thrust.
           if (debuf_P_freez)
                TrySpeed = TrySpeed * 0.1f; //На месте не могу двигаться.

           if (debuf_P_slow)
                TrySpeed = TrySpeed * 0.6f;



            //*************************Вычисляем попутный ветер. (FEAUTURE)*************************        

            float Wind = GetWindDirection();

            float WindAffect = 0f;
            // DeltaAngle gives −180..180. A gap of 0 makes WindAffect 0.6, a gap of 180 makes it
            // 1.1, and a gap of 90 gives 1 − 0.5 = 0.5, so 1.1 − 0.25 = 0.85.
            float DIFel = Mathf.DeltaAngle(this.Ship_RotationCurr360, Wind); //угол между одной и второй 

            float PresentOfParallel = 1f - ((Mathf.Abs(DIFel)) / 180f);

            WindAffect = 1.1f - (PresentOfParallel * 0.5f);   // Попутный ветер, максимальное замедление.


            if (is_Me)
            {
                // The local ship's wind factor is kept in a static field on NewControlling.
                NewControlling.Player_Wind_Affect_keeper = WindAffect;
            }
            


            // Exactly one of three movement modes applies: held by OctoOnMe, Artef_speedUP active,
            // or normal. Thrust pushes along local −Z, and torque is skipped while UnderAbordage
            // is set.
            if (OctoOnMe != null)
            {                
                // The turn rate grows with throttle, but even at zero throttle it keeps 0.3 of
                // Ship_RotationChange.
                float AngleSpeed = Ship_RotationChange * (Ship_CurrentSpeed * 0.7f + 0.3f);


                if (is_Me)
                    AngleSpeed = AngleSpeed * (ConfigPanel.__Maneur) * ( 0.5f + ConfigPanel.Efective_Parus*0.5f ) * 0.1f;
                else
                    AngleSpeed = AngleSpeed * ParamsLink.Base_Maneur * 0.1f;

                // When OctoOnMe is set, thrust uses a factor of 5 instead of the normal 25, one
                // fifth of normal, and turning uses 0.8 instead of 7.25.
                AngleSpeed = AngleSpeed * 0.8f;


                shipRigid.AddRelativeForce(0f, 0f, -TrySpeed * Time.deltaTime * 5f * WindAffect, ForceMode.Acceleration);
                if (UnderAbordage == null)
                    shipRigid.AddRelativeTorque(0f, AngleSpeed * Time.deltaTime, 0f, ForceMode.Acceleration);

            }
            else
            if(Artef_speedUP>0f)
            {
                float AngleSpeed = Ship_RotationChange * (Ship_CurrentSpeed * 0.7f + 0.3f);


                if (is_Me)
                    AngleSpeed = AngleSpeed * (ConfigPanel.__Maneur) * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                else
                    AngleSpeed = AngleSpeed * ParamsLink.Base_Maneur * 0.1f;

                // With the speed artefact, thrust is applied twice, 25 + 64 = 89, about 3.56 times
                // normal. Torque, already ×10, is also applied twice.
                AngleSpeed = AngleSpeed * 10;

                // Freeze slows turning only on ships other than the local one, though its thrust
                // cut applies to every ship.
                if (!is_Me)
                {
                    if (debuf_P_freez)
                        AngleSpeed = AngleSpeed * 0.3f;
                }

                shipRigid.AddRelativeForce(0f, 0f, -TrySpeed * Time.deltaTime * 25f * WindAffect, ForceMode.Acceleration);
                if (UnderAbordage == null)
                    shipRigid.AddRelativeTorque(0f, AngleSpeed * Time.deltaTime, 0f, ForceMode.Acceleration);

                shipRigid.AddRelativeForce(0f, 0f, -TrySpeed * Time.deltaTime * 64 * WindAffect, ForceMode.Acceleration);
                if (UnderAbordage == null)
                    shipRigid.AddRelativeTorque(0f, AngleSpeed * Time.deltaTime, 0f, ForceMode.Acceleration);


            }    
            else
            {
                
                float AngleSpeed = Ship_RotationChange * (Ship_CurrentSpeed * 0.7f + 0.3f);
                if (is_Me)
                {
                    if (Journal.rabbit >= 100)
                    {
                        AngleSpeed = AngleSpeed * (ConfigPanel.__Maneur + 2) * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                    } else
                    {
                        AngleSpeed = AngleSpeed * (ConfigPanel.__Maneur) * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                    }
                }                 
                else
                    AngleSpeed = AngleSpeed * ParamsLink.Base_Maneur * 0.1f;

                // Normal turning is scaled by 7.25, and Journal.rabbit ≥ 100 adds 2 to the local
                // ship's __Maneur.
                AngleSpeed = AngleSpeed *7.25f; 

                if (!is_Me)
                {
                    if (debuf_P_freez)
                        AngleSpeed = AngleSpeed * 0.3f;
                }

                shipRigid.AddRelativeForce(0f, 0f, -TrySpeed * Time.deltaTime * 25f * WindAffect, ForceMode.Acceleration);
                if (UnderAbordage == null)
                    shipRigid.AddRelativeTorque(0f, AngleSpeed * Time.deltaTime, 0f, ForceMode.Acceleration);
            }




            // The rotor artefact adds a constant 24 per second of yaw acceleration on top of any
            // steering.
            if(Artef_Rotor>0f)
            if (UnderAbordage == null)
                shipRigid.AddRelativeTorque(0f, 24f * Time.deltaTime, 0f, ForceMode.Acceleration);


            // Yaw degrees are scaled by H_math.PI/180 and wrapped into (0, H_math.PI2], so a
            // heading of 0° is stored as H_math.PI2, not 0.
            this.Ship_RotationCurr360 = MyTransform.rotation.eulerAngles.y;
            this.Ship_RotationCurr = (Ship_RotationCurr360 / 180f) * H_math.PI;
            if (Ship_RotationCurr > H_math.PI2)
                Ship_RotationCurr -= H_math.PI2;

            if (Ship_RotationCurr <= 0f)
                Ship_RotationCurr += H_math.PI2;


            if (Ship_RotationCurr > H_math.PI2)
                Ship_RotationCurr -= H_math.PI2;

            if (Ship_RotationCurr <= 0f)
                Ship_RotationCurr += H_math.PI2;

        }

        // A defeated ship removes its own marker on every call, including the call in which it was
        // defeated.
        if (DEFEATED)
        {
            if (MyMarker != null)
                GameObject.Destroy(MyMarker);
        }
    }  
    /// <summary>
    /// Starts sinking: it nudges sinkin, spawns the sinking effect and, if asked, an explosion 0.1
    /// above the hull, then tells the Buoyancy component to sink when one is attached.
    /// </summary>
    void SinkShip( bool EpicBoom = false)
    {

        sinkin += 0.02f * Time.deltaTime;
        T_Core.MySelf.PutSinkin(this.MyTransform.position);

        if(EpicBoom)
        T_Core.MySelf.PutEpicBoom(this.MyTransform.position + new Vector3(0f,0.1f,0f));

        Buoyancy ship_Buoyancy = gameObject.GetComponent<Buoyancy>();
        if (ship_Buoyancy != null)
        {
            ship_Buoyancy.Sink(true);
        }
    }
    /// <summary>
    /// The wind value is the sum of world x and z plus the map offset, read as degrees. For
    /// example, position (10, 0, 20) with zero offset gives 30. When wind changing is disabled it
    /// is a fixed 180.
    /// </summary>
    public float GetWindDirection()
    {

        if (!isDisabledWindChanging)
        {
            return this.gameObject.transform.position.x + NewGlobalMap.OFFSET.x + (this.gameObject.transform.position.z + NewGlobalMap.OFFSET.z);
        }
        else
        {
            return 180f;
        }
    }
    /// <summary>
    /// Only ships with more than one child under MyShootPoints accept flags. A negative index, or
    /// one equal to the stored value, is ignored.
    /// </summary>
    public void SetFlag(int index, bool frac)
    {
        if (this.MyShootPoints.childCount > 1)
        {
            // Up to three hundreds are removed for the skin, so 350 becomes 50 while 450 becomes
            // 150. The stored index keeps the full value.
            int skinWithoutSkew = index;
            if (skinWithoutSkew >= 100)
                skinWithoutSkew -= 100;
            if (skinWithoutSkew >= 100)
                skinWithoutSkew -= 100;
            if (skinWithoutSkew >= 100)
                skinWithoutSkew -= 100;

            // A faction call updates FracIndex and only flag slot 1. A flag call updates FlagIndex
            // and every other slot.
            if (frac && this.FracIndex != index || !frac && this.FlagIndex != index)
            {
                if (index >= 0)
                {
                    if (frac)
                        this.FracIndex = index;

                    if(frac && is_Me)
                    {
                        // The local ship's faction flags on the global map get the full index, not
                        // the reduced skin.
                        NewGlobalMap.singletone.ShipPoint.GetChild(0).GetChild(3).GetComponent<H_Flag>().SetFlag(index);
                        NewGlobalMap.singletone.ShipPoint.GetChild(0).GetChild(4).GetComponent<H_Flag>().SetFlag(index);

                    }

                    if (!frac)
                        this.FlagIndex = index;

                    for (int i = 0; i < FlagsArray.Length; i++)
                    {
                        if (i == 1 & frac) FlagsArray[i].SetFlag(skinWithoutSkew);
                        else if (!frac && i != 1) FlagsArray[i].SetFlag(skinWithoutSkew);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Ignores negative or unchanged indices, then reloads the sail texture for the new herb.
    /// </summary>
    public void SetHerb(int index)
    {
        if (this.HerbIndex != index)
        {
            if (index >= 0)
            {
                this.HerbIndex = index;
                this.SetSailsTextureAndMaterial(this.GetHerbTexture(), null);
            }
        }
    }
    private Texture GetHerbTexture()
    {
        // Herb files are numbered from 1, so HerbIndex 0 loads Herbs/Herb1.
        return Resources.Load<Texture>(Path.Combine("Herbs", "Herb" + (this.HerbIndex + 1)));
    }
    /// <summary>
    /// The index selects from both Ship_Cases_Mtrl and Ship_Deck_Mtrl, so it must be in range for
    /// both arrays. Null paint parts are skipped.
    /// </summary>
    public void SetCaseColor(int index)
    {
      
        if (this.CaseColor != index)
        {
            if (index >= 0)
            {
                CaseColor = index;

                for (int i = 0; i < this.PaintParts.Length; i++)
                {
                    if (this.PaintParts[i] != null)
                    {
                        this.PaintParts[i].material = T_Core.MySelf.Ship_Cases_Mtrl[this.CaseColor];
                    }
                }
                if (this.Deck != null)
                {                    
                    this.Deck.material = T_Core.MySelf.Ship_Deck_Mtrl[this.CaseColor];
                }
            }
        }
    }

    /// <summary>
    /// Activates only the decor slot matching index. An index out of range, including a negative
    /// one, hides every slot. On AI ships that are not the local one, the other slots are destroyed
    /// rather than hidden.
    /// </summary>
    public void SetDecor_Aura(int index)
    {
        
            if (DecoInx_Aura != index)
            {
                for (int i = 0; i < this.Decor_AURA.Length; i++)
                {
                    
                        Decor_AURA[i].SetActive(index == i);
                    /////////////ОПТИМИЗАЦИЯ!
                    if (!is_Me)
                        if (index != i)
                            if(is_AI)
                            GameObject.Destroy(Decor_AURA[i]);
                    
                }
                DecoInx_Aura = index;
            }
        
    }

    /// <summary>
    /// Same pattern as SetDecor_Aura, applied to the water decor slots.
    /// </summary>
    public void SetDecor_Water(int index)
    {   
            if (DecoInx_Watr != index)
            {
                for (int i = 0; i < this.Decor_WATR.Length; i++)
                {
                        Decor_WATR[i].SetActive(index == i);
                    /////////////ОПТИМИЗАЦИЯ!
                    if (!is_Me)
                        if (index != i)
                            if(is_AI)
                            GameObject.Destroy(Decor_WATR[i]);

                }
                DecoInx_Watr = index;
            }        
    }
    /// <summary>
    /// Same pattern as SetDecor_Aura, applied to the patch decor slots.
    /// </summary>
    public void SetDecor_Patch(int index)
    {
        
            if (DecoInx_Path != index)
            {
                for (int i = 0; i < this.Decor_PTCH.Length; i++)
                {
                    
                        Decor_PTCH[i].SetActive(index == i);

                    /////////////ОПТИМИЗАЦИЯ!
                    if (!is_Me)
                        if (index != i)
                            if (is_AI)
                                GameObject.Destroy(Decor_PTCH[i]);

                }
                DecoInx_Path = index;
            }
        
    }
    /// <summary>
    /// Same pattern as SetDecor_Aura, applied to the side decor slots.
    /// </summary>
    public void SetDecor_Bort(int index)
    {
        
            if (DecoInx_Bort != index)
            {
                for (int i = 0; i < this.Decor_BORT.Length; i++)
                {
                   
                        Decor_BORT[i].SetActive(index == i);

                    /////////////ОПТИМИЗАЦИЯ!
                    if (!is_Me)
                        if (index != i)
                            if (is_AI)
                                GameObject.Destroy(Decor_BORT[i]);

                }
                DecoInx_Bort = index;
            }
        
    }

    /// <summary>
    /// Same pattern as SetDecor_Aura, applied to the bow decor slots.
    /// </summary>
    public void SetDecor_Nose(int index)
    {
        
            if (DecoInx_Nose!= index)
            {
                for (int i = 0; i < this.Decor_NOSE.Length; i++)
                {

                    Decor_NOSE[i].SetActive(index == i);

                    /////////////ОПТИМИЗАЦИЯ!
                    if (!is_Me)
                        if (index != i)
                            if (is_AI)
                                GameObject.Destroy(Decor_NOSE[i]);


                }
                DecoInx_Nose = index;
            }
        
    }

    #region FindNearesShip & searchRadius
    /// <summary>
    /// Gives a search radius of 400, or 1800 when isSearchAreaIncreased is set.
    /// </summary>
    public static float searchRadius
    {
        get
        {
            if (!isSearchAreaIncreased)
            {
                return 400f;
            }
            else
            {
                return 1800f;
            }
        }
    }    
    /// <summary>
    /// minDst starts as the best distance and shrinks with each closer hit. The strict comparison
    /// keeps the earlier ship on a tie. NearestEnemyShip stays null if nothing is closer, while
    /// NearestEnemyShip_dst keeps its old value.
    /// </summary>
    public void FindNearesShip(bool AlsoSearchTowersAndForts, float minDst = 110f, bool IgnoreOctopused = false,bool SearchEscaped=false)
    {        
        this.NearestEnemyShip = null;

        int amt = ShipsArray.Length;

        for (int i = 0; i < amt; i++)
        {
            Ship ship = ShipsArray[i];
            if ((ship.gameObject != this.gameObject) &&
                (ship.gameObject.activeInHierarchy)
               )
            {
                if(SearchEscaped || !ship.ESC_SURREND)
                if (!ship.DEFEATED)
                {
                    // Ships are enemies only when their FracIndex values differ by more than 50.
                    // For example, 10 and 70 are enemies, but 10 and 60 are not.
                    if (Mathf.Abs(this.FracIndex - ship.FracIndex) > 50)
                    {
                        if (!ship.IsTower || AlsoSearchTowersAndForts)
                        {
                            if (!IgnoreOctopused || ship.OctoOnMe == null)
                            {
                                float dst = H_math.FindDistance2D_opt(new Vector2(this.MyTransform.position.x, this.MyTransform.position.z), new Vector2(ship.transform.position.x, ship.transform.position.z));
                                if (dst < minDst)
                                {
                                    minDst = dst;
                                    this.NearestEnemyShip = ship;
                                    NearestEnemyShip_dst = minDst;                                
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first qualifying ship in array order at or beyond minDst, not the farthest one.
    /// Defeat and faction are not checked.
    /// </summary>
    public GameObject FindFarShip(float minDst = 110f)
    {
        int amt = ShipsArray.Length;

        for (int i = 0; i < amt; i++)
        {
            Ship ship = ShipsArray[i];
            if ((ship.gameObject != this.gameObject) &&
                (ship.gameObject.activeInHierarchy) &&
                (!ship.GetComponent<Ship>().IsTower))
            {
                float dst = H_math.FindDistance2D_opt(new Vector2(this.MyTransform.position.x, this.MyTransform.position.z), new Vector2(ship.transform.position.x, ship.transform.position.z));
                if (dst >= minDst)
                {
                    return ship.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first match inside minDst, not the nearest. An ally is a non-AI, undefeated,
    /// non-escaped ship whose FracIndex differs by less than 50, so a gap of exactly 50 counts as
    /// neither ally nor enemy.
    /// </summary>
    public Ship FindNearesAllay(float minDst = 110f)
    {
        int amt = ShipsArray.Length;

        for (int i = 0; i < amt; i++)
        {
            Ship ship = ShipsArray[i];
            if ((ship.gameObject != this.gameObject) &&
                (ship.gameObject.activeSelf) &&
                (Mathf.Abs(this.FracIndex - ship.FracIndex) < 50) &&
                 (!ship.is_AI) &&
                (!ship.DEFEATED) &&
                (!ship.ESC_SURREND))
            {
                float dst = H_math.FindDistance2D_opt(new Vector2(this.MyTransform.position.x, this.MyTransform.position.z), new Vector2(ship.transform.position.x, ship.transform.position.z));
                if (dst < minDst)
                {
                    return ship;
                }
            }
        }
        return null;
    }
    #endregion
    /// <summary>
    /// Processes only slots whose ArtefactOnBoard id differs from WasArtefactOnBoard, so repeated
    /// calls with nothing changed do no work beyond notifying NewControlling.
    /// </summary>
    public void ResetMyArtefacts()
    {
        for (int i = 0; i < this.ArtefactsLimit; i++)
        {
            if (this.WasArtefactOnBoard[i] != this.ArtefactOnBoard[i])
            {
                // Id 0 means an empty slot. If no artefact Tovar matches the id, ArtefactTovar
                // keeps its previous entry.
                if (this.ArtefactOnBoard[i] != 0)
                {
                    for (int k = 0; k < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; k++)
                    {
                        Tovar towar = ConfigPanel.Singleton.TowarListLoad.Tovars[k];
                        if (towar._Type == AWE_global.SlotType.Artefact && towar._UnvrsalSysIndex == this.ArtefactOnBoard[i])
                        {
                            this.ArtefactTovar[i] = towar;
                            break;
                        }
                    }
                }
                if (this.ArtefactGO[i] != null)
                {
                    // DestroyImmediate removes the old model before its replacement is created in
                    // the same slot.
                    GameObject.DestroyImmediate(this.ArtefactGO[i]);
                    this.ArtefactGO[i] = null;
                }
                this.WasArtefactOnBoard[i] = this.ArtefactOnBoard[i];
                if (this.ArtefactOnBoard[i] != 0 && this.ArtefactPlacingGO != null)
                {
                    // Prefabs are indexed by id minus one, so id 3 uses Pref_Artefacts[2]. Each
                    // model is placed at child i of ArtefactPlacingGO and parented to
                    // MyVisualTransform.
                    this.ArtefactGO[i] = GameObject.Instantiate<GameObject>(T_Core.MySelf.Pref_Artefacts[this.ArtefactOnBoard[i] - 1], this.ArtefactPlacingGO.GetChild(i).position, this.MyTransform.rotation);                    
                    this.ArtefactGO[i].transform.parent = this.MyVisualTransform;
                }
            }
        }
        NewControlling.singletone.CheckArtefactEnabing();
    }


}
