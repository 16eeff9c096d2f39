/*
 * Drives one combat unit (a skeleton, a crab or a HumanMode fighter) through target search,
 * movement, melee and ranged attacks, blocking, hit reactions and death. Each frame Update counts
 * down ArgTimer to choose the nearest opponent from Explore.AllEnemOrAllay or the player, drops
 * targets that have died, and then runs the first active branch of a priority chain: Victory,
 * DamageAction, BlockAction, Attack, then plain movement. DamageIt is public, and Update also
 * calls it on other units. It mostly sets DamageAction, BlockAction, Attack and NearestTargArg,
 * which the next Update acts on. AgrNearest hands the current target to nearby same-side units.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Awake caches a Rigidbody and Update writes its velocity, so one must be on the same object.
/// Crabs use a legacy Animation component. Non-crabs need MyAnim assigned, because Awake plays Idle
/// on it.
/// </summary>
public class Skeleton : MonoBehaviour
{
    /// <summary>
    /// When set, Update destroys the object once its squared distance to
    /// Explore.Singletone.Personague exceeds 2.5, which is a real distance of about 1.58.
    /// </summary>
    public bool AutoSpouned;
    /// <summary>
    /// Crabs use legacy Animation clips, get 200 HP, never run, and have longer reach and stop
    /// distances in Update.
    /// </summary>
    public bool IsCrabe;
    /// <summary>
    /// Played once, in the crab branch of DamageIt's death handling.
    /// </summary>
    public AudioSource CrabeDeathSound;
    /// <summary>
    /// Only read for HumanMode units, and only for melee hits that have Ouch set.
    /// </summary>
    public bool CanUseBlock = true;
    /// <summary>
    /// A block happens when Random.Range(0, 100), which gives 0..99, is greater than this value.
    /// With 50 that is 51..99, so 49 of 100 hits are blocked. A value of 99 or more never blocks.
    /// </summary>
    public int BlockChance = 50;
    /// <summary>
    /// Stops run and walk in Update and plays a stand pose instead. It also keeps StuckTimer from
    /// growing.
    /// </summary>
    public bool DontMove;
    /// <summary>
    /// In DamageIt's allied death branch only the values 1 to 5 pick an item. Any other value
    /// changes no inventory.
    /// </summary>
    public int Rank;

    /// <summary>
    /// Scans every unit once. Each other non-null unit on the same side that has no target and
    /// stands within 0.1303 gets this unit's target. This is one hop: receivers do not call
    /// AgrNearest in turn.
    /// </summary>
    public void AgrNearest()//способен агрнуть с рандомом еще
    {
        // Explore.AllEnemOrAllay holds units of both sides. The Allay comparison below keeps only
        // this unit's side.
        foreach (Skeleton sk in Explore.AllEnemOrAllay)
        {
            if (sk != null)
            {
                if (sk != this)
                {
                    if (sk.NearestTargArg == null)
                    {
                        if (sk.Allay == Allay)
                        {
                            // The distance is a real distance (magnitude), not a squared one.
                            if ((sk.transform.transform.position - transform.position).magnitude < 0.1303f)
                            {
                                // If this unit's own target is null, the receiver just keeps null.
                                sk.NearestTargArg = NearestTargArg;
                                if (!sk.IsCrabe)
                                {
                                    // Random.Range(0, 100) > 30 passes for 69 of 100 rolls.
                                    if (!sk.HumanMode)
                                        if (Random.Range(0, 100) > 30)
                                            H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[Random.Range(0, Explore.Singletone.SkelHrrr.Length)], sk.transform.position, 0.7f, 0.1f, 0.5f);
                                    // The HP check reads this unit's HP, not the receiver's.
                                    if (!sk.HumanMode)
                                        if (HP > 0)
                                            sk.MyAnim.SetTrigger("Agr");
                                    // Zero still passes Update's Agranimation >= 0 check once, so
                                    // the receiver waits a single frame before it may aim or
                                    // attack.
                                    sk.Agranimation = 0;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set by a 50/50 roll in Awake, and forced true for crabs. When true, Update never takes the
    /// run branch, and units beyond run range walk instead.
    /// </summary>
    private bool ImOnlyWalk;
    /// <summary>
    /// Counts up while the unit moves less than 0.0007 per frame. At 0.7 seconds it starts
    /// UnStuckTimer, and during those 1.8 seconds the facing angle is offset by 110 degrees to the
    /// side chosen in UnStuckDirection.
    /// </summary>
    private float StuckTimer;
    private float UnStuckTimer;
    private bool UnStuckDirection;
    /// <summary>
    /// Position from the previous frame, compared by the stuck check.
    /// </summary>
    private Vector3 prevCrd;
    private Rigidbody MyRigid;

    /// <summary>
    /// Seconds until a HumanMode unit next starts aiming. Zero switches ranged attacks off, as
    /// Update only counts it down while it is non-zero.
    /// </summary>
    public float Shoot;//рандомное время
    /// <summary>
    /// Non-zero means the unit is aiming. When it counts down to zero the shot fires. DamageIt sets
    /// it to zero to interrupt the aim.
    /// </summary>
    public float ShootAIM;
    public ParticleSystem ShootPFX;
    /// <summary>
    /// Shots left. When a shot brings it to 0, Shoot is set to 0 and the unit stops aiming for
    /// good.
    /// </summary>
    public int Shoots = 1;
    /// <summary>
    /// Shortens the first shot delay in Awake (0.2 to 1.2 seconds instead of 1 to 15) and the delay
    /// after each aim (2.5 to 4 seconds instead of 15 to 20).
    /// </summary>
    public bool FastReload;
    /// <summary>
    /// Scales only the damage done to the player: HumanMode melee hits and enemy gunshots. Hits on
    /// other units ignore it.
    /// </summary>
    private float dmgBuff = 1;
    public float DmgBuff { get => dmgBuff; set => dmgBuff = value; }

    /// <summary>
    /// Awake replaces the inspector value with 100 outside AbordageMode and with 200 for crabs. The
    /// health pips use steps of 23.33 HP.
    /// </summary>
    public float HP = 140f;
    /// <summary>
    /// Hit-reaction timer. DamageIt sets it to 1 to start; Update adds frame time and clears it
    /// after 1.6 seconds once the clip is past 90%.
    /// </summary>
    private float DamageAction;
    /// <summary>
    /// Block timer. DamageIt sets it to 1; Update clears it after 1.6 seconds once the clip is past
    /// 60%, and a new hit reaction zeroes it at once.
    /// </summary>
    private float BlockAction;
    /// <summary>
    /// Children 1 to 6 of its first child are the health pips. Allied units keep it visible outside
    /// boarding, and it is hidden on death.
    /// </summary>
    public SpriteRenderer UnityHighlight;
    /// <summary>
    /// Units with different values are opponents. Only units with it false ever pick the player as
    /// a target.
    /// </summary>
    public bool Allay;
    /// <summary>
    /// Another Skeleton, the player's Transform, or, after boarding ends, a crew spawn point. Null
    /// means idle, and the search in Update runs only while it is null, apart from the
    /// post-boarding retargeting.
    /// </summary>
    public Transform NearestTargArg;
    /// <summary>
    /// Scales movement speeds, bullet offsets and the shot's linecast length.
    /// </summary>
    private const float Scaler = 0.238f;

    /// <summary>
    /// Selects human animation states, blocking, shooting, unarmed walking after boarding, and
    /// human sound sets.
    /// </summary>
    public bool HumanMode;

    public ParticleSystem BlockSparks;

    //----------------------------
    public GameObject[] OldCloth; //1 HEAD ARM1 ARM2 HAT
    /// <summary>
    /// Released as flying pieces when a skeleton is killed by melee. The remap reads indices up to
    /// 13, so it needs at least 14 entries when non-empty.
    /// </summary>
    public GameObject[] Bones;
    public Animator MyAnim;
    /// <summary>
    /// Movement drains it at 0.5 per second while running and 0.2 while walking, and a step sound
    /// plays each time it drops below zero before it resets to 0.2. That gives steps every 0.4
    /// seconds when running and every 1 second when walking.
    /// </summary>
    private float footstepFreq;

    /// <summary>
    /// Countdown to the next growl for non-human units that have a target, reset to 2 to 2.4
    /// seconds.
    /// </summary>
    private float IdleSnd;

    /// <summary>
    /// Last animation state started, so triggers fire only on change: 0 stand, 1 walk, 2 run, 4
    /// aim, 10 and 12 after boarding, 101 block, 555 attack, 777 hit, 888 victory, -1000 dead.
    /// </summary>
    private int ImStandWalkRun;

    /// <summary>
    /// Set to 0.8 to 1.1 seconds when a target is picked. While it is at or above zero, Update
    /// neither aims, attacks nor moves toward the target.
    /// </summary>
    private float Agranimation;//проверяет анимацию агра/////
    /// <summary>
    /// Countdown before the next melee swing once in range. It resets to 0.5 to 1.4 seconds for
    /// humans and 0.1 to 0.8 otherwise.
    /// </summary>
    private float AttackPrepear;

    /// <summary>
    /// Set to 1 from outside this class to start a win pose. For HumanMode units Update plays it at
    /// exactly 1 and then counts up.
    /// </summary>
    public float Victory;
    /// <summary>
    /// 1 starts a swing and Update then adds frame time. The hit lands when it crosses 2.3, or 1.8
    /// for crabs. HumanMode starts at 1.8, so its hit comes 0.5 seconds in; a skeleton starting at
    /// 1 hits 1.3 seconds in.
    /// </summary>
    public float Attack;
    /// <summary>
    /// Update lowers it to 0 and clamps it there. Nothing in this class raises it.
    /// </summary>
    public float DamageItFromPlayer;
    /// <summary>
    /// Latch so the below-70-HP hat drop and its forced hit reaction happen once.
    /// </summary>
    private bool HatPiuPiu;
    /// <summary>
    /// Random animation variant index. During a HumanMode attack it also picks the lunge speed.
    /// </summary>
    private int Z;
    //------------------------------------------

    private void Start()
    {
        // Runs after Awake, so the pips reflect Awake's HP overrides. Pip i shows while HP > 23.33
        // × i: at 100 HP pips 1 to 4 show (93.32 < 100 < 116.65), and at 140 HP all six show,
        // since 6 × 23.33 = 139.98.
        if (UnityHighlight != null)
        {
            if (UnityHighlight.transform.childCount > 0)
            {
                // Child 0 of the pip container is never touched; only children 1 to 6 are toggled.
                for (int i = 1; i < 7; i++)
                {
                    UnityHighlight.transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().enabled = HP > i * 23.33f;
                }
            }
        }

        // Crabs use the legacy Animation component instead of MyAnim.
        if (IsCrabe)
        {
            this.GetComponent<Animation>().Play("CRAB");
        }
    }

    /// <summary>
    /// Runs before Start and before the first Update, so the timers and HP set here are in place
    /// before either uses them.
    /// </summary>
    private void Awake()
    {
        // Crabs override the roll on the next line.
        ImOnlyWalk = Random.value > 0.5f;
        if (IsCrabe) ImOnlyWalk = true;
        prevCrd = transform.position;
        MyRigid = GetComponent<Rigidbody>();

        // Staggers each unit's first target search to between 0.1 and 1 second after spawn.
        ArgTimer = Random.Range(0.1f, 1f);

        // Each piece is shown on its own roll: Random.Range(0, 100) > 50 passes for 49 of 100.
        for (int b = 0; b < OldCloth.Length; b++)//RANDOM CLOTH
        {
            OldCloth[b].SetActive(Random.Range(0, 100) > 50);
        }

        AttackPrepear = Random.Range(0.1f, 0.8f);
        // Starts Idle at a random point between 0 and 0.8 of the clip.
        if (!IsCrabe)
            MyAnim.Play("Idle", 0, Random.Range(0f, 0.8f));

        if (HumanMode)
        {
            // Only HumanMode units get a shot delay here. Others keep the inspector value of
            // Shoot.
            if (FastReload) Shoot = Random.Range(0.2f, 1.2f); else Shoot = Random.Range(1f, 15f);
        }


        // Outside AbordageMode, enemy highlights are hidden and HP is forced to 100 whatever the
        // inspector says.
        if (!Explore.AbordageMode)
        {
            if (!Allay)
                if (UnityHighlight != null) UnityHighlight.gameObject.SetActive(false);
            HP = 100;
        }


        // Applied after the line above, so crabs end with 200 HP in every mode.
        if (IsCrabe == true)
        {
            HP = 200;
        }

        // Spawn effect, played only outside AbordageMode while Explore.SpounFX is set.
        if (!Explore.AbordageMode && Explore.SpounFX)
        {
            Instantiate(Explore.Singletone.SkelSpounPref, transform.position, H_math.ZeroAngle);
            if (Explore.SpounSFX)
            {
                // Clearing the static flag means only the first unit to spawn while it is set
                // plays the landing sound.
                Explore.SpounSFX = false;
                // Random.Range(12, 14) picks clip 12 or 13.
                H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[Random.Range(12, 14)], transform.position, 1.1f, 0.5f, 1.7f);
            }
        }
    }

    /// <summary>
    /// Search countdown before boarding ends, and the crew-point retarget countdown after.
    /// </summary>
    private float ArgTimer;

    /// <summary>
    /// Applies one hit. Optional block, damage number, HP loss, pips and sounds come first, then
    /// either death handling or survival reactions. IsShoot rules out blocking, forces a hit
    /// reaction and only retargets if idle. With SwordSound, a melee hit also retargets to FromWho.
    /// Ouch false suppresses blocking, sounds, hit reactions and aim interruption.
    /// </summary>
    public void DamageIt(float Value, bool IsShoot, bool SwordSound, Transform FromWho, bool Ouch = true)
    {     
        // Allied units subtract ConfigPanel.__Def_team with a floor of 2: 10 damage against a
        // defence of 9 gives 1, which is raised to 2. This runs before the block roll and for
        // every kind of hit.
        if (Allay)
        {
            Value -= ConfigPanel.__Def_team;
            if (Value < 2) Value = 2;
        }

        //--------------------------------------------
        bool yesBlock = false;

        // Only HumanMode units can block, and only melee hits with Ouch set.
        if (HumanMode && CanUseBlock && Ouch && !IsShoot)
        {
            yesBlock = Random.Range(0, 100) > BlockChance;
        }

        // A blocked hit costs no HP and shows no number. It cancels any swing, starts BlockAction
        // and turns the unit toward the attacker.
        if (yesBlock)
        {
            Attack = 0;
            BlockAction = 1;
            NearestTargArg = FromWho;
            return;
        }
        //--------------------------------------------

        GameObject IamTempoObj = Instantiate(T_Core.MySelf.HPDamage, transform.position + (Vector3.up * 0.035f), H_math.ZeroAngle);

        // Rounded and negated, so 12.4 damage shows as -12.
        int nn = Mathf.RoundToInt(Value);

        IamTempoObj.GetComponent<TextMesh>().text = (-nn).ToString();

        // HP may go below zero. The death check below uses <= 0.
        HP -= Value;
        Explore.Singletone.RefreshForcesBar();

        if (UnityHighlight != null)
        {
            if (UnityHighlight.transform.childCount > 0)
            {
                for (int i = 1; i < 7; i++)
                {
                    UnityHighlight.transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().enabled = HP > i * 23.33f;
                }
            }
        }

        // The SwordHit set plays whenever the attacker is a Skeleton, and about 80% of the time
        // otherwise (Random.value > 0.2). The rest use BoardingSword.
        if (this != null && SwordSound && transform != null && Ouch)
        {
            if (Random.value > 0.2f || (FromWho != null && FromWho.GetComponent<Skeleton>() != null))
            {
                H_Sound_Music.PlayClipAt(Explore.Singletone.SwordHit[Random.Range(0, Explore.Singletone.SwordHit.Length)], transform.position, 1f, 0.1f, 0.4f);
            }
            else H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingSword[Random.Range(0, T_Core.MySelf.BoardingSword.Length)], transform.position, 1, 0.05f, 0.3f);
        }

        // Random.Range(0, 100) > 60 passes for 39 of 100 hits, on top of the pain sound in the
        // survival branch.
        if (this != null && Random.Range(0, 100) > 60 && Ouch)
        {
            if (HumanMode) H_Sound_Music.PlayClipAt(Explore.Singletone.Hurt[Random.Range(0, Explore.Singletone.Hurt.Length)], transform.position, 0.7f, 0.08f, 0.15f);
            else H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
        }

        // Triggers once, on the first hit that leaves HP under 70. showHat later forces a hit
        // reaction for that hit.
        bool showHat = false;
        if (HP < 70 && !HatPiuPiu)
        {
            showHat = true;
            HatPiuPiu = true;
            // A non-empty OldCloth must have at least four entries, because index 3 is read here.
            if (OldCloth.Length > 0)
            {
                if (OldCloth[3].activeSelf)
                {
                    // Detached to the parent so it can fly off on its own. BoneFly receives the
                    // current height as its floor, and the piece is destroyed after 7 to 15
                    // seconds.
                    OldCloth[3].transform.parent = this.transform.parent;
                    OldCloth[3].GetComponent<BoneFly>().enabled = true;
                    OldCloth[3].GetComponent<BoneFly>().Floor = transform.position.y;

                    Destroy(OldCloth[3], Random.Range(7f, 15f));
                }
            }
        }

        if (this != null)
            if (HP <= 0)
            {
                // Turning the collider off keeps the body out of later linecasts and contacts.
                Collider zcol = GetComponent<Collider>();
                if (zcol)
                {
                    zcol.enabled = false;
                }

                if (UnityHighlight != null)
                    UnityHighlight.gameObject.SetActive(false);
                
                // Human death cry. Skeletons get the shatter sound below instead.
                if (HumanMode) H_Sound_Music.PlayClipAt(Explore.Singletone.Hurt[Random.Range(0, Explore.Singletone.Hurt.Length)], transform.position, 0.5f, 0.08f, 0.25f);

                // Only non-human units pay out on death.
                if (!HumanMode)
                {
                    H_Sound_Music.PlayClipAt(Explore.Singletone.SkelDestroy[Random.Range(0, Explore.Singletone.SkelDestroy.Length)], transform.position, 1f, 0.1f, 0.4f);

                    // Налик за убийство
                    if (Explore.Singletone.FREE_EXPLORE == true)
                    {
                        // Random.Range(10, 20) gives 10 to 19 piastres, which are credited to the
                        // profile and reported to analytics.
                        int few = Random.Range(10, 20);
                        SavesManager.Profile.ChangePiastres(few, true);
                        Analytics.singletone.EventPiastrIn("KillSkeleton", few.ToString());
                    }
                }

                // Shot, human and crab deaths keep a body with a death animation. Skeletons killed
                // in melee shatter into Bones instead.
                if (IsShoot || HumanMode || IsCrabe)
                {
                    if (IsCrabe)
                    {
                        // -1000 marks the crab as dead, so a later hit cannot replay the death
                        // clip.
                        if (ImStandWalkRun != -1000)
                        {
                            ImStandWalkRun = -1000;
                            this.CrabeDeathSound.Play();
                            this.GetComponent<Animation>().Stop();
                            this.GetComponent<Animation>().Play("CRAB_DIE");
                        }
                    }
                    else
                    {
                        // Random.Range(0, 5) picks Death0 to Death4.
                        if (HumanMode) MyAnim.Play("Death" + Random.Range(0, 5).ToString());
                        else MyAnim.SetBool("death", true);
                        // The body stays for 60 seconds.
                        Destroy(this.gameObject, 60);
                        ImStandWalkRun = -1000;
                        // A CapsuleCollider is required on these units, or this line throws.
                        GetComponent<CapsuleCollider>().enabled = false;
                    }

                    AttackPrepear = 0;
                    Attack = 0;

                    // Disabling the component stops Update, and making the body kinematic freezes
                    // it. The crab object itself is not destroyed here.
                    this.enabled = false;
                    MyRigid.isKinematic = true;
                }
                else
                {
                    // Moves cloth pieces onto fixed bones so they fly off together with them.
                    if (Bones.Length > 0)
                    {
                        OldCloth[0].transform.parent = Bones[0].transform;
                        OldCloth[1].transform.parent = Bones[4].transform;
                        OldCloth[2].transform.parent = Bones[3].transform;

                        OldCloth[4].transform.parent = Bones[9].transform;
                        OldCloth[5].transform.parent = Bones[8].transform;

                        OldCloth[6].transform.parent = Bones[12].transform;
                        OldCloth[7].transform.parent = Bones[12].transform;

                        OldCloth[8].transform.parent = Bones[7].transform;
                        OldCloth[9].transform.parent = Bones[6].transform;

                        OldCloth[10].transform.parent = Bones[13].transform;
                    }

                    // Each bone is shown, detached to the unit's parent, given the current height
                    // as its floor, and destroyed after 5 to 30 seconds.
                    for (int i = 0; i < Bones.Length; i++)
                    {
                        Bones[i].SetActive(true);
                        Bones[i].transform.parent = this.transform.parent;
                        Bones[i].GetComponent<BoneFly>().Floor = transform.position.y;

                        Destroy(Bones[i], Random.Range(5f, 30f));
                    }

                    if (IsCrabe == false)
                        Destroy(this.gameObject);
                }
                // Allied deaths during boarding clear the no-deaths flag and cost one rank item,
                // with a chance to get a wounded item back.
                if (Allay && Explore.AbordageMode) //ATTACT DETH SELF
                {
                    Explore.Singletone.NoDeaths = false;
                    // The cast applies to healChance before the multiplication, so a healChance of
                    // 2 gives 10.
                    int QuatHeal = (int)SavesManager.Skills.healChance * 5;

                        // Removes one item of the Rank's A type and shows a -1 notice using the
                        // Wund icon of the same rank.
                        if (Rank == 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1), 3, false, "-1 ");
                        }
                        if (Rank == 2)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund2), 3, false, "-1 ");
                        }
                        if (Rank == 3)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund3), 3, false, "-1 ");
                        }
                        if (Rank == 4)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund4), 3, false, "-1 ");
                        }
                        if (Rank == 5)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 1);
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund5), 3, false, "-1 ");
                        }

                        // With AdvCnfg.PercentKill at 60 and QuatHeal at 10 the roll must beat 50,
                        // which happens 49 times in 100. A higher heal skill lowers the bar and
                        // raises that chance.
                        if (Random.Range(0, 100) > AdvCnfg.PercentKill - QuatHeal)
                        {
                            if (Rank == 1)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1, 0, false);
                            }
                            if (Rank == 2)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1, 0, false);
                            }
                            if (Rank == 3)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 1, 0, false);
                            }
                            if (Rank == 4)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 1, 0, false);
                            }
                            if (Rank == 5)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 1, 0, false);
                            }

                        }
                }
            }
            else
            {
                // A surviving unit that was aiming loses its aim, waits 5 to 10 seconds before the
                // next one and starts a hit reaction. With Ouch false the aim is kept.
                if (ShootAIM != 0 && Ouch)
                {
                    ShootAIM = 0;
                    Shoot = Random.Range(5.0f, 10f);
                    DamageAction = 1;
                }

                // Shots retarget only an idle unit. A melee hit with SwordSound always switches
                // the target to the attacker.
                if (FromWho != null)
                {
                    if (IsShoot && NearestTargArg == null)
                    {
                        NearestTargArg = FromWho;
                    }

                    if (IsShoot == false && SwordSound == true) NearestTargArg = FromWho;
                }

                // This pain sound plays on every surviving hit with Ouch, in addition to the 39%
                // roll above.
                if (this != null && this.gameObject != null && Ouch)
                    if (HumanMode) H_Sound_Music.PlayClipAt(Explore.Singletone.Hurt[Random.Range(0, Explore.Singletone.Hurt.Length)], transform.position, 0.7f, 0.08f, 0.2f);
                    else H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);

                // Runs even when Ouch is false, so every surviving hit spreads the target to
                // nearby same-side units.
                AgrNearest();

                // Shots and the first hit under 70 HP always play a hit reaction. Random.Range(0,
                // 3) picks GetDamage0 to GetDamage2 for humans.
                if (IsShoot || showHat)
                {
                    if (HP > 0 && !IsCrabe && Ouch)
                    {
                        if (HumanMode) MyAnim.SetTrigger("GetDamage" + Random.Range(0, 3).ToString());
                        else MyAnim.SetTrigger("GetDamage");
                        DamageAction = 1;
                        Attack = 0;
                        
                    }
                }
                else
                {
                    // Other hits play a reaction 10% of the time for skeletons and 25% for humans.
                    if ((HP > 0 && !IsCrabe && Ouch) && ((!HumanMode && Random.value < 0.1f) || (HumanMode && Random.value < 0.25f)))
                    {
                        if (HumanMode) MyAnim.SetTrigger("GetDamage" + Random.Range(0, 3).ToString());
                        else MyAnim.SetTrigger("GetDamage");
                        DamageAction = 1;
                        Attack = 0;
                    }
                }
                // Removes any wait left from picking a target, so a hit unit reacts at once.
                Agranimation = 0;


            }

    }

    /// <summary>
    /// Update has no return, so every part below runs on each frame that the component is enabled.
    /// </summary>
    private void Update()
    {
        // 1000 works as far away. The unit search compares candidates against it, and it is
        // overwritten later when there is a target.
        float dstt = 1000;

        // Auto-spawned units vanish when left behind by the player.
        if (AutoSpouned)
        {
            // Squared distance 2.5 equals a real distance of about 1.58.
            if ((transform.position - Explore.Singletone.Personague.position).sqrMagnitude > 2.5f)
            {
                Destroy(gameObject);
            }
        }

        // Once a target is held before boarding ends, this block is skipped and the timer is
        // frozen.
        if (ArgTimer > 0)
        {
            if (NearestTargArg == null || Explore.BoardingFinished)
            {
                ArgTimer -= Time.deltaTime;

                // After boarding ends, this is the distance to the current crew point, which the
                // walk code below uses.
                if (Explore.BoardingFinished && NearestTargArg != null)
                {
                    dstt = (transform.position - NearestTargArg.position).magnitude;
                }

                // After boarding ends, each unit picks a new crew point every 5 to 30 seconds.
                if (Explore.BoardingFinished && ArgTimer <= 0)
                {
                    ArgTimer = Random.Range(5f, 30f);

                    // The int overload excludes the max, so with 5 children the index is 0 to 3.
                    // With one child, Random.Range(0, 0) returns 0.
                    NearestTargArg = T_Core.MyShip.CrewSpounPoints.transform.GetChild(Random.Range(0, T_Core.MyShip.CrewSpounPoints.childCount-1)).transform;
                }


                // Before boarding ends, a target search runs every 0.4 to 1.5 seconds while the
                // unit is idle.
                if (ArgTimer <= 0 && !Explore.BoardingFinished)
                {
                    ArgTimer = Random.Range(0.4f, 1.5f);

                    // Looks for the closest active, living opponent within range. Each closer
                    // candidate found plays the sound, the spread and the trigger again, so one
                    // search can fire them more than once.
                    foreach (Skeleton sk in Explore.AllEnemOrAllay)//Перебераем скелов М8
                    {                       
                        if (sk != null)
                        {
                            if (Allay != sk.Allay && sk != this)
                            {
                                if (sk.gameObject.activeSelf && sk.HP > 0)
                                {
                                    float dst = (transform.position - sk.transform.position).magnitude;//Растояние между
                                    // Because dstt starts at 1000, the first opponent in range is
                                    // always taken, and later ones only if they are closer.
                                    if (dst < dstt)//первый будет самым минимальным меньше 1000
                                    {//каждый проход сравниваем ближайший доступ до убиства е
                                        // With an AgrRadius of 0.5, enemies search 0.5 (1.0 in
                                        // FREE_EXPLORE) and allied units 2.0 in every mode.
                                        if ((!Allay && dst < Explore.AgrRadius && !Explore.Singletone.FREE_EXPLORE) || (!Allay && dst < Explore.AgrRadius * 2 && Explore.Singletone.FREE_EXPLORE) || (Allay && dst < Explore.AgrRadius * 4))
                                        {
                                            dstt = dst;
                                            NearestTargArg = sk.transform;

                                            if (!HumanMode)
                                            {
                                                // During boarding, Random.Range(0, 100) > 80 growls
                                                // on 19 of 100 picks. Elsewhere every pick growls.
                                                if (Explore.AbordageMode)//AGR SOUND
                                                {
                                                    if (Random.Range(0, 100) > 80)
                                                        H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                                                }
                                                else H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                                            }

                                            AgrNearest();  //----- offitialy agrrrr                                                          

                                            if (!HumanMode)
                                                if (HP > 0)
                                                    MyAnim.SetTrigger("Agr");

                                            if (!HumanMode)
                                            {
                                                Agranimation = Random.Range(0.8f, 1.1f);
                                            }
                                        }
                                    }


                                }

                            }
                        }
                    }
                    // The player is checked after the units and is taken only by enemies, only if
                    // closer than the best unit and only while UI_HP is above 0.
                    float iestoTest = (transform.position - Explore.Singletone.Personague.position).magnitude;
                    if (Allay == false && iestoTest < dstt)
                    {
                        // The same radius rule as for units: AgrRadius, doubled in FREE_EXPLORE.
                        if ((iestoTest < Explore.AgrRadius && Explore.Singletone.UI_HP.value > 0 && !Explore.Singletone.FREE_EXPLORE) || 
                            (iestoTest < Explore.AgrRadius * 2 && Explore.Singletone.UI_HP.value > 0 && Explore.Singletone.FREE_EXPLORE))
                        {
                            dstt = iestoTest;
                            NearestTargArg = Explore.Singletone.Personague;

                            if (!HumanMode)
                            {
                                if (Explore.AbordageMode)//AGR SOUND
                                {
                                    if (Random.Range(0, 100) > 80)
                                        H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                                }
                                else H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.4f);
                            }

                            AgrNearest();  //----- offitialy agrrrr                                                          

                            if (!HumanMode)
                                if (HP > 0 && !IsCrabe)
                                    MyAnim.SetTrigger("Agr");

                            if (!HumanMode && !IsCrabe)
                            {
                                Agranimation = Random.Range(0.8f, 1.1f);
                            }
                        }
                    }

                }
            }
        }

        //---------------if player dead need reset target---------------//
        if (Explore.BoardingFinished == false && (NearestTargArg != null && HP > 0))
        {
            // Distance to the target, used by the melee reach check and by the walk and run choice
            // further down.
            dstt = (transform.position - NearestTargArg.position).magnitude;

            if (NearestTargArg != null)
            {
                // A Skeleton target counts as dead at HP <= 0. Any other target, such as the
                // player, counts as dead when UI_HP is at or below 0.
                if ((NearestTargArg.GetComponent<Skeleton>() != null && NearestTargArg.GetComponent<Skeleton>().HP <= 0) ||
                        (NearestTargArg.GetComponent<Skeleton>() == null && Explore.Singletone.UI_HP.value <= 0))
                {
                    NearestTargArg = null;

                    // Re-arms the frozen search so it runs within about one frame.
                    ArgTimer = 0.01f;

                    Agranimation = 0;
                }
            }
        }
        //--------------------------------------------------------------//

        if (Explore.AbordageMode == false && Explore.ExploreMode == true && Allay && Explore.Level_Type != 7 && NearestTargArg != null)
        {
            // Checked every frame, so a target that crosses z 2.97 later is also dropped.
            if (NearestTargArg.position.z > 2.97f)
            {
                NearestTargArg = null;
            }
        }

        // The branches form an else-if chain, so only one runs per frame: win pose, then hit
        // reaction, block, attack, and finally movement for living units.
        if (Victory > 0)
        {
            if (HumanMode == false || IsCrabe) Victory = 0;
            // The exact value 1 holds only on the first frame, since frame time is added right
            // after. Random.Range(1, 4) picks HQ_Win1 to HQ_Win3.
            if (Victory == 1)
            {
                Z = Random.Range(1, 4);
                MyAnim.Play("HQ_Win" + Z.ToString());
                ImStandWalkRun = 888;
            }
            Victory += Time.deltaTime;
            // The pose ends after 1.2 seconds, once the clip is past 90%.
            if (Victory > 1.2f)
            {
                if (MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                    Victory = 0;
            }
        }
        else
        if (DamageAction > 0)
        {
            // A hit reaction cancels a block in progress.
            BlockAction = 0;
            if (IsCrabe) DamageAction = 0;
            // Started on the first frame after DamageIt set it to 1. Humans play one of Hited (0)
            // to Hited (11).
            if (DamageAction == 1)
            {
                if (HumanMode == false) MyAnim.SetTrigger("GetDamage");
                else
                {
                    // Random.Range(0, 12) gives 0 to 11.
                    Z = Random.Range(0, 12);
                    MyAnim.Play("Hited (" + Z.ToString() + ")");
                }
                ImStandWalkRun = 777;
            }
            DamageAction += Time.deltaTime;
            // Pushed backward during the first half of the clip. The speed is scaled by frame
            // time.
            if(MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
                MyRigid.velocity = -transform.forward * 1.3f * Time.deltaTime;
            // Lasts at least 1.6 seconds, then ends once the clip is past 90%.
            if (DamageAction > 1.6f)
            {
                if (MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                    DamageAction = 0;
            }
        }
        else
        if (BlockAction > 0)
        {
            // Humans play one of Block (0) to Block (15) and a BlockHit trigger, with sparks,
            // sound and a light flash.
            if (BlockAction == 1)
            {
                if (HumanMode == false) MyAnim.SetTrigger("Block");
                else
                {
                    // Random.Range(0, 16) gives 0 to 15.
                    Z = Random.Range(0, 16);
                    MyAnim.Play("Block (" + Z.ToString() + ")");
                }
                H_Sound_Music.PlayClipAt(Explore.Singletone.BlockHit[Random.Range(0, Explore.Singletone.BlockHit.Length)], transform.position, 0.88f, 0.1f, 0.6f);
                if (HP > 0)
                    MyAnim.SetTrigger("BlockHit");
                BlockSparks.Play();
                H_light.PutLight(BlockSparks.transform.position, 0.476f, 3, H_light.colorSparks);
                ImStandWalkRun = 101;
            }
            BlockAction += Time.deltaTime;
            // The unit keeps sliding back for the whole block.
            MyRigid.velocity = -transform.forward * 1.2f * Time.deltaTime;
            // Lasts at least 1.6 seconds, then ends once the clip is past 60%.
            if (BlockAction > 1.6f)
            {
                if (MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.6f)
                    BlockAction = 0;
            }
        }
        else
        if (Attack > 0)
        {
            // Start of a swing. A shout plays on 69 of 100 swings, and the animation is chosen by
            // unit type.
            if (Attack == 1)
            {
                if (Random.Range(0, 100) > 30)
                {
                    if (HumanMode == false)
                        H_Sound_Music.PlayClipAt(Explore.Singletone.SkelHrrr[Random.Range(0, Explore.Singletone.SkelHrrr.Length)], transform.position, 0.7f, 0.1f, 0.5f);
                    else H_Sound_Music.PlayClipAt(Explore.Singletone.Might[Random.Range(0, Explore.Singletone.Might.Length)], transform.position, 0.8f, 0.1f, 0.4f);
                }
                if (IsCrabe)
                    this.GetComponent<Animation>().Play("CRAB_Attack");
                else
                if (HumanMode)
                {
                    // Random.Range(0, 36) picks HQ_A (0) to HQ_A (35). Attack jumps to 1.8, which
                    // shortens the human timeline.
                    Z = Random.Range(0, 36);
                    MyAnim.Play("HQ_A (" + Z.ToString() + ")");
                    Attack = 1.8f;
                }
                else
                    MyAnim.SetTrigger("Attack1");
                ImStandWalkRun = 555;
            }
            // Keeps the previous value so the checks below fire only on the frame that crosses a
            // threshold.
            float FollowAttack = Attack;
            Attack += Time.deltaTime;

            // Humans lunge at 0.5, 0.8 or 1.5 times 1.2 depending on the variant. Every other
            // variant gets 0, which holds the unit still for the swing.
            if (HumanMode)
            {
                float mult = 0;
                if (Z == 2 || Z == 3 || Z == 5 || Z == 8 || Z == 12 || Z == 13 || Z == 14 || Z == 16 || Z == 17 || Z == 18 || Z == 19 || Z == 23 || Z == 24 || Z == 25 || Z == 26)
                    mult = 0.5f;
                if (Z == 11 || Z == 21 || Z == 22 || Z == 27 || Z == 28)
                    mult = 0.8f;
                if (Z == 1 || Z == 4)
                    mult = 1.5f;
                // The speed is scaled by frame time and set anew each frame.
                MyRigid.velocity = transform.forward * mult * 1.2f * Time.deltaTime;
            }
            // Crabs end at 2.2 whatever their clip is doing.
            if (IsCrabe)
            {
                if (Attack > 2.2f) Attack = 0;
            }
            else
                if (Attack > 1.8f && HumanMode == false || Attack > 2.6f && HumanMode == true)
            {
                // Skeletons past 1.8 and humans past 2.6 end the swing once the clip is past 95%.
                if (MyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f)
                    Attack = 0;
            }
            // Caps any swing at 5 whatever the animation state.
            if (Attack > 5)
                Attack = 0;

            // Swing sound. For humans, who start at 1.8, it plays on the first frame; for
            // skeletons it plays 0.8 seconds in.
            if (FollowAttack <= 1.8f && Attack > 1.8f)
            {
                H_Sound_Music.PlayClipAt(Explore.Singletone.SwordWhoos[Random.Range(0, Explore.Singletone.SwordWhoos.Length)], transform.position, 0.4f, 0.1f, 0.4f);
            }
            // Hit moment: crossing 2.3 for non-crabs and 1.8 for crabs, so a crab hits 0.8 seconds
            // after starting at 1.
            if ((IsCrabe == false && FollowAttack <= 2.3f && Attack > 2.3f) || (IsCrabe == true && FollowAttack <= 1.8f && Attack > 1.8f))
            {
                if (IsCrabe)
                {
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[Random.Range(1, 5)], transform.position, 1f, 0.5f, 1.2f);
                }

                // Melee reach is 0.082, or 0.14 for crabs, measured with the dstt from earlier
                // this frame.
                if ((IsCrabe == false && dstt < 0.082f) || (IsCrabe == true && dstt < 0.14f))
                {
                    // A target without a Skeleton component, which includes the player, takes the
                    // player damage branch below.
                    if (NearestTargArg != null && NearestTargArg.GetComponent<Skeleton>() != null)
                    {
                        if (NearestTargArg.GetComponent<Skeleton>().Allay != Allay)
                        {
                            // Allied humans deal ConfigPanel.__AbordDamage_min to
                            // __AbordDamage_max with the max excluded, plus 3 while totem buff 7
                            // is active. Enemy humans deal 7 to 14 and skeletons 25 to 42, both
                            // times difficulty.
                            if (HumanMode)
                            {
                                if (Allay)
                                {
                                    int lolo = UnityEngine.Random.Range(ConfigPanel.__AbordDamage_min, ConfigPanel.__AbordDamage_max);

                                    if (SavesManager.Profile.totemBuffs[7].Get() > 0)
                                    {
                                        lolo += 3;
                                    }

                                    NearestTargArg.GetComponent<Skeleton>().DamageIt(lolo, false, true, transform);
                                }
                                else
                                    NearestTargArg.GetComponent<Skeleton>().DamageIt(UnityEngine.Random.Range(7f, 14f) * SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty, false, true, transform);
                            }
                            else NearestTargArg.GetComponent<Skeleton>().DamageIt(Random.Range(25f, 42f) * SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty, false, true, transform);
                        }
                    }
                    else
                    {
                        // A difficulty of 0 counts as 0.5 here, so player damage is never zeroed
                        // by it.
                        float dff = SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
                        if (dff == 0) dff = 0.5f;
                        // Humans deal 10 to 18 × difficulty × DmgBuff and skeletons 14 to 29 ×
                        // difficulty: at difficulty 1 a skeleton deals 14 to 29.
                        if (HumanMode) Explore.Singletone.DamagePlayer(Random.Range(10f, 18f) * dff * DmgBuff, false);
                        else Explore.Singletone.DamagePlayer(Random.Range(14f, 29f) * dff, false);
                    }
                }
            }
        }
        else if (HP > 0)
        {
            // Without a target the unit switches to its stand pose once and keeps only its yaw.
            if (NearestTargArg == null)
            {
                if (ImStandWalkRun != 0)
                {
                    if (IsCrabe == false)
                    {
                        if (HumanMode) MyAnim.Play("Sword_stand", 0, Random.Range(0, 0.9f));
                        else MyAnim.SetTrigger("Stand");
                    }
                    ImStandWalkRun = 0;
                }

                // Clears any pitch or roll left from physics.
                float angl = transform.rotation.eulerAngles.y;
                transform.rotation = Quaternion.Euler(0, angl, 0);


            }
            else
            if (NearestTargArg != null)
            {
                // Aim point. In explore mode it may be replaced by one of three fixed waypoints.
                Vector3 lookAt = NearestTargArg.position;

                // True while heading to a waypoint. This blocks aiming and shooting below.
                bool isBackTemple = false;
                // Waypoints are only used outside boarding, in explore mode.
                if (!Explore.AbordageMode && Explore.ExploreMode)
                {
                    Vector3 LookPointBack = new Vector3(-0.22f, 0.0254f, 1.244f);
                    Vector3 LookPointLeft = new Vector3(-0.4964f, 0.085f, 1.977f);
                    Vector3 LookPointRight = new Vector3(0.2514f, 0.085f, 1.977f);

                    // Squared distances throughout. The 0.005 bias makes a waypoint less likely to
                    // be chosen when the target is already close.
                    float distSelf = (transform.position - lookAt).sqrMagnitude + 0.005f;

                    float distBack = (transform.position - LookPointBack).sqrMagnitude;
                    float distFromSelfToBack = (lookAt - LookPointBack).sqrMagnitude;

                    float distLeft = (transform.position - LookPointLeft).sqrMagnitude;
                    float distFromSelfToLeft = (lookAt - LookPointLeft).sqrMagnitude;

                    float distRight = (transform.position - LookPointRight).sqrMagnitude;
                    float distFromSelfToRight = (lookAt - LookPointRight).sqrMagnitude;

                    // A waypoint is used when the target is farther than both the waypoint and the
                    // waypoint-to-target leg. Left and right are chosen by the shorter total path.
                    // It is dropped once within about 0.055 (squared 0.003), or 0.045 for the
                    // right point (0.002).
                    if (distBack > 0.003f && distSelf > distBack && distSelf > distFromSelfToBack)
                    {
                        lookAt = LookPointBack;
                        isBackTemple = true;
                    }
                    else
                    if (distLeft > 0.003f && distSelf > distLeft && distSelf > distFromSelfToLeft && distLeft + distFromSelfToLeft < distRight + distFromSelfToRight)
                    {
                        lookAt = LookPointLeft;
                        isBackTemple = true;
                    }
                    else
                    if (distRight > 0.002f && distSelf > distRight && distSelf > distFromSelfToRight && distLeft + distFromSelfToLeft > distRight + distFromSelfToRight)
                    {
                        lookAt = LookPointRight;
                        isBackTemple = true;
                    }
                }

                float angl = transform.rotation.eulerAngles.y;
                // 57.29578 is 180/π, which turns the angle from radians into degrees, and 180 is
                // then added.
                float toAngle = H_math.GetAngle2D(transform.position.x, transform.position.z, lookAt.x, lookAt.z) * 57.29578f + 180;
                // Crabs walk mainly along transform.right, so their facing is offset by 90
                // degrees.
                if (IsCrabe) toAngle -= 90;
                // While unsticking and not aiming, the unit veers 110 degrees to one side for up
                // to 1.8 seconds.
                if (ShootAIM == 0 && UnStuckTimer > 0)
                {
                    UnStuckTimer -= Time.deltaTime;
                    if (UnStuckDirection) toAngle -= 110; else toAngle += 110;
                }

                // Eases angl toward toAngle, so turning is spread over frames.
                H_math.AngularFlow_GRAD(ref angl, toAngle, 1, 2, false);

                transform.rotation = Quaternion.Euler(0, angl, 0);



                //----------SOUND IDLE------------//
                if (HumanMode == false)
                { 
                    // Growls every 2 to 2.4 seconds while a non-human unit has a target. One float
                    // argument makes this the float overload.
                    if (IdleSnd < 0)
                    {
                        H_Sound_Music.PlayClipAt(Explore.Singletone.SkelIdle[Random.Range(0, Explore.Singletone.SkelIdle.Length)], transform.position, Random.Range(0.6f, 0.75f), 0.05f, 0.6f);
                        IdleSnd = Random.Range(2, 2.4f);
                    }
                    else IdleSnd -= Time.deltaTime;
                }
         
                // Runs only while footstepFreq has been drained below zero by moving.
                if (footstepFreq < 0)
                {
                    footstepFreq = 0.2f;

                    if (Explore.AbordageMode)
                    {
                        if (Random.Range(0, 100) > 30)
                            H_Sound_Music.PlayClipAt(Explore.Singletone.FootstepBoarding[Random.Range(0, Explore.Singletone.FootstepBoarding.Length)], transform.position, Random.Range(0.15f, 0.25f), 0.2f, 0.5f);
                    }
                    else
                    if (HumanMode == false)
                        H_Sound_Music.PlayClipAt(Explore.Singletone.SkelStep[Random.Range(0, Explore.Singletone.SkelStep.Length)], transform.position, Random.Range(0.3f, 0.4f), 0.2f, 0.65f);
                    else //FOOT STEP SOUND
                        H_Sound_Music.PlayClipAt(Explore.Singletone.Footstep[Random.Range(0, Explore.Singletone.Footstep.Length)], transform.position, Random.Range(0.3f, 0.5f), 0.2f, 0.65f);
                }


                // Before boarding ends, units wait, aim, fight and chase. Afterwards non-crabs
                // only walk to their crew point.
                if (!Explore.BoardingFinished)
                {
                    if (Agranimation >= 0)
                    {
                        Agranimation -= Time.deltaTime;
                    }
                    else if (ShootAIM != 0 && isBackTemple == false)
                    {
                        // Aiming needs the wait to be over and no waypoint in use. The AIM trigger
                        // fires once when the state changes to 4.
                        if (ImStandWalkRun != 4)
                            if (HP > 0)
                            {
                                ImStandWalkRun = 4;
                                MyAnim.SetTrigger("AIM");//WARNING
                            }

                        // The shot fires on the frame the aim time runs out.
                        ShootAIM -= Time.deltaTime;
                        if (ShootAIM <= 0)
                        {
                            ShootAIM = 0;
                            // The last shot zeroes Shoot, which stops further aiming.
                            Shoots--;
                            if (Shoots == 0) Shoot = 0;

                            ShootPFX.Play();

                            //SOUND
                            H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingShoot[Random.Range(0, T_Core.MySelf.BoardingShoot.Length)], ShootPFX.transform.position, Random.Range(0.6f, 0.8f), 0.2f, 0.65f);
                            H_light.PutLight(ShootPFX.transform.position, 0.595f, 5, H_light.colorGunFire);

                            // Without a target the trail keeps its last rotation, and the linecast
                            // below still uses that rotation.
                            if (NearestTargArg != null)
                            {
                                Explore.Singletone.BulletTrail.transform.position = ShootPFX.transform.position;
                                // Aim offset (±0.1, 0.03 to 0.17, ±0.1) × 0.238 gives up to ±0.024
                                // sideways and 0.007 to 0.040 upward. Forward points from the
                                // target back toward the muzzle.
                                Explore.Singletone.BulletTrail.transform.rotation = Quaternion.LookRotation(ShootPFX.transform.position - (NearestTargArg.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(0.03f, 0.17f), Random.Range(-0.1f, 0.1f)) * Scaler));
                                Explore.Singletone.BulletTrail.transform.Translate(-Explore.Singletone.BulletTrail.transform.forward * 0.6f * Scaler, Space.Self);
                                Explore.Singletone.BulletTrail.Play();
                            }
                            //----------------------- cube hit fx PARTICLES
                            if (Physics.Linecast(ShootPFX.transform.position, ShootPFX.transform.position - Explore.Singletone.BulletTrail.transform.forward * 10.5f * Scaler, out RaycastHit hit))
                            {
                                // The effect is lifted slightly off the surface along the hit
                                // normal.
                                Explore.Singletone.BulletHit.transform.position = hit.point + hit.normal * 0.01f * Scaler;
                                Explore.Singletone.BulletHit.Play();
                                H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingHit[Random.Range(0, T_Core.MySelf.BoardingHit.Length)], hit.point, 1, 0.3f, 0.8f);
                                // Shots hurt opposing units only. Allied shots deal 25 on
                                // Level_Type 7 and ConfigPanel.__AbordReload elsewhere, and enemy
                                // shots deal 20.
                                if (hit.collider.GetComponent<Skeleton>() != null && hit.collider.GetComponent<Skeleton>().Allay != Allay)
                                {
                                    if (Allay)
                                    {
                                        if (Explore.Level_Type == 7) hit.collider.GetComponent<Skeleton>().DamageIt(25, true, false, transform);
                                        else hit.collider.GetComponent<Skeleton>().DamageIt(ConfigPanel.__AbordReload, true, false, transform);
                                    }
                                    else hit.collider.GetComponent<Skeleton>().DamageIt(20, true, false, transform);
                                }
                                else
                                if (hit.collider.transform == Explore.Singletone.Personague)
                                {
                                    // An allied shot that hits the player deals 7. An enemy shot
                                    // deals 20 × DmgBuff.
                                    if (Allay) Explore.Singletone.DamagePlayer(7f, true);
                                    else Explore.Singletone.DamagePlayer(20f * DmgBuff, true);
                                }
                                else
                                if (hit.collider.gameObject.name[0] == 'B' && hit.collider.gameObject.name[1] == 'O' && hit.collider.gameObject.name[2] == 'C')
                                {
                                    // Names starting with BOC explode: the object is hidden, which
                                    // also removes it from later casts, and an effect, light,
                                    // shake and sound follow.
                                    Instantiate(Explore.Singletone.ExplosionPrefab, hit.collider.transform.position, H_math.ZeroAngle);
                                    hit.collider.gameObject.SetActive(false);
                                    H_light.PutLight(hit.collider.transform.position + Vector3.up * 0.01f, 0.595f, 5, H_light.colorBarrelExplosion);

                                    // Splash damage of 70 in radius 0.15 applies only while there
                                    // is no exit area and boarding has not ended.
                                    if (Explore.Singletone.ExitAreaInited == null)
                                        if (Explore.BoardingFinished == false)
                                            Explore.Singletone.SplashDamage(hit.collider.transform.position, 0.15f, 70);

                                    // Outside boarding, FoliageReactOnIt[1] is also moved to the
                                    // blast.
                                    if (Explore.Singletone.ExitAreaInited == null)
                                        if (Explore.BoardingFinished == false)
                                            if (Explore.AbordageMode == false)
                                                Explore.Singletone.FoliageReactOnIt[1].transform.position = hit.collider.transform.position;

                                    H_camera.ShakeOnce();
                                    H_Sound_Music.PlayClipAt(Explore.Singletone.Explosions[Random.Range(0, Explore.Singletone.Explosions.Length)], hit.collider.transform.position, 1, 0.4f, 2);
                                }
                            }
                        }
                    }
                    else if (Attack == 0 && HP > 0)
                    {
                        // Runs beyond 0.124 unless ImOnlyWalk is set. Otherwise the walk branch
                        // takes any distance above the stop distance.
                        if (dstt > 0.124f && ImOnlyWalk == false)
                        {
                            if (DontMove == false)
                            {
                                if (ImStandWalkRun != 2)
                                {
                                    MyAnim.SetTrigger("Run");
                                    ImStandWalkRun = 2;
                                }
                                // Run speed is 0.6 × 0.238 = 0.143 for skeletons and 0.7 × 0.238 =
                                // 0.167 for humans.
                                if (HumanMode == false)
                                    MyRigid.velocity = transform.forward * 0.6f * Scaler;
                                else MyRigid.velocity = transform.forward * 0.7f * Scaler;
                                footstepFreq -= 0.5f * Time.deltaTime;
                            }
                            else
                            if (ImStandWalkRun != 0)
                            {
                                // A DontMove unit plays its stand pose once instead of running.
                                if (IsCrabe)
                                    this.GetComponent<Animation>().Play("CRAB");
                                else MyAnim.SetTrigger("Stand");
                                ImStandWalkRun = 0;
                            }
                        }
                        else if ((IsCrabe == false && dstt > 0.061f) || (IsCrabe == true && dstt > 0.1f))
                        {
                            // Walks between the stop distance (0.061, or 0.1 for crabs) and the
                            // run distance, or at any distance for ImOnlyWalk units.
                            if (DontMove == false)
                            {
                                if (ImStandWalkRun != 1)
                                {
                                    if (IsCrabe)
                                        this.GetComponent<Animation>().Play("CRAB_MOVE_LOOP");
                                    else MyAnim.SetTrigger("Walk");
                                    ImStandWalkRun = 1;
                                }

                                // Crabs move mostly sideways at 0.1876 with a slight backward
                                // drift and shake the camera each frame. Skeletons walk at 0.048
                                // and humans at 0.071.
                                if (IsCrabe)
                                {
                                    MyRigid.velocity = -transform.forward * 0.0376f + transform.right * 0.1876f;
                                    H_camera.ShakeRegular(2);
                                }
                                else
                                    if (HumanMode == false)
                                    MyRigid.velocity = transform.forward * 0.2f * Scaler;
                                else MyRigid.velocity = transform.forward * 0.3f * Scaler;

                                footstepFreq -= 0.2f * Time.deltaTime;
                            }
                            else
                            if (ImStandWalkRun != 0)
                            {
                                if (IsCrabe)
                                    this.GetComponent<Animation>().Play("CRAB");
                                else MyAnim.SetTrigger("Stand");
                                ImStandWalkRun = 0;
                            }
                        }

                        // The stuck check runs only outside the stop distance, where the unit is
                        // trying to move.
                        if ((IsCrabe == false && dstt > 0.061f) || (IsCrabe == true && dstt > 0.1f))
                        {
                            // Less than 0.0007 moved since last frame counts as stuck.
                            if ((transform.position - prevCrd).magnitude < 0.0007f)
                            {
                                if (DontMove == false)
                                    StuckTimer += Time.deltaTime;
                                // A new unstick starts only after the previous 1.8 seconds have
                                // run out.
                                if (StuckTimer >= 0.7f && UnStuckTimer <= 0)
                                {
                                    StuckTimer = 0;
                                    UnStuckTimer = 1.8f;
                                    UnStuckDirection = Random.value < 0.5f;
                                }
                            }
                            else
                            {
                                StuckTimer = 0;
                            }

                            prevCrd = transform.position;
                        }
                        else
                        {
                            // Within the stop distance: reset the stuck state, stand, and count
                            // down to a swing.
                            StuckTimer = 0;

                            prevCrd = transform.position;

                            if (ImStandWalkRun != 0)
                            {
                                if (IsCrabe)
                                    this.GetComponent<Animation>().Play("CRAB");
                                else MyAnim.SetTrigger("Stand");
                                ImStandWalkRun = 0;
                            }

                            // When AttackPrepear drops below zero, Attack = 1 starts the swing
                            // branch on the next frame.
                            AttackPrepear -= Time.deltaTime;
                            if (AttackPrepear < 0)
                            {
                                if (HumanMode)
                                    AttackPrepear = Random.Range(0.5f, 1.4f);
                                else AttackPrepear = Random.Range(0.1f, 0.8f);
                                // The swing then lands on whatever is inside reach at its hit
                                // moment.
                                Attack = 1;
                            }
                        }


                        // Shot timing does not depend on distance, so HumanMode units may start
                        // aiming at any range. The countdown pauses while they are already aiming.
                        if (Shoot != 0 && HumanMode == true)
                        {
                            if (ImStandWalkRun != 4)
                                if (Shoots > 0)
                                {
                                    // Also needs at least one shot left.
                                    Shoot -= Time.deltaTime;
                                    if (Shoot <= 0)
                                    {
                                        // The next delay is 15 to 20 seconds, or 2.5 to 4 seconds
                                        // with FastReload. The aim itself lasts 0.7 to 1.8
                                        // seconds.
                                        Shoot = Random.Range(15f, 20f);
                                        MyAnim.SetTrigger("AIM");//WARNING
                                        ShootAIM = Random.Range(0.7f, 1.8f);
                                        if (FastReload) Shoot = Random.Range(2.5f, 4f);
                                        ImStandWalkRun = 4;
                                    }
                                }
                        }
                    }
                }
                else if (!IsCrabe)
                {
                    // After boarding ends, the unit walks (UnarmWalk for humans) until within
                    // 0.075 of its crew point, then idles.
                    if (dstt > 0.075f)
                    {
                        if (ImStandWalkRun != 10)
                        {
                            if (HumanMode)
                                MyAnim.SetTrigger("UnarmWalk");
                            else MyAnim.SetTrigger("Walk");
                            ImStandWalkRun = 10;
                        }
                        if (HumanMode == false)
                            MyRigid.velocity = transform.forward * 0.2f * Scaler;
                        else MyRigid.velocity = transform.forward * 0.3f * Scaler;
                        footstepFreq -= 0.2f * Time.deltaTime;

                        //-------UNSTUCK SYSTEM------
                        if ((transform.position - prevCrd).magnitude < 0.0007f)
                        {
                            // This unstick check ignores DontMove, unlike the one above.
                            StuckTimer += Time.deltaTime;
                            if (StuckTimer >= 0.7f && UnStuckTimer <= 0)
                            {
                                StuckTimer = 0;
                                UnStuckTimer = 1.8f;
                                UnStuckDirection = Random.value < 0.5f;
                            }
                        }
                        else
                        {
                            StuckTimer = 0;
                        }

                        prevCrd = transform.position;
                        //--------------------------
                    }
                    else
                    {
                        // Close enough: clear the stuck state and play Idle once.
                        StuckTimer = 0;

                        prevCrd = transform.position;

                        if (ImStandWalkRun != 12)
                        {
                            MyAnim.SetTrigger("Idle");
                            ImStandWalkRun = 12;
                        }
                    }
                }
            }
        }

        // Lowered by frame time each frame and held at 0.
        DamageItFromPlayer -= Time.deltaTime;
        if (DamageItFromPlayer <= 0)
        {
            DamageItFromPlayer = 0;
        }

        //----------------SET Z-COORD-----------------//
        if(this != null)
        {
            // Crabs pass an offset of 0.019 and false. All other units pass 0.
            if (!IsCrabe)
            {
                Explore.Singletone.SetZcoord(transform, 0);
            }
            else
            {
                Explore.Singletone.SetZcoord(transform, 0.019f, false);
            }
        }
            
        //-----------------------------------------------------------//
    }
}
