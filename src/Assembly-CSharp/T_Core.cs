/*
 * Keeps the scene's prefab, material and sound references on one component, reachable from
 * anywhere through the static MySelf that Awake sets. It spawns ships from Resources at
 * "Ships/Rank" plus the view index plus one and configures them: the ShipParams overload of
 * InitShipAsPlayer builds a ship from its config and returns it, while the network overload also
 * assigns MyShip when isMy is set. HEAL_SHIP and InitShipAsPreview read MyShip, so that overload
 * must run first. The Put methods spawn effects with positional sound and camera shake. Static
 * cooldowns, counted down in Update, throttle repeated collision and crew sounds.
 */
#define DEBUG

using UnityEngine;
using System;
//////////////////////////////

public class T_Core : MonoBehaviour
{
    
    /// <summary>
    /// Counted down by Update to zero and no lower.
    /// </summary>
    public static float AlarmBellT = 0;
    /// <summary>
    /// Cooldown in seconds set to 3 by PutCollision; while it is above zero, collision effects and
    /// sounds are skipped.
    /// </summary>
    private static float OneColisSound = 0;
    /// <summary>
    /// Cooldown in seconds that PutTeamScreem raises by 5; the crew sound plays only once it has
    /// fallen to zero or below.
    /// </summary>
    private static float TeamTimer = 0;

    /////////////////////////////////////////

    #region CONFIGURE FX
    public AudioClip   DLC_cageOpen;
    public AudioClip[] AllLandingFX;
    public GameObject  HQwaterTrackPoint;
    public GameObject  TownArea;
    public Material    MapSmall0;
    public Material    MapSmall1;
    public Material    MapSmall2;
    public Material    MapSmall3;
    public AudioClip[] BoardingShoot;
    public AudioClip[] BoardingHit;
    public AudioClip[] BoardingSword;
    public Material[]  AbRanks;
    public GameObject  HPDamage;
    #endregion

    /// <summary>
    /// Set in Awake, and again by either InitShipAsPlayer overload if it is still null.
    /// </summary>
    public static T_Core MySelf;
    /// <summary>
    /// Assigned only by the network overload of InitShipAsPlayer when isMy is true; HEAL_SHIP and
    /// InitShipAsPreview dereference it.
    /// </summary>
    public static Ship   MyShip;
    /// <summary>
    /// The ship most recently spawned by either InitShipAsPlayer overload.
    /// </summary>
    public static Ship LastSpounedShip;

    /// <summary>
    /// When true, Put_PickUp treats every pickup as local, whatever its localPickup argument says.
    /// </summary>
    public static bool LocaLoad = false;
    public static int  LAST_VALUE = 222;

    public GameObject ChangeOrEquip_BTN_remote;
    public GameObject Buy_BTN_remote;
    public GameObject Buy_SELL_remote;
    public GameObject Buy_BTN_prem_remote;

    public AudioClip AlarmBell;

    public GameObject _Telegraph;
    public GameObject Marker;

    private float Rotor1;
    /// <summary>
    /// One oscillating value per officer slot, recomputed every frame in Update.
    /// </summary>
    private float[] angleF = new float[7];

    public Mesh[] Anim = new Mesh[38];

    public AudioClip[] Hit;

    public GameObject[] AllSnarTypeList;

    public TowarLootLoad TowarLootLoad;

    public GameObject SinkinPFX_prefab, EpicBoomPFX_prefab, EpicBoomPFX_prefab_small, MiddleBoomPFX_prefab, SmallBoomPFX_prefab, CollidePFX_prefab;
    public GameObject EpicWaterSplash;
    public AudioClip  WaterSplashSound;

    public GameObject SinkinFast;

    public AudioClip SinkinSound ;

    public GameObject FastRepair_Pref;
    public GameObject FastRELOADER_Pref;

    public GameObject Octopus;
    public GameObject Meteor;
    public GameObject Flash;
    public GameObject IceRain;
    public AudioClip[] FlashSnd;

    public AudioClip[] Shooting;
    public AudioClip[] CustomShooting;
    public AudioClip[] DeployingSails;
    public AudioClip[] BigExplose;
    public AudioClip[] TeamScreem;
    public AudioClip[] HitShip;

    public AudioClip[] WaterSplashes;

    public AudioClip magicShieldFX;

    public AudioClip IceRainSound;


    public GameObject HitFX_Shield;

    public AudioClip[] MiddleExplose;

    public AudioClip[] SmallHit;

    public AudioClip treashuresound;

    public AudioClip FlameThrower;
    public AudioClip Healer;

    public GameObject DelayAttak;

    public GameObject CatchCanonball;

    public GameObject SmallWaterSplash;

    public GameObject MinePrefab;


	public int[] ShipDescribeLoc;


	public GameObject[]   Pref_Towers;

    public GameObject[]   Pref_Artefacts;

    public GameObject[]   Pref_PickUp;

    public Material[] Ship_Deck_Mtrl;
    public Material[] Ship_Cases_Mtrl;
    public Material[] Ship_Flags_Mtrl;

    /// <summary> Последняя точка куда был дроп лута, нужно чтобы не делать несколько дропов в одном месте </summary>
    private Vector3 LastPickUpCrd;

    /// <summary>
    /// Spawns a pickup and fills in its type and count. A negative TowarIndex uses Pref_PickUp[0].
    /// Otherwise the integer Random.Range(0, 100) gives 0 to 99, so values 51 to 99 (49 in 100)
    /// pick Pref_PickUp[1] and the other 51 pick Pref_PickUp[2]. Each of these prefabs needs a
    /// PickUp component.
    /// </summary>
    public void Put_PickUp(Vector3 where, int TowarIndex, int counts, bool localPickup = true, Transform ItParent = null)
    {
        GameObject ResultOb;

        if (TowarIndex < 0)
        {
            ResultOb = Instantiate(Pref_PickUp[0], where, H_math.ZeroAngle);
        }
        else
        {
            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                ResultOb = Instantiate(Pref_PickUp[1], where, H_math.ZeroAngle);
            }
            else
            {
                ResultOb = Instantiate(Pref_PickUp[2], where, H_math.ZeroAngle);
            }
        }

        // Parenting happens after spawning, so the pickup keeps the world position given in where.
        if (ItParent != null) { ResultOb.transform.parent = ItParent; }

        PickUp PU = ResultOb.GetComponent<PickUp>();
        PU.Type = TowarIndex;
        PU.Count = counts;

        // Local pickups are flagged as spawned from the location, and their particle systems 1 and
        // 2 are removed.
        if (LocaLoad | localPickup)
        {
            PU.spawnedFromLocation = true;
            PU.DestroyParticleSystem(1);
            PU.DestroyParticleSystem(2);
        }
    }

    /// <summary>
    /// Runs only when no colossus attack is active and no enemy is aggroed, or when the ship is
    /// defeated, or when anywayDO is set. It clears the defeat and sinking state, then raises each
    /// HP pool to a 20% floor. Next it applies a repair bonus while the pool is under a skill-based
    /// limit, saves the result and recomputes the damage debuffs.
    /// </summary>
    public static void HEAL_SHIP(bool anywayDO = false)
    {
        if ((ColossusAttack.AttackCount <= 0 && NewControlling.EnemyInAGR == null) | MyShip.DEFEATED | anywayDO)
        {
            MyShip.DEFEATED = false;
            MyShip.sinkin = 0;

            int MaxParus = MyShip.Max_HP_parus.Get();
            int MaxCase = MyShip.Max_HP_case.Get();

            // Floor at 20% of max. Example: MaxCase 1000 and case_HP 150 gives 1000 * 0.2 = 200,
            // so case_HP is set to 200.
            if (MyShip.case_HP.Get() < MaxCase * 0.2f)
            {
                MyShip.case_HP.Set(Mathf.RoundToInt(MaxCase * 0.2f));
            }

            if (MyShip.parus_HP.Get() < MaxParus * 0.2f)
            {
                MyShip.parus_HP.Set(Mathf.RoundToInt(MaxParus * 0.2f));
            }

            SaveDataSkills skills = SavesManager.Profile.skills;

            // The limit is 50% plus 10% per repairLimit level. Example: repairLimit 2 gives 0.7 *
            // 1000 = 700; 200 is below it, so ConfigPanel.__RepairCase plus repairValue * 3 is
            // added once.
            if (MyShip.case_HP.Get() < MaxCase * (0.5f + 0.1f * (int)skills.repairLimit))
            {
                MyShip.case_HP = MyShip.case_HP + ConfigPanel.__RepairCase + (int)skills.repairValue*3;
            }
            if (MyShip.parus_HP.Get() < MaxParus * (0.5f + 0.1f * (int)skills.repairLimit))
            {
                MyShip.parus_HP = MyShip.parus_HP + ConfigPanel.__RepairPars + (int)skills.repairValue*3;
            }

            // The profile arrays are indexed by CaseIndex - 1, so CaseIndex is taken as 1-based
            // here.
            SavesManager.Profile.shipCaseHP [MyShip.CaseIndex - 1] = MyShip.case_HP;
            SavesManager.Profile.shipSailsHP[MyShip.CaseIndex - 1] = MyShip.parus_HP;
                                                         
            MyShip.team_HP.Set(MyShip.Max_HP_team.Get());

            // Thresholds after healing: reload penalty below 50% hull, slowdown below 60% sails,
            // freeze below 15% sails. The boarding areas are hidden only when the sails are not
            // frozen.
            MyShip.debuf_C_reload = MyShip.case_HP.Get() < MaxCase * 0.5f;
            MyShip.debuf_P_slow   = MyShip.parus_HP.Get() < MaxParus * 0.6f;
            MyShip.debuf_P_freez  = MyShip.parus_HP.Get() < MaxParus * 0.15f;

            if (!MyShip.debuf_P_freez)
            {
                MyShip.BoardingArea1.SetActive(false);
                MyShip.BoardingArea2.SetActive(false);
            }

            MyShip.RefreshShipDamageView();
        }
    }

    /// <summary>
    /// Spawns and configures a ship from a ShipParams entry and returns it. It never assigns
    /// MyShip, even when isMy is true. The HP pools are all set to full from the config's base
    /// values at the end.
    /// </summary>
    public Ship InitShipAsPlayer(ShipParams Config, int _UniqueID, int Flag, float SpounX, float SpounY, float Angle, bool isMy, bool isAI, float TargetSpped, bool isqwest, bool isQwestChangeTeam, int initialFracIndex, Loot Loot_Index = null)
    {
        if (MySelf == null)
        {
            MySelf = gameObject.GetComponent<T_Core>();
        }
        float SurrenderValue = UnityEngine.Random.Range(0f, 0.4f);

        if ((Flag == 1) | isqwest)
        {//барыга
            SurrenderValue = 0f;
        }
        else
        {
            if (Flag == 4)
            {//торговец
                SurrenderValue = UnityEngine.Random.Range(0.7f, 0.9f);
            }
        }

        int ViewCase = Config.CaseIndex;

        // With DLC_LANDING on, the listed config IDs use view index 9, which loads "Ships/Rank10".
        if (H_Core.DLC_LANDING == true)
        {
            if (Config.ID == "DТорговец_4" || Config.ID == "DТорговец_5" || Config.ID == "DТорговец_5" || Config.ID == "Торговец_4" || Config.ID == "Торговец_5" || Config.ID == "Торговец_6" || Config.ID == "Торговец_7")
            {
                ViewCase = 9;
            }
        }

        Ship S = Instantiate(LoadShip(ViewCase), new Vector3(SpounX, 0, SpounY), Quaternion.Euler(0, Angle, 0));
        S.ParamsLink = Config;
        S.InitialFracIndex = initialFracIndex;

        // Non-player ships get these fixed X offsets on bounce entries 0 to 8, so the prefab's
        // bounce array needs at least nine elements.
        if (!isMy)
        {
            S.bounce[0].x = -0.1f;
            S.bounce[1].x = -0.05f;
            S.bounce[2].x = -0.15f;
            S.bounce[3].x = -0.1f;
            S.bounce[4].x = -0.1f;
            S.bounce[5].x = -0.1f;
            S.bounce[6].x = -0.1f;
            S.bounce[7].x = -0.1f;
            S.bounce[8].x = -0.1f;
        }

        // Quest ships that must be captured are moved to a separate flag range by adding 100.
        if ((isqwest) & isQwestChangeTeam)
        {//квестовый корабль который нужно захватить
            Flag += 100; 
        }
        S.IsQwest = isqwest;
        LastSpounedShip = S;

        S.UniqueID = _UniqueID;
        if (isMy)
        {
            S.MyShootPoints .gameObject.SetActive(true);
            S.MyShootTargets.gameObject.SetActive(true);
            S.ArtefactPlacingGO.gameObject.SetActive(true);
        }
        else
        {
            // The prefab's own telegraphs are destroyed immediately, before fresh ones are created
            // from _Telegraph, so the ship never refers to both.
            if (S.Telegraph_LEFT != null)
            {
                GameObject.DestroyImmediate(S.Telegraph_LEFT.gameObject);
                GameObject.DestroyImmediate(S.Telegraph_RIGHT.gameObject);
            }

            GameObject NewTLeft = (GameObject)Instantiate(_Telegraph);
            S.Telegraph_LEFT = NewTLeft.GetComponent<Telegraph>();
            GameObject NewTRight = (GameObject)Instantiate(_Telegraph);
            S.Telegraph_RIGHT = NewTRight.GetComponent<Telegraph>();

        }

        S.is_Me = isMy;
        S.is_AI = isAI;

        S.AI_surrender_value = Config.Base_MaxHP_Case * SurrenderValue;
        S.AI_surrender_value_team = Config.Base_MaxHP_Team * SurrenderValue;

        if (!isMy)
        {
            S.SetHerb(Config.Herb);
            S.AUTO_reload_left  = UnityEngine.Random.Range(1f, 15f);
            S.AUTO_reload_right = UnityEngine.Random.Range(1f, 15f);
        }

        S.SyncTime = 0;
        S.DEFEATED = false;

        S.PrevMustBeHere = S.MustBeHere = new Vector3(SpounX, 0, SpounY);

        S.PrevMustBeRotation = S.MustBeRotation = Angle;

        S.SetCaseColor(Config.CaseColor);

        if (Loot_Index == null)
        {
            S.LootLink = Config.ShipLoot;
        }
        else
        {
            S.LootLink = Loot_Index;
        }

        S.UniqueID = _UniqueID;
        // The same flag value is applied to both flag slots, the false one and the true one.
        S.SetFlag(Flag, false);
        S.SetFlag(Flag, true);

        S.Ship_CurrentSpeed = S.Ship_TargetSpeed = TargetSpped;

        // This recalculation runs before the HP fields below are assigned from the config.
        ConfigPanel.CalculateShipParametrs(true, true);


        S.SetDecor_Nose (Config.dcr_nose );
        S.SetDecor_Bort (Config.dcr_bort );
        S.SetDecor_Aura (Config.dcr_aura );
        S.SetDecor_Water(Config.dcr_watr);
        S.SetDecor_Patch(Config.dcr_ptch);


        S.Max_HP_case  = new int_z(Config.Base_MaxHP_Case);
        S.Max_HP_parus = new int_z(Config.Base_MaxHP_Paru);
        S.Max_HP_team  = new int_z(Config.Base_MaxHP_Team);
        S.case_HP  = new int_z(Config.Base_MaxHP_Case);
        S.parus_HP = new int_z(Config.Base_MaxHP_Paru);
        S.team_HP  = new int_z(Config.Base_MaxHP_Team);

        return S;
    }

    /// <summary>
    /// Spawns a ship for a networked participant. Its params come from the "SYS_network" entry of
    /// the enemy ship list, and its surrender values are raw fractions rather than being scaled by
    /// HP. For the local player it becomes MyShip, with HP loaded from the profile; every other
    /// ship gets 100 in each pool.
    /// </summary>
    public void InitShipAsPlayer(
        int CaseView, int _UniqueID,  int Flag, int Frac,      float SpounX, 
        float SpounY,  float  Angle,  bool  isMy,  bool  isAI = false, float TargetSpped = 0f, bool  isqwest = false,
        Loot Loot_Index = null)
    {
        float SurrenderValue = UnityEngine.Random.Range(0f, 0.4f);

        if ((Flag == 1) | isqwest)
        {//барыга
            SurrenderValue = 0f;
        }
        else
        {
            if (Flag == 4)
            {//торговец
                SurrenderValue = UnityEngine.Random.Range(0.7f, 0.9f);
            }
        }

        if (MySelf == null)
        {
            MySelf = gameObject.GetComponent<T_Core>();
        }

        Ship S = Instantiate(LoadShip(CaseView), new Vector3(SpounX, 0, SpounY), Quaternion.Euler(0, Angle, 0));
        S.IsQwest = isqwest;
        LastSpounedShip = S;

        if (!isMy)
        {
            S.bounce[0].x = -0.1f;
            S.bounce[1].x = -0.05f;
            S.bounce[2].x = -0.15f;
            S.bounce[3].x = -0.1f;
            S.bounce[4].x = -0.1f;
            S.bounce[5].x = -0.1f;
            S.bounce[6].x = -0.1f;
            S.bounce[7].x = -0.1f;
            S.bounce[8].x = -0.1f;
        }

        for (int s = 0; s < ShipListLoader.SingletoneEnemy.ShipParams.Count; s++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[s].ID == "SYS_network")
            {
                S.ParamsLink = ShipListLoader.SingletoneEnemy.ShipParams[s];
                break;
            }
        }

        S.UniqueID = _UniqueID;

        if (isMy)
        {
            S.MyShootPoints.gameObject.SetActive(true);
            S.MyShootTargets.gameObject.SetActive(true);
            S.ArtefactPlacingGO.gameObject.SetActive(true);
        }
        else
        {
            if (S.Telegraph_LEFT != null)
            {
                GameObject.DestroyImmediate(S.Telegraph_LEFT.gameObject);
                GameObject.DestroyImmediate(S.Telegraph_RIGHT.gameObject);
            }

            GameObject NewTLeft = (GameObject)Instantiate(_Telegraph);
            S.Telegraph_LEFT = NewTLeft.GetComponent<Telegraph>();
            GameObject NewTRight = (GameObject)Instantiate(_Telegraph);
            S.Telegraph_RIGHT = NewTRight.GetComponent<Telegraph>();

        }

        S.is_Me = isMy;
        S.is_AI = isAI;

        // Unlike the config overload, these are not multiplied by max HP; the team value is half
        // the hull value, for example 0.3 and 0.15.
        S.AI_surrender_value      = SurrenderValue;
        S.AI_surrender_value_team = SurrenderValue * 0.5f;

        if (!isMy)
        {
            S.SetHerb(0);
            S.AUTO_reload_left  = UnityEngine.Random.Range(1f, 15f);
            S.AUTO_reload_right = UnityEngine.Random.Range(1f, 15f);
        }

        S.SyncTime = 0;
        S.DEFEATED = false;
        S.PrevMustBeHere = S.MustBeHere = new Vector3(SpounX, 0, SpounY);
        S.PrevMustBeRotation = S.MustBeRotation = Angle;

        S.SetCaseColor(2);

        // LootLink is assigned only when no Loot_Index is passed.
        if (Loot_Index == null)
        {
            S.LootLink = S.ParamsLink.ShipLoot;
        }


        // Flag goes to the false slot and Frac to the true slot.
        S.SetFlag(Flag, false);
        S.SetFlag(Frac, true);
        S.Ship_CurrentSpeed = S.Ship_TargetSpeed = TargetSpped;

        // MyShip is assigned before the camera-follow target is set, because AssignFolowTarget is
        // passed MyShip.transform.
        if (isMy)
        {
            MyShip = S;
            S.Max_HP_case  = new int_z(100000);
            S.Max_HP_parus = new int_z(100000);
            S.Max_HP_team  = new int_z(100000);

            // The profile HP arrays are indexed by CaseView directly here. Max HP is set to 100000
            // and team HP to 1000.
            S.case_HP  = new int_z(SavesManager.Profile.shipCaseHP [CaseView].Get());
            S.parus_HP = new int_z(SavesManager.Profile.shipSailsHP[CaseView].Get());
            S.team_HP  = new int_z(1000);

            Ocean.Singleton.AssignFolowTarget(MyShip.transform);

            ConfigPanel.CalculateShipParametrs(true, false);


			NewControlling.singletone.UpdateMoraleUI();
        }
        else
        {
            S.Max_HP_case  = new int_z(100);
            S.Max_HP_parus = new int_z(100);
            S.Max_HP_team  = new int_z(100);
            S.case_HP  = new int_z(100);
            S.parus_HP = new int_z(100);
            S.team_HP  = new int_z(100);
        }
    }

    /// <summary>
    /// Spawns a non-playing preview of the hull for a shop item. The preview borrows
    /// MyShip.ParamsLink, so MyShip must already be set. The telegraphs use the deferred Destroy
    /// here, and the flag, colour and view are given default values.
    /// </summary>
    public Ship InitShipAsPreview(Tovar shipTovar, Vector3 position, Quaternion rotation)
    {

        Ship S = Instantiate(LoadShip(shipTovar._UnvrsalSysIndex), position, rotation);

        S.is_Preview = true;
        S.CaseIndex = shipTovar._UnvrsalSysIndex;
        S.ParamsLink = MyShip.ParamsLink;

        if (S.Telegraph_LEFT != null)
        {
            GameObject.Destroy(S.Telegraph_LEFT.gameObject);
            GameObject.Destroy(S.Telegraph_RIGHT.gameObject);
        }

        S.SetHerb(0);
        S.SetCaseColor(2);
        S.SetFlag(0, false);
        S.SetFlag(0, true);
        S.SetShipView(Ship.ViewType.Default);

        return S;
    }

    /// <summary>
    /// Places a mine at water level that records its owner and power and is not immortal. It adds
    /// two small splashes jittered by up to 0.05 on X and Z, and only the first of them plays a
    /// sound.
    /// </summary>
    public void PutMine(Vector3 whereSplash, GameObject owner, float power)
    {
        whereSplash.y = -0.01f;

        GameObject Oc = (GameObject)Instantiate(MinePrefab, whereSplash, H_math.ZeroAngle);

        Oc.GetComponent<MineOnWaves>().MyMine = owner;
        Oc.GetComponent<MineOnWaves>().Immortal = false;
        Oc.GetComponent<MineOnWaves>().ItPower = power;

        PutSmallWaterSplash(whereSplash + new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), 0, UnityEngine.Random.Range(-0.05f, 0.05f)), true);
        PutSmallWaterSplash(whereSplash + new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), 0, UnityEngine.Random.Range(-0.05f, 0.05f)), false);
    }

    /// <summary>
    /// The integer Random.Range(0, 2) picks index 0 or 1, so WaterSplashes needs at least two
    /// clips.
    /// </summary>
    public void PutSmallWaterSplash(Vector3 whereSplash, bool WithSound)
    {
        whereSplash.y = -0.01f;

        GameObject Oc = (GameObject)Instantiate(SmallWaterSplash, whereSplash, H_math.ZeroAngle);

        if (WithSound) { H_Sound_Music.PlayClipAt(WaterSplashes[UnityEngine.Random.Range(0,2)], whereSplash, 1f, 1.2f, 11f); }
    }

    /// <summary>
    /// Plays one of the first two FlashSnd clips, spawns the flash turned -90 degrees on X, and
    /// briefly lights the scene through WeatherController.
    /// </summary>
    public void PutFlash(Vector3 whereFlash)
    {
        H_Sound_Music.PlayClipAt(FlashSnd[UnityEngine.Random.Range(0, 2)], whereFlash, 1.2f, 2f, 20f );
        GameObject Flash04 = (GameObject)Instantiate(Flash, whereFlash, Quaternion.Euler(-90f, 0f, 0f));

        WeatherController.FlashLight(0.5f, 1);
    }

    /// <summary>
    /// The sound plays at the given point before the effect's height is fixed at 0.03.
    /// </summary>
    public void PutSinkin(Vector3 whereSinkin)
    {
        H_Sound_Music.PlayClipAt(SinkinSound, whereSinkin, 1.2f, 2f, 12f );
        whereSinkin.y = 0.03f;
        GameObject SP = (GameObject)Instantiate(SinkinPFX_prefab, whereSinkin, H_math.ZeroAngle);
    }

    public void PutSinkinFast(Vector3 whereSinkin)
    {
        H_Sound_Music.PlayClipAt(SinkinSound, whereSinkin, 1.2f, 2f, 10f);
        whereSinkin.y = 0.03f;
        GameObject SP = (GameObject)Instantiate(SinkinFast, whereSinkin, H_math.ZeroAngle);
    }

    /// <summary>
    /// Plays the splash sound at the point given, places the effect at height 0.048 and shakes the
    /// camera.
    /// </summary>
    public void PutEpicWaterSplash(Vector3 Where, float volume = 1.2f)
    {
        H_Sound_Music.PlayClipAt(WaterSplashSound, Where, volume, 3.8f, 25f );
        Where.y = 0.048f;
        GameObject EWS = (GameObject)Instantiate(EpicWaterSplash, Where, H_math.ZeroAngle);

        H_camera.ShakeRegular(12f);
    }

    public void PutEpicBoom(Vector3 whereBoom)
    {
        H_Sound_Music.PlayClipAt(BigExplose[UnityEngine.Random.Range(0, 2)], whereBoom, 1f, 1f, 12f );
        GameObject EB = (GameObject)Instantiate(EpicBoomPFX_prefab, whereBoom, H_math.ZeroAngle);

        H_camera.ShakeRegular(12f);
    }

    public void PutEpicBoomSmall(Vector3 whereBoom)
    {
        GameObject EB = (GameObject)Instantiate(EpicBoomPFX_prefab_small, whereBoom, H_math.ZeroAngle);

        H_camera.ShakeRegular(5f);
    }

    /// <summary>
    /// Uses the integer Random.Range(0, 5), so indices 0 to 4 and TeamScreem needs at least five
    /// clips. Adding 5 instead of assigning it keeps any overshoot below zero from Update; for
    /// example, -0.02 becomes 4.98.
    /// </summary>
    public void PutTeamScreem(Vector3 whereTeam)
    {
        if (TeamTimer <= 0)
        {
            TeamTimer += 5;
            H_Sound_Music.PlayClipAt(TeamScreem[UnityEngine.Random.Range(0, 5)], whereTeam, 1f, 1f, 12f );
        }
    }

    public void PutCatchCanonball(Vector3 whereit)
    {
        GameObject CC = (GameObject)Instantiate(CatchCanonball, whereit, H_math.ZeroAngle);
    }

    public void PutShieldHit(Vector3 whereit)
    {
        H_Sound_Music.PlayClipAt(magicShieldFX, whereit, UnityEngine.Random.Range(0.8f, 1f), 2f, 12f );
    }

    public void GetTreashure()
    {
        H_Sound_Music.PlayClipAt(treashuresound, Vector3.zero, 1f, 3f, 10f );
    }

    public void PutMiddleBoom(Vector3 whereBoom)
    {
        GameObject MB = (GameObject)Instantiate(MiddleBoomPFX_prefab, whereBoom, H_math.ZeroAngle);
        H_Sound_Music.PlayClipAt(MiddleExplose[UnityEngine.Random.Range(0, 2)], whereBoom, 1f, 1.2f, 12f );
        H_camera.ShakeOnce   (4f);
        H_camera.ShakeRegular(10f);
    }

    public void PutSmallHit(Vector3 whereBoom)
    {
        GameObject SB = (GameObject)Instantiate(SmallBoomPFX_prefab, whereBoom, H_math.ZeroAngle);

        H_Sound_Music.PlayClipAt(SmallHit[UnityEngine.Random.Range(0, 2)], whereBoom, 0.9f, 1.2f, 10f);
        H_camera.ShakeRegular(3f);
    }

    /// <summary>
    /// Both the effect and the sound are gated by the 3-second cooldown. The integer
    /// Random.Range(0, 1) returns only 0, so the first HitShip clip is the one played.
    /// </summary>
    public void PutCollision(Vector3 whereColide)
    {
        if (OneColisSound <= 0)
        {
            OneColisSound = 3f;
            GameObject CB = (GameObject)Instantiate(CollidePFX_prefab, whereColide, H_math.ZeroAngle);

            H_Sound_Music.PlayClipAt(HitShip[UnityEngine.Random.Range(0, 1)], whereColide, 1f, 0.7f, 2f);
        }
    }

    public void PutFlamethrower(Vector3 whereit)
    {
        H_Sound_Music.PlayClipAt(FlameThrower, whereit, 1f, 2f, 12f );
    }

    /// <summary>
    /// Maps each faction name listed here to its numeric code: -2, 0 to 8, or 23. Any other name,
    /// null included, returns -1.
    /// </summary>
    public static int ParseFraction(string fractionName)
    {
        if (fractionName == "Туториал"    ) { return -2; }
		if (fractionName == "Пираты"      ) { return 0;  }
		if (fractionName == "Вернувшиеся" ) { return 1;  }
		if (fractionName == "Искатели"    ) { return 2;  }
		if (fractionName == "Черное_пламя") { return 3;  }
		if (fractionName == "Торговцы"    ) { return 4;  }
		if (fractionName == "Королевство" ) { return 5;  }
		if (fractionName == "Доминион"    ) { return 6;  }
		if (fractionName == "Орден"       ) { return 7;  }
		if (fractionName == "Протекторат" ) { return 8;  }

        if (fractionName == "USA"         ) { return 23; }

        return -1;
    }

    private void Awake()
    { 
        MySelf = this;
    }

    /// <summary>
    /// Counts down each cooldown by the frame time. It then advances a phase that wraps at
    /// H_math.PI2, so it stays between 0 and 2π. From that phase it derives seven offset values and
    /// writes them, rounded and clamped, into PFX_Officers.angle.
    /// </summary>
    private void Update()
    {
        if (AlarmBellT > 0) {	AlarmBellT -= Time.deltaTime;	}
        if (OneColisSound > 0) { OneColisSound -= Time.deltaTime; }
        if (TeamTimer > 0) { TeamTimer -= Time.deltaTime; }

        Rotor1 += Time.deltaTime;

        if (Rotor1 > H_math.PI2)
        {
            Rotor1 -= H_math.PI2;
        }

        for (int i = 0; i < 7; i++)
        {
            // The clamp window shifts with i % 5. For example, i = 0 and i = 5 give -3 to 3, i = 4
            // gives 1 to 7, and i = 6 gives -2 to 4.
            angleF[i] = H_math.RADcos(Rotor1 + i * 35) * 15;
            PFX_Officers.angle[i] = Mathf.Clamp(Mathf.RoundToInt(angleF[i]), -3 + i % 5, 3 + i % 5);
        }

    }

    /// <summary>
    /// The index is zero-based. For example, 0 loads "Ships/Rank1" and 9 loads "Ships/Rank10" from
    /// Resources.
    /// </summary>
    private static Ship LoadShip(int index)
    {
        Log.OutDebug(Log.Lvl.std, "Loading ship: Rank" + (index + 1));
        return Resources.Load<Ship>(System.IO.Path.Combine("Ships", ("Rank" + (index + 1))));
    }
}
