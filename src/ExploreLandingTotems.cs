/*
 * Runs one randomly chosen land mission on an additively loaded island scene. Prepare picks
 * Explore.Level_Type and sets up the UI, props, structures, traps, foliage, enemies and the parked
 * ship. Update then checks the escape point, charges the two totems, and runs a type-specific win
 * check about twice a second. UpdateBackgroundMechanics runs the type 8 fort barrage and opens the
 * gates once the player reaches the exit area spawned on victory. GenerateFoliage fills new_azt,
 * which CheckInAztec reads to reject spawn points, so structures must exist before enemies are
 * placed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The public Transforms may be assigned in the Inspector. Prepare looks up by scene object name
/// only the ones still left null.
/// </summary>
public class ExploreLandingTotems : AbstractExploreLogic
{
    /// <summary>
    /// Explore.Singletone, cached by Prepare. Both update methods dereference it, so Prepare must
    /// run before either of them.
    /// </summary>
    private Explore explore;

    /// <summary>
    /// First root object of the LOCATION_LAND scene. It is the parent of most spawned props, and
    /// the win check in Update waits until it is set.
    /// </summary>
    private GameObject mainland;

    /// <summary>
    /// Structure instances placed by GenerateFoliage, indexed by placement slot. Slots that are
    /// never filled stay null, and CheckInAztec skips them.
    /// </summary>
    GameObject[] new_azt = new GameObject[8];

    /// <summary>
    /// GenerateFoliage keeps low and mid plants of its first band out of a small radius around this
    /// point. Found by the name FireCamp when unassigned.
    /// </summary>
    public Transform fire_camp;

    /// <summary>
    /// Left totem. Prepare shows the totem HUD only when this is set, and Update deactivates it
    /// when its charge reaches the last stage.
    /// </summary>
    public Transform tot_spoun1;

    /// <summary>
    /// Right totem, charged the same way as the left one through explore.TotemR.
    /// </summary>
    public Transform tot_spoun2;

    /// <summary>
    /// Escape point. Update ends the landing when the player stands within 0.05 units of it.
    /// </summary>
    public Transform escaper;

    /// <summary>
    /// Seconds counted toward the next fort volley; a volley starts once it passes 8. Prepare
    /// starts it at 3, so the first volley comes about 5 s into a type 8 mission.
    /// </summary>
    private float fort_shoot_us_timer;

    /// <summary>
    /// Countdown to the next follow-up shot of the current volley, rearmed to 0.15 to 0.6 s after
    /// each shot.
    /// </summary>
    private float fort_shoot_us_sub_timer = 0f;

    /// <summary>
    /// Follow-up shots left in the current volley, set to 3 or 4 when a volley starts.
    /// </summary>
    private int fort_shoot_us_count = 0;

    /// <summary>
    /// Break state of the left link: 0 intact, 1 after its first 20 pieces fell, 2 after pieces 20
    /// to 35 fell as well. If either side reaches 2, EnaTotPow is passed false.
    /// </summary>
    private int tot_destr_step_l = 0;

    /// <summary>
    /// Break state of the right link, using the same 0, 1, 2 steps as tot_destr_step_l.
    /// </summary>
    private int tot_destr_step_r = 0;

    /// <summary>
    /// Accumulates frame time so the win check in Update runs once each time it passes 0.5 s.
    /// </summary>
    private float timer_check_win = 0f;

    /// <summary>
    /// Exit area spawned on victory. UpdateBackgroundMechanics opens the gates and destroys it when
    /// the player reaches it, after which it compares equal to null.
    /// </summary>
    private GameObject DoorOpenAreaInited;

    /// <summary>
    /// Per-scene mission data taken from the mainland root. It supplies layouts, backgrounds, trap
    /// prefabs, structure variants, totem links and fort pieces.
    /// </summary>
    private TotemsMissionAdditionalData additionalData;

    /// <summary>
    /// Returns null until Prepare has loaded the scene and stored its first root object.
    /// </summary>
    public override GameObject GetMainLand()
    {
        return mainland;
    }

    /// <summary>
    /// Coroutine that sets up a mission. The scene load is its only yield, so everything after it
    /// runs in the same frame once loading finishes. The order matters: the scene must be loaded
    /// before the name lookups, GenerateFoliage must fill new_azt before enemies are placed, and
    /// the skeleton cache is gathered after they spawn.
    /// </summary>
    public override IEnumerator Prepare(TerrianIniter currentIsland_)
    {
        explore = Explore.Singletone;
        // The arena UI is hidden while the land mission runs.
        explore.ArenaUI.SetActive(value: false);
        // Half the time a type from 0 to 3, otherwise from 5 to 8. Integer Random.Range excludes
        // its maximum, so type 4 is never chosen here.
        if (UnityEngine.Random.value > 0.5f)
        {
            Explore.Level_Type = UnityEngine.Random.Range(0, 4);
        }
        else
        {
            Explore.Level_Type = UnityEngine.Random.Range(5, 9);
        }
        // Stored on the Explore singleton and read back below to find the loaded scene by name.
        explore.mainlandScene = "LOCATION_LAND";
        // Additive load keeps the current scenes loaded. The coroutine resumes only after the
        // async operation completes.
        yield return SceneManager.LoadSceneAsync(explore.mainlandScene, LoadSceneMode.Additive);
        Scene sceneByName = SceneManager.GetSceneByName(explore.mainlandScene);
        // A scene that is not loaded is only logged here, and setup continues.
        if (!sceneByName.isLoaded)
        {
            UnityEngine.Debug.LogError("exploreSceneNotLoaded");
        }
        // Making the island scene active means later Instantiate calls without a parent, such as
        // the enemy skeletons, end up in this scene.
        SceneManager.SetActiveScene(sceneByName);
        // Expects the scene's first root object to carry TotemsMissionAdditionalData, because
        // every later additionalData access depends on it.
        mainland = sceneByName.GetRootGameObjects()[0];
        additionalData = mainland.GetComponent<TotemsMissionAdditionalData>();
        // Inspector references are kept. Each name lookup needs its object to exist in a loaded
        // scene, or reading .transform on the result fails.
        if (fire_camp == null)
        {
            fire_camp = GameObject.Find("FireCamp").transform;
        }
        if (tot_spoun1 == null)
        {
            tot_spoun1 = GameObject.Find("Totem1").transform;
        }
        if (tot_spoun2 == null)
        {
            tot_spoun2 = GameObject.Find("Totem2").transform;
        }
        if (escaper == null)
        {
            escaper = GameObject.Find("EscapeLand").transform;
        }
        // Reset the static quest counters that the win check in Update reads. LandFortHP starts at
        // 100 so the type 8 bar begins full.
        Explore.LandQwestKeys = 0;
        Explore.LandQwestWaves = 0;
        Explore.LandFortHP = 100;
        // Cleared so a type 2 mission looks up its FireTrail objects again instead of keeping
        // references from an earlier run.
        temp_array = null;
        // The fort timer and volley state start fresh; at 3 s already counted, the first volley
        // fires about 5 s in.
        fort_shoot_us_timer = 3f;
        fort_shoot_us_sub_timer = 0f;
        fort_shoot_us_count = 0;
        // Texts come from localization keys built from the level type. For example, type 5 reads
        // Land_Title_5, Land_Desc_5 and Land_Cnt_5.
        explore.LandQwestTitle.text = H_Localization.GetTextLang("Land_Title_" + Explore.Level_Type);
        explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_" + Explore.Level_Type);
        explore.LandQwestCounterTitle.text = H_Localization.GetTextLang("Land_Cnt_" + Explore.Level_Type);
        explore.LandQwestWin.SetActive(value: true);
        // The counter panel is shown only when the counter title has more than two characters, so
        // a type whose counter text is very short hides it.
        explore.LandQwestCounter.SetActive(explore.LandQwestCounterTitle.text.Length > 2);
        // Types 0 to 6 pick background 0, 1 or 2 at random, type 7 uses 3 and type 8 uses 4.
        // CentralBG therefore needs at least five entries.
        if (Explore.Level_Type <= 6)
        {
            Explore.LocationBG_Type = UnityEngine.Random.Range(0, 3);
        }
        else if (Explore.Level_Type == 7)
        {
            Explore.LocationBG_Type = 3;
        }
        if (Explore.Level_Type == 8)
        {
            Explore.LocationBG_Type = 4;
        }
        // Keeps the layout object for the chosen type active and destroys the others.
        // Object.Destroy takes effect at the end of the frame, after which those entries compare
        // equal to null.
        for (int i = 0; i < additionalData.LevelTYPE.Length; i++)
        {
            if (i == Explore.Level_Type)
            {
                additionalData.LevelTYPE[i].SetActive(value: true);
            }
            else
            {
                UnityEngine.Object.Destroy(additionalData.LevelTYPE[i]);
            }
        }
        additionalData.CentralBG[Explore.LocationBG_Type].SetActive(value: true);
        // The fort's shot origin and impact point are looked up by name for all types, though only
        // type 8 has a fort barrage here.
        Explore.FortShootFrom = GameObject.Find("FORT_SHOOT_POINT");
        explore.FortShootTo = GameObject.Find("FORT_HIT_HERE");
        // Per-type tuning, overwritten by the matching block below. mob_count is the number of
        // enemies to place. objects_count_min/max become GenerateFoliage's trap count range, and
        // objects_appear_P/Min its barrel group range. The two chances gate the fixed bush lines
        // and circular traps.
        int mob_count = 0;
        int objects_count_min = 0;
        int objects_count_max = 0;
        int objects_appear_P = 1;
        int objects_appear_Min = 3;
        float TRAPS_CHANCE_NORMAL = 0f;
        float TRAPS_CHANCE_MUD = 0f;
        bool DARK = false;
        // Type 0 places 14 to 23 enemies. Its win check counts them down and shows one of 24
        // markers per living enemy.
        if (Explore.Level_Type == 0)
        {
            mob_count = UnityEngine.Random.Range(14, 24);
            TRAPS_CHANCE_NORMAL = 0.2f;
            TRAPS_CHANCE_MUD = 0.3f;
            objects_count_min = 1;
            objects_count_max = 3;
            objects_appear_P = 1;
            objects_appear_Min = 3;
            DARK = false;
        }
        // Type 1 places no enemies and is dark, so a helper prefab is added later. Barrel range 0
        // to 2 gives 0 or 1 group per band.
        if (Explore.Level_Type == 1)
        {
            mob_count = 0;
            TRAPS_CHANCE_NORMAL = 0f;
            TRAPS_CHANCE_MUD = 0.6f;
            objects_count_min = 0;
            objects_count_max = 2;
            objects_appear_P = 0;
            objects_appear_Min = 2;
            DARK = true;
        }
        // Type 2 places 8 to 12 enemies and has the most barrels: 4 or 5 groups per band, plus
        // extra groups on both side bands.
        if (Explore.Level_Type == 2)
        {
            mob_count = UnityEngine.Random.Range(8, 13);
            TRAPS_CHANCE_NORMAL = 0.75f;
            TRAPS_CHANCE_MUD = 0.35f;
            objects_count_min = 2;
            objects_count_max = 3;
            objects_appear_P = 4;
            objects_appear_Min = 6;
            DARK = false;
        }
        // Type 3 places 3 to 5 enemies and every fixed circular trap (chance 1). GenerateFoliage
        // places 8 to 10 mud trap groups in its first band.
        if (Explore.Level_Type == 3)
        {
            mob_count = UnityEngine.Random.Range(3, 6);
            TRAPS_CHANCE_NORMAL = 1f;
            TRAPS_CHANCE_MUD = 0.7f;
            objects_count_min = 8;
            objects_count_max = 11;
            objects_appear_P = 1;
            objects_appear_Min = 2;
            DARK = false;
        }
        // Type 5 places 6 to 13 enemies and three CradPrefab instances at fixed spots under the
        // island. Its win check sums the HP of skeletons flagged IsCrabe.
        if (Explore.Level_Type == 5)
        {
            mob_count = UnityEngine.Random.Range(6, 14);
            TRAPS_CHANCE_NORMAL = 0.1f;
            TRAPS_CHANCE_MUD = 0.7f;
            objects_count_min = 1;
            objects_count_max = 3;
            objects_appear_P = 0;
            objects_appear_Min = 0;
            DARK = false;
            UnityEngine.Object.Instantiate(explore.CradPrefab, new Vector3(-0.53f, 0.1418f, 2.452f), Quaternion.Euler(0f, 86.17f, 0f), mainland.transform);
            UnityEngine.Object.Instantiate(explore.CradPrefab, new Vector3(0.38f, 0.1418f, 2.393f), Quaternion.Euler(0f, 86.82f, 0f), mainland.transform);
            UnityEngine.Object.Instantiate(explore.CradPrefab, new Vector3(0.063f, 0.284f, 4.057f), Quaternion.Euler(0f, 110.72f, 0f), mainland.transform);
        }
        // Type 6 places 14 to 19 enemies and no GenerateFoliage traps. CheckInAztec also keeps its
        // spawn points 0.23 units from house markers.
        if (Explore.Level_Type == 6)
        {
            mob_count = UnityEngine.Random.Range(14, 20);
            TRAPS_CHANCE_NORMAL = 0f;
            TRAPS_CHANCE_MUD = 0.6f;
            objects_count_min = 0;
            objects_count_max = 0;
            objects_appear_P = 0;
            objects_appear_Min = 3;
            DARK = false;
        }
        // Type 7 places no enemies here; its win check spawns them in waves.
        if (Explore.Level_Type == 7)
        {
            mob_count = 0;
            TRAPS_CHANCE_NORMAL = 0f;
            TRAPS_CHANCE_MUD = 0f;
            objects_count_min = 0;
            objects_count_max = 0;
            objects_appear_P = 1;
            objects_appear_Min = 3;
            DARK = true;
        }
        // Type 8 places no enemies; the fort barrage in UpdateBackgroundMechanics supplies the
        // pressure.
        if (Explore.Level_Type == 8)
        {
            mob_count = 0;
            TRAPS_CHANCE_NORMAL = 0.3f;
            TRAPS_CHANCE_MUD = 0.2f;
            objects_count_min = 0;
            objects_count_max = 2;
            objects_appear_P = 1;
            objects_appear_Min = 3;
            DARK = true;
        }
        // Each of the two bush circles appears on its own with a 40 percent chance, whatever the
        // type.
        if (UnityEngine.Random.value < 0.4f)
        {
            UnityEngine.Object.Instantiate(explore.BushCircle, new Vector3(-0.876f, 0.1483f, 2.491f), H_math.ZeroAngle, mainland.transform);
        }
        if (UnityEngine.Random.value < 0.4f)
        {
            UnityEngine.Object.Instantiate(explore.BushCircle, new Vector3(0.603f, 0.1506f, 2.492f), H_math.ZeroAngle, mainland.transform);
        }
        // Six fixed bush lines, each rolled against TRAPS_CHANCE_MUD. At 0.6, about 3.6 appear on
        // average; at 0, none.
        if (UnityEngine.Random.value < TRAPS_CHANCE_MUD)
        {
            UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-0.47f, 0.1521f, 2.9613f), H_math.ZeroAngle, mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_MUD)
        {
            UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-0.256f, 0.1521f, 2.9648f), Quaternion.Euler(0f, 6.23f, 0f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_MUD)
        {
            UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-0.075f, 0.1521f, 2.9718f), Quaternion.Euler(0f, -8.987f, 0f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_MUD)
        {
            UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-0.529f, 0.291f, 3.609f), Quaternion.Euler(0f, 88.432f, 0f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_MUD)
        {
            UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(-1.14f, 0.291f, 3.5207f), Quaternion.Euler(0f, 142.186f, 0f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_MUD)
        {
            UnityEngine.Object.Instantiate(explore.BushLine, new Vector3(0.93f, 0.291f, 3.479f), Quaternion.Euler(0f, 177.19f, 0f), mainland.transform);
        }
        // Gathered after the bushes are placed, so any FoliageDestr they carry is included.
        // Objects spawned later in Prepare are not in this list.
        Explore.AllFoliageDestr = UnityEngine.Object.FindObjectsOfType(typeof(FoliageDestr)) as FoliageDestr[];
        // Fixed circular traps in three rows, each rolled against TRAPS_CHANCE_NORMAL: five of
        // this mud prefab near z 1.4 to 1.8, twelve TrapCirc near z 2.1 to 2.9, and thirteen mud
        // ones near z 3.5 to 4.1. Type 3 gets all thirty; types 1, 6 and 7 get none.
        GameObject trapCircMud = additionalData.TrapCircMud;
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.1629f, 0.076f, 1.404f), Quaternion.Euler(-90f, 0f, 90f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.2488f, 0.076f, 1.442f), Quaternion.Euler(-89.9f, 0f, 97.65f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.346f, 0.076f, 1.772f), Quaternion.Euler(-90f, 0f, -1.957f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(0.154f, 0.076f, 1.774f), Quaternion.Euler(-90f, 0f, 88.01f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.289f, 0.076f, 1.608f), Quaternion.Euler(-90f, 0f, 43.01f), mainland.transform);
        }
        // The same variable switches to the plain circular trap for the middle row.
        trapCircMud = additionalData.TrapCirc;
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.279f, 0.127f, 2.151f), Quaternion.Euler(-90f, 0f, 137.15f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.044f, 0.127f, 2.178f), Quaternion.Euler(-90f, 0f, 48.72f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(0.834f, 0.127f, 2.76f), Quaternion.Euler(-90f, 0f, 3.754f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(0.625f, 0.127f, 2.699f), Quaternion.Euler(-90f, 0f, -172.64f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.334f, 0.127f, 2.864f), Quaternion.Euler(-90f, 0f, -89.1f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.143f, 0.127f, 2.72f), Quaternion.Euler(-90f, 0f, -269.03f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.073f, 0.127f, 2.873f), Quaternion.Euler(-90f, 0f, -91.359f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.521f, 0.127f, 2.123f), Quaternion.Euler(-90f, 0f, 0.897f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(0.284f, 0.127f, 2.14f), Quaternion.Euler(-90f, 0f, -180.23f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(0.705f, 0.127f, 2.158f), Quaternion.Euler(-90f, 0f, -180.23f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-1.13f, 0.127f, 2.697f), Quaternion.Euler(-90f, 0f, -270.23f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.78f, 0.127f, 2.364f), Quaternion.Euler(-90f, 0f, 0.8f), mainland.transform);
        }
        // Back to the mud prefab for the top row.
        trapCircMud = additionalData.TrapCircMud;
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.128f, 0.2661f, 3.928f), Quaternion.Euler(-90f, 0f, 92.75f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.044f, 0.2661f, 3.989f), Quaternion.Euler(-90f, 0f, 80.7f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.205f, 0.2661f, 3.985f), Quaternion.Euler(-90f, 0f, 99.8f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.469f, 0.2661f, 3.773f), Quaternion.Euler(-90f, 0f, 68.47f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.458f, 0.2661f, 3.653f), Quaternion.Euler(-90f, 0f, -58.73f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-0.374f, 0.2661f, 3.719f), Quaternion.Euler(-90f, 0f, -180.93f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(0.22f, 0.2661f, 3.749f), Quaternion.Euler(-90f, 0f, 120.01f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(0.196f, 0.2661f, 3.661f), Quaternion.Euler(-90f, 0f, 236.817f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(0.107f, 0.2661f, 3.71f), Quaternion.Euler(-90f, 0f, 364.73f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(0.875f, 0.2661f, 3.638f), Quaternion.Euler(-90f, 0f, 92.06f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(1.054f, 0.2661f, 3.519f), Quaternion.Euler(-90f, 0f, -177.92f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-1.126f, 0.2661f, 3.604f), Quaternion.Euler(-90f, 0f, 92.06f), mainland.transform);
        }
        if (UnityEngine.Random.value < TRAPS_CHANCE_NORMAL)
        {
            UnityEngine.Object.Instantiate(trapCircMud, new Vector3(-1.249f, 0.2661f, 3.498f), Quaternion.Euler(-90f, 0f, 2.07f), mainland.transform);
        }
        // The totem HUD depends only on the left totem being found. Both charge bars start at 0
        // and all three lights start off.
        explore.Totems.SetActive(tot_spoun1 != null);
        explore.TotemL.value = 0f;
        explore.TotemR.value = 0f;
        explore.TotLightL.SetActive(value: false);
        explore.TotLightR.SetActive(value: false);
        explore.TotLightBOTH.SetActive(value: false);
        // Both links start intact; Update raises these to 1 and 2 as the links break.
        tot_destr_step_l = (tot_destr_step_r = 0);
        // The player starts at a fixed point on the lowest level of the island.
        explore.Personague.transform.position = new Vector3(0.209f, 0.023011f, 0.9085f);
        // Dark types (1, 7 and 8) add a helper prefab under the island.
        if (DARK)
        {
            if (Explore.Level_Type == 7)
            {
                // Type 7 uses its own helper prefab.
                UnityEngine.Object.Instantiate(explore.SupportPrefabWillage, mainland.transform);
            }
            else
            {
                // Types 1 and 8 choose between two helper prefabs depending on whether the ship's
                // crew is zombie.
                bool isZombieCrew = T_Core.MyShip.isZombieCrew;
                UnityEngine.Object.Instantiate(isZombieCrew ? explore.zombieSupportPrefab : explore.SupportPrefab, mainland.transform);
            }
        }
        // Chained assignment sets the ship position and its three target fields to the origin
        // together.
        T_Core.MyShip.PrevMustBeHere = (T_Core.MyShip.MustBeHereSmooth = (T_Core.MyShip.MustBeHere = (T_Core.MyShip.transform.position = Vector3.zero)));
        // Freezes the ship while on land: the body becomes kinematic, its collider is disabled,
        // and the ship component is disabled.
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
        T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = false;
        T_Core.MyShip.enabled = false;
        // Fixed orientations for the parked ship's two visual transforms and its root.
        T_Core.MyShip.MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        T_Core.MyShip.MyVisualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, -95.5f, 0f);
        // Must run before the enemy loop: it fills new_azt, which CheckInAztec reads to keep
        // enemies off structures.
        GenerateFoliage(objects_count_min, objects_count_max, objects_appear_P, objects_appear_Min);
        // Each attempt picks one of five zones and keeps the point only if CheckInAztec accepts
        // it. Rejected attempts do not reduce mob_count, so the loop repeats until every enemy is
        // placed.
        while (mob_count > 0)
        {
            Vector3 position = Vector3.zero;
            // Zones 0 to 2 lie at rising heights 0.076, 0.1276 and 0.2661. Zones 3 and 4 are side
            // strips at the top height.
            int num = UnityEngine.Random.Range(0, 5);
            switch (num)
            {
                case 0:
                    position = new Vector3(UnityEngine.Random.Range(-0.508f, 0.518f), 0.076f, UnityEngine.Random.Range(1.633f, 1.91f));
                    break;
                case 1:
                    position = new Vector3(UnityEngine.Random.Range(-1.092f, 0.893f), 0.1276f, UnityEngine.Random.Range(2.33f, 2.902f));
                    break;
                case 2:
                    position = new Vector3(UnityEngine.Random.Range(-0.547f, 0.312f), 0.2661f, UnityEngine.Random.Range(3.53f, 4.188f));
                    break;
                case 3:
                    position = new Vector3(UnityEngine.Random.Range(-1.475f, -1.11f), 0.2661f, UnityEngine.Random.Range(3.52f, 3.86f));
                    break;
                case 4:
                    position = new Vector3(UnityEngine.Random.Range(0.889f, 1.248f), 0.2661f, UnityEngine.Random.Range(3.518f, 3.883f));
                    break;
            }
            if (CheckInAztec(position))
            {
                // No parent is given, so each enemy lands in the active scene rather than under
                // mainland. Each one gets a random facing.
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, position, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f));
                mob_count--;
            }
        }
        explore.JungleSound.Play();
        explore.SeaAmbient.volume = 0.11f;
        explore.BoardingSound.Stop();
        // Skeleton cache used by the win checks. It has to be refreshed after every later spawn,
        // as Update does after each totem stage and wave.
        Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        // The sea compass and top title are hidden for the landing.
        NEW_UI_aditional.singletne.UI_Compass.SetActive(value: false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(value: false);
        // Required totem power index, random from 0 to 8. A matching DLC land event overrides it;
        // for example, DLC_Land_7 gives 6.
        explore.AwaitTotEnergy = UnityEngine.Random.Range(0, 9);
        NewEvent exploreAnsver = Explore.ExploreAnsver;
        // With no explore event, the random value stays.
        if (exploreAnsver != null)
        {
            if (exploreAnsver.ID == "DLC_Land_1")
            {
                explore.AwaitTotEnergy = 3;
            }
            if (exploreAnsver.ID == "DLC_Land_2")
            {
                explore.AwaitTotEnergy = 4;
            }
            if (exploreAnsver.ID == "DLC_Land_3")
            {
                explore.AwaitTotEnergy = 5;
            }
            if (exploreAnsver.ID == "DLC_Land_4")
            {
                explore.AwaitTotEnergy = 0;
            }
            if (exploreAnsver.ID == "DLC_Land_5")
            {
                explore.AwaitTotEnergy = 1;
            }
            if (exploreAnsver.ID == "DLC_Land_6")
            {
                explore.AwaitTotEnergy = 2;
            }
            if (exploreAnsver.ID == "DLC_Land_7")
            {
                explore.AwaitTotEnergy = 6;
            }
            if (exploreAnsver.ID == "DLC_Land_8")
            {
                explore.AwaitTotEnergy = 7;
            }
            if (exploreAnsver.ID == "DLC_Land_9")
            {
                explore.AwaitTotEnergy = 8;
            }
            if (exploreAnsver.ID == "DLC_Land_10")
            {
                explore.AwaitTotEnergy = 1;
            }
            if (exploreAnsver.ID == "DLC_Land_11")
            {
                explore.AwaitTotEnergy = 4;
            }
            if (exploreAnsver.ID == "DLC_Land_12")
            {
                explore.AwaitTotEnergy = 8;
            }
        }
        // The index selects from TotPowIcons, so that array needs at least nine entries.
        explore.TotPower.sprite = explore.TotPowIcons[explore.AwaitTotEnergy];
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(value: false);
    }

    /// <summary>
    /// Per-frame mission logic in three parts: the escape check, the two totems' charge stages, and
    /// a win check throttled to every half second. The totem blocks run only while the player
    /// stands near an active totem. The win checks run only until explore.Winner is set.
    /// </summary>
    public override void Update()
    {
        // Escaping needs the escape point active, the player within 0.05 units (0.0025 squared)
        // and explore.Weapon testing false. Deactivating the point first stops the sequence from
        // running again on the next frame.
        if (escaper != null && escaper.gameObject.activeSelf)
        {
            float sqrMagnitude = (escaper.position - explore.Personague.position).sqrMagnitude;
            if (sqrMagnitude < 0.0025f && !explore.Weapon)
            {
                escaper.gameObject.SetActive(value: false);
                if (sqrMagnitude < 0.003f || (explore.PlayerDied && Explore.BoardingFinished))
                {
                    // Marks the player as leaving, switches to the main camera, ends boarding
                    // through ExitBoarding, then resets the events point.
                    Explore.PlayerExitFromLocation = true;
                    H_camera.ChangeCamera("H_Camera_Main");
                    explore.ExitBoarding(true, false);
                    Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
                }
            }
        }
        // The left totem charges only while the player stays within about 0.057 units (0.0032
        // squared). Its bar grows by 1.2 per second, so each 7-unit stage takes about 5.8 s of
        // standing there.
        if (tot_spoun1 != null && tot_spoun1.gameObject.activeSelf && (tot_spoun1.position - explore.Personague.position).sqrMagnitude < 0.0032f)
        {
            // Flags the left link while charging, and the camera shakes on every charging frame.
            additionalData.TotLinkL.ProcIT = true;
            H_camera.ShakeRegular(3f);
            explore.TotemL.value += 1.2f * Time.deltaTime;
            // Each stage fires once: entering the window (7, 8) snaps the value to 8, which lies
            // outside the window. SpounFX is raised only around the three Instantiate calls;
            // SpounSFX stays set.
            if (explore.TotemL.value > 7f && explore.TotemL.value < 8f)
            {
                explore.TotemL.value = 8f;
                Explore.SpounSFX = true;
                Explore.SpounFX = true;
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.SpounFX = false;
                // Refresh the skeleton cache so the win checks include the new spawns.
                Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                additionalData.TotFxL[0].SetActive(value: true);
            }
            // Second stage, built the same way with the window (14, 15) and a snap to 15.
            if (explore.TotemL.value > 14f && explore.TotemL.value < 15f)
            {
                explore.TotemL.value = 15f;
                Explore.SpounSFX = true;
                Explore.SpounFX = true;
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.SpounFX = false;
                Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                additionalData.TotFxL[1].SetActive(value: true);
                // If the right totem has not reached its first stage (below 8), the left link
                // loses its first 20 pieces. Each piece is unparented, made physical and destroyed
                // after 60 s. Childs needs at least 36 entries for the later break.
                if (explore.TotemR.value < 8f)
                {
                    tot_destr_step_l = 1;
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], additionalData.TotLinkL.transform.position, 1f, 0.5f, 2f);
                    H_camera.ShakeOnce(40f);
                    for (int i = 0; i < 20; i++)
                    {
                        additionalData.TotLinkL.Childs[i].parent = null;
                        UnityEngine.Object.Destroy(additionalData.TotLinkL.Childs[i].gameObject, 60f);
                        additionalData.TotLinkL.Childs[i].GetComponent<Rigidbody>().isKinematic = false;
                    }
                }
            }
            // Final stage. Hiding the totem ends this block for good; its position is still
            // readable for the spawns that follow.
            if (explore.TotemL.value > 21f && explore.TotemL.value < 22f)
            {
                tot_spoun1.gameObject.SetActive(value: false);
                explore.TotemL.value = 22f;
                Explore.SpounSFX = true;
                Explore.SpounFX = true;
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun1.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                additionalData.TotFxL[2].SetActive(value: true);
                additionalData.TotFxL[3].SetActive(value: true);
                // If the right totem is below its second stage (14), the link breaks further. From
                // step 0 the first 20 pieces fall; from step 1 pieces 20 to 35 fall, all four
                // effects go off and the step becomes 2. Example: charging left to 22 while right
                // stays at 0 gives step 1 at 15 and step 2 at 22.
                if (explore.TotemR.value < 14f)
                {
                    H_camera.ShakeOnce(40f);
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], additionalData.TotLinkL.transform.position, 1f, 0.5f, 2f);
                    if (tot_destr_step_l == 0)
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            tot_destr_step_l = 1;
                            additionalData.TotLinkL.Childs[j].parent = null;
                            UnityEngine.Object.Destroy(additionalData.TotLinkL.Childs[j].gameObject, 60f);
                            additionalData.TotLinkL.Childs[j].GetComponent<Rigidbody>().isKinematic = false;
                        }
                    }
                    else
                    {
                        for (int k = 20; k < 36; k++)
                        {
                            tot_destr_step_l = 2;
                            additionalData.TotLinkL.Childs[k].parent = null;
                            additionalData.TotLinkL.Childs[k].GetComponent<Rigidbody>().isKinematic = false;
                            additionalData.TotFxL[0].SetActive(value: false);
                            additionalData.TotFxL[1].SetActive(value: false);
                            additionalData.TotFxL[2].SetActive(value: false);
                            additionalData.TotFxL[3].SetActive(value: false);
                        }
                    }
                }
                // The light turns on only once. When both lights are on, EnaTotPow gets true only
                // if neither link reached step 2, so charging the totems closely together keeps
                // the power intact.
                if (!explore.TotLightL.activeSelf)
                {
                    explore.TotLightL.SetActive(value: true);
                    if (explore.TotLightR.activeSelf)
                    {
                        explore.EnaTotPow(tot_destr_step_l != 2 && tot_destr_step_r != 2);
                    }
                }
            }
        }
        // Mirror of the left totem. Its spawns are offset to +x, and the left bar value decides
        // whether the right link breaks.
        if (tot_spoun2 != null && tot_spoun2.gameObject.activeSelf && (tot_spoun2.position - explore.Personague.position).sqrMagnitude < 0.0032f)
        {
            additionalData.TotLinkR.ProcIT = true;
            H_camera.ShakeRegular(3f);
            explore.TotemR.value += 1.2f * Time.deltaTime;
            if (explore.TotemR.value > 7f && explore.TotemR.value < 8f)
            {
                explore.TotemR.value = 8f;
                Explore.SpounSFX = true;
                Explore.SpounFX = true;
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.SpounFX = false;
                Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                additionalData.TotFxR[0].SetActive(value: true);
            }
            if (explore.TotemR.value > 14f && explore.TotemR.value < 15f)
            {
                explore.TotemR.value = 15f;
                Explore.SpounSFX = true;
                Explore.SpounFX = true;
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.SpounFX = false;
                Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                additionalData.TotFxR[1].SetActive(value: true);
                if (explore.TotemL.value < 8f)
                {
                    tot_destr_step_r = 1;
                    H_camera.ShakeOnce(40f);
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], additionalData.TotLinkL.transform.position, 1f, 0.5f, 2f);
                    for (int l = 0; l < 20; l++)
                    {
                        additionalData.TotLinkR.Childs[l].parent = null;
                        UnityEngine.Object.Destroy(additionalData.TotLinkR.Childs[l].gameObject, 60f);
                        additionalData.TotLinkR.Childs[l].GetComponent<Rigidbody>().isKinematic = false;
                    }
                }
            }
            if (explore.TotemR.value > 21f && explore.TotemR.value < 22f)
            {
                tot_spoun2.gameObject.SetActive(value: false);
                explore.TotemR.value = 22f;
                Explore.SpounSFX = true;
                Explore.SpounFX = true;
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, 0f), H_math.ZeroAngle);
                UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, tot_spoun2.position + new Vector3(0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.SpounFX = false;
                Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                additionalData.TotFxR[2].SetActive(value: true);
                additionalData.TotFxR[3].SetActive(value: true);
                if (explore.TotemL.value < 14f)
                {
                    H_camera.ShakeOnce(40f);
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], additionalData.TotLinkL.transform.position, 1f, 0.5f, 2f);
                    if (tot_destr_step_r == 0)
                    {
                        for (int m = 0; m < 20; m++)
                        {
                            tot_destr_step_r = 1;
                            additionalData.TotLinkR.Childs[m].parent = null;
                            UnityEngine.Object.Destroy(additionalData.TotLinkR.Childs[m].gameObject, 60f);
                            additionalData.TotLinkR.Childs[m].GetComponent<Rigidbody>().isKinematic = false;
                        }
                    }
                    else
                    {
                        for (int n = 20; n < 36; n++)
                        {
                            tot_destr_step_r = 2;
                            additionalData.TotLinkR.Childs[n].parent = null;
                            additionalData.TotLinkR.Childs[n].GetComponent<Rigidbody>().isKinematic = false;
                            additionalData.TotFxR[0].SetActive(value: false);
                            additionalData.TotFxR[1].SetActive(value: false);
                            additionalData.TotFxR[2].SetActive(value: false);
                            additionalData.TotFxR[3].SetActive(value: false);
                        }
                    }
                }
                if (!explore.TotLightR.activeSelf)
                {
                    explore.TotLightR.SetActive(value: true);
                    if (explore.TotLightL.activeSelf)
                    {
                        explore.EnaTotPow(tot_destr_step_l != 2 && tot_destr_step_r != 2);
                    }
                }
            }
        }
        // The checks below run only after the accumulator passes 0.5 s and the island exists. The
        // accumulator resets only when the check runs.
        timer_check_win += Time.deltaTime;
        if (timer_check_win <= 0.5f || !(mainland != null))
        {
            return;
        }
        timer_check_win = 0f;
        // Once Winner is set, none of the type checks run again, so each victory spawns one exit
        // area.
        if (!explore.Winner)
        {
            // Counts cached skeletons that still exist, are not allies and have HP left.
            if (Explore.Level_Type == 0)
            {
                int num = 0;
                Skeleton[] allEnemOrAllay = Explore.AllEnemOrAllay;
                foreach (Skeleton skeleton in allEnemOrAllay)
                {
                    if (skeleton != null && !skeleton.Allay && skeleton.HP > 0f)
                    {
                        num++;
                    }
                }
                // Guards against the layout object, which is destroyed on victory and then
                // compares equal to null.
                if (additionalData.LevelTYPE[0] != null)
                {
                    for (int j = 0; j < 24; j++)
                    {
                        // Keeps a child visible only while its index is below the count. For
                        // example, 5 enemies left shows markers 0 to 4 and hides 5 to 23.
                        additionalData.LevelTYPE[0].transform.GetChild(0).GetChild(j).gameObject.SetActive(j < num);
                    }
                }
                // The count is divided by the full cache length, which includes allies and dead
                // skeletons, so any such entries keep the bar below 1.
                explore.CntBar.value = (float)num / (float)Explore.AllEnemOrAllay.Length;
                if (num == 0 && !explore.Winner)
                {
                    explore.Winner = true;
                    explore.LandQwestCounter.SetActive(value: false);
                    // On victory the type 0 layout is destroyed and the exit area appears at the
                    // top of the island.
                    UnityEngine.Object.Destroy(additionalData.LevelTYPE[0]);
                    DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
                    explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
                }
            }
            // Type 1 wins when exactly three keys are counted. The bar shows keys over 3; for
            // example, 2 keys gives about 0.67.
            if (Explore.Level_Type == 1)
            {
                explore.CntBar.value = (float)Explore.LandQwestKeys / 3f;
                if (Explore.LandQwestKeys == 3 && !explore.Winner)
                {
                    explore.Winner = true;
                    explore.LandQwestCounter.SetActive(value: false);
                    DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
                    explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
                }
            }
            // FireTrail objects are looked up once and cached in temp_array. The lookup repeats
            // while none are found.
            if (Explore.Level_Type == 2)
            {
                if (temp_array == null || temp_array.Length == 0)
                {
                    temp_array = UnityEngine.Object.FindObjectsOfType(typeof(FireTrail)) as FireTrail[];
                }
                int num3 = 0;
                FireTrail[] array = temp_array;
                foreach (FireTrail fireTrail in array)
                {
                    // Only trails that are both final and burned count, and winning needs exactly
                    // five, so the bar steps in fifths.
                    if (fireTrail.Final && fireTrail.Burned)
                    {
                        num3++;
                    }
                }
                explore.CntBar.value = (float)num3 / 5f;
                if (num3 == 5 && !explore.Winner)
                {
                    explore.Winner = true;
                    explore.LandQwestCounter.SetActive(value: false);
                    DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
                    explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
                }
            }
            // Type 3 wins on its first check, about half a second in. Its counter panel and
            // description are left unchanged.
            if (Explore.Level_Type == 3 && !explore.Winner)
            {
                explore.Winner = true;
                DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
            }
            // Sums the HP of living, non-ally skeletons flagged IsCrabe. The bar divides by 600,
            // so 150 HP left shows 0.25. The win comes when the sum reaches zero, which includes
            // the case where no crab is in the cache.
            if (Explore.Level_Type == 5)
            {
                float num4 = 0f;
                Skeleton[] allEnemOrAllay2 = Explore.AllEnemOrAllay;
                foreach (Skeleton skeleton2 in allEnemOrAllay2)
                {
                    if (skeleton2 != null && !skeleton2.Allay && skeleton2.HP > 0f && skeleton2.IsCrabe)
                    {
                        num4 += skeleton2.HP;
                    }
                }
                explore.CntBar.value = num4 / 600f;
                if ((double)num4 <= 0.0 && !explore.Winner)
                {
                    explore.Winner = true;
                    explore.LandQwestCounter.SetActive(value: false);
                    DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
                    explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
                }
            }
            // Type 6 uses the same three-key rule as type 1.
            if (Explore.Level_Type == 6)
            {
                explore.CntBar.value = (float)Explore.LandQwestKeys / 3f;
                if (Explore.LandQwestKeys == 3 && !explore.Winner)
                {
                    explore.Winner = true;
                    explore.LandQwestCounter.SetActive(value: false);
                    DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
                    explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
                }
            }
            // Counts living enemies and living allies; the bar shows allies over 11. Because
            // Prepare places no enemies for this type, wave 1 starts at the first check unless the
            // cache already holds a living enemy.
            if (Explore.Level_Type == 7)
            {
                int num5 = 0;
                int num6 = 0;
                Skeleton[] allEnemOrAllay3 = Explore.AllEnemOrAllay;
                foreach (Skeleton skeleton3 in allEnemOrAllay3)
                {
                    if (skeleton3 != null && skeleton3.HP > 0f)
                    {
                        if (!skeleton3.Allay)
                        {
                            num5++;
                        }
                        else
                        {
                            num6++;
                        }
                    }
                }
                explore.CntBar.value = (float)num6 / 11f;
                // Each time no living enemy remains, the wave counter rises. Waves 1 to 5 spawn 7,
                // 8, 9, 10 and 11 skeletons (45 in all) scattered around fixed centres, and
                // reaching wave 6 wins.
                if (num5 == 0 && !explore.Winner)
                {
                    Explore.LandQwestWaves++;
                    if (Explore.LandQwestWaves == 1)
                    {
                        for (int num7 = 0; num7 < 7; num7++)
                        {
                            // Wave 1 spawns without SpounFX raised, unlike waves 2 to 5.
                            UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(-0.47f, 0.127f, 2.35f) + new Vector3(UnityEngine.Random.Range(-0.14f, 0.14f), 0f, UnityEngine.Random.Range(-0.07f, 0.07f)), H_math.ZeroAngle);
                        }
                        // The cache refresh makes the new wave's enemies count on the next check,
                        // so the next wave cannot start early.
                        Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                    }
                    if (Explore.LandQwestWaves == 2)
                    {
                        Explore.SpounSFX = true;
                        Explore.SpounFX = true;
                        for (int num8 = 0; num8 < 8; num8++)
                        {
                            UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(0.21f, 0.127f, 2.3f) + new Vector3(UnityEngine.Random.Range(-0.14f, 0.14f), 0f, UnityEngine.Random.Range(-0.07f, 0.07f)), H_math.ZeroAngle);
                        }
                        Explore.SpounFX = false;
                        Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                    }
                    if (Explore.LandQwestWaves == 3)
                    {
                        Explore.SpounSFX = true;
                        Explore.SpounFX = true;
                        for (int num9 = 0; num9 < 9; num9++)
                        {
                            UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(-0.8f, 0.266f, 3.67f) + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 0f, UnityEngine.Random.Range(-0.03f, 0.03f)), H_math.ZeroAngle);
                        }
                        Explore.SpounFX = false;
                        Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                    }
                    if (Explore.LandQwestWaves == 4)
                    {
                        Explore.SpounSFX = true;
                        Explore.SpounFX = true;
                        for (int num10 = 0; num10 < 10; num10++)
                        {
                            UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(0.622f, 0.266f, 3.63f) + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 0f, UnityEngine.Random.Range(-0.03f, 0.03f)), H_math.ZeroAngle);
                        }
                        Explore.SpounFX = false;
                        Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                    }
                    if (Explore.LandQwestWaves == 5)
                    {
                        Explore.SpounSFX = true;
                        Explore.SpounFX = true;
                        for (int num11 = 0; num11 < 11; num11++)
                        {
                            UnityEngine.Object.Instantiate(explore.CrewPrefabSkel, new Vector3(-0.09f, 0.266f, 3.55f) + new Vector3(UnityEngine.Random.Range(-0.35f, 0.35f), 0f, UnityEngine.Random.Range(-0.05f, 0.05f)), H_math.ZeroAngle);
                        }
                        Explore.SpounFX = false;
                        Explore.AllEnemOrAllay = UnityEngine.Object.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
                    }
                    if (Explore.LandQwestWaves == 6)
                    {
                        explore.Winner = true;
                        explore.LandQwestCounter.SetActive(value: false);
                        DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
                        explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
                    }
                }
            }
            // Type 8 shows the fort HP over 100. When it is zero or below, the intact fort pieces
            // are swapped for destroyed ones, two large explosions play at the first two destroyed
            // pieces, and the exit appears.
            if (Explore.Level_Type == 8)
            {
                explore.CntBar.value = (float)Explore.LandFortHP / 100f;
                if (Explore.LandFortHP <= 0 && !explore.Winner)
                {
                    for (int num12 = 0; num12 < additionalData.FortDestr.Length; num12++)
                    {
                        additionalData.FortDestr[num12].SetActive(value: true);
                    }
                    for (int num13 = 0; num13 < additionalData.FortUnDestr.Length; num13++)
                    {
                        additionalData.FortUnDestr[num13].SetActive(value: false);
                    }
                    // FortDestr needs at least two entries for these explosions.
                    T_Core.MySelf.PutEpicBoom(additionalData.FortDestr[0].transform.position);
                    T_Core.MySelf.PutEpicBoom(additionalData.FortDestr[1].transform.position);
                    explore.Winner = true;
                    explore.LandQwestCounter.SetActive(value: false);
                    DoorOpenAreaInited = UnityEngine.Object.Instantiate(explore.ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.05f), H_math.ZeroAngle, mainland.transform);
                    explore.LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_End");
                }
            }
        }
    }

    /// <summary>
    /// Runs the fort barrage for type 8 and, for every type, the trigger that opens the gates at
    /// the exit area.
    /// </summary>
    public override void UpdateBackgroundMechanics()
    {
        if (Explore.Level_Type == 8)
        {
            // Follow-up shots fire each time the sub timer runs out, then rearm it for 0.15 to 0.6
            // s. They continue until the count is spent, even if fort HP falls to zero mid-volley.
            if (fort_shoot_us_count > 0)
            {
                fort_shoot_us_sub_timer -= Time.deltaTime;
                if (fort_shoot_us_sub_timer < 0f)
                {
                    fort_shoot_us_count--;
                    fort_shoot_us_sub_timer = UnityEngine.Random.Range(0.15f, 0.6f);
                    // Target point: 0.02 ahead of the player and 0.476 up (2 × 0.238), scattered
                    // by up to 0.4 × 0.238 ≈ 0.095 on x and z. Its height is then replaced by
                    // SetZcoord's value for that point plus 0.00119.
                    explore.trace = explore.Personague.position + explore.Personague.forward * 0.02f + Vector3.up * 2f * 0.238f;
                    explore.trace.x += UnityEngine.Random.Range(-0.4f, 0.4f) * 0.238f;
                    explore.trace.z += UnityEngine.Random.Range(-0.4f, 0.4f) * 0.238f;
                    explore.trace.y = explore.SetZcoord(explore.trace) + 0.00119f;
                    // The spawned telegraph's LandShoot is flagged FromFort.
                    UnityEngine.Object.Instantiate(explore.HitFromShipTelegraph, explore.trace, H_math.ZeroAngle).GetComponent<LandShoot>().FromFort = true;
                }
            }
            // Main volley. The timer restarts at -1 to 1 and fires once past 8, so volleys come
            // every 7 to 9 s.
            fort_shoot_us_timer += Time.deltaTime;
            if (fort_shoot_us_timer > 8f)
            {
                fort_shoot_us_timer = UnityEngine.Random.Range(-1f, 1f);
                // Volleys start only while the fort has HP. The first shot has a tight scatter of
                // about ±0.0048, and 3 or 4 follow-ups are queued after it.
                if (Explore.LandFortHP > 0)
                {
                    explore.trace = explore.Personague.position + explore.Personague.forward * 0.02f + Vector3.up * 2f * 0.238f;
                    explore.trace.x += UnityEngine.Random.Range(-0.02f, 0.02f) * 0.238f;
                    explore.trace.z += UnityEngine.Random.Range(-0.02f, 0.02f) * 0.238f;
                    explore.trace.y = explore.SetZcoord(explore.trace) + 0.00119f;
                    fort_shoot_us_sub_timer = UnityEngine.Random.Range(0.15f, 0.6f);
                    fort_shoot_us_count = UnityEngine.Random.Range(3, 5);
                    UnityEngine.Object.Instantiate(explore.HitFromShipTelegraph, explore.trace, H_math.ZeroAngle).GetComponent<LandShoot>().FromFort = true;
                }
            }
        }
        // The exit trigger exists only after a victory and is skipped while the player is dead.
        if (!(DoorOpenAreaInited != null) || explore.PlayerDied)
        {
            return;
        }
        // Within about 0.055 units (0.003 squared) the gates open. DestroyImmediate makes the
        // field compare null at once, so this happens only once.
        if ((DoorOpenAreaInited.transform.position - explore.Personague.position).sqrMagnitude < 0.003f)
        {
            explore.OpenGates();
            UnityEngine.Object.DestroyImmediate(DoorOpenAreaInited);
        }
    }

    /// <summary>
    /// FireTrail cache for the type 2 win check; Prepare clears it.
    /// </summary>
    private FireTrail[] temp_array;

    /// <summary>
    /// Returns false when coord is closer than 0.1 to any structure in new_azt, or, for type 6,
    /// closer than 0.23 to any house marker; otherwise true. Distances are full 3D, so height
    /// counts: a point 0.08 away sideways but 0.07 lower is about 0.106 away and passes.
    /// </summary>
    private bool CheckInAztec(Vector3 coord)
    {
        if (Explore.Level_Type == 6)
        {
            foreach (Transform item in additionalData.HousesCheckAsAztectNoFoliage)
            {
                if ((coord - item.position).magnitude < 0.23f)
                {
                    return false;
                }
            }
        }
        GameObject[] array = new_azt;
        foreach (GameObject gameObject in array)
        {
            if (gameObject != null && (coord - gameObject.transform.position).magnitude < 0.1f)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Spawns under root and multiplies the prefab's own scale by scale × 0.238. For example, 0.85
    /// gives 0.2023 of the prefab scale.
    /// </summary>
    private void InstantiateTree(GameObject tree, Vector3 position, Quaternion rotation, Transform root, float scale)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(tree, position, rotation, root);
        gameObject.transform.localScale *= scale * 0.238f;
    }

    /// <summary>
    /// Builds the island in order: structures recorded in new_azt, foliage bands, barrel groups,
    /// trap groups, and finally a sweep that clears plants from chest areas. mintrp/maxtrp set the
    /// trap group counts and minBarel/MaxBarel the barrel group counts, both through integer
    /// Random.Range, which excludes the upper bound.
    /// </summary>
    private void GenerateFoliage(int mintrp = 0, int maxtrp = 0, int minBarel = 1, int MaxBarel = 3)
    {
        // num and num2 are authored heights of two terraces, and num3 is the 0.238 factor that
        // most authored coordinates are multiplied by.
        float num = 0.537f;
        float num2 = 0.321f;
        int level_Type = Explore.Level_Type;
        float num3 = 0.238f;
        GameObject[] fol_Low = explore.Fol_Low;
        GameObject[] fol_Mid = explore.Fol_Mid;
        GameObject[] fol_Big = explore.Fol_Big;
        GameObject[] fol_Larg = explore.Fol_Larg;
        GameObject[] fol_Huge = explore.Fol_Huge;
        GameObject barrel = explore.Barrel;
        // Slot 0 is placed with a 50 percent chance, and always for types 1 and 8. Those two types
        // use variants 9 or 10 with any whole-degree rotation, instead of variants 0 to 8 at
        // 45-degree steps.
        int num4 = UnityEngine.Random.Range(0, 2);
        if (level_Type == 1)
        {
            num4 = 1;
        }
        if (level_Type == 8)
        {
            num4 = 1;
        }
        for (int i = 0; i < num4; i++)
        {
            int num5 = UnityEngine.Random.Range(0, 9);
            float y = (float)UnityEngine.Random.Range(0, 8) * 45f;
            if (level_Type == 1)
            {
                num5 = UnityEngine.Random.Range(9, 11);
                y = UnityEngine.Random.Range(0, 360);
            }
            if (level_Type == 8)
            {
                num5 = UnityEngine.Random.Range(9, 11);
                y = UnityEngine.Random.Range(0, 360);
            }
            // Azt_complx needs at least 12 entries, because index 11 is used further down.
            new_azt[0] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[num5], new Vector3(UnityEngine.Random.Range(-1.481f, -0.456f), num2, UnityEngine.Random.Range(6.499f, 7.501f)) * num3, Quaternion.Euler(0f, y, 0f));
            new_azt[0].transform.parent = mainland.transform;
        }
        // Slot 1 is always placed. Type 1 switches it to variant 9 three times in four; type 8
        // always does.
        num4 = 1;
        for (int j = 0; j < num4; j++)
        {
            int num6 = UnityEngine.Random.Range(0, 9);
            float y2 = (float)UnityEngine.Random.Range(0, 8) * 45f;
            if (level_Type == 1 && UnityEngine.Random.value > 0.25f)
            {
                num6 = 9;
                y2 = UnityEngine.Random.Range(0, 360);
            }
            if (level_Type == 8)
            {
                num6 = 9;
                y2 = UnityEngine.Random.Range(0, 360);
            }
            new_azt[1] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[num6], new Vector3(UnityEngine.Random.Range(0.069f, 1.541f), num2, UnityEngine.Random.Range(7.077f, 7.52f)) * num3, Quaternion.Euler(0f, y2, 0f));
            new_azt[1].transform.parent = mainland.transform;
        }
        // Slot 2 is placed with a 50 percent chance by default, always for types 1, 5 and 8, and
        // never for types 2, 6 and 7.
        num4 = UnityEngine.Random.Range(0, 2);
        if (level_Type == 1)
        {
            num4 = 1;
        }
        if (level_Type == 2)
        {
            num4 = 0;
        }
        if (level_Type == 8)
        {
            num4 = 1;
        }
        if (level_Type == 5)
        {
            num4 = 1;
        }
        if (level_Type == 6)
        {
            num4 = 0;
        }
        if (level_Type == 7)
        {
            num4 = 0;
        }
        for (int k = 0; k < num4; k++)
        {
            int num7 = UnityEngine.Random.Range(0, 9);
            float y3 = (float)UnityEngine.Random.Range(0, 8) * 45f;
            if (level_Type == 1 && UnityEngine.Random.value > 0.25f)
            {
                num7 = UnityEngine.Random.Range(9, 11);
                y3 = UnityEngine.Random.Range(0, 360);
            }
            if (level_Type == 8 && UnityEngine.Random.value > 0.5f)
            {
                num7 = UnityEngine.Random.Range(9, 11);
                y3 = UnityEngine.Random.Range(0, 360);
            }
            // Type 5 uses variant 11 for this slot half the time.
            if (level_Type == 5 && UnityEngine.Random.value > 0.5f)
            {
                num7 = 11;
                y3 = UnityEngine.Random.Range(0, 360);
            }
            // Unlike slots 0 and 1, the x and z here are used unscaled, and only the height is
            // multiplied by num3.
            new_azt[2] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[num7], new Vector3(UnityEngine.Random.Range(-0.854f, -0.246f), (num - 0.0015f) * num3, 2.747f), Quaternion.Euler(0f, y3, 0f));
            new_azt[2].transform.parent = mainland.transform;
        }
        // Slot 3 is placed for every type except 2, 6 and 7. Type 1 uses variants 9 or 10, and
        // type 5 uses variant 11.
        num4 = 1;
        if (level_Type == 2)
        {
            num4 = 0;
        }
        if (level_Type == 6)
        {
            num4 = 0;
        }
        if (level_Type == 7)
        {
            num4 = 0;
        }
        for (int l = 0; l < num4; l++)
        {
            int num8 = UnityEngine.Random.Range(0, 9);
            float y4 = (float)UnityEngine.Random.Range(0, 8) * 45f;
            if (level_Type == 1)
            {
                num8 = UnityEngine.Random.Range(9, 11);
                y4 = UnityEngine.Random.Range(0, 360);
            }
            if (level_Type == 5)
            {
                num8 = 11;
                y4 = UnityEngine.Random.Range(0, 360);
            }
            new_azt[3] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[num8], new Vector3(UnityEngine.Random.Range(0.133f, 0.451f), (num - 0.0015f) * num3, UnityEngine.Random.Range(2.35f, 2.684f)), Quaternion.Euler(0f, y4, 0f));
            new_azt[3].transform.parent = mainland.transform;
        }
        // Slot 5 follows the same type rule on the top terrace. Type 5 always uses variant 11;
        // others use variants 0 to 8.
        num4 = 1;
        if (level_Type == 2)
        {
            num4 = 0;
        }
        if (level_Type == 6)
        {
            num4 = 0;
        }
        if (level_Type == 7)
        {
            num4 = 0;
        }
        for (int m = 0; m < num4; m++)
        {
            if (level_Type == 5)
            {
                new_azt[5] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[11], new Vector3(UnityEngine.Random.Range(-1.32f, 0.48f), 1.12f, UnityEngine.Random.Range(15.5f, 16.68f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45, 0f));
            }
            else
            {
                new_azt[5] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[UnityEngine.Random.Range(0, 9)], new Vector3(UnityEngine.Random.Range(-1.32f, 0.48f), 1.12f, UnityEngine.Random.Range(15.5f, 16.68f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45, 0f));
            }
            new_azt[5].transform.parent = mainland.transform;
        }
        // Range(1, 3) gives one or two passes, but only the first places, so slot 6 always gets
        // one structure at its fixed spot. Type 2 limits it to variants 0 to 5.
        num4 = UnityEngine.Random.Range(1, 3);
        for (int n = 0; n < num4; n++)
        {
            if (n == 0)
            {
                int num9 = UnityEngine.Random.Range(0, 9);
                if (level_Type == 1)
                {
                    num9 = UnityEngine.Random.Range(9, 11);
                }
                if (level_Type == 8)
                {
                    num9 = UnityEngine.Random.Range(9, 11);
                }
                if (level_Type == 2)
                {
                    num9 = UnityEngine.Random.Range(0, 6);
                }
                new_azt[6] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[num9], new Vector3(4.507f, 1.12f, 15.668f) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45, 0f));
                new_azt[6].transform.parent = mainland.transform;
            }
        }
        // Range(0, 3) gives 0 to 2 passes and only the first places, so slot 7 is filled two times
        // in three.
        num4 = UnityEngine.Random.Range(0, 3);
        for (int num10 = 0; num10 < num4; num10++)
        {
            if (num10 == 0)
            {
                int num11 = UnityEngine.Random.Range(0, 9);
                if (level_Type == 8)
                {
                    num11 = UnityEngine.Random.Range(9, 11);
                }
                if (level_Type == 2)
                {
                    num11 = UnityEngine.Random.Range(0, 6);
                }
                new_azt[7] = UnityEngine.Object.Instantiate(additionalData.Azt_complx[num11], new Vector3(-5.452f, 1.12f, 15.668f) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45, 0f));
                new_azt[7].transform.parent = mainland.transform;
            }
        }
        // Foliage bands follow, each with its own count range and region. Low and mid plants are
        // placed without structure checks. Large and huge plants, and some big ones, go through
        // CheckInAztec.
        num4 = UnityEngine.Random.Range(8, 17);
        for (int num12 = 0; num12 < num4; num12++)
        {
            Vector3 position = new Vector3(UnityEngine.Random.Range(-2.195f, 1.418f), 0.103f, UnityEngine.Random.Range(3.7f, 5.28f)) * num3;
            // The first band keeps plants out of a radius of 0.0244 × 0.238 ≈ 0.0058 around the
            // fire camp. Rejected points are dropped, not retried.
            if ((position - fire_camp.position).magnitude > 0.0244f * num3)
            {
                InstantiateTree(fol_Low[UnityEngine.Random.Range(0, fol_Low.Length)], position, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
            }
        }
        num4 = UnityEngine.Random.Range(6, 10);
        for (int num13 = 0; num13 < num4; num13++)
        {
            Vector3 position2 = new Vector3(UnityEngine.Random.Range(-2.195f, 1.418f), 0.103f, UnityEngine.Random.Range(3.7f, 5.28f)) * num3;
            if ((position2 - fire_camp.position).magnitude > 0.0244f * num3)
            {
                InstantiateTree(fol_Mid[UnityEngine.Random.Range(0, fol_Mid.Length)], position2, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
            }
        }
        num4 = UnityEngine.Random.Range(8, 14);
        for (int num14 = 0; num14 < num4; num14++)
        {
            InstantiateTree(fol_Low[UnityEngine.Random.Range(0, fol_Low.Length)], new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), num2, UnityEngine.Random.Range(5.703f, 8.049f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
        }
        num4 = UnityEngine.Random.Range(2, 6);
        for (int num15 = 0; num15 < num4; num15++)
        {
            InstantiateTree(fol_Mid[UnityEngine.Random.Range(0, fol_Mid.Length)], new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), num2, UnityEngine.Random.Range(5.703f, 8.049f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
        }
        num4 = UnityEngine.Random.Range(1, 3);
        for (int num16 = 0; num16 < num4; num16++)
        {
            InstantiateTree(fol_Big[UnityEngine.Random.Range(0, fol_Big.Length)], new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), num2, UnityEngine.Random.Range(5.703f, 8.049f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
        }
        // Large plants keep clear of structures. Rejected points are dropped, so fewer than the
        // drawn count may appear.
        num4 = UnityEngine.Random.Range(3, 6);
        for (int num17 = 0; num17 < num4; num17++)
        {
            Vector3 vector = new Vector3(UnityEngine.Random.Range(-2.316f, 1.288f), num2, UnityEngine.Random.Range(5.703f, 8.049f)) * num3;
            if (CheckInAztec(vector))
            {
                InstantiateTree(fol_Larg[UnityEngine.Random.Range(0, fol_Larg.Length)], vector, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.9f);
            }
        }
        num4 = UnityEngine.Random.Range(2, 5);
        for (int num18 = 0; num18 < num4; num18++)
        {
            InstantiateTree(fol_Low[UnityEngine.Random.Range(0, fol_Low.Length)], new Vector3(UnityEngine.Random.Range(1.267f, 2.17f), num2, UnityEngine.Random.Range(6.703f, 8.049f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
        }
        num4 = UnityEngine.Random.Range(0, 3);
        for (int num19 = 0; num19 < num4; num19++)
        {
            Vector3 vector2 = new Vector3(UnityEngine.Random.Range(1.267f, 2.17f), num2, UnityEngine.Random.Range(6.703f, 8.049f)) * num3;
            if (CheckInAztec(vector2))
            {
                InstantiateTree(fol_Larg[UnityEngine.Random.Range(0, fol_Larg.Length)], vector2, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
            }
        }
        // The wide band at height num has the densest cover: 30 to 39 low and 20 to 26 mid plants.
        num4 = UnityEngine.Random.Range(30, 40);
        for (int num20 = 0; num20 < num4; num20++)
        {
            InstantiateTree(fol_Low[UnityEngine.Random.Range(0, fol_Low.Length)], new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), num, UnityEngine.Random.Range(8.968f, 12.074f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
        }
        num4 = UnityEngine.Random.Range(20, 27);
        for (int num21 = 0; num21 < num4; num21++)
        {
            InstantiateTree(fol_Mid[UnityEngine.Random.Range(0, fol_Mid.Length)], new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), num, UnityEngine.Random.Range(8.968f, 12.074f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
        }
        num4 = UnityEngine.Random.Range(4, 6);
        for (int num22 = 0; num22 < num4; num22++)
        {
            InstantiateTree(fol_Big[UnityEngine.Random.Range(0, fol_Big.Length)], new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), num, UnityEngine.Random.Range(8.968f, 12.074f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
        }
        num4 = UnityEngine.Random.Range(12, 18);
        for (int num23 = 0; num23 < num4; num23++)
        {
            Vector3 vector3 = new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), num, UnityEngine.Random.Range(8.968f, 12.074f)) * num3;
            if (CheckInAztec(vector3))
            {
                InstantiateTree(fol_Larg[UnityEngine.Random.Range(0, fol_Larg.Length)], vector3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
            }
        }
        num4 = UnityEngine.Random.Range(1, 4);
        for (int num24 = 0; num24 < num4; num24++)
        {
            Vector3 vector4 = new Vector3(UnityEngine.Random.Range(-3.152f, 4.078f), num, UnityEngine.Random.Range(8.968f, 12.074f)) * num3;
            if (CheckInAztec(vector4))
            {
                InstantiateTree(fol_Huge[UnityEngine.Random.Range(0, fol_Huge.Length)], vector4, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
            }
        }
        num4 = UnityEngine.Random.Range(10, 15);
        for (int num25 = 0; num25 < num4; num25++)
        {
            InstantiateTree(fol_Low[UnityEngine.Random.Range(0, fol_Low.Length)], new Vector3(UnityEngine.Random.Range(-5.09f, -3.514f), num, UnityEngine.Random.Range(9.941f, 12.074f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
        }
        num4 = UnityEngine.Random.Range(4, 8);
        for (int num26 = 0; num26 < num4; num26++)
        {
            InstantiateTree(fol_Mid[UnityEngine.Random.Range(0, fol_Mid.Length)], new Vector3(UnityEngine.Random.Range(-5.09f, -3.514f), num, UnityEngine.Random.Range(9.941f, 12.074f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
        }
        // Top terrace band at height 1.122, filled with the same mix of plant sizes.
        num4 = UnityEngine.Random.Range(12, 20);
        for (int num27 = 0; num27 < num4; num27++)
        {
            InstantiateTree(fol_Low[UnityEngine.Random.Range(0, fol_Low.Length)], new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
        }
        num4 = UnityEngine.Random.Range(11, 15);
        for (int num28 = 0; num28 < num4; num28++)
        {
            InstantiateTree(fol_Mid[UnityEngine.Random.Range(0, fol_Mid.Length)], new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
        }
        num4 = UnityEngine.Random.Range(2, 5);
        for (int num29 = 0; num29 < num4; num29++)
        {
            Vector3 vector5 = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * num3;
            if (CheckInAztec(vector5))
            {
                InstantiateTree(fol_Big[UnityEngine.Random.Range(0, fol_Big.Length)], vector5, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
            }
        }
        num4 = UnityEngine.Random.Range(5, 7);
        for (int num30 = 0; num30 < num4; num30++)
        {
            Vector3 vector6 = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * num3;
            if (CheckInAztec(vector6))
            {
                InstantiateTree(fol_Larg[UnityEngine.Random.Range(0, fol_Larg.Length)], vector6, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
            }
        }
        // Huge plants on the top terrace are skipped for type 6.
        num4 = UnityEngine.Random.Range(0, 2);
        if (level_Type == 6)
        {
            num4 = 0;
        }
        for (int num31 = 0; num31 < num4; num31++)
        {
            Vector3 vector7 = new Vector3(UnityEngine.Random.Range(-2.197f, 1.239f), 1.122f, UnityEngine.Random.Range(14.858f, 17.733f)) * num3;
            if (CheckInAztec(vector7))
            {
                InstantiateTree(fol_Huge[UnityEngine.Random.Range(0, fol_Huge.Length)], vector7, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
            }
        }
        num4 = UnityEngine.Random.Range(4, 8);
        for (int num32 = 0; num32 < num4; num32++)
        {
            InstantiateTree(fol_Low[UnityEngine.Random.Range(0, fol_Low.Length)], new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
        }
        num4 = UnityEngine.Random.Range(5, 8);
        for (int num33 = 0; num33 < num4; num33++)
        {
            InstantiateTree(fol_Mid[UnityEngine.Random.Range(0, fol_Mid.Length)], new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
        }
        num4 = UnityEngine.Random.Range(0, 2);
        for (int num34 = 0; num34 < num4; num34++)
        {
            InstantiateTree(fol_Big[UnityEngine.Random.Range(0, fol_Big.Length)], new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
        }
        num4 = UnityEngine.Random.Range(0, 3);
        for (int num35 = 0; num35 < num4; num35++)
        {
            Vector3 vector8 = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3;
            if (CheckInAztec(vector8))
            {
                InstantiateTree(fol_Larg[UnityEngine.Random.Range(0, fol_Larg.Length)], vector8, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
            }
        }
        num4 = UnityEngine.Random.Range(4, 8);
        for (int num36 = 0; num36 < num4; num36++)
        {
            InstantiateTree(fol_Low[UnityEngine.Random.Range(0, fol_Low.Length)], new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
        }
        num4 = UnityEngine.Random.Range(5, 8);
        for (int num37 = 0; num37 < num4; num37++)
        {
            InstantiateTree(fol_Mid[UnityEngine.Random.Range(0, fol_Mid.Length)], new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.8f);
        }
        num4 = UnityEngine.Random.Range(0, 2);
        for (int num38 = 0; num38 < num4; num38++)
        {
            InstantiateTree(fol_Big[UnityEngine.Random.Range(0, fol_Big.Length)], new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.7f);
        }
        num4 = UnityEngine.Random.Range(0, 3);
        for (int num39 = 0; num39 < num4; num39++)
        {
            Vector3 vector9 = new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3;
            if (CheckInAztec(vector9))
            {
                InstantiateTree(fol_Larg[UnityEngine.Random.Range(0, fol_Larg.Length)], vector9, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform, 0.85f);
            }
        }
        // Barrel groups: each accepted point gets one barrel, a second at a small offset when
        // Range(0, 100) exceeds 60 (39 in 100), and a third when it exceeds 80 (19 in 100). Type 2
        // passes 4 and 6, giving 4 or 5 groups per band; type 5 passes 0 and 0, giving none in
        // these two bands.
        num4 = UnityEngine.Random.Range(minBarel, MaxBarel);
        for (int num40 = 0; num40 < num4; num40++)
        {
            Vector3 vector10 = new Vector3(UnityEngine.Random.Range(-1.481f, 1.541f), num2 + 0.0641f, UnityEngine.Random.Range(6.499f, 7.52f)) * num3;
            if (CheckInAztec(vector10))
            {
                UnityEngine.Object.Instantiate(barrel, vector10, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
                if (UnityEngine.Random.Range(0, 100) > 60)
                {
                    UnityEngine.Object.Instantiate(barrel, vector10 + new Vector3(0.07f, 0f, 0.0724f) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
                }
                if (UnityEngine.Random.Range(0, 100) > 80)
                {
                    UnityEngine.Object.Instantiate(barrel, vector10 + new Vector3(0.102f, 0f, -0.026f) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
                }
            }
        }
        num4 = UnityEngine.Random.Range(minBarel, MaxBarel);
        for (int num41 = 0; num41 < num4; num41++)
        {
            Vector3 vector11 = new Vector3(UnityEngine.Random.Range(-4.118f, 3.473f), 0.5961f, UnityEngine.Random.Range(10.454f, 11.64f)) * num3;
            if (CheckInAztec(vector11))
            {
                UnityEngine.Object.Instantiate(barrel, vector11, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
                if (UnityEngine.Random.Range(0, 100) > 60)
                {
                    UnityEngine.Object.Instantiate(barrel, vector11 + new Vector3(0.07f, 0f, 0.0724f) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
                }
                if (UnityEngine.Random.Range(0, 100) > 80)
                {
                    UnityEngine.Object.Instantiate(barrel, vector11 + new Vector3(0.102f, 0f, -0.026f) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
                }
            }
        }
        // One group on the top terrace, which may get a second barrel but no third. Type 2 skips
        // it and instead gets groups on both side bands.
        num4 = 1;
        if (level_Type == 2)
        {
            num4 = 0;
        }
        for (int num42 = 0; num42 < num4; num42++)
        {
            Vector3 vector12 = new Vector3(UnityEngine.Random.Range(-1.32f, 0.48f), 1.1841f, UnityEngine.Random.Range(15.5f, 16.68f)) * num3;
            if (CheckInAztec(vector12))
            {
                UnityEngine.Object.Instantiate(barrel, vector12, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
                if (UnityEngine.Random.Range(0, 100) > 60)
                {
                    UnityEngine.Object.Instantiate(barrel, vector12 + new Vector3(0.07f, 0f, 0.0724f) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0, 8) * 45f, 0f), mainland.transform);
                }
            }
        }
        if (level_Type == 2)
        {
            num4 = UnityEngine.Random.Range(minBarel, MaxBarel);
            for (int num43 = 0; num43 < num4; num43++)
            {
                Vector3 vector13 = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3;
                if (CheckInAztec(vector13))
                {
                    UnityEngine.Object.Instantiate(barrel, vector13, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform);
                }
            }
            num4 = UnityEngine.Random.Range(minBarel, MaxBarel);
            for (int num44 = 0; num44 < num4; num44++)
            {
                UnityEngine.Object.Instantiate(barrel, new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), mainland.transform);
            }
        }
        // Trap groups use the same one-to-three pattern, with offsets four times those of the
        // barrels. For example, type 0 (1, 3) gives 1 or 2 groups in each of the first two bands,
        // exactly 1 on the top terrace (Range(1, 1)) and none on the side bands (Range(0, 1)).
        num4 = UnityEngine.Random.Range(mintrp, maxtrp);
        GameObject gameObject = additionalData.TrapMud;
        for (int num45 = 0; num45 < num4; num45++)
        {
            Vector3 vector14 = new Vector3(UnityEngine.Random.Range(-1.481f, 1.541f), num2, UnityEngine.Random.Range(6.499f, 7.52f)) * num3;
            if (CheckInAztec(vector14))
            {
                // Traps are tilted 270 degrees about x with a random spin, then parented to the
                // island.
                UnityEngine.Object.Instantiate(gameObject, vector14, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
                if (UnityEngine.Random.Range(0, 100) > 60)
                {
                    UnityEngine.Object.Instantiate(gameObject, vector14 + new Vector3(0.07f, 0f, 0.0724f) * num3 * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
                }
                if (UnityEngine.Random.Range(0, 100) > 80)
                {
                    UnityEngine.Object.Instantiate(gameObject, vector14 + new Vector3(0.102f, 0f, -0.026f) * num3 * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
                }
            }
        }
        num4 = UnityEngine.Random.Range(mintrp, maxtrp);
        gameObject = additionalData.Trap;
        for (int num46 = 0; num46 < num4; num46++)
        {
            Vector3 vector15 = new Vector3(UnityEngine.Random.Range(-4.118f, 3.473f), 0.532f, UnityEngine.Random.Range(10.454f, 11.64f)) * num3;
            if (CheckInAztec(vector15))
            {
                UnityEngine.Object.Instantiate(gameObject, vector15, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
                if (UnityEngine.Random.Range(0, 100) > 60)
                {
                    UnityEngine.Object.Instantiate(gameObject, vector15 + new Vector3(0.07f, 0f, 0.0724f) * num3 * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
                }
                if (UnityEngine.Random.Range(0, 100) > 80)
                {
                    UnityEngine.Object.Instantiate(gameObject, vector15 + new Vector3(0.102f, 0f, -0.026f) * num3 * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
                }
            }
        }
        // Back to the mud trap for the top terrace and both side bands. The counts there use
        // integer-divided bounds, so small inputs often give zero.
        gameObject = additionalData.TrapMud;
        num4 = UnityEngine.Random.Range(mintrp, maxtrp / 2);
        for (int num47 = 0; num47 < num4; num47++)
        {
            Vector3 vector16 = new Vector3(UnityEngine.Random.Range(-1.32f, 0.48f), 1.122f, UnityEngine.Random.Range(15.5f, 16.68f)) * num3;
            if (CheckInAztec(vector16))
            {
                UnityEngine.Object.Instantiate(gameObject, vector16, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
                if (UnityEngine.Random.Range(0, 100) > 60)
                {
                    UnityEngine.Object.Instantiate(gameObject, vector16 + new Vector3(0.07f, 0f, 0.0724f) * num3 * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
                }
                if (UnityEngine.Random.Range(0, 100) > 80)
                {
                    UnityEngine.Object.Instantiate(gameObject, vector16 + new Vector3(0.102f, 0f, -0.026f) * num3 * 4f, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
                }
            }
        }
        num4 = UnityEngine.Random.Range(mintrp / 2, maxtrp / 3);
        for (int num48 = 0; num48 < num4; num48++)
        {
            Vector3 vector17 = new Vector3(UnityEngine.Random.Range(3.74f, 5.314f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3;
            if (CheckInAztec(vector17))
            {
                UnityEngine.Object.Instantiate(gameObject, vector17, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
            }
        }
        num4 = UnityEngine.Random.Range(mintrp / 2, maxtrp / 3);
        for (int num49 = 0; num49 < num4; num49++)
        {
            Vector3 vector18 = new Vector3(UnityEngine.Random.Range(-6.29f, -4.738f), 1.122f, UnityEngine.Random.Range(14.792f, 16.21f)) * num3;
            if (CheckInAztec(vector18))
            {
                UnityEngine.Object.Instantiate(gameObject, vector18, Quaternion.Euler(270f, UnityEngine.Random.Range(0f, 360f), 0f)).transform.parent = mainland.transform;
            }
        }
        // Chests are gathered after every prop exists. Then any Foliage within about 0.045 units
        // (0.002 squared) of a chest's open area is destroyed, keeping those areas clear.
        Explore.AllChests = UnityEngine.Object.FindObjectsOfType(typeof(ChestOpening)) as ChestOpening[];
        Foliage[] array = (Foliage[])UnityEngine.Object.FindObjectsOfType(typeof(Foliage));
        Foliage[] array2 = array;
        foreach (Foliage foliage in array2)
        {
            ChestOpening[] allChests = Explore.AllChests;
            foreach (ChestOpening chestOpening in allChests)
            {
                if ((foliage.transform.position - chestOpening.OpenArea.transform.position).sqrMagnitude < 0.002f)
                {
                    UnityEngine.Object.Destroy(foliage.gameObject);
                }
            }
        }
    }
}
