/*
 * Drives one step of a scripted event, which is current only while MyEvent.EXE equals MyCMDindex
 * and MyEvent.ENABLE is 1. Start scans the children once for a visit circle and kill targets and
 * shows or hides them. Update works once per 1.1 seconds: it revives targets when the step turns
 * current, spawns ShipSpoun children near the player, and clears the kill and visit checks, which
 * sets MyEvent.Answer_FORVARD. While a visit is pending, sixteen weather stars fade every frame to
 * point toward this object.
 */
using System;
using UnityEngine;

public class MicroEvent : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances: set true while some instance has a pending kill or visit check, and
    /// cleared when one completes or any instance is destroyed.
    /// </summary>
    public static bool ANY_MICRO_EVENT;
	public NewEvent MyEvent { get; set; }
    void OnDestroy() { ANY_MICRO_EVENT = false; }

    /// <summary>
    /// Pending visit check, cleared when the player gets closer than 2 with no kill pending and no
    /// enemy from the 400 search.
    /// </summary>
    bool CHECK_VISIT;
    /// <summary>
    /// Pending kill check, cleared once every non-null ReqToKill entry is DEFEATED.
    /// </summary>
    bool CHECK_KILL;
    public int MyCMDindex = -1; 

    /// <summary>
    /// Seconds since the last slow tick; it starts at 3, so the first Update already passes the 1.1
    /// threshold.
    /// </summary>
    private float UpdateStars = 3.0f;
    /// <summary>
    /// Alpha pairs for the sixteen stars; index i drives child i + 1 of
    /// WeatherController.Singleton.starsTransform.
    /// </summary>
    private float[] StarsAlpha = new float[16];
    private float[] StarsTargetAlpha = new float[16];

    /// <summary>
    /// Grown one slot at a time, by Start and by each spawned non-allied ship.
    /// </summary>
    public Ship[] ReqToKill = new Ship[0];
    /// <summary>
    /// Null if there is no StarsTarget clone, or after a finished visit destroys it.
    /// </summary>
    private GameObject MyCircle;
    void Start()
    {
		EnabledQuest = (MyEvent.ENABLE.Get() == 1) ? true : false;
        // True whenever EXE differs from MyCMDindex, both before the step is reached and after it.
        passedQwest = (MyCMDindex != MyEvent.EXE.Get()) ? true : false;
        // Set to the opposite so that the first slow tick sees a change and, for a current and
        // enabled step, runs the activation block once.
        wasPassedQwest = !passedQwest;

        for (int c = 0; c < this.transform.childCount; c++)
        {
            if (this.transform.GetChild(c).name == "StarsTarget(Clone)")
            {
                MyCircle = this.transform.GetChild(c).gameObject;

                // The circle stays hidden unless this step is current and enabled; in that case
                // the visit check starts instead.
                if (passedQwest || !EnabledQuest)
                {

                    this.transform.GetChild(c).gameObject.SetActive(false);
                }
                else
                    CHECK_VISIT = true;
            }

            // Only a step already passed (EXE beyond MyCMDindex) opens child gates and turns on
            // particle emission.
            if (passedQwest && MyCMDindex < MyEvent.EXE.Get())
            {

                if (this.transform.GetChild(c).GetComponent<Gates>() != null)
                    this.transform.GetChild(c).GetComponent<Gates>().Opened = true;

                if (this.transform.GetChild(c).GetComponent<ParticleSystem>() != null)
                {
                    this.transform.GetChild(c).GetComponent<ParticleSystem>().enableEmission = true;
                }
            }

            // Each Ship child becomes a kill target; a UNICORN clone holds its Ship at child index
            // 3, and when inactive the whole clone is hidden.
            if (this.transform.GetChild(c).GetComponent<Ship>() != null)
            {
                int last = ReqToKill.Length;
                Array.Resize<Ship>(ref  ReqToKill, last + 1);
                ReqToKill[last] = this.transform.GetChild(c).GetComponent<Ship>();

                if (passedQwest || !EnabledQuest)
                {
                    // An inactive target is hidden only when MyShootPoints has at most one child.
                    if (ReqToKill[last].MyShootPoints.childCount <= 1)
                        this.transform.GetChild(c).gameObject.SetActive(false);



                    if (ReqToKill[last].IsTower)
                        ReqToKill[last].MyMarker.transform.GetChild(7).gameObject.SetActive(false);
                }
                else
                {
                    CHECK_KILL = true;
                    ReqToKill[last].IsQwest = true;

                    if (ReqToKill[last].IsTower)
                        ReqToKill[last].MyMarker.transform.GetChild(7).gameObject.SetActive(true);

                    ReqToKill[last].MyMarker.gameObject.SetActive(true);

                    // The flag pair comes from param_int[1] of the current script command: with 5
                    // there, flag 5 is set false and flag 105 true.
                    ReqToKill[last].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 000, false);
                    ReqToKill[last].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 100, true);
                }
            }
            else if (this.transform.GetChild(c).name == "UNICORN(Clone)")
            {
                int last = ReqToKill.Length;
                Array.Resize<Ship>(ref  ReqToKill, last + 1);
                ReqToKill[last] = this.transform.GetChild(c).GetChild(3).GetComponent<Ship>();


                if (passedQwest || !EnabledQuest)
                {
                    if (ReqToKill[last].MyShootPoints.childCount <= 1)
                        this.transform.GetChild(c).gameObject.SetActive(false);



                    if (ReqToKill[last].IsTower)
                        ReqToKill[last].MyMarker.transform.GetChild(7).gameObject.SetActive(false);
                }
                else
                {
                    CHECK_KILL = true;
                    ReqToKill[last].IsQwest = true;

                    if (ReqToKill[last].IsTower)
                        ReqToKill[last].MyMarker.transform.GetChild(7).gameObject.SetActive(true);

                    ReqToKill[last].MyMarker.gameObject.SetActive(true);

                    ReqToKill[last].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 000, false);
                    ReqToKill[last].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 100, true);
                }
            }
        }

        // FindNearesShip leaves its result in NearestEnemyShip, so each result is read before the
        // next call overwrites it: 1800 feeds EnemyInVISION and 400 feeds EnemyInAGR.
        if (CHECK_KILL)
        {
            T_Core.MyShip.FindNearesShip(false, 1800);
            NewControlling.EnemyInVISION = T_Core.MyShip.NearestEnemyShip;

            T_Core.MyShip.FindNearesShip(true, 400);
            NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
        }

        if (!passedQwest && EnabledQuest)
        {
            if (CHECK_VISIT || CHECK_KILL)
            {
                ANY_MICRO_EVENT = true;
            }
        }
    }

    bool passedQwest;
    bool wasPassedQwest;
	bool EnabledQuest;
    void Update()
    {
        // While either map is shown nothing runs, and the slow timer also stops.
        if (NewGlobalMap.MapShowed || NewGlobalMap.MapTargetShowed)
            return;

        UpdateStars += Time.deltaTime;

        bool spounAny = false;

        if (UpdateStars >= 1.1f)
        {
            if (MyEvent == null)
                Log.OutError("MicroEvent.Update()  MicroEvent.MyEvent is null");

            // Read again on each slow tick, so later changes to EXE and ENABLE are picked up.
            passedQwest = (MyCMDindex != MyEvent.EXE.Get()) ? true : false;
            EnabledQuest = (MyEvent.ENABLE.Get() == 1) ? true : false;

            // Runs only on the tick where the step turns current and enabled, not on later ticks.
            if (passedQwest != wasPassedQwest && !passedQwest && EnabledQuest)
            {
                if (MyCircle != null)
                {
                    MyCircle.SetActive(true);
                    CHECK_VISIT = true;
                }
                

                // Revives every stored target; unicorn ships, found by ParamsLink.ID, also need
                // their parent activated, because Start may have hidden the whole clone.
                if (ReqToKill.Length > 0)
                {
                    CHECK_KILL = true;
                    for (int c = 0; c < ReqToKill.Length; c++)
                    {
                        if (ReqToKill[c] != null)
                        {
                            if (ReqToKill[c].ParamsLink.ID == "SYS_unicorn")
                            {
                                ReqToKill[c].gameObject.SetActive(true);
                                ReqToKill[c].transform.parent.gameObject.SetActive(true);
                            }
                            else
                            {
                                ReqToKill[c].gameObject.SetActive(true);
                            }

                            ReqToKill[c].IsQwest = true;
                            if (ReqToKill[c].IsTower)
                                ReqToKill[c].MyMarker.transform.GetChild(7).gameObject.SetActive(true);
                            if (ReqToKill[c].MyMarker != null)
                                ReqToKill[c].MyMarker.gameObject.SetActive(true);

                            if (ReqToKill[c].IsTower)
                            {
                                ReqToKill[c].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 000, false);
                                ReqToKill[c].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 100, true);
                            }
                        }
                    }
                    
                    Ship.RecalcShipList();

                    T_Core.MyShip.FindNearesShip(false, 1800);
                    NewControlling.EnemyInVISION = T_Core.MyShip.NearestEnemyShip;

                    T_Core.MyShip.FindNearesShip(true, 400);
                    NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
                }
            }


            if (!passedQwest && EnabledQuest)
            {
                // Skipped in tournament mode; each ShipSpoun child spawns once, when the player is
                // closer than 1500 on the XZ plane.
                if (!H_Network.TournamentMode)
                {
                    for (int i = 0; i < transform.childCount; i++)
                    {
                        ShipSpoun sp = transform.GetChild(i).GetComponent<ShipSpoun>();

                        if (sp != null && !sp.AlreadySpouned)
                        {
                            if (H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.GetChild(i).position.x, transform.GetChild(i).position.z)) < 1500f)
                            {
                                ShipParams ship = null;


                                // Linear search by ID; an unknown ShipID leaves the spawner
                                // unspawned, so it is tried again on the next slow tick.
                                for (int s = 0; s < ShipListLoader.SingletoneEnemy.ShipParams.Count; s++)
                                {
                                    if (ShipListLoader.SingletoneEnemy.ShipParams[s].ID == sp.ShipID)
                                    {
                                        ship = ShipListLoader.SingletoneEnemy.ShipParams[s];
                                        break;
                                    }
                                }

                                if (ship != null)
                                {
                                    // Non-allied ships get 0.6 for this InitShipAsPlayer argument
                                    // and allies get 0.
                                    float mod_hp = 0;
                                    if (!sp.Allay)
                                        mod_hp = 0.6f;


                                    T_Core.MySelf.InitShipAsPlayer(ship, 0, ship.Fraction, transform.GetChild(i).position.x, transform.GetChild(i).position.z, transform.GetChild(i).rotation.eulerAngles.y, false, true, mod_hp, !sp.Allay, !sp.Allay, ship.Fraction, null);

                                    // Only non-allied spawns become kill targets, read from
                                    // T_Core.LastSpounedShip right after InitShipAsPlayer.
                                    if (!sp.Allay)
                                    {
                                        int last = ReqToKill.Length;
                                        Array.Resize<Ship>(ref  ReqToKill, last + 1);
                                        ReqToKill[last] = T_Core.LastSpounedShip;
                                    }

                                    spounAny = true;
                                    sp.AlreadySpouned = true;
                                }                            
                            }                        
                        }
                    }
                }                

                 
                if (spounAny)
                {
                    Ship.RecalcShipList();

                    T_Core.MyShip.FindNearesShip(false, 1800);
                    NewControlling.EnemyInVISION = T_Core.MyShip.NearestEnemyShip;

                    T_Core.MyShip.FindNearesShip(true, 400);
                    NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
                }                
            }

            wasPassedQwest = passedQwest;

            UpdateStars = 0f;

            // Taken before the checks below clear their flags, so it is true on the tick where a
            // pending check finishes but not on later ones; an active colossus attack keeps it
            // false.
            bool answerNow = ((CHECK_KILL || CHECK_VISIT) && !(ColossusAttack.AttackCount > 0));

            if (CHECK_KILL)
            {
                ANY_MICRO_EVENT = true;

                // An empty list, or one holding only null or DEFEATED entries, clears the kill
                // check at once.
                bool clearKillQwest = true;
                for (int i = 0; i < ReqToKill.Length; i++)
                {
                    if (ReqToKill[i] != null && !ReqToKill[i].DEFEATED)
                        clearKillQwest = false;
                }

                if (clearKillQwest)
                    CHECK_KILL = false;
            }

            if (CHECK_VISIT)
            {
                ANY_MICRO_EVENT = true;

                // Targets are rebuilt from zero on each slow tick; only the star facing this
                // object and its two neighbours get values.
                for (int i = 0; i < 16; i++)
                    StarsTargetAlpha[i] = 0.0f;

                if (!CHECK_KILL)
                {
                    if (NewControlling.EnemyInAGR == null)
                    {
                        if (ColossusAttack.AttackCount <= 0)
                        {
                            // Arrival needs a 2D distance under 2; it destroys the circle, hides
                            // all sixteen stars at once and opens gates and particles.
                            if (H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.position.x, transform.position.z)) < 2f)
                            {
                                if (MyCircle != null)
                                    Destroy(MyCircle);

                                for (int i = 0; i < 16; i++)
                                {
                                    StarsAlpha[i] = StarsTargetAlpha[i] = 0f;

                                    GameObject go = WeatherController.Singleton.starsTransform.GetChild(i + 1).gameObject;
                                    go.SetActive(StarsAlpha[i] > 0);
                                    Renderer smesh = go.GetComponent<Renderer>();
                                    if (smesh != null)
                                        smesh.material.SetColor("_Tint", new Color(0, 0, 0, StarsAlpha[i]));
                                }

                                CHECK_VISIT = false;
                                for (int c = 0; c < this.transform.childCount; c++)
                                {
                                    if (this.transform.GetChild(c).GetComponent<Gates>() != null)
                                        this.transform.GetChild(c).GetComponent<Gates>().Opened = true;

                                    if (this.transform.GetChild(c).GetComponent<ParticleSystem>() != null)
                                    {
                                        this.transform.GetChild(c).GetComponent<ParticleSystem>().enableEmission = true;
                                    }
                                }
                            }
                        }
                        
                    }
                }



                // Divides the angle plus H_math.PI by H_math.PI2 and scales the result to sixteen
                // stars: 0.5 * 16 rounds to index 8, and 0.98 * 16 = 15.68 rounds to 16, which
                // wraps to 0.
                float an = (H_math.GetAngle2D(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z,
                transform.position.x, transform.position.z) + H_math.PI) / H_math.PI2;

                if (an < 0f)
                    an += 1f;

                if (an < 0f)
                    an += 1f;

                int index = Mathf.RoundToInt(an * 16);

                if (index >= 16)
                    index = 0;

                // The facing star gets 1.4 and each neighbour gets 0.22, wrapping around the ring
                // (index 0 lights 15 and 1); a neighbour already at 1 or more is left alone.
                StarsTargetAlpha[index] = 1.4f;

                if (index - 1 == -1)
                {
                    if (StarsTargetAlpha[15] < 1f)
                        StarsTargetAlpha[15] = 0.22f;
                }
                else if (StarsTargetAlpha[index - 1] < 1f)
                    StarsTargetAlpha[index - 1] = 0.22f;

                if (index + 1 == 16)
                {
                    if (StarsTargetAlpha[0] < 1f)
                        StarsTargetAlpha[0] = 0.22f;
                }
                else if (StarsTargetAlpha[index + 1] < 1f)
                    StarsTargetAlpha[index + 1] = 0.22f;
            }

            // A spawn on a tick where no check finishes still sends the forward answer.
            if (!answerNow && spounAny)
            {
                MyEvent.Answer_FORVARD = true;
            }

            // Completion runs once, on the tick the last pending check clears; the ship is slowed
            // and the event point disabled only when the fight UI is closed and no colossus attack
            // is running.
            if (answerNow && !CHECK_KILL && !CHECK_VISIT)
            {
                ANY_MICRO_EVENT = false;
                MyEvent.Answer_FORVARD = true;
                if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && ColossusAttack.AttackCount == 0)
                {
                    NewControlling.singletone.Set_spd_Icon(0);
                    T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
                    T_Core.MyShip.Ship_TargetSpeed = 0f;

                    Events.Singletone.NEW_DisablingEnablingEventsPoint(MyEvent, false);
                }
            }
        }


        // Runs every frame, easing each star alpha toward its target through H_math.Fade with 0.5
        // and hiding stars whose alpha is not above 0.
        if (CHECK_VISIT)
        {
            for (int i = 0; i < 16; i++)
            { 
                H_math.Fade(ref StarsAlpha[i], StarsTargetAlpha[i], 0.5f);
                WeatherController.Singleton.starsTransform.GetChild(i + 1).gameObject.SetActive(StarsAlpha[i] > 0);
                WeatherController.Singleton.starsTransform.GetChild(i + 1).gameObject.GetComponent<Renderer>().material.SetColor("_Tint", new Color(0, 0, 0, StarsAlpha[i]));
            }            
        }
    }

    /// <summary>
    /// Restarts the visit check for callers when there is no kill pending, no enemy from the 400
    /// search, a player ship, no colossus attack and a distance under 12; once a finished visit has
    /// destroyed the circle, it does nothing.
    /// </summary>
    public void EnableStartGates()
    {
        if (!CHECK_KILL)
        {
            if (NewControlling.EnemyInAGR == null)
            {
                if (T_Core.MyShip == null)
                    return;

                if (ColossusAttack.AttackCount <= 0)
                {
                    if (H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.position.x, transform.position.z)) < 12f)
                    {
                        if (MyCircle == null)
                            return;

                        MyCircle.SetActive(true);
                        CHECK_VISIT = true;
                    }
                }                
            }
        }
    }
}
