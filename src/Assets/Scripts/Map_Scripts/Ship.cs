/*
 * Handles what happens when a ship is sunk or boarded, applies the player's death penalty and
 * respawn, and holds the per-ship fields (hit points, volleys, artefacts, markers, visuals) used
 * elsewhere in the partial class. CountItQuest turns one defeated ship into kill statistics,
 * morale, XP, faction reputation and quest counters, using lastHitedBy to decide whether the
 * player gets the credit. It walks the global event list and the ship's own originating quest
 * (InitedFromHere), raising counters on upcoming script steps. PlayerRespawn runs the player's
 * defeat sequence and calls ChargeDeathPenalty before the final global save. The remaining members
 * are Unity lifecycle hooks and read-only helpers over renderers and the marker UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class Ship : MonoBehaviour
{
    public const float MOVEMENT_SMOOTH_SPEED = 4f;

    public PolygonCollider boardingCollider;
    /// <summary>
    /// Once-only guard for CountItQuest: it is set only after all counting finishes, so any later
    /// call for the same ship does nothing and no kill is rewarded twice.
    /// </summary>
    public bool wasCountedInQuests = false;
    public bool InMapTown { get => _inMapTown; set => _inMapTown = value; }
    private bool _inMapTown = false;
    public SailsController sailsController;
    /// <summary>
    /// Enemy status comes only from the faction index, which is shifted by 100 or more for hostile
    /// ships; for example FracIndex 5 gives false, while 100 or 203 gives true.
    /// </summary>
    public bool IsEnemy
    {
        get
        {
            return FracIndex >= 100;
        }
    }

    /// <summary>
    /// Credits one defeated ship. AddXp grants the kill statistic, morale and XP. AddFracRate
    /// adjusts reputation. asBoarding also raises the boarding counters. Rewards and reputation
    /// apply only if the player's ship landed the last hit, while quest counters advance whoever
    /// sank it. The whole body runs at most once per ship.
    /// </summary>
    public void CountItQuest(bool AddXp, bool AddFracRate, bool asBoarding)
    {
        if (!wasCountedInQuests)
        {
            #region * НАГРАДА ПРИ УБИЙСТВЕ КОРАБЛЯ if ready
            // The player is credited only when the last recorded hit came from their own ship;
            // kills by allies or AI skip XP and morale.
            if (AddXp && lastHitedBy == T_Core.MyShip)
            {
                SavesManager.Statictics.kills += 1;

                NewControlling.singletone.ChangeMorale(10, 8, 6);

                // XP is added both to the local profile and through the network call, and only
                // when the ship's parameters define a positive amount.
                if (ParamsLink.XP_and_POP > 0)
                {
                    SavesManager.Profile.ChangeXpPoints(ParamsLink.XP_and_POP, true);
                    H_Network.GainXP_call(ParamsLink.XP_and_POP);
                }
            }
            #endregion

            #region * ИЗМЕНЕНИЯ В РЕПУТАЦИИ ПРИ УБИЙСТВЕ
            // A hostile index is its base faction plus 100 or 200, so it counts as the player's
            // faction when any offset lines up; for example player faction 3 matches FracIndex 3,
            // 103 or 203. Reputation changes are keyed by ParamsLink.Fraction, not FracIndex.
            if (AddFracRate && FracIndex >= 100) // если true 
            {
                if ((T_Core.MyShip.FracIndex == FracIndex) ||
                    (T_Core.MyShip.FracIndex == (FracIndex - 100)) ||
                    (T_Core.MyShip.FracIndex == (FracIndex - 200))
                    )
                {
                    // вы добили / убили коллегу 
                    if (lastHitedBy == T_Core.MyShip)
                    {
                        // Killing a ship of one's own faction costs both frac_points and
                        // frac_points_allay from that faction.
                        SavesManager.Fractions.ChangeFrac2Player(ParamsLink.Fraction, (int)-(AdvCnfg.frac_points + AdvCnfg.frac_points_allay)); // отнимаем репутацию убитого + плюс небольшое наказание за добивание
                    }
                }
                else
                {
                    if (lastHitedBy == T_Core.MyShip)
                    {
                        // Sinking a foreign hostile ship lowers its faction by frac_points. The
                        // player's own faction index gains frac_points_allay unless the victim's
                        // Fraction is 1.
                        SavesManager.Fractions.ChangeFrac2Player(ParamsLink.Fraction, -AdvCnfg.frac_points); // отнимаем репутацию фракции

                        if (ParamsLink.Fraction != 1) // не пираты
                            SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, (int)AdvCnfg.frac_points_allay); // плюс небольшую репутацию союзникам 
                    }
                }
            }
            #endregion

            #region * У НАЗНАЧЕННЫХ ФРАКЦИЙ ЕСТЬ СКРЫТЫЙ ПАРАМЕТР "УБИТО"
            // Counts the kill in every enabled event. Each walk starts at the event's current step
            // (EXE) and skips that step if it is waiting. It stops at the first later step that is
            // a DO or WAIT step, so only the run of pending condition steps can be credited.
            // Within one event, only the first matching IfDoneEnemyDestructions step gains +1.
            List<NewEvent> task = Events.Singletone.NewEventsList;

            foreach (NewEvent aEvent in task)
            {
                if (aEvent.ENABLE.Get() == 1)
                {
                    int curTaskIndex = aEvent.EXE.Get();
                    for (int i = curTaskIndex; i < aEvent.SCR.Count; i++)
                    {
                        // Example: with EXE 2 and SCR[2].WAIT set, step 2 is skipped and step 3 is
                        // examined. If SCR[3] is IfDoneEnemyDestructions with param_int[0] equal
                        // to this Fraction, or -1 for any faction, its saved count rises by one
                        // and the walk ends.
                        if ((i == curTaskIndex) && !aEvent.SCR[i].WAIT || (i != curTaskIndex))
                        {
                            if (aEvent.SCR[i].DO || aEvent.SCR[i].WAIT) break;
                            if (aEvent.SCR[i].type == CommandTypes.IfDoneEnemyDestructions)
                            {
                                if (aEvent.SCR[i].param_int[0] == -1 || ParamsLink.Fraction == aEvent.SCR[i].param_int[0])
                                {
                                    aEvent.SCR[i].param_int_save += 1; // +1 всегда
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region * ПРОВЕРКА УБИТ ли КОРАБЛЬ ПОСЛЕДНего КВЕСТА
            // InitedFromHere is the quest event this ship belongs to. Its counters are checked
            // only while that event is enabled, and only the step right after the current one is
            // inspected.
            if (InitedFromHere != null && InitedFromHere.ENABLE.Get() == 1) // только для 1 задания
            {
                int curTaskIndex2 = InitedFromHere.EXE.Get();
                // Checks the bound before indexing SCR[curTaskIndex2 + 1]. With EXE 4 and five
                // steps there is no next step, so nothing is counted.
                if ((curTaskIndex2 + 1 < InitedFromHere.SCR.Count) && (InitedFromHere.SCR[curTaskIndex2+1].type == CommandTypes.IfEnemyDestroyedInPreviousFight))
                {
                    InitedFromHere.SCR[curTaskIndex2 + 1].param_int_save += 1; // +1 всегда KILLS
                    Debug.Log("ThisQwest kill = " + InitedFromHere.SCR[curTaskIndex2 + 1].param_int_save.Get());
                }
                // option case IfDestroyedSpecialShipInPreviousFight + check name
                if ((curTaskIndex2 + 1 < InitedFromHere.SCR.Count) && (InitedFromHere.SCR[curTaskIndex2+1].type == CommandTypes.MultiChice))
                {
                    // In a multi-choice step, every option's generic destroy condition counts this
                    // kill. A "special ship" condition counts only when this ship's ID equals the
                    // condition's valueName.
                    foreach (OptionsForTask aIt in InitedFromHere.SCR[curTaskIndex2+1].multiChoice)
                    {
                        foreach (TaskCondition aCondition in aIt.conditions)
                        {
                            if (aCondition.type == TaskTypes.IfDestroyedInPreviousFight)
                            {
                                aCondition.counterForTask++;// +1 всегда KILLS
                            }
                            else if (aCondition.type == TaskTypes.IfDestroyedSpecialShipInPreviousFight)
                            {
                                if (ParamsLink.ID == aCondition.valueName) 
                                {
                                    aCondition.counterForTask++;// +1 всегда kill SPECIAL
                                }
                            } 
                        }
                    }
                }
                // If the current step itself is a multi-phase sea battle, the destroyed-ships
                // entry in that phase's statistics rises by one, separate from the next-step
                // checks above.
                if (InitedFromHere.SCR[curTaskIndex2].type == CommandTypes.MultiPhaseSeaBattle)
                {
                    var waterStats = InitedFromHere.SCR[curTaskIndex2].waterMultiPhase.statistics;
                    waterStats[WaterFightCondiotonType.ShipsDestroid]++;
                }
            }
            #endregion

            // Boarding counters are raised in addition to the destruction counters above, so a
            // boarded ship counts as both a kill and a capture.
            if (asBoarding)
            {
                #region * ПРОВЕРКА ЗАХВАТА корабля верно если
                if (InitedFromHere != null && InitedFromHere.ENABLE.Get() == 1) // только для 1 задания
                {
                    int curTaskIndex2 = InitedFromHere.EXE.Get();
                    // Same next-step rule as for kills. The log shows the saved count against the
                    // target held in param_int[0].
                    if ((curTaskIndex2 + 1 < InitedFromHere.SCR.Count) && (InitedFromHere.SCR[curTaskIndex2+1].type == CommandTypes.IfBoardedInPreviousFight))
                    {
                        InitedFromHere.SCR[curTaskIndex2 + 1].param_int_save += 1; // +1 всегда BOARDED KILLS
                        Debug.Log("ThisQwest Abord = " + InitedFromHere.SCR[curTaskIndex2 + 1].param_int_save.Get() + " of " + InitedFromHere.SCR[curTaskIndex2 + 1].param_int[0]);
                    }
                    // option case IfBoardedSpecialShipInPreviousFight + check name
                    if ((curTaskIndex2 + 1 < InitedFromHere.SCR.Count) && (InitedFromHere.SCR[curTaskIndex2+1].type == CommandTypes.MultiChice))
                    {
                        foreach (OptionsForTask aIt in InitedFromHere.SCR[curTaskIndex2+1].multiChoice)
                        {
                            foreach (TaskCondition aCondition in aIt.conditions)
                            {
                                if (aCondition.type == TaskTypes.IfBoardedInPreviousFight)
                                {
                                    aCondition.counterForTask++;// +1 всегда BOARDED KILLS
                                }
                                else if (aCondition.type == TaskTypes.IfBoardedSpecialShipInPreviousFight)
                                {
                                    if (ParamsLink.ID == aCondition.valueName) 
                                    {
                                        aCondition.counterForTask++;// +1 всегда BOARDED SPECIAL
                                    }
                                } 
                            }
                        }
                    }
                    // IfSpecialShipBoarded advances only when this ship's ID equals the step's
                    // first string parameter, so boarding any other ship leaves it unchanged.
                    if ((curTaskIndex2 + 1 < InitedFromHere.SCR.Count) && (InitedFromHere.SCR[curTaskIndex2+1].type == CommandTypes.IfSpecialShipBoarded)) // если корабль особый например именной и следующая задача окончить квест захваченным кораблем ИМЯ
                    {
                        if (ParamsLink.ID == InitedFromHere.SCR[curTaskIndex2 + 1].param_str[0])
                        {
                            InitedFromHere.SCR[curTaskIndex2 + 1].param_int_save += 1; // +1 всегда BOARDED KILLS
                        }
                    }
                }
                #endregion

                #region * У НАЗНАЧЕННЫХ ФРАКЦИЙ ЕСТЬ СКРЫТЫЙ ПАРАМЕТР "ЗАХВАЧЕНО"
                // Repeats the event-list walk used for kills, but credits IfDoneBoardings steps.
                // For these steps param_int[1] holds the required total shown in the log.
                task = Events.Singletone.NewEventsList;

                foreach (NewEvent aEvent in task)
                {
                    if (aEvent.ENABLE.Get() == 1)
                    {
                        int curTaskIndex = aEvent.EXE.Get();
                        for (int i = curTaskIndex; i < aEvent.SCR.Count; i++)
                        {
                            if ((i == curTaskIndex) && !aEvent.SCR[i].WAIT || (i != curTaskIndex))
                            {
                                if (aEvent.SCR[i].DO || aEvent.SCR[i].WAIT) break;
                                if (aEvent.SCR[i].type == CommandTypes.IfDoneBoardings)
                                {
                                    if (aEvent.SCR[i].param_int[0] == -1 || ParamsLink.Fraction == aEvent.SCR[i].param_int[0])
                                    {
                                        aEvent.SCR[i].param_int_save += 1; // +1 всегда
                                        Debug.Log("Qwest Abord = " + aEvent.SCR[i].param_int_save.Get() + " of " + aEvent.SCR[i].param_int[1]);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            // Marked only after every counter has been updated, which keeps repeat calls from
            // adding a second kill or boarding.
            wasCountedInQuests = true;
        }
    }

    private bool _wasDestroyed;

    #region Rigidbody
    private Rigidbody shipRigid;           // AI ships rigid
	public Rigidbody rigidBody => shipRigid;
    #endregion
    #region Checkers

    //True if player was dead in a ship
    public bool isZombieCrew = false;
    /// <summary>
    /// PlayerRespawn sets this on the player's ship as part of the defeat sequence.
    /// </summary>
    public bool WasDestroyed { get => _wasDestroyed; set => _wasDestroyed = value; }

    /// <summary>
    /// Removes cargo lost on defeat from item slots whose count is above zero, whose location is 0
    /// (on the ship) and whose product index is valid. Items flagged _LostOnDefeatPrem lose their
    /// whole stack. Other lost-on-defeat items are skipped when removeOnlyItemPrem is true (the
    /// default); otherwise they lose a third, rounded down.
    /// </summary>
    public static void ChargeDeathPenalty(bool removeOnlyItemPrem = true)
    {
        SaveDataProfile prf = SavesManager.Profile;
        for (int i = 0; i < prf.itemCount.Length; i++)
        {
            int currCount = prf.itemCount[i].Get();

            if (currCount > 0)
            {
                if (prf.itemWhere[i].Get() == 0) //where = ship
                {
                    int prod = prf.itemProduct[i].Get();
                    if (prod >= 0) // valid index
                    {
                        Tovar item = ConfigPanel.Singleton.TowarListLoad.Tovars[prod];
                        if (item._LostOnDefeat)
                        {
                            if (!item._LostOnDefeatPrem)
                            {
                                if (removeOnlyItemPrem)
                                    continue;

                                // Integer division: 10 units lose 3, and 2 units give 0 here
                                // before the minimum below applies.
                                currCount = currCount / 3;
                            }

                            // At least one unit is always taken from an affected stack, so 2 units
                            // lose 1 rather than 0.
                            if (currCount == 0) currCount = 1;

                            if (currCount != 0)
                            {
                                prf.DecTowarUNIVERSAL(prod, currCount, 0);

                                // Shows the removed amount as a negative number beside the item's
                                // icon.
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(item), 10f, false, (-currCount).ToString(), false, true, false, -1, false);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Player defeat sequence: leave first-person view, move to the saved respawn point if one is
    /// set, unlock map movement and loot spawning, flag the ship destroyed, record the loss, lower
    /// morale, charge the default death penalty, clear the map track and save everything. The final
    /// save comes last so all these changes are stored.
    /// </summary>
    public static void PlayerRespawn()
    {
        // First-person view is exited only on the sea map, not in free explore, boarding or
        // explore mode.
        if (Auto_camera.FirstPerson && !Explore.Singletone.FREE_EXPLORE && !Explore.AbordageMode && !Explore.ExploreMode)
        {
            H_camera.CurCamera.Exit_firstPerson();
        }

        /** Respawn if respawn point was sayed
       * только если это не локация и не сташка ( если сташка то появление происходит в НПС столице )
       * если мы в локации и начали сражение то ПР - '''обновится''' при окончании сражения на эту же локацию
       */
        if (SavesManager.Profile.respawnMap != -1)
        {
            // When the respawn point is on another map, the game is saved and that map is loaded
            // first, so the position set next applies to the loaded map.
            if (SavesManager.Profile.respawnMap != SavesManager.Profile.map.currentMapNumber)
            {
                H_Core.GLOBAL_SAVE(false, false, true, false);
                MapLoader.singletone.LOAD_MAP(SavesManager.Profile.respawnMap);
            }
            // The stored respawnPosY becomes the world Z coordinate, with height fixed at 0. Both
            // the visible ship point and its virtual copy get the same value.
            NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = new Vector3(SavesManager.Profile.respawnPosX, 0, SavesManager.Profile.respawnPosY);
        }
        
        NewGlobalMap.AnyMapMovement = true; // lets go!
        NewGlobalMap.AllowSpounLoot = true;

        T_Core.MyShip.WasDestroyed = true;

        SavesManager.Statictics.lose += 1;

		// Morale drops by three values, the inverse pattern of the +10/+8/+6 gain for a kill.
		NewControlling.singletone.ChangeMorale(-20, -28, -35);

        // Called with the default argument, so only items marked lost-on-defeat-premium are
        // removed here.
        ChargeDeathPenalty();

        NewGlobalMap.ClearMapTrack();

        H_Core.GLOBAL_SAVE(true, true, true, true);
    }

	public float Speed { get; private set; }
    #endregion
    #region Other
    [SerializeField]
    private Transform[] ParusJunk;
    [SerializeField]
    private Transform[] ParusJunkFinPos;
    [SerializeField]
    private Transform[] ParusJunkStartPos;

    public bool AlwaysShowFullSails { get; set; }
    private WindDirection windDirection;

    #endregion
    public GameObject[] DamagesDeck;
    public float BlockRam;
    private int ArtefUseCount;
    public GameObject[] LootChests;
    public Renderer[] PaintParts;
    public Renderer Deck;
    public Transform BoardingSizer;
    private float AntibugTimer;
    public Transform CrewSpounPoints;
    public int CaseIndex;
    public GameObject[] WithCollisionsOrRigid;
    public TextMesh[] Compass;
    public Transform MapFP;
    public float ShowHide;
    public Transform MapPointFP;
    private float smoothMID;
    public GameObject CaseLOD;
    public GameObject CaseDET;
    public GameObject CaseDET_Macht;
    public GameObject BoardingArea1, BoardingArea2;
    public bool BoardedOnce;
    private Ship lastLeftTarget;
    private Ship lastRightTarget;
    private int myLastTargetZoneLeft;
    private int myLastTargetZoneRight;
    public Renderer mainRenderer;
    /// <summary>
    /// Picks one renderer for the model bounds, in this order: the destructible holder's renderer
    /// for towers, then mainRenderer, then CaseDET's renderer. Returns null when none is found. A
    /// tower with a holder but no Renderer on it yields null, without trying the other sources.
    /// </summary>
    public System.Nullable<Bounds> ModelBounds
    {
        get
        {
            Renderer anelem = null;
            if (IsTower && DestructibleHolder)
            {
                anelem = DestructibleHolder.GetComponent<Renderer>();
            }
            else if (mainRenderer != null)
            {
                anelem = mainRenderer;
            }
            else if (CaseDET)
            {
                anelem = CaseDET.GetComponent<Renderer>();
            }

            if (anelem)
            {
                return anelem.bounds;
            }

            return null;
        }
    }

    public bool IsQwest;
    public GameObject PirateOnShip;
    public Transform[] Canons;
    private float[] Otbros;
    public Transform[] ShootPoint;
    public Transform FirstPersonCampos;
    public Transform Wheel;
    public bool[] LootSolver;
    public Camera[] LeftRightDamageCamera;
    public bool Spoted_weak_areas;
    [Tooltip("If checked crew morale always maximum")]
    public bool maximumMorale;
    
    public bool LockSetDecor;
    public GameObject[] Decor_NOSE;
    public GameObject[] Decor_BORT;
    public GameObject[] Decor_AURA;
    public GameObject[] Decor_WATR;
    public GameObject[] Decor_PTCH;

    public bool debuf_C_reload = false; //ZASTAVA
    public bool debuf_P_slow = false; //VAIA
    public bool debuf_P_freez = false; //Web

    /// <summary>
    /// Source of the Fraction, ID and XP_and_POP values that CountItQuest reads when the ship is
    /// defeated.
    /// </summary>
    public ShipParams ParamsLink;
    public float ZoomInfoRevelation;
    public Telegraph Telegraph_LEFT, Telegraph_RIGHT;
    public float PrecissionTime_LEFT, PrecissionTime_RIGHT;
    public bool ESC_SURREND = false;
    public GameObject CameraOffsetGO;
    public GameObject MyMarker;
    private float MarkerOffset;
    public Text MyMarkerLabel;
    private bool shown_main, shown_left, shown_right;
    private float AutoScanTimer;
    private float AlarmSygnal_L_2sec, AlarmSygnal_R_2sec;
    /// <summary>
    /// Compared with the player's ship to decide whether XP, morale and reputation are awarded for
    /// this ship's defeat.
    /// </summary>
    public Ship lastHitedBy;
    private float mypositionAround;
    public Loot LootLink;
    [HideInInspector]
    public bool lockOnTarget;
    public Ship NearestEnemyShip;
    public float NearestEnemyShip_dst;
    private float ArtefUseTimer;
    private int ArtefUse;
    private int Artef_Wait;
    public int ArtefactsLimit;
    /// <summary>
    /// Holds one slot per value of the ArtefactsList enum, so the array length follows the enum's
    /// size.
    /// </summary>
    public int[] ArtefactOnBoard = new int[Enum.GetValues(typeof(ArtefactsList)).Length];
    //Artefacts===========================================
    private float Artef_01_period;
    public float Artef_Shld, Artef_Heal, Artef_Reload, Artef_Octo
       , Artef_OctoKraken, Artef_Meteor, Artef_Flash, Artef_speedUP
       , Artef_Flamethrow, Artef_magnetto, Artef_Rotor, Artef_Freez, Artef_Poison;
    public Transform MagnCache;
    public Ship FlameThisShip;
    public Transform FlameCache;
    public H_AnimRotation PropellerCache;
    private FxTexTrans MyHealer, MyReload;
    private AudioSource MyHealerSFX;
    public Octopus OctoOnMe;
    private bool OneByOne;
    public GameObject[] ArtefactGO;
    private bool AlreadyLooted;
    private Transform MyTransform;

    public Transform MyVisualTransform; // старый корабль
    public Transform MyNewVisualTransform; // новый корабль
    #region FIRE GENERATORS
    public AudioSource MyFireSound;
    public bool IsTower, AutoSyncHPwhenStaticObject;
    public Mesh Damaged_Tower;
    private float Waves, WavesSpeedIndivid;
    public bool FireOnShip;
    private bool IsFireOnShip;

    private float WindFreq;
    public int UnfireInt;
    public float UnfireAuto;

    public Material[] ParusesDamage;
    private int NewTexPrs1, NewTexCase;

    #endregion
    public bool is_Me, is_AI, is_Preview;

    public float RadialTarget;
    #region Network
    public int UniqueID;
    public float SyncTime;
    public Vector3 PrevMustBeHere;
    public Vector3 NetworkCoordSmooth;
    public float PrevMustBeRotation;
    #endregion
    public Vector3 MustBeHere, MustBeHereSmooth;
    public float MustBeRotation;
    public int AI_AmunitionDst;
    public Tovar AI_AmunitionDmg;
    public float Ship_CurrentSpeed;
    public float Ship_TargetSpeed;
    public float Ship_RotationChange;
    public float Ship_RotationCurr, Ship_RotationCurr360;
    #region TARGET
    private float NearestLeft;
    private float NearestRight;  
    public int ZalpLeft, ZalpRight;
    public int ZalpLeftMAX, ZalpRightMAX;
    public Tovar ZalpLeft_CANON_TOVAR;
    public Tovar ZalpRight_CANON_TOVAR;
    public float ZalpLeft_Precission, ZalpRight_Precission;
    public GameObject TargetLeft, TargetRight;
    private float ReloadBetweenSame_Left, ReloadBetweenSame_Right;
    #endregion
    //Должно быть задано параметрами гланого корабля при создании и обновлении
    #region HP

    [NonSerialized]
    public int_z case_HP, parus_HP, team_HP;
    /// <summary>
    /// Upper limits matching the current values above, also set only in code.
    /// </summary>
    [NonSerialized]
    public int_z Max_HP_case, Max_HP_parus, Max_HP_team;

    #endregion

    public bool DEFEATED;
    public float sinkin;
    public Ship UnderAbordage;
    public GameObject Shoot, CanonBall_pref;
    public int DamageType, DamageValue;
    public int MyShootPointCount;
    public float PoisonTimer, BlindTimer;
    public int FlagIndex, HerbIndex;
    public int CaseColor;
    public H_Flag[] FlagsArray;
    public ParticleSystem MyFirePFX, MySmokePFX;
    public PFX_Officers Officers1;
    public Renderer ParusesModel, ParusesModelCloth;
    public Transform MyShootTargets, MyShootPoints;
    public ParticleSystem MyBlindness, MyPoison;


    public GameObject[] Damages;

    public Light MyNightLight;
    public ParticleSystem MyNightLightsPFX;

    #region MagikCombat
    public ParticleSystem DecorativeMagicTowerFX1;
    public ParticleSystem DecorativeMagicTowerFX2;
    public ParticleSystem DecorativeMagicTowerFX3;
    #endregion
    public Transform DestructibleHolder;
    public Transform ArtefactPlacingGO;

    #region ASAP ZALP
    public float telegrCulldownL, telegrCulldownR;
    #endregion

	//PRESETS ================================================================================================
	[Header("Reward after boarding: ")]
	public bool isDisabledRepair;
	public bool isDisabledRecruitment;

    private Vector3 DetailCaseCoord;
    private Quaternion DetailCaseRot;

	/// <summary>
	/// Static flags apply to every ship at once, not to a single instance.
	/// </summary>
	public static bool isDisabledEnemyFiring = false;

    public static bool isDisabledAbordage;

    public static bool isDisabledAutoShoot;

	public static bool isEnableFixedUpdate = false;

    private float moveTimeElapsed;
    private float rotationTimeElapsed;

    /// <summary>
    /// Exposes the backing field directly, with no check on the value.
    /// </summary>
    public int InitialFracIndex
    {
        get => initialFracIndex;
        set => initialFracIndex = value;
    }

    #region Getters
	public Renderer ParusesRenderer
	{
		get
		{
			return ParusesModelCloth;
		}
	}

	/// <summary>
	/// The precision image is the fifth child (index 4) of the marker. Returns null when the ship
	/// has no marker.
	/// </summary>
	public Image PrecisionImage
	{
		get
		{
			if(MyMarker)
				return MyMarker.transform.GetChild(4).GetComponent<Image>();
			return null;
		}
	}

	/// <summary>
	/// Reads child index 10 of the marker without a null check, so it needs MyMarker to be assigned
	/// and to have at least eleven children.
	/// </summary>
	public Renderer RelationsRenderer
	{
		get
		{
			return MyMarker.transform.GetChild(10).GetComponent<Renderer>();
		}
	}
	#endregion

	/// <summary>
	/// Subscribes to language changes while enabled. The matching unsubscribe in OnDisable stops
	/// disabled or destroyed ships from receiving the static event.
	/// </summary>
	void OnEnable()
    {
        H_Localization.LanguageChanged += OnLanguageChanged;
    }


    void OnDisable()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }


    /// <summary>
    /// Only the player's ship relabels its compass and refreshes the main panel. Compass must hold
    /// at least four text meshes, in the order north, south, west, east.
    /// </summary>
    private void OnLanguageChanged()
    {
        if (is_Me)
        {
            Compass[0].text = H_Localization.GetTextLang("Nor", "");
            Compass[1].text = H_Localization.GetTextLang("Sou", "");
            Compass[2].text = H_Localization.GetTextLang("Wes", "");
            Compass[3].text = H_Localization.GetTextLang("Eas", "");
            NewControlling.singletone.UpdatemainPanel();
        }    
    }
}
