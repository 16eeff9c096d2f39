/*
 * Runs the global sea map and the open world streamed around the player's ship. One scene-wide
 * instance (`singletone`) holds a 140 by 70 grid of cell data in static arrays, converts between
 * map units, grid cells and open-world units, and loads or destroys tiles, towns, forts and event
 * locations near the ship. `ShowMap` shows the black screen with `OnMapShow` or `OnMapClose` as
 * its callback. Opening the map clears the open world and turns the ship's world position into a
 * map point; closing it sets `OFFSET` from that point, puts the ship near the world origin and
 * rebuilds the world through `OpenWorld`. While the map is shown, `Update` reads pointer or
 * gamepad input, gets a path from `FindPath`, reveals it one waypoint per frame and sails the
 * marker along it, which advances game time through `DayProcAdd` (hourly upkeep, quest waits,
 * fight bars, auto-heal and daily pay).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Static members such as `DayProcAdd`, `OnNextHour`, `ProcessFights` and `ClearMapTrack` reach
/// instance fields through `singletone`, so they depend on `Awake` having already run on the map
/// object.
/// </summary>
public class NewGlobalMap : MonoBehaviour
{
    private int LastFraction = -1;
    private bool isShipSelected = false;
    private bool wasBreakWhileDrag = false;
    private float wasAlpha = -0.123f;

    /// <summary>
    /// Tooltip root that `ShowUnderCursorInfo` places 0.12 above and 0.08 ahead of the clamped
    /// cursor and turns on only when at least one quest name was collected.
    /// </summary>
    public Transform QwestList;
    /// <summary>
    /// Shadow of the tooltip, placed 0.18 ahead of the cursor and shown and hidden together with
    /// `QwestList`.
    /// </summary>
    public Transform QwestListShadow;
    public Vector3 offset1;
    public Vector3 offset2;
    /// <summary>
    /// Receives one quest name per line; `ShowUnderCursorInfo` empties it on every call before
    /// refilling it.
    /// </summary>
    public Text QwestListText;

    public const int MAP_POINT_ORDER = 0; // sorting order of the map points; event markers draw one above
    /// <summary>
    /// Open-world units per map unit. A map position times 320, minus `OFFSET`, gives open-world
    /// coordinates, and (world + `OFFSET`) / 320 goes back. For example, `OFFSET` (320,0,160) and
    /// ship world (32,0,-16) give map point (1.1, 0, 0.45).
    /// </summary>
    public static float SCALE_COORD = 320f;
    /// <summary>
    /// Open-world coordinates of the map point that sits at the open-world origin. `PrepareOFFSET`
    /// sets it from `ShipPoint` before `OpenWorld` rebuilds on map close; tiles and micro locations
    /// subtract it when placed.
    /// </summary>
    public static Vector3 OFFSET = new Vector3(0, 0, 0);

    public static int WriteFromOpenWorld = 0;
    /// <summary>
    /// Map position of the ship times `SCALE_COORD`, written when the map closes after the ship
    /// moved on it.
    /// </summary>
    public static Vector3 OpenWrldLastCrd = new Vector3(0, 0, 0);

    public CanvasGroup MainUIenablCheck;

    public GameObject[] MapSignatures;
    public static NewGlobalMap singletone;

    public static Vector2 PointToShow = Vector2.zero;
    public AudioClip MapSound;

    public Sprite AcademyFlag;
    public Sprite[] FractionFlags;
    public Transform MySelection;
    /// <summary>
    /// Ship's map position when a press started, holding map x in x and map z in y; `MapFindWay`
    /// starts paths here.
    /// </summary>
    public Vector2 Drag_curr;
    /// <summary>
    /// Target map position in the same x/z layout, clamped to the map rectangle of ±2.2044 by
    /// ±1.066.
    /// </summary>
    public Vector2 Drag_targ;
    /// <summary>
    /// Whole path in map units returned by `FindPath`; `MapCreatePath` copies it into `MyWay` one
    /// point per frame.
    /// </summary>
    public List<Vector3> Drag_free = new List<Vector3>();
    /// <summary>
    /// Visible ship marker on the map; it eases toward `ShipPointVirtual` instead of jumping.
    /// </summary>
    public Transform ShipPoint;
    /// <summary>
    /// Exact map position of the ship used for movement, pathing and camera follow; `ShipPoint`
    /// trails it.
    /// </summary>
    public Vector3 ShipPointVirtual;
    /// <summary>
    /// Set while the ship sails on the map, and on opening when the ship was destroyed.
    /// `OnMapClose` uses it to choose between repositioning the ship in the open world or placing
    /// it back at the origin.
    /// </summary>
    public static bool AnyMapMovement = false;
    public static bool AllowSpounLoot = true;
    [SerializeField]
    [Range(1f, 48f)]
    private static float saveFrequency = 24f;

    /// <summary>
    /// Counts hours, not days: `DayProcAdd` decrements it once per hour change and runs a global
    /// save when it reaches zero, then refills it from `saveFrequency`.
    /// </summary>
    private static float daysLeftToSave = saveFrequency;
    //--------------------------путь

    public SpriteRenderer[] WayPoints;
    /// <summary>
    /// Sprite for a waypoint not reached yet; `MapCreatePath` sets it on each revealed point.
    /// </summary>
    public Sprite NewPointWay;
    /// <summary>
    /// Sprite swapped in by `GlobalMapSwimming` when the marker reaches a waypoint exactly.
    /// </summary>
    public Sprite PassedPointWay;


    /// <summary>
    /// True between `OnMapShow` and the end of `OnMapClose`. `OpenWorld` runs while it is still
    /// true during closing, which is what allows its town spawn branch.
    /// </summary>
    public static bool MapShowed = false;
    /// <summary>
    /// Requested map state; `ShowMap` ignores repeated calls with the same value.
    /// </summary>
    public static bool MapTargetShowed = false;
    /// <summary>
    /// While true, `CameraFollowShip` pans the map camera to the ship or between ship and target. A
    /// press outside GUI clears it.
    /// </summary>
    public static bool FallowShip = false;
    /// <summary>
    /// One-shot request for `CameraFollowShip` to pan to `PointToShow`; it is cleared once used.
    /// </summary>
    public static bool ShowPoint = false;
    /// <summary>
    /// True while gamepad direction buttons move the target. Swimming pauses during it, and
    /// `MapCreatePath` clears it when the last waypoint is revealed.
    /// </summary>
    public static bool DraggingFlag = false;

    public Text DateOutput;
    public Text Timer;

    /// <summary>
    /// Waypoints revealed so far, in map units; index `SwimTo` is the one the marker is currently
    /// heading for.
    /// </summary>
    static List<Vector3> MyWay = new List<Vector3>();
    /// <summary>
    /// Index in `Drag_free` and `WayPoints` of the next point to reveal. It stays on the last index
    /// once the whole path is shown.
    /// </summary>
    public static int lastPointWrite = 0;
    /// <summary>
    /// Set by `MapCreatePath` when the whole path has been revealed; `ShipMapMovement` stops
    /// calling `MapCreatePath` until `ClearMapTrack` resets it.
    /// </summary>
    public static bool GainEnding = false;
    /// <summary>
    /// Tile prefabs chosen in `OpenWorld` by the cell code in `prefIndex`: 33, 44, 52, 63, 73 or 95
    /// pick `CONT_33` to `CONT_95` respectively.
    /// </summary>
    public GameObject CONT_33;
    public GameObject CONT_44;
    public GameObject CONT_52;
    public GameObject CONT_63;
    public GameObject CONT_73;
    public GameObject CONT_95;
    public HelpContentData HelpData;

    private GameObject[] seaIslands;
    public static LctNavMesh mesh;

    //-----------------------сетка карты

    public static int[,] grid = new int[140, 70];
    /// <summary>
    /// Per-cell data parallel to `grid`, indexed [x 0..139, y 0..69]; this array holds a location
    /// name that `OpenWorld` loads when the cell has no prefab code and the name is longer than one
    /// character. In `grid` itself, 0 is treated as open sea, and any non-zero value counts as land
    /// in the stuck-ship check.
    /// </summary>
    public static string[,] prefLocation = new string[140, 70];
    /// <summary>
    /// Live object streamed into each cell, or null. Destroyed objects compare equal to null, which
    /// `OpenWorld` relies on to respawn cells that come back into range.
    /// </summary>
    public static GameObject[,] prefGO = new GameObject[140, 70];
    /// <summary>
    /// Prefab code per cell; values above zero select one of the `CONT_` prefabs in `OpenWorld`.
    /// </summary>
    public static int[,] prefIndex = new int[140, 70];
    /// <summary>
    /// Y rotation in degrees for the cell's prefab or loaded location.
    /// </summary>
    public static int[,] prefRotate = new int[140, 70];
    public static bool[,] waterIndex = new bool[140, 70];
    /// <summary>
    /// Factor multiplied into the spawned prefab's existing local scale.
    /// </summary>
    public static float[,] prefScale = new float[140, 70];
    /// <summary>
    /// Open-world x of the cell's prefab before `OFFSET` is subtracted; `prefOffsetY` is the
    /// matching z.
    /// </summary>
    public static float[,] prefOffsetX = new float[140, 70];
    public static float[,] prefOffsetY = new float[140, 70];
    /// <summary>
    /// When false, the prefab's `Collider` component is destroyed after spawning.
    /// </summary>
    public static bool[,] prefCollider = new bool[140, 70];
    /// <summary>
    /// Edge pieces: a false flag destroys the matching child of the spawned prefab (up is child 0,
    /// left 1, down 2, right 3).
    /// </summary>
    public static bool[,] prefQ_DOWN = new bool[140, 70];
    public static bool[,] prefQ_UP = new bool[140, 70];
    public static bool[,] prefQ_LEFT = new bool[140, 70];
    public static bool[,] prefQ_RGHT = new bool[140, 70];
    /// <summary>
    /// Index in `MyWay` of the waypoint the marker is sailing toward; `ClearMapTrack` resets it to
    /// 0.
    /// </summary>
    public static int SwimTo = 0;

    /// <summary>
    /// Blocks all map input and sailing in `ShipMapMovement` while true; camera follow still runs.
    /// </summary>
    public static bool isDisabledMapMovement = false;

    /// <summary>
    /// Removes every streamed tile and every event location and micro location, used when the map
    /// opens. Tiles go immediately; event objects go at the end of the frame.
    /// </summary>
    public void ClearOpenWorld()
    {
        for (int i = 0; i < 140; i++)
        {
            for (int k = 0; k < 70; k++)
            {
                if (prefGO[i, k] != null)
                {
                    // `DestroyImmediate` makes the cell read null at once. Later code in the same
                    // frame therefore sees it as free, which a deferred `Destroy` would not give.
                    DestroyImmediate(prefGO[i, k]);
                }
            }
        }

        // Only the objects are destroyed; the fields still reference them, but they compare equal
        // to null afterwards, so `OpenWorld` loads them again when in range.
        foreach (NewEvent item in Events.Singletone.NewEventsList)
        {
            if (item.loadedLocation != null)
            {
                Destroy(item.loadedLocation);
            }
            for (int i = 0; i < item.SCR.Count; i++)
            {
                if (item.SCR[i].microLocation != null)
                {
                    Destroy(item.SCR[i].microLocation);
                }
            }
        }
    }

    /// <summary>
    /// When set, `OpenWorld` returns right after the optional island update and streams nothing.
    /// </summary>
    public static bool isDisabledOpenWorldResourcesLoading = false;
    /// <summary>
    /// Reset during hours 0 to 5 and set by the first later hour that runs the auto-heal, so
    /// `PerformAutoHeal` is tried once per in-game day.
    /// </summary>
    public static bool healToday = false;
    /// <summary>
    /// Streams the open world around the ship in three passes: event towns and forts, grid tiles,
    /// then micro locations. It also places the ship at a highlighted town's spawn point, or nudges
    /// it off obstacles. `OFFSET` must already be set, since tiles are placed at stored positions
    /// minus `OFFSET`.
    /// </summary>
    public void OpenWorld(bool RepositionOfPlayer = false, bool allowSpoun = true)
    {
        // The island update runs on map 3 outside explore mode even when resource loading is
        // disabled below.
        if (SavesManager.Profile.map.currentMapNumber == 3 && !Explore.ExploreMode)
        {
            MapController.Instance.UpdateIslands(-OFFSET);
        }
        if (isDisabledOpenWorldResourcesLoading) return;

        // First pass measures range from `ShipPoint`'s map position. The tile pass recomputes the
        // cell from the ship's world position after a possible spawn move.
        int MyIndex_X = WrldToGridX(ShipPoint.transform.position.x);
        int MyIndex_Y = WrldToGridY(ShipPoint.transform.position.z);

        // Event locations load within a square of half-width `NearDevision` cells; tiles within
        // `toDevision`. Graphics quality 3 widens these from 4/4 to 6/10.
        int NearDevision = 4;
        int toDevision = 4;
        if (SavesManager.Instance.Settings.GraphicsQuality == 3) { NearDevision = 6; toDevision = 10; }

        bool anyTown = false;
        bool marker = false;
        foreach (NewEvent item in Events.Singletone.NewEventsList)
        {
            // Disabled events go to the else branch, which destroys any location they still have
            // loaded.
            if (item.ENABLE.Get() == 1)
            {
                // Only events whose first command has a map marker on the current map number are
                // streamed; the marker's map position gives the grid cell.
                if (item.SCR[0].visualComponent != null && item.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    int NEW_X = WrldToGridX(item.SCR[0].visualComponent.transform.position.x);
                    int NEW_Y = WrldToGridY(item.SCR[0].visualComponent.transform.position.z);
                    // Inside the square the location is kept or loaded; anything that reaches the
                    // check further down is out of range and its location is destroyed.
                    if (NEW_X >= MyIndex_X - NearDevision && NEW_X <= MyIndex_X + NearDevision && NEW_Y >= MyIndex_Y - NearDevision && NEW_Y <= MyIndex_Y + NearDevision)
                    {
                        if (Mathf.Abs(NEW_Y) != NearDevision || Mathf.Abs(NEW_X) != NearDevision)
                        {
                            if (!string.IsNullOrEmpty(item.SCR[0].param_strLOC))
                            {
                                // For towns, the marker's click highlight decides `marker`, which
                                // later triggers spawning the ship at the loaded location's
                                // `PlayerSpawn`.
                                bool highlighted = false;
                                if (item.SCR[0].type == CommandTypes.Town)
                                {
                                    highlighted = item.SCR[0].visualComponent.GetComponent<PointOnMap>().ClickHighlight.activeSelf;
                                    if (!marker) marker = highlighted;
                                }
                                if (item.loadedLocation == null)
                                {
                                    // The town or fort faction is written to
                                    // `Events.InTownFortFraction` right before `LOAD`, so the
                                    // loading code can read it.
                                    Events.InTownFortFraction = item.SCR[0].param_int[1];
                                    string FullLocationName = item.SCR[0].param_strLOC;


                                    // Loaded once and reused while in range; the rotation comes
                                    // from `param_flo[2]` of the first command.
                                    item.loadedLocation = Location_Load.Instance.LOAD(FullLocationName, item.SCR[0].visualComponent.transform.position, item.SCR[0].param_flo[2], highlighted);
                                }
                            }
                            if (item.SCR[0].type == CommandTypes.Town)
                            {
                                anyTown = true;
                                // The detector is added only once per loaded object, and its timer
                                // starts at 100.
                                if (item.loadedLocation.GetComponent<TownDetector>() == null)
                                {
                                    item.loadedLocation.AddComponent<TownDetector>();
                                    TownDetector Detector = item.loadedLocation.GetComponent<TownDetector>();
                                    Detector.timer = 100f; Detector.eventLink = item; Detector.eventLinkEXE = 0;
                                }
                            }
                            if (item.SCR[0].type == CommandTypes.Fort)
                            {
                                if (item.loadedLocation.GetComponent<FortDetector>() == null)
                                {
                                    item.loadedLocation.AddComponent<FortDetector>();
                                    FortDetector Detector = item.loadedLocation.GetComponent<FortDetector>();
                                    Detector.timer = 100f;
                                    Detector.Fraction = item.SCR[0].param_int[1];
                                }
                            }
                            // Skips the destroy below, so in-range locations survive this pass.
                            continue;
                        }
                    }
                    if (item.loadedLocation != null)
                    {
                        Destroy(item.loadedLocation);
                    }
                }
            }
            else
            {
                if (item.loadedLocation != null)
                {
                    Destroy(item.loadedLocation);
                }
            }
        }
        // Spawning needs a highlighted town marker, and the map still flagged as shown, which is
        // the case while `OnMapClose` calls this. `allowSpoun` is false when the ship did not move
        // on the map, but a town in range overrides it.
        if (marker && MapShowed && (allowSpoun || anyTown))
        {
            Debug.Log("SPAWN_WORK");
            // Ship position and yaw come from the loaded location's `PlayerSpawn`;
            // `Ship_RotationCurr360` is kept in step with the transform.
            T_Core.MyShip.transform.position = Location_Load.Instance.PlayerSpawn.position;

            T_Core.MyShip.transform.rotation = Quaternion.Euler(0, Location_Load.Instance.PlayerSpawn.rotation.eulerAngles.y, 0);
            T_Core.MyShip.Ship_RotationCurr360 = Location_Load.Instance.PlayerSpawn.rotation.eulerAngles.y;


            // All map and chase camera yaw values are set to the spawn yaw minus 120 degrees, so
            // the camera does not swing round after the jump.
            Auto_camera.TargRot = Auto_camera.CurRot = Auto_camera.singletone.Rot_wasZ = H_camera.CurCamera.Rot_Z = H_camera.CurCamera.Targ_Rot_Z = Location_Load.Instance.PlayerSpawn.rotation.eulerAngles.y - 120f;
            // At a town the ship stops and is moved to layer 11. Otherwise it leaves the spawn
            // with current speed 0.6 and target speed 1.0, with the speed icon set to 100.
            if (anyTown)
            {
                NewControlling.singletone.Set_spd_Icon(0);

                T_Core.MyShip.Ship_CurrentSpeed = 0f;
                T_Core.MyShip.Ship_TargetSpeed = 0f;
                T_Core.MyShip.gameObject.layer = 11;
                Debug.Log("LAYER 11 for players ship SETTED!");
            }
            else
            {
                NewControlling.singletone.Set_spd_Icon(100);
                T_Core.MyShip.Ship_CurrentSpeed = (0.6f);
                T_Core.MyShip.Ship_TargetSpeed = (1.0f);
            }
        }
        // The cell is taken from the ship's world position mapped back to map units. For example,
        // world x 0 with `OFFSET.x` 320 gives 1.0, and cell round((1.0 + 2.21) / 0.0318) = 101.
        MyIndex_X = WrldToGridX((T_Core.MyShip.transform.position.x + OFFSET.x) / SCALE_COORD);
        MyIndex_Y = WrldToGridY((T_Core.MyShip.transform.position.z + OFFSET.z) / SCALE_COORD);
        // First every streamed tile outside the `toDevision` square is destroyed immediately,
        // freeing the cell for later reloads.
        for (int i = 0; i < 140; i++)
        {
            for (int k = 0; k < 70; k++)
            {
                if (i < MyIndex_X - toDevision || i > MyIndex_X + toDevision || k < MyIndex_Y - toDevision || k > MyIndex_Y + toDevision)
                {
                    if (prefGO[i, k] != null)
                    {
                        DestroyImmediate(prefGO[i, k]);
                    }
                }
            }
        }

        // Then cells inside the square, clipped to the grid, are spawned if they have data and no
        // live object.
        for (int i = MyIndex_X - toDevision; i <= MyIndex_X + toDevision; i++)
        {
            if (i < 0 || i >= 140) continue;
            for (int k = MyIndex_Y - toDevision; k <= MyIndex_Y + toDevision; k++)
            {
                if (k < 0 || k >= 70) continue;
                if (Mathf.Abs(i) != toDevision || Mathf.Abs(k) != toDevision)
                {
                    // A positive prefab code spawns one of six prefabs at the cell's stored offset
                    // minus `OFFSET`, rotated by `prefRotate`.
                    if (prefIndex[i, k] > 0 && prefGO[i, k] == null)
                    {
                        if (prefIndex[i, k] == 33)
                        {
                            prefGO[i, k] = Instantiate(CONT_33, new Vector3(prefOffsetX[i, k] - OFFSET.x, 0, prefOffsetY[i, k] - OFFSET.z), Quaternion.Euler(0, prefRotate[i, k], 0));
                        }
                        else if (prefIndex[i, k] == 44)
                        {
                            prefGO[i, k] = Instantiate(CONT_44, new Vector3(prefOffsetX[i, k] - OFFSET.x, 0, prefOffsetY[i, k] - OFFSET.z), Quaternion.Euler(0, prefRotate[i, k], 0));
                        }
                        else if (prefIndex[i, k] == 52)
                        {
                            prefGO[i, k] = Instantiate(CONT_52, new Vector3(prefOffsetX[i, k] - OFFSET.x, 0, prefOffsetY[i, k] - OFFSET.z), Quaternion.Euler(0, prefRotate[i, k], 0));
                        }
                        else if (prefIndex[i, k] == 63)
                        {
                            prefGO[i, k] = Instantiate(CONT_63, new Vector3(prefOffsetX[i, k] - OFFSET.x, 0, prefOffsetY[i, k] - OFFSET.z), Quaternion.Euler(0, prefRotate[i, k], 0));
                        }
                        else if (prefIndex[i, k] == 73)
                        {
                            prefGO[i, k] = Instantiate(CONT_73, new Vector3(prefOffsetX[i, k] - OFFSET.x, 0, prefOffsetY[i, k] - OFFSET.z), Quaternion.Euler(0, prefRotate[i, k], 0));
                        }
                        else if (prefIndex[i, k] == 95)
                        {
                            prefGO[i, k] = Instantiate(CONT_95, new Vector3(prefOffsetX[i, k] - OFFSET.x, 0, prefOffsetY[i, k] - OFFSET.z), Quaternion.Euler(0, prefRotate[i, k], 0));
                        }
                        // `Destroy` is deferred to the end of the frame, so child indices 3 to 0
                        // stay valid while the unwanted edge pieces are removed.
                        if (prefQ_RGHT[i, k] == false) Destroy(prefGO[i, k].transform.GetChild(3).gameObject);
                        if (prefQ_DOWN[i, k] == false) Destroy(prefGO[i, k].transform.GetChild(2).gameObject);
                        if (prefQ_LEFT[i, k] == false) Destroy(prefGO[i, k].transform.GetChild(1).gameObject);
                        if (prefQ_UP[i, k] == false) Destroy(prefGO[i, k].transform.GetChild(0).gameObject);
                        if (prefCollider[i, k] == false) Destroy(prefGO[i, k].GetComponent<Collider>());
                        // Scale is multiplied into the prefab's own scale, so a factor of 1 keeps
                        // it unchanged.
                        prefGO[i, k].transform.localScale *= prefScale[i, k];
                    }
                    else if (prefLocation[i, k].Length > 1 && prefGO[i, k] == null)
                    {
                        // Cells without a prefab code but with a location name load that location
                        // at the cell's map-unit corner from `GridToWrldX`/`GridToWrldY`.
                        prefGO[i, k] = Location_Load.Instance.LOAD(prefLocation[i, k], new Vector3(GridToWrldX(i), 0, GridToWrldY(k)), prefRotate[i, k]);
                    }
                }
            }
        }


        // Third pass: every `IfVisitLocationInOpenWorld` command on the current map loads its
        // micro location when within the `NearDevision` square and destroys it otherwise.
        foreach (NewEvent item in Events.Singletone.NewEventsList)
        {
            for (int i = 0; i < item.SCR.Count; i++)
            {
                if (item.SCR[i].type == CommandTypes.IfVisitLocationInOpenWorld)
                {
                    if (item.SCR[i].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                    {
                        // `param_flo[0]` and `param_flo[1]` are divided by `SCALE_COORD` to get
                        // map units before converting to cells.
                        int NEW_X = WrldToGridX(item.SCR[i].param_flo[0] / SCALE_COORD);
                        int NEW_Y = WrldToGridY(item.SCR[i].param_flo[1] / SCALE_COORD);
                        if (NEW_X >= MyIndex_X - NearDevision && NEW_X <= MyIndex_X + NearDevision && NEW_Y >= MyIndex_Y - NearDevision && NEW_Y <= MyIndex_Y + NearDevision)
                        {
                            if (Mathf.Abs(NEW_Y) != NearDevision || Mathf.Abs(NEW_X) != NearDevision)
                            {
                                if (item.SCR[i].microLocation == null)
                                {
                                    string locationName = item.SCR[i].param_str[0];
                                    Vector3 targetPos = new Vector3(item.SCR[i].param_flo[0] / SCALE_COORD, 0, item.SCR[i].param_flo[1] / SCALE_COORD);
                                    // Loaded at the scaled position with rotation `param_flo[2]`,
                                    // and kept until it leaves range or the open world is cleared.
                                    item.SCR[i].microLocation = Location_Load.Instance.LOAD(locationName, targetPos, item.SCR[i].param_flo[2], false, true);
                                    // The `MicroEvent` component gets the event and the command
                                    // index, so it can refer back to the exact command.
                                    item.SCR[i].microLocation.AddComponent<MicroEvent>();
                                    MicroEvent detector = item.SCR[i].microLocation.GetComponent<MicroEvent>();
                                    detector.MyEvent = item;
                                    detector.MyCMDindex = i;
                                }
                                continue;
                            }
                        }
                        if (item.SCR[i].microLocation != null)
                        {
                            Destroy(item.SCR[i].microLocation);
                        }
                    }
                }
            }
        }
        // Reached when no town spawn happened. With `RepositionOfPlayer`, the ship is pushed
        // forward until two probes stop hitting colliders.
        if (!marker || !MapShowed)
        {
            if (RepositionOfPlayer)
            {
                Vector3 posTest = new Vector3(T_Core.MyShip.transform.position.x, 5.5f, T_Core.MyShip.transform.position.z);
                Vector3 posTest2 = T_Core.MyShip.transform.position;
                // Probe start points are captured first, then the ship itself is moved 15 units on
                // each axis before the rays are cast.
                T_Core.MyShip.transform.position -= new Vector3(15, 15, 15);
                int cursor = 0;
                // At most 21 tries. Each hit of the downward ray (6 units from y 5.5) or the
                // backward ray (5 units from y 0.02) advances both probes 3 units along the ship's
                // forward. The ship ends at the last probe point even if every try hit.
                do
                {
                    cursor++;
                    if (Physics.Raycast(posTest, Vector3.down, 6) || Physics.Raycast(new Vector3(posTest2.x, 0.02f, posTest2.z), -T_Core.MyShip.MyNewVisualTransform.forward, 5f))
                    {
                        posTest2 += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
                        posTest += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
                    }
                    else break;
                }
                while (cursor <= 20);
                T_Core.MyShip.transform.position = posTest2;
            }
        }

        // In a network room with other players, a non-master client is shifted 1 to 2 units
        // forward and 1 to 2 units right, at random.
        if (H_Network.InRoom)
        {
            if (PhotonNetwork.countOfPlayers > 1 && !PhotonNetwork.isMasterClient)
            {
                T_Core.MyShip.transform.position += T_Core.MyShip.MyNewVisualTransform.forward * Random.Range(1f, 2f);
                T_Core.MyShip.transform.position += T_Core.MyShip.MyNewVisualTransform.right * Random.Range(1f, 2f);
            }
        }
    }

    /// <summary>
    /// Advances game time by `time` hours. On an hour change it runs `OnNextHour` and counts toward
    /// an auto-save, then rolls any whole days past 24. A step that crosses several hours still
    /// triggers only one hourly update.
    /// </summary>
    public static void DayProcAdd(float time, bool CheckEvents)
    {
        float timer = SavesManager.Profile.map.time;
        int oldTime = (int)timer;
        timer += time;
        int res = (int)timer;
        // The hour index wraps 24 to 0. For example, time 23.9 plus 0.2 gives 24.1, which yields
        // hour 0, an hourly update and, below, a new day with 0.1 left.
        if (res == 24) res = 0;

        // Weather is updated every call; the flag tells it whether the hour changed.
        WeatherController.SetWeather(oldTime != res);

        if (oldTime != res)
        {
            OnNextHour(res, CheckEvents);
            daysLeftToSave--;
            if (daysLeftToSave <= 0)
            {
                H_Core.GLOBAL_SAVE(true, true, true, true);
                daysLeftToSave = saveFrequency;
            }
        }

        // Each full day above 24 calls `NextDay`, except in tournament mode; the remainder is
        // stored back into the profile.
        while (timer > 24)
        {
            if (!H_Network.TournamentMode)
                singletone.NextDay();
            timer -= 24;
        }

        SavesManager.Profile.map.time = timer;
    }

    /// <summary>
    /// Hourly upkeep. It handles shop timers, totem buffs, compass, ship healing, the daily
    /// auto-heal and, with `CheckEvents`, artifact power, fight bars and timed quests. `Hours` is
    /// the new hour index from `DayProcAdd`.
    /// </summary>
    static void OnNextHour(int Hours, bool CheckEvents)
    {
        PartInShopManager.Singleton.HourPass();
        NewControlling.singletone.UpdateViolinUseFiller();

        bool hasPassed = false;
        // Each positive totem buff counter loses one hour; the buff panel is refreshed only if at
        // least one changed.
        for (int i = 0; i < SavesManager.Profile.totemBuffs.Length; i++)
        {
            if (SavesManager.Profile.totemBuffs[i].Get() > 0)
            {
                SavesManager.Profile.totemBuffs[i] -= 1;
                hasPassed = true;
            }
        }
        if (hasPassed)
            ConfigPanel.Singleton.RefreshBufs();

        // The nearest-point check on the compass runs only when the map is closed.
        if (!MapShowed)
        {
            if (!Compass.Instance)
            {
                Debug.LogError("Compas instance is null! wtf??");
            }
            else
            {
                Compass.Instance.CheckNearestPoints();
            }
        }

        if (T_Core.MyShip.DEFEATED == false)
        {
            T_Core.HEAL_SHIP(false);
        }

        // Hours 0 to 5 re-arm the daily heal. The first later hour with no fight UI open and no
        // colossus attack runs `PerformAutoHeal` once.
        if (Hours <= 5)
        {
            healToday = false;
        }
        if (Hours > 5 && !healToday && !NEW_UI_aditional.singletne.UI_fight.activeSelf && ColossusAttack.AttackCount == 0)
        {
            healToday = true;
            PerformAutoHeal();
        }

        if (CheckEvents)
        {
            // Artifact power gains 5 per hour on the map and 10 in the open world, capped at
            // `ConfigPanel.__ArtefMagicMax`.
            SavesManager.Profile.currentArtefactPower += MapShowed ? 5 : 10;
            if (SavesManager.Profile.currentArtefactPower > ConfigPanel.__ArtefMagicMax)
                SavesManager.Profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax;
            NewControlling.singletone.CheckArtefactEnabing();
        }
        // Fight bars and quest timers are skipped entirely in tournament mode.
        if (!H_Network.TournamentMode)
        {
            ProcessFights();
            ProcessQuests(CheckEvents);
        }
        // The hour is shown as a whole number followed by ":00", for example "7:00".
        singletone.Timer.text = Hours.ToString("0") + ":00";
    }

    /// <summary>
    /// Counts down the three fight bar slots once per hour while the map is shown. A slot whose
    /// value reaches zero gets its button disabled and resolves its event once.
    /// </summary>
    static void ProcessFights()
    {
        if (Events.FightBAR_cnt == 0 || MapShowed == false) return;

        for (int i = 0; i < 3; i++)
        {
            if (Events.Singletone.FightBAR[i].activeSelf)
            {
                // A slot with zero or negative skip speed never counts down.
                if (Events.Singletone.FightBAR_skipSpeed[i] <= 0) continue;
                // For example, value 10 with speed 4 becomes 6, then 2, then -2, so the slot
                // expires in the third hour.
                Events.Singletone.FightBAR_skipValue[i] = Events.Singletone.FightBAR_skipValue[i] - Events.Singletone.FightBAR_skipSpeed[i];
                if (Events.Singletone.FightBAR_skipValue[i] <= 0)
                {
                    Events.Singletone.FightBAR_icon[i].GetComponent<Button>().interactable = false;
                    // -145 marks the slot as already resolved, so the morale change and event
                    // answer run only once per expiry.
                    if (Events.Singletone.FightBAR_appearTARG[i] != -145)
                    {
                        Events.Singletone.FightBAR_appearTARG[i] = -145;

                        // Morale drops unless the slot's skip image has the `skipAllay1` colour;
                        // the event, if any, is flagged to go back.
                        if (Events.Singletone.FightBAR_skip1[i].color != Events.Singletone.skipAllay1)
                        {
                            NewControlling.singletone.ChangeMorale(-1, -2, -2);
                        }
                        if (Events.Singletone.FightBar_event[i] != null)
                        {
                            Events.Singletone.FightBar_event[i].Answer_BACK = true;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Advances `WaitHours` commands of enabled events and fires at most one expired wait per call.
    /// If `CheckEvents` is still true after the loop, it refreshes event points globally.
    /// </summary>
    public static void ProcessQuests(bool CheckEvents)
    {
        foreach (NewEvent item in Events.Singletone.NewEventsList)
        {
            if (item.ENABLE.Get() == 1)
            {
                int exeCash = item.EXE.Get();
                // Events already past their last command are skipped, which keeps the index below
                // in range.
                if (exeCash >= item.SCR.Count) continue;
                if (item.SCR[exeCash].type == CommandTypes.WaitHours)
                {
                    // The saved counter gains 1 per hour on the map and 2 in the open world. For a
                    // wait of 4, that is 5 hours on the map (5 > 4) or 3 hours off it (6 > 4).
                    item.SCR[exeCash].param_int_save += 1;
                    if (!MapShowed)
                    {
                        item.SCR[exeCash].param_int_save += 1;
                    }
                    // Fires only when the command is waiting and the count is strictly above
                    // `param_int[0]`.
                    if (item.SCR[exeCash].WAIT == true && item.SCR[exeCash].param_int_save.Get() > item.SCR[exeCash].param_int[0])
                    {
                        if (CheckEvents)
                        {
                            // Clearing the local flag stops any later expired wait in the same
                            // hour from firing, and also skips the global refresh after the loop.
                            CheckEvents = false;
                            item.Answer_FORVARD = true;
                            // Event points are only rebuilt when no colossus attack and no aggroed
                            // enemy exist; the small icons are refreshed either way.
                            if (ColossusAttack.AttackCount == 0 && NewControlling.EnemyInAGR == null)
                            {
                                Events.Singletone.NEW_DisablingEnablingEventsPoint(item,
                                     NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !MicroEvent.ANY_MICRO_EVENT, false, "", "");
                            }
                            Events.Singletone.Refresh_small_icons(null);
                        }
                    }
                }
            }
        }
        // Nothing fired this hour: event points are refreshed with a flag that needs no aggroed
        // enemy, no reward window, and no micro event unless the map is shown.
        if (CheckEvents && ColossusAttack.AttackCount == 0)
        {
            Events.Singletone.NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || MapShowed), false, "", "");
        }
    }


    /// <summary>
    /// With skill level L in 1..5, the chance to proceed is (20·L + 1)/100, since
    /// `Random.Range(0,100)` gives 0..99 and values above 20·L return. For example, L=1 gives 21%.
    /// It converts at most one wounded crew member per call into a healthy one of the same rank.
    /// </summary>
    static void PerformAutoHeal()
    {
        if ((int)SavesManager.Skills.healAuto == 0 || Random.Range(0, 100) > ((int)SavesManager.Skills.healAuto * 20)) return;

        // Ranks 1 to 5 are tried in order; the first rank with any wounded crew in the profile's
        // slot 0 is healed.
        for (int i = 1; i <= 5; i++)
        {
            int Quantity = 0;
            int Towar_index = -1;
            if (i == 1) Towar_index = TowarListLoad.TEAM_rank_Wund1._SysIndex;
            if (i == 2) Towar_index = TowarListLoad.TEAM_rank_Wund2._SysIndex;
            if (i == 3) Towar_index = TowarListLoad.TEAM_rank_Wund3._SysIndex;
            if (i == 4) Towar_index = TowarListLoad.TEAM_rank_Wund4._SysIndex;
            if (i == 5) Towar_index = TowarListLoad.TEAM_rank_Wund5._SysIndex;
            if (Towar_index != -1)
            {
                Quantity = SavesManager.Profile.GetTowarCountUNIVERSAL(Towar_index, 0);
            }
            if (Quantity != 0)
            {
                Tovar Desired_tovar = null;
                bool desired_A = false;
                bool desired_C = true;
                bool desired_P = false;
                // The threshold starts at 1000 and takes the lower of the sails and hull
                // efficiencies within [0.01, 1000). A boarding crew of 1 to 4 overrides it with
                // 70.
                float tresh = 1000f;
                int abo = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
                if (ConfigPanel.Efective_Parus < tresh && ConfigPanel.Efective_Parus >= 0.01f) tresh = ConfigPanel.Efective_Parus;
                if (ConfigPanel.Efective_Case < tresh && ConfigPanel.Efective_Case >= 0.01f) tresh = ConfigPanel.Efective_Case;
                if (abo < 5 && abo >= 1) tresh = 70f;

                // The category is the one whose value equals the threshold. For example, sails
                // 0.4, hull 0.7 and no boarders picks sails. If nothing matches, the hull category
                // stays as the default.
                if (ConfigPanel.Efective_Parus == tresh)
                {
                    desired_P = true;
                    desired_C = false;
                    desired_A = false;
                }
                else if (ConfigPanel.Efective_Case == tresh)
                {
                    desired_P = false;
                    desired_C = true;
                    desired_A = false;
                }
                else if (70 == tresh)
                {
                    desired_P = false;
                    desired_C = false;
                    desired_A = true;
                }
                if (desired_A == true)
                {
                    if (i == 1) Desired_tovar = TowarListLoad.TEAM_rank_A1;
                    if (i == 2) Desired_tovar = TowarListLoad.TEAM_rank_A2;
                    if (i == 3) Desired_tovar = TowarListLoad.TEAM_rank_A3;
                    if (i == 4) Desired_tovar = TowarListLoad.TEAM_rank_A4;
                    if (i == 5) Desired_tovar = TowarListLoad.TEAM_rank_A5;
                }
                else if (desired_P == true)
                {
                    if (i == 1) Desired_tovar = TowarListLoad.TEAM_rank_P1;
                    if (i == 2) Desired_tovar = TowarListLoad.TEAM_rank_P2;
                    if (i == 3) Desired_tovar = TowarListLoad.TEAM_rank_P3;
                    if (i == 4) Desired_tovar = TowarListLoad.TEAM_rank_P4;
                    if (i == 5) Desired_tovar = TowarListLoad.TEAM_rank_P5;
                }
                else if (desired_C == true)
                {
                    if (i == 1) Desired_tovar = TowarListLoad.TEAM_rank_C1;
                    if (i == 2) Desired_tovar = TowarListLoad.TEAM_rank_C2;
                    if (i == 3) Desired_tovar = TowarListLoad.TEAM_rank_C3;
                    if (i == 4) Desired_tovar = TowarListLoad.TEAM_rank_C4;
                    if (i == 5) Desired_tovar = TowarListLoad.TEAM_rank_C5;
                }
                // One healed crew member of the chosen category and rank is added, one wounded is
                // removed, a "+1" notice is shown, and the loop stops.
                if (Desired_tovar != null)
                {
                    SavesManager.Profile.AddTovarUNIVERSAL(Desired_tovar._SysIndex, 1, 0);
                    SavesManager.Profile.DecTowarUNIVERSAL(Towar_index, 1, 0);
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(Desired_tovar), 3, false, "+1");
                    break;
                }
            }
        }
    }



    /// <summary>
    /// Map x to a grid column, rounded and clamped to 0..139. For example, x 0 gives (0 + 2.21) /
    /// 0.0318 = 69.5, which rounds to 69; x beyond 2.21 clamps to 139.
    /// </summary>
    public static int WrldToGridX(float wrldX)
    {
        int res = Mathf.RoundToInt((wrldX + 2.21f) / 0.0318f);
        if (res < 0)
        {
            res = 0;
        }
        else if (res > 139)
        {
            res = 139;
        }
        return res;
    }
    /// <summary>
    /// Map z to a grid row, rounded and clamped to 0..69. For example, z 0 gives 1.07 / 0.031 =
    /// 34.5, which rounds to 35.
    /// </summary>
    public static int WrldToGridY(float wrldY)
    {
        int res = Mathf.RoundToInt((wrldY + 1.07f) / 0.031f);
        if (res < 0)
        {
            res = 0;
        }
        else if (res > 69)
        {
            res = 69;
        }
        return res;
    }

    /// <summary>
    /// Same as `WrldToGridX` but truncating instead of rounding, so x 0 maps to column 69 and any x
    /// inside a cell maps to that cell's own index. Negative quotients truncate toward zero before
    /// clamping.
    /// </summary>
    public static int RealWrldToGridX(float wrldX)
    {
        int res = (int)((wrldX + 2.21f) / 0.0318f);
        if (res < 0)
        {
            res = 0;
        }
        else if (res > 139)
        {
            res = 139;
        }
        return res;
    }
    /// <summary>
    /// Truncating row version; z 0 gives row 34 here, one less than the rounded `WrldToGridY`.
    /// </summary>
    public static int RealWrldToGridY(float wrldY)
    {
        int res = (int)((wrldY + 1.07f) / 0.031f);
        if (res < 0)
        {
            res = 0;
        }
        else if (res > 69)
        {
            res = 69;
        }
        return res;
    }

    /// <summary>
    /// Cell index to map x, the inverse of the column formula. For example, 69 gives 69·0.0318 −
    /// 2.21 = −0.0158; fractional input such as `x + 0.5` gives a cell centre.
    /// </summary>
    public static float GridToWrldX(float grid)
    {
        return (grid * (0.0318f)) - 2.21f;
    }
    public static float GridToWrldY(float grid)
    {
        return (grid * (0.031f)) - 1.07f;
    }


    /// <summary>
    /// The map object hides itself on load and is activated only by `OnMapShow`; `OnDestroy`
    /// removes the language handler added here.
    /// </summary>
    void Awake()
    {
        singletone = this;
        singletone.gameObject.SetActive(false);
        seaIslands = new GameObject[3];
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    void OnLanguageChanged()
    {
        RefreshDate();
    }
    void OnDestroy()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    /// <summary>
    /// Collects `PointOnMap` components from the map's direct children only, building a new list on
    /// every access.
    /// </summary>
    public List<PointOnMap> PointsOnMap
    {
        get
        {
            List<PointOnMap> points = new List<PointOnMap>();
            for (int i = 0; i < transform.childCount; i++)
            {
                PointOnMap point = transform.GetChild(i).GetComponent<PointOnMap>();
                if (point)
                {
                    points.Add(point);
                }
            }
            return points;
        }
    }

    /// <summary>
    /// Black-screen callback for opening the map. It clears the open world, switches camera and
    /// music, and freezes the ship's physics. It then converts the ship's world position into a map
    /// point and rescues it if that point is inside land.
    /// </summary>
    void OnMapShow()
    {
        // A ship destroyed in the open world is un-sunk and lifted to local y 0 before the map is
        // shown.
        if (T_Core.MyShip.WasDestroyed == true)
        {
            Buoyancy boy = T_Core.MyShip.GetComponent<Buoyancy>();
            if (boy != null)
            {
                boy.Sink(false);
                Vector3 newPos = boy.gameObject.transform.localPosition;
                newPos.y = 0;
                boy.gameObject.transform.localPosition = newPos;
            }
            T_Core.MyShip.WasDestroyed = false;
        }
        Ship.ClearShips();
        NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(36.4f, 132.6f);
        ClearOpenWorld();
        NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);
        NewControlling.SetZoom(false);
        H_camera.ChangeCamera("H_Camera_Map");
        MapShowed = true;
        if (NEW_UI_aditional.singletne != null && H_Network.InRoom)
        {
            H_Network.singletone.SetChatButtonActivityMobile(true);
        }
        // 49 of the 100 possible rolls (51..99) play track 2; the rest play track 11.
        if (Random.Range(0, 100) > 50)
        {
            H_Sound_Music.playTrack(2);
        }
        else
        {
            H_Sound_Music.playTrack(11);
        }
        // The ship's collider is disabled and its body made kinematic while on the map;
        // `OnMapClose` restores both.
        T_Core.MyShip.GetComponent<Collider>().enabled = false;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
        singletone.gameObject.SetActive(true);



        WeatherController.SetWeather(false);
        RefreshDate();
        Explore.DestroySeaContent();
        if (T_Core.MyShip.DEFEATED == true)
        {

            T_Core.HEAL_SHIP(false);
        }
        // The optional callback from `ShowMap` runs after the map is activated; `OnMapClose` calls
        // it again.
        if (MapAditionalFunc != null) MapAditionalFunc();
        // A map change keeps `ShipPoint` as is. Otherwise the world position is converted back to
        // map units, unless the marker is already at the saved respawn point or the ship's world x
        // or z is exactly 0.
        if (ItsMapChanging == false)
        {
            if (ShipPoint.position != new Vector3(SavesManager.Profile.respawnPosX, 0, SavesManager.Profile.respawnPosY) &&
                T_Core.MyShip.transform.position.x != 0 && T_Core.MyShip.transform.position.z != 0)
            {
                Vector3 pos = ShipPoint.position;
                pos = ((T_Core.MyShip.transform.position + OFFSET) / SCALE_COORD);
                pos.y = 0;
                ShipPoint.position = pos;
                ShipPointVirtual = pos;
            }
        }


        // Stuck check: for interior cells on land, count the cell and its eight neighbours. If 6
        // or more are land, move the ship to the first sea cell found scanning toward lower rows,
        // up to 99 cells away.
        int X = WrldToGridX(ShipPoint.position.x);
        int Y = WrldToGridY(ShipPoint.position.z);
        if (grid[X, Y] != 0 && X >= 1 && X <= 138 && Y >= 1 && Y <= 68)
        {
            Debug.Log("ONLANDGRID");
            int land = 1;
            if (grid[X - 1, Y - 1] != 0) land++;
            if (grid[X - 1, Y] != 0) land++;
            if (grid[X - 1, Y + 1] != 0) land++;
            if (grid[X + 1, Y - 1] != 0) land++;
            if (grid[X + 1, Y] != 0) land++;
            if (grid[X + 1, Y + 1] != 0) land++;
            if (grid[X, Y - 1] != 0) land++;
            if (grid[X, Y + 1] != 0) land++;
            if (land >= 6)
            {
                Debug.Log("NEED RESQUE");
                for (int i = 1; i < 100 && Y - i >= 0; i++)
                {
                    if (grid[X, Y - i] == 0)
                    {
                        ShipPoint.position = ShipPointVirtual = new Vector3(GridToWrldX(X), 0, GridToWrldY(Y - i));
                        break;
                    }
                }
            }
        }

        // Map heading is the ship's yaw negated, minus 90 degrees; `OnMapClose` applies the
        // inverse, yaw = −z − 90.
        ShipPoint.localRotation = Quaternion.Euler(0, 0, -T_Core.MyShip.Ship_RotationCurr360 - 90f);
        FallowShip = true;
        Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
        Events.Singletone.Refresh_small_icons(null);
        Explore.DestroySeaContent();
        ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
        ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
        // A full global save runs every time the map finishes opening.
        H_Core.GLOBAL_SAVE(true, true, true, true);
        ConfigPanel.Singleton.CurrentHelpDataMobile = HelpData;
        if (MapController.Instance != null)
        {
            MapController.Instance.HideIslands();
        }

        // Offers are tried only when the rate dialog is not open.
        if (!NEW_UI_aditional.singletne.UI_RateMeDialog.gameObject.activeSelf)
            TryToShowOffers();
    }
    public void TryToShowOffers()
    {
    }
    /// <summary>
    /// Black-screen callback for closing the map. It sets `OFFSET` from the map point, rebuilds the
    /// open world around the origin, restores ship physics and combat stats, and saves. `OFFSET`
    /// must be set before `OpenWorld`, because every tile position subtracts it.
    /// </summary>
    void OnMapClose()
    {
        NewControlling.PointTarget = false;
        NewControlling.singletone.TrackHlight.Stop();
        NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(36.4f, 132.6f);
        H_Core.SetSlowMo(1);
        NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);
        AccumDmgRefresh.Play_Discover_Music();

        T_Core.LAST_VALUE = SavesManager.Profile.allSlotsEqIndx[0].Get();

        H_camera.ChangeCamera("H_Camera_Main");

        // After sailing on the map, the ship takes the map heading, sits at (0.1, 0.1), and
        // `OpenWorld` may spawn it at a highlighted town or push it clear of colliders. Otherwise
        // it returns to (0, 0) with no spawn or push.
        if (AnyMapMovement)
        {
            OpenWrldLastCrd = ShipPoint.position * SCALE_COORD;
            T_Core.MyShip.transform.rotation = Quaternion.Euler(0, -ShipPoint.localRotation.eulerAngles.z - 90f, 0);
            T_Core.MyShip.Ship_RotationCurr360 = T_Core.MyShip.transform.rotation.eulerAngles.y;
            PrepareOFFSET();
            Vector3 shipPos = T_Core.MyShip.transform.position;
            shipPos.x = 0.1f;
            shipPos.z = 0.1f;
            T_Core.MyShip.transform.position = shipPos;
            OpenWorld(true, true);
        }
        else
        {
            PrepareOFFSET();
            Vector3 shipPos = T_Core.MyShip.transform.position;
            shipPos.x = 0f;
            shipPos.z = 0f;
            T_Core.MyShip.transform.position = shipPos;
            OpenWorld(false, false);
        }
        // The flags are cleared only after `OpenWorld`, which needs `MapShowed` still true for its
        // town spawn branch.
        AnyMapMovement = false;
        MapShowed = false;
        // When `ShowMap` got a callback, it runs again here, followed by the timer reset and ship
        // refresh.
        if (MapAditionalFunc != null)
        {
            MapAditionalFunc();
            NewControlling.ResetTimers();
            NewControlling.singletone.UpdateMyShip();
        }
        // Camera focus and panning are snapped to the ship's final position after any spawn or
        // reposition.
        Auto_camera.singletone.transform.position = T_Core.MyShip.transform.position;
        Auto_camera.MidPointSmooth = T_Core.MyShip.transform.position;
        H_camera.CurCamera.PaningX = H_camera.CurCamera.PaningX_targ = T_Core.MyShip.transform.position.x;
        H_camera.CurCamera.PaningZ = H_camera.CurCamera.PaningZ_targ = T_Core.MyShip.transform.position.z;


        T_Core.MyShip.ClearPFX_caller();
        ConfigPanel.CalculateShipParametrs(false, true);
        ConfigPanel.Singleton.RefreshAvailableSkillPoint();
        NewControlling.singletone.SetAmunition((int)SavesManager.Profile.selectedAmunition_index, false);
        // Both broadside reload timers start at 85% of the configured reload time.
        T_Core.MyShip.AUTO_reload_left = ConfigPanel.__ReloadSpeed * 0.85f;
        T_Core.MyShip.AUTO_reload_right = ConfigPanel.__ReloadSpeed * 0.85f;
        NewControlling.WIDE = ConfigPanel.__ShootZone_Wide * 0.1f;
        NewControlling.singletone.SetPrecission();
        T_Core.MyShip.sinkin = 0f;
        T_Core.MyShip.GetComponent<Collider>().enabled = true;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;
        // The map object is hidden again, matching its state after `Awake`.
        singletone.gameObject.SetActive(false);
        NewControlling.singletone.ArtefactPower.value = (float)SavesManager.Profile.currentArtefactPower / (float)ConfigPanel.__ArtefMagicMax;
        NewControlling.singletone.CheckArtefactEnabing();
        H_Core.GLOBAL_SAVE(true, true, true, true);
        ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;
    }

    /// <summary>
    /// Makes the map point under `ShipPoint` the open-world origin. For example, `ShipPoint` (0.5,
    /// 0, −0.25) gives `OFFSET` (160, 0, −80); y is forced to 0.
    /// </summary>
    public void PrepareOFFSET()
    {
        OFFSET = ShipPoint.position * SCALE_COORD;
        OFFSET.y = 0;
    }

    /// <summary>
    /// Optional callback passed to `ShowMap`, run both when the map opens and when it closes.
    /// </summary>
    H_Core.H_delegate MapAditionalFunc;

    /// <summary>
    /// When true, `OnMapShow` keeps `ShipPoint` instead of recomputing it from the ship's world
    /// position.
    /// </summary>
    bool ItsMapChanging;
    /// <summary>
    /// Requests opening or closing the map. The callback and map-change flag are stored on every
    /// call, but the transition itself runs only when `Show` differs from the current request; the
    /// work continues in `OnMapShow` or `OnMapClose` after the black screen.
    /// </summary>
    public void ShowMap(bool Show, H_Core.H_delegate MapAditionalFunc = null, bool ItsMapChanging = false)
    {
        this.MapAditionalFunc = MapAditionalFunc;
        this.ItsMapChanging = ItsMapChanging;
        if (Show != MapTargetShowed)
        {
            ColossusAttack.AttackCount = 0;
            ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

            T_Core.MyShip.Ship_RotationChange = 0f;
            H_Core.DisableTimeScale();
            MapTargetShowed = Show;
            if (Show)
            {

                NewControlling.singletone.LinkToIt(-1);
                Explore.PlayerExitFromLocation = false;
                Events.LockFightInOpenWorld = 0f;
                PointOnMap.ClickedTown = false;

                // A destroyed ship marks the map as moved, so closing will reposition it even
                // without sailing.
                AnyMapMovement = (T_Core.MyShip.WasDestroyed == true) ? true : false;

                AllowSpounLoot = false;
                NewControlling.singletone.ExitMouseLook(); Events.InTown = false;
                Events.InTown_serv_repair = false; Events.InTown_serv_reconfig = false;
                Events.InTown_serv_storage = false; Events.InTown_serv_market = false; Events.InTown_serv_OFFER = 1f; Events.InTown_SAVEINDEX = -1;
                Events.InTown_serv_tabern = false;
                if (H_Core.DLC_TOWN)
                {
                    ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
                    ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
                }
                // Crew health is refilled to maximum whenever the map is requested.
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
                H_Core.SetSlowMo(1);
                H_Network.singletone.CheckConnection();
                H_Sound_Music.PlayClipAt(MapSound, Vector3.zero, 1f, 100f, 1000f);
                H_Sound_Music.playTrack(-1);
                H_blackScreen.CallBlackScreen(OnMapShow);
            }
            else
            {
                H_Sound_Music.playTrack(-1);
                H_Sound_Music.PlayClipAt(MapSound, Vector3.zero, 1f, 100f, 1000f);

                H_blackScreen.CallBlackScreen(OnMapClose);
            }
        }
    }

    /// <summary>
    /// Daily upkeep: adds crew wages, ticks event block and unblock counters, pays deposits on set
    /// days, and refreshes the date text.
    /// </summary>
    public void NextDay()
    {
        if (Team_managment_new.cnt_summ == 0)
        {
            Team_managment_new.singletone.Refresh();
        }
        // Half the crew total is added, again below morale 66, and again below 33, using integer
        // division. For example, a total of 7 at morale 20 adds 3 + 3 + 3 = 9.
        SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        if (NewControlling.singletone.CurrentMorale < 66f)
        {
            SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        }
        if (NewControlling.singletone.CurrentMorale < 33f)
        {
            SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        }
        NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();

        foreach (NewEvent item in Events.Singletone.NewEventsList)
        {
            // When the block counter hits 0, the event is disabled and, unless it is a legend
            // event, all its markers are hidden.
            if (item.DaysTo_Block.Get() > 0)
            {
                item.DaysTo_Block -= 1;
                if (item.DaysTo_Block.Get() == 0)
                {
                    item.ENABLE.Set(0);
                    if (!item.IS_LEGEND)
                    {
                        for (int i = 0; i < item.SCR.Count; i++)
                        {
                            if (item.SCR[i].visualComponent != null)
                            {
                                item.SCR[i].visualComponent.SetActive(false);
                            }
                        }
                    }
                }
            }
            // When the unblock counter hits 0, the event is enabled again; markers are not touched
            // here.
            if (item.DaysTo_Unblock.Get() > 0)
            {
                item.DaysTo_Unblock -= 1;
                if (item.DaysTo_Unblock.Get() == 0)
                {
                    item.ENABLE.Set(1);
                }
            }
        }

        int day = SavesManager.Profile.map.IncreaseDate();
        // Deposits are calculated when the new day of the month is 1, 8, 16 or 23.
        if (day == 1 || day == 8 || day == 16 || day == 23)
        {
            SavesManager.Profile.CalculateDeposit();
        }
        RefreshDate();
    }

    public void RefreshDate()
    {
        DateOutput.text = SavesManager.Profile.map.GetDate();
    }

    /// <summary>
    /// Hides every waypoint sprite, empties the revealed path and resets all path indices and the
    /// selection marker. It does not touch `Drag_free` or `isShipSelected`.
    /// </summary>
    public static void ClearMapTrack()
    {
        for (int i = 0; i < singletone.WayPoints.Length; i++)
        {
            singletone.WayPoints[i].gameObject.SetActive(false);
        }
        MyWay.Clear();
        lastPointWrite = 0;
        SwimTo = 0;
        GainEnding = false;
        singletone.MySelection.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Shows the tooltip at the pointer's plane hit outside tournament mode.
    /// </summary>
    public void HintOnMap()
    {
        if (H_Network.TournamentMode == false)
        {
            ShowUnderCursorInfo(new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z));
        }
    }

    /// <summary>
    /// Shows the tooltip at the gamepad target, but only in tournament mode.
    /// </summary>
    public void HintOnMapGamepad()
    {
        if (H_Network.TournamentMode == true)
        {
            ShowUnderCursorInfo(new Vector2(Drag_targ.x, Drag_targ.y));
        }
    }
    /// <summary>
    /// Last tooltip position. `GetCurrentPos` rebuilds the tooltip only after the cursor moves more
    /// than sqrt(0.02) ≈ 0.14 map units from it.
    /// </summary>
    Vector3 LastCursorVec3 = new Vector3(0, 100, 0);
    /// <summary>
    /// True while a tooltip opened by a press or a gamepad release is on screen; it pauses gamepad
    /// target movement until the next direction press.
    /// </summary>
    bool ShowedQwestListNow;
    /// <summary>
    /// Builds the tooltip for a map position. It lists each enabled event whose current condition
    /// marker, town or area is under the cursor, events that depend on a hovered town, and special
    /// island quests at set steps. It keeps at most three lines.
    /// </summary>
    void ShowUnderCursorInfo(Vector2 cursorPos)
    {
        // The cursor is clamped to the map rectangle, so off-map input shows info for the nearest
        // edge.
        cursorPos.x = Mathf.Clamp(cursorPos.x, -2.2044f, 2.2044f);
        cursorPos.y = Mathf.Clamp(cursorPos.y, -1.066f, 1.066f);
        Vector3 mousePosition2D = new Vector3(cursorPos.x, 0, cursorPos.y);
        LastCursorVec3 = mousePosition2D;
        QwestListText.text = string.Empty;
        QwestList.position = mousePosition2D + new Vector3(0, 0.12f, 0.08f);
        QwestListShadow.position = mousePosition2D + new Vector3(0, 0, 0.18f);
        //для квостов с выбором локации
        Vector3 questMove3D = Vector3.zero;
        foreach (NewEvent item in Events.Singletone.NewEventsList)
        {
            // Only enabled events flagged to show on the map are checked; "Frac_5_A2" is always
            // skipped.
            if (item.ENABLE.Get() == 1 && item.ShowOnMap == true && (item.ID != "Frac_5_A2"))
            {
                // The lookahead to `EXE+1` is used only when it is below `Count−1`, so the event's
                // last command is never taken as the next visit step.
                bool IfVisitLocationInOpenWorld = item.EXE.Get() + 1 < item.SCR.Count - 1 ? (item.SCR[item.EXE.Get() + 1].type == CommandTypes.IfVisitLocationInOpenWorld) : false;
                bool grantd_delete_bol = item.IS_LEGEND && IfVisitLocationInOpenWorld;

                string QuestName = string.Empty;
                // Events whose step index is past their last command are skipped before `SCR` is
                // indexed.
                if (item.SCR.Count - 1 < item.EXE.Get()) continue;
                CMD CMD = item.SCR[item.EXE.Get()];
                bool anyVISIT = false;
                // When the next command is a location visit, its marker is checked instead of the
                // current command's.
                if (IfVisitLocationInOpenWorld) CMD = item.SCR[item.EXE.Get() + 1];
                // Only conditions (`IF`) and waits (`WAIT`) can put a name in the tooltip.
                if (CMD.IF == true || CMD.WAIT == true)
                {
                    switch (CMD.type)
                    {
                        case CommandTypes.IfVisitOneTown:
                            if (CMD.param_event[0].SCR[0].visualComponent.activeSelf)
                            {
                                // "Under the cursor" means a squared distance below 0.014 in map
                                // units, a radius of about 0.118.
                                if ((CMD.param_event[0].SCR[0].visualComponent.transform.position - mousePosition2D).sqrMagnitude < 0.014f)
                                {
                                    QuestName = H_Localization.GetTextLang(item.NAME, "");
                                }
                            }
                            break;
                        case CommandTypes.Fight:
                        case CommandTypes.IfVisitLocationInOpenWorld:
                        case CommandTypes.MultiPhaseSeaBattle:
                            {
                                if (CMD.visualComponent != null)
                                {
                                    if (CMD.visualComponent.activeSelf)
                                    {
                                        if ((CMD.visualComponent.transform.position - mousePosition2D).sqrMagnitude < 0.014f)
                                        {
                                            QuestName = H_Localization.GetTextLang(item.NAME, "");
                                        }
                                    }
                                }
                            }
                            break;
                        // For several towns, only those not yet visited (`param_bool[i]` false)
                        // and with an active marker count.
                        case CommandTypes.IfVisitSomeTowns:
                            for (int i = 0; i < CMD.param_event.Count; i++)
                            {
                                if (CMD.param_event[i].SCR[0].visualComponent.activeSelf && CMD.param_bool[i] == false)
                                {
                                    if ((CMD.param_event[i].SCR[0].visualComponent.transform.position - mousePosition2D).sqrMagnitude < 0.014f)
                                    {
                                        anyVISIT = true;
                                    }
                                }
                            }
                            if (anyVISIT == true)
                            {
                                QuestName = H_Localization.GetTextLang(item.NAME, "");
                            }
                            break;
                        // Each `param_vec3` entry is an area circle: x and y the centre, z the
                        // radius. The first circle containing the cursor is enough.
                        case CommandTypes.IfVisitArea:
                            if (CMD.visualComponent != null)
                            {
                                if (CMD.visualComponent.activeSelf)
                                {
                                    bool anyInside = false;
                                    for (int i = 0; i < CMD.param_vec3.Count; i++)
                                    {
                                        Vector2 cent = new Vector2(CMD.param_vec3[i].x, CMD.param_vec3[i].y);
                                        float radius = CMD.param_vec3[i].z;
                                        if (H_math.FindDistance2D(new Vector2(mousePosition2D.x, mousePosition2D.z), cent) <= radius)
                                        {
                                            anyInside = true;
                                            break;
                                        }
                                    }
                                    if (anyInside == true)
                                    {
                                        QuestName = H_Localization.GetTextLang(item.NAME, "");
                                    }
                                }
                            }
                            break;
                        // Only the first flag is checked: when it is set, no town of the list
                        // counts; when the list is empty, all towns count.
                        case CommandTypes.IfVisitAnyTown:
                            {
                                for (int i = 0; i < CMD.param_event.Count; i++)
                                {
                                    if (CMD.param_event[i].SCR[0].visualComponent.activeSelf)
                                    {
                                        if ((CMD.param_bool.Count > 0 && CMD.param_bool[0] == false) || CMD.param_bool.Count <= 0)
                                        {
                                            if ((CMD.param_event[i].SCR[0].visualComponent.transform.position - mousePosition2D).sqrMagnitude < 0.014f)
                                            {
                                                anyVISIT = true;
                                            }
                                        }
                                    }
                                }
                                if (anyVISIT == true)
                                {
                                    QuestName = H_Localization.GetTextLang(item.NAME, "");
                                }
                            }
                            break;
                    }
                    // Names are appended only when the text does not already contain them, so an
                    // event matched twice shows once.
                    if (string.IsNullOrEmpty(QuestName) == false)
                    {
                        if (QwestListText.text.Contains(QuestName) == false)
                        {
                            QwestListText.text += QuestName + "\n";
                        }
                    }
                }
                // For ordinary entries, other events are also listed when one of their pending
                // visit conditions points at this entry (a town) and it is under the cursor.
                if (grantd_delete_bol == false && IfVisitLocationInOpenWorld == false)
                {
                    foreach (NewEvent CHNF in Events.Singletone.NewEventsList)
                    {
                        if (CHNF.ENABLE.Get() == 1 && CHNF.ShowOnMap == true)
                        {
                            QuestName = string.Empty;
                            int exeChce = CHNF.EXE.Get();
                            // Conditions are scanned from the current step up to the next `WAIT`
                            // or `DO` command. A later condition counts only when the one before
                            // it has `PassThisIF` set.
                            for (int i = exeChce; i < CHNF.SCR.Count; i++)
                            {
                                CMD = CHNF.SCR[i];
                                anyVISIT = false;
                                if (i > exeChce && (CHNF.SCR[i].WAIT || CHNF.SCR[i].DO)) break;
                                switch (CHNF.SCR[i].type)
                                {
                                    case CommandTypes.IfVisitOneTown:
                                        // The condition must name this entry as its single town;
                                        // any of its town markers being hovered then qualifies.
                                        if ((object)CHNF.SCR[i].param_event[0] == item)
                                        {
                                            for (int q = 0; q < CMD.param_event.Count; q++)
                                            {
                                                if (CMD.param_event[q].SCR[0].visualComponent.activeSelf)
                                                {
                                                    if ((CMD.param_event[q].SCR[0].visualComponent.transform.position - mousePosition2D).sqrMagnitude < 0.014f)
                                                    {
                                                        anyVISIT = true;
                                                    }
                                                }
                                            }
                                            if (anyVISIT && (i == exeChce || (i > exeChce && CHNF.SCR[i - 1].PassThisIF)))
                                            {
                                                QuestName = H_Localization.GetTextLang(CHNF.NAME, "");
                                            }
                                        }
                                        break;
                                    case CommandTypes.IfVisitSomeTowns:
                                        if (i == exeChce || (i > exeChce && CHNF.SCR[i - 1].PassThisIF))
                                        {
                                            for (int q = 0; q < CMD.param_event.Count; q++)
                                            {
                                                if (CMD.param_event[q].SCR[0].visualComponent.activeSelf && CMD.param_bool[q] == false)
                                                {
                                                    if ((CMD.param_event[q].SCR[0].visualComponent.transform.position - mousePosition2D).sqrMagnitude < 0.014f)
                                                    {
                                                        anyVISIT = true;
                                                    }
                                                }
                                            }
                                            if (anyVISIT == true)
                                            {
                                                // The other event is listed only if this entry is
                                                // one of its towns and has not been visited yet.
                                                for (int q = 0; q < CHNF.SCR[i].param_event.Count; q++)
                                                {
                                                    if ((object)CHNF.SCR[i].param_event[q] == item)
                                                    {
                                                        if (CHNF.SCR[i].param_bool[q] == false)
                                                        {
                                                            QuestName = H_Localization.GetTextLang(CHNF.NAME, "");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case CommandTypes.IfVisitArea:
                                        bool anyInside = false;
                                        for (int q = 0; q < CMD.param_vec3.Count; q++)
                                        {
                                            Vector2 cent = new Vector2(CMD.param_vec3[q].x, CMD.param_vec3[q].y);
                                            float radius = CMD.param_vec3[q].z;
                                            if (H_math.FindDistance2D(new Vector2(mousePosition2D.x, mousePosition2D.z), cent) <= radius)
                                            {
                                                anyInside = true;
                                                break;
                                            }
                                        }
                                        if (anyInside == true && CMD.visualComponent != null)
                                        {
                                            if (CMD.visualComponent.activeSelf)
                                            {
                                                QuestName = H_Localization.GetTextLang(CHNF.NAME, "");
                                            }
                                        }
                                        break;
                                    // Other command types do not change `QuestName`; `continue`
                                    // moves to the next command of the same event.
                                    default:
                                        continue;
                                }
                            }
                            // `QuestName` is reset per event, so the last matching command of each
                            // event decides the name added.
                            if (string.IsNullOrEmpty(QuestName) == false)
                            {
                                if (QwestListText.text.Contains(QuestName) == false)
                                {
                                    QwestListText.text += QuestName + "\n";
                                }
                            }
                        }
                    }
                }
            }
            // Listed island events show names of other quests that are waiting to visit that
            // island at fixed steps. Their map position comes from the first command's `param_flo`
            // divided by `SCALE_COORD`.
            if (item.ID == "IslOskolok" || item.ID == "IslLost" || item.ID == "Land_Title_1" || item.ID == "IslForgotten" ||
                item.ID == "IslOskolok__DLCFrac_7_3" || item.ID == "IslLost__DLCFrac_7_3" || item.ID == "IslOskolok__DLCFrac_7_5" ||
                item.ID == "IslForgotten__DLCFrac_7_5" || item.ID == "IslForgotten__DLCFrac_7_7" || item.ID == "IslOskolok__DLCFrac_7_9" ||
                item.ID == "IslForgotten__DLCFrac_7_9" || item.ID == "IslLost__DLCFrac_7_6")
            {
                if (item.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    questMove3D.x = item.SCR[0].param_flo[0] / SCALE_COORD;
                    questMove3D.z = item.SCR[0].param_flo[1] / SCALE_COORD;
                    if ((questMove3D - mousePosition2D).sqrMagnitude < 0.014f)
                    {
                        // Each quest is looked up by ID and must be enabled; the step and location
                        // numbers passed below must match its current command exactly.
                        NewEvent quest = Events.Singletone.NewEventsList.Find(_ => _.ID == "LegPrinc");
                        if (quest != null && quest.ENABLE.Get() == 1)
                        {
                            if (CheckConditionVisitLandLocationWait(item, quest, "IslOskolok", 18, 20) ||
                                CheckConditionVisitLandLocationWait(item, quest, "Land_Title_1", 21, 58) ||
                                CheckConditionVisitLandLocationWait(item, quest, "IslOskolok", 24, 20) ||
                                CheckConditionVisitLandLocationWait(item, quest, "IslForgotten", 55, 29))
                            {
                                QwestListText.text += H_Localization.GetTextLang(quest.NAME, "") + "\n";
                            }
                        }
                        quest = Events.Singletone.NewEventsList.Find(_ => _.ID == "DLCFrac_7_3");
                        if (quest != null && quest.ENABLE.Get() == 1)
                        {
                            if (CheckConditionVisitLandLocationWait(item, quest, "IslOskolok__DLCFrac_7_3", 2, 6) ||
                                CheckConditionVisitLandLocationWait(item, quest, "IslLost__DLCFrac_7_3", 5, 72))
                            {
                                QwestListText.text += H_Localization.GetTextLang(quest.NAME, "") + "\n";
                            }
                        }
                        quest = Events.Singletone.NewEventsList.Find(_ => _.ID == "DLCFrac_7_5");
                        if (quest != null && quest.ENABLE.Get() == 1)
                        {
                            if (CheckConditionVisitLandLocationWait(item, quest, "IslOskolok__DLCFrac_7_5", 2, 5) ||
                                CheckConditionVisitLandLocationWait(item, quest, "IslForgotten__DLCFrac_7_5", 5, 45))
                            {
                                QwestListText.text += H_Localization.GetTextLang(quest.NAME, "") + "\n";
                            }
                        }
                        quest = Events.Singletone.NewEventsList.Find(_ => _.ID == "DLCFrac_7_7");
                        if (quest != null && quest.ENABLE.Get() == 1 && CheckConditionVisitLandLocationWait(item, quest, "IslForgotten__DLCFrac_7_7", 2, 39))
                        {
                            QwestListText.text += H_Localization.GetTextLang(quest.NAME, "") + "\n";
                        }
                        quest = Events.Singletone.NewEventsList.Find(_ => _.ID == "DLCFrac_7_9");
                        if (quest != null && quest.ENABLE.Get() == 1)
                        {
                            if (CheckConditionVisitLandLocationWait(item, quest, "IslOskolok__DLCFrac_7_9", 2, 0) ||
                                CheckConditionVisitLandLocationWait(item, quest, "IslForgotten__DLCFrac_7_9", 5, 24))
                            {
                                QwestListText.text += H_Localization.GetTextLang(quest.NAME, "") + "\n";
                            }
                        }
                        quest = Events.Singletone.NewEventsList.Find(_ => _.ID == "DLCFrac_7_6");
                        if (quest != null && quest.ENABLE.Get() == 1 && CheckConditionVisitLandLocationWait(item, quest, "IslLost__DLCFrac_7_6", 10, 70))
                        {
                            QwestListText.text += H_Localization.GetTextLang(quest.NAME, "") + "\n";
                        }
                    }
                }
            }
        }
        if (!string.IsNullOrEmpty(QwestListText.text))
        {
            // Lines are counted as runs ending in a newline. Above 3 lines, only the first two are
            // kept plus a count. For example, 5 names give 2 names and "+3...".
            MatchCollection line = Regex.Matches(QwestListText.text, ".*\n");

            if (line.Count > 3)
            {
                QwestListText.text = string.Empty;
                for (int i = 0; i < 2; i++)
                {
                    QwestListText.text += line[i].Value;
                }
                QwestListText.text += "+" + (line.Count - 3 + 1) + "...";
            }

            // The trailing newline is removed before the tooltip is shown.
            QwestListText.text = QwestListText.text.TrimEnd(new char[] { '\n' });

            // Switching the tooltip off and on again reruns its enable callbacks, even if it was
            // already visible.
            QwestList.gameObject.SetActive(false);
            QwestList.gameObject.SetActive(true);
            QwestListShadow.gameObject.SetActive(true);
        }
        else
        {
            QwestList.gameObject.SetActive(false);
            QwestListShadow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True only when the island entry has the given ID, and the quest's debug step equals `step`
    /// with its current command of code 44, waiting, and `param_int[0]` equal to `locationId`.
    /// </summary>
    bool CheckConditionVisitLandLocationWait(NewEvent eve, NewEvent quest, string id, int step, int locationId)
    {
        return eve.ID == id &&
            quest.debug_EXE == step &&
            quest.SCR[quest.debug_EXE].param_int[0] == locationId &&
            quest.SCR[quest.debug_EXE].cmd == 44 &&
            quest.SCR[quest.debug_EXE].WAIT;
    }

    /// <summary>
    /// Returns map-unit waypoints from a start cell to a target cell using the nav mesh `mesh`.
    /// Each segment is cut into steps of about one cell, and the start point itself is left out.
    /// </summary>
    public List<Vector3> FindPath(float startX, float startY, int targetX, int targetY)
    {
        // Half a cell is added, so the path runs between cell centres rather than corners.
        Vector3 gridOffset = new Vector3(0.5f, 0, 0.5f);

        Vector3 start = new Vector3(startX, 0, startY) + gridOffset;
        Vector3 end = new Vector3(targetX, 0, targetY) + gridOffset;

        float agentHalfExtend = 90.0f;
        // Query uses agent radius 0.49 and a half extent of 90, large enough to cover the whole
        // 140 by 70 grid.
        LctPath path = mesh.GetPath(0, start.x, start.z, end.x, end.z, 0.49f, agentHalfExtend);
        List<Vector3> res = new List<Vector3>();

        // With no nav path, a straight line is used. With two points, only the last one is kept as
        // the end, so the line starts from the exact start.
        if (path.Length == 0)
        {
            InterpolatePath(ref res, start, end);
        }
        else if (path.Length == 2)
        {
            InterpolatePath(ref res, start, path[1]);
        }
        else
        {
            for (int i = 0; i < path.Length - 1; i++)
            {
                InterpolatePath(ref res, path[i], path[i + 1]);
            }
        }

        return res;
    }

    /// <summary>
    /// Appends points every ~1 unit along start→end, excluding start and including end, so joined
    /// segments share no duplicate. For example, distance 3.5 gives 3 steps of 1.1667: points at
    /// 1.17, 2.33 and the end.
    /// </summary>
    void InterpolatePath(ref List<Vector3> res, Vector3 start, Vector3 end)
    {
        float minStep = 1.0f;

        Vector3 direction = end - start;

        float distance = direction.magnitude;

        direction.Normalize();

        int steps = (int)(distance / minStep);

        minStep = distance / steps;

        // Segments shorter than one unit add just the end point; the infinite step length computed
        // above is never used then.
        if (steps == 0)
        {
            res.Add(GridToWorld(end));
            return;
        }

        for (int i = 1; i < steps; i++)
        {
            res.Add(GridToWorld(start + direction * (minStep * i)));
        }
        res.Add(GridToWorld(end));
    }

    /// <summary>
    /// `GLOBAL_OFFSET` and `GLOBAL_SCALE_DOWN` hold the same constants as the grid formulas.
    /// `GLOBAL_SCALE_UP` holds their reciprocals (1/0.0318 and 1/0.031).
    /// </summary>
    public static Vector3 GLOBAL_OFFSET = new Vector3(2.21f, 0, 1.07f);
    public static Vector3 GLOBAL_SCALE_DOWN = new Vector3(0.0318f, 1, 0.031f);
    public static Vector3 GLOBAL_SCALE_UP = new Vector3(31.446539f, 1, 32.258064f);

    /// <summary>
    /// Converts grid-space points to map units, matching `GridToWrldX`/`GridToWrldY` on x and z,
    /// and keeping y unchanged.
    /// </summary>
    Vector3 GridToWorld(Vector3 point)
    {
        point = Vector3.Scale(point, GLOBAL_SCALE_DOWN) + (GLOBAL_OFFSET * -1f);
        return point;
    }

    //находит  две точки на краю (расстояние по  х и по у состовляет единицу) карты и возвращает ближайшую к точке старта

    Vector2 FindOutBorderPoint(float x, float y)
    {
        // Rounded like `WrldToGridX`/`WrldToGridY` but not clamped, so off-map positions can be
        // detected below; positions inside the grid are returned unchanged.
        int X = Mathf.RoundToInt((x + 2.21f) / 0.0318f);
        int Y = Mathf.RoundToInt((y + 1.07f) / 0.031f);

        // Past the left or right edge, the column is pinned to 0 or 139 and the nearest sea row is
        // searched, checking upward before downward at each distance. Rows 0 and 69 are never
        // chosen.
        if (X > 139 || X < 0)
        {
            X = X < 0 ? 0 : 139;

            for (int i = 0; Y + i < 69 || Y - i > 0; i++)
            {
                if (Y + i < 69 && Y + i > 0 && grid[X, Y + i] == 0)
                {
                    Y = Y + i;
                    break;
                }
                else if (Y - i > 0 && Y - i < 69 && grid[X, Y - i] == 0)
                {
                    Y = Y - i;
                    break;
                }
            }
        }
        else if (Y > 69 || Y < 0)
        {
            // Past the top or bottom edge, the row is pinned and the nearest sea column is
            // searched the same way, to the right first.
            Y = Y < 0 ? 0 : 69;

            for (int i = 0; X + i < 139 || X - i > 0; i++)
            {
                if (X + i < 139 && X + i < 139 && grid[X + i, Y] == 0)
                {
                    X += i;
                    break;
                }
                else if (X - i > 0 && grid[X - i, Y] == 0)
                {
                    X -= i;
                    break;
                }
            }
        }

        return new Vector2((float)X, (float)Y);
    }

    /// <summary>
    /// If the cell is land (code 1 or 2), it replaces it with the sea cell nearest the ship's
    /// current cell. It searches the eight directions at distance 1, 2 and so on, stopping at the
    /// first distance with any sea cell. Sea cells are left as they are.
    /// </summary>
    void FindClosetGroundPoint(ref int x, ref int y)
    {
        if (grid[x, y] == 1 || grid[x, y] == 2)
        {
            bool found = false;
            int chekcToward = 1;
            // Distance is measured to the cell of `Drag_curr`, so ties between equally far
            // candidates go to the side facing the ship.
            Vector2 currPos = new Vector2(WrldToGridX(Drag_curr.x), WrldToGridY(Drag_curr.y));

            List<Vector2> points = new List<Vector2>();

            while (!found)
            {
                if (x - chekcToward >= 0 && grid[x - chekcToward, y] == 0)
                {
                    points.Add(new Vector2(x - chekcToward, y));
                }
                if (x - chekcToward >= 0 && y - chekcToward >= 0 && grid[x - chekcToward, y - chekcToward] == 0)
                {
                    points.Add(new Vector2(x - chekcToward, y - chekcToward));
                }

                if (x + chekcToward < 140 && grid[x + chekcToward, y] == 0)
                {
                    points.Add(new Vector2(x + chekcToward, y));
                }
                if (x + chekcToward < 140 && y + chekcToward < 70 && grid[x + chekcToward, y + chekcToward] == 0)
                {
                    points.Add(new Vector2(x + chekcToward, y + chekcToward));
                }

                if (y - chekcToward >= 0 && grid[x, y - chekcToward] == 0)
                {
                    points.Add(new Vector2(x, y - chekcToward));
                }
                if (y + chekcToward < 70 && grid[x, y + chekcToward] == 0)
                {
                    points.Add(new Vector2(x, y + chekcToward));
                }

                if (x + chekcToward < 140 && y - chekcToward >= 0 && grid[x + chekcToward, y - chekcToward] == 0)
                {
                    points.Add(new Vector2(x + chekcToward, y - chekcToward));
                }
                if (x - chekcToward >= 0 && y + chekcToward < 70 && grid[x - chekcToward, y + chekcToward] == 0)
                {
                    points.Add(new Vector2(x - chekcToward, y + chekcToward));
                }


                // Among the candidates at this distance, the smallest squared distance wins; on
                // equal distance, the first added is kept.
                if (points.Count > 0)
                {
                    float minDist = 9999999f;
                    float dist;
                    foreach (Vector2 item in points)
                    {
                        dist = (item - currPos).sqrMagnitude;
                        if (dist < minDist)
                        {
                            minDist = dist;
                            x = (int)item.x;
                            y = (int)item.y;
                        }
                    }

                    found = true;
                }
                else
                {
                    chekcToward++;
                }
            }
        }
    }

    /// <summary>
    /// All map input, path building, sailing and camera follow run every frame while the map object
    /// is active.
    /// </summary>
    private void Update()
    {
        ShipMapMovement();
    }

    /// <summary>
    /// Stores the marker's map x and z, its y rotation and the current map number in the profile as
    /// the respawn point. `OnMapShow` compares against the x/z pair.
    /// </summary>
    public void SaveRespawnParameters()
    {
        SaveDataProfile profile = SavesManager.Profile;
        profile.respawnPosX = ShipPoint.position.x;
        profile.respawnPosY = ShipPoint.position.z;
        profile.respawnRotation = ShipPoint.rotation.eulerAngles.y;
        profile.respawnMap = profile.map.currentMapNumber;
    }

    /// <summary>
    /// Per-frame order matters: the press records the cursor and ship positions, then the gamepad
    /// may adjust the target, the click builds a path, one waypoint is revealed, and the marker
    /// sails.
    /// </summary>
    void ShipMapMovement()
    {
        GlobalMapCameraSet();

        if (isDisabledMapMovement == false && CanGetTouchOnMap())
        {
            // On press, `GetCurrentPos` sets the target and `GetPointInSea` sets the ship start
            // used by `MapFindWay` in the same frame.
            if (H_input.Down[0] == true)
            {
                GetCurrentPos();

                GetPointInSea();
            }

            GamePadMapControl();

            if (H_input.Up[0] == true)
            {
                HintOnMap();
                ShowedQwestListNow = false;
            }

            MapFindWay();

            // Path reveal stops once the whole path is shown, until `ClearMapTrack` resets
            // `GainEnding`.
            if (GainEnding == false)
            {
                MapCreatePath();
            }
            GlobalMapSwimming();
        }

        // Camera follow runs even when input is blocked, so the view keeps tracking the ship.
        CameraFollowShip();
        CheatMovement();
        DrawMapEdges();
    }

    /// <summary>
    /// Sends the ship to a map position without user input. It clears the old track, paths from the
    /// marker's cell to the target cell, and reveals the first waypoint at once.
    /// </summary>
    public void ShipGotoCoords(float toWrldX, float toWrldY)
    {
        H_camera.CurCamera.Pan_By_LMB_or_Finger = false;
        isShipSelected = true;
        ClearMapTrack();

        int X = WrldToGridX(ShipPoint.position.x);
        int Y = WrldToGridY(ShipPoint.position.z);

        int x = WrldToGridX(toWrldX);
        int y = WrldToGridY(toWrldY);

        // The start is the marker's current cell, with no border or land correction, unlike
        // `MapFindWay`.
        Drag_free = FindPath(X, Y, x, y);

        // The selection marker sits at the centre of the target cell.
        MySelection.position = new Vector3(GridToWrldX(x + 0.5f), 0, GridToWrldY(y + 0.5f));
        MySelection.GetComponent<Renderer>().enabled = true;

        MapCreatePath();
    }

    bool wasCameraZoom;
    float ZoomAwait;
    float wasZoom_targ;
    float MoveCameraTime;
    /// <summary>
    /// Tracks presses for the camera: a press outside GUI stops ship following. It also records the
    /// zoom at press time, so a zoom change during the hold sets `wasCameraZoom`.
    /// </summary>
    void GlobalMapCameraSet()
    {
        if (H_input.Down[0] == true || H_input.Down[1] == true)
        {
            if (H_input.OnGui == false)
            {
                FallowShip = false;
            }
        }

        if (ZoomAwait > 0f)
        {
            ZoomAwait -= Time.deltaTime;
        }
        if (H_input.Down[0])
        {
            wasCameraZoom = false;
            // `ZoomAwait` restarts at 0.2 seconds on each press and counts down every frame.
            ZoomAwait = 0.2f;
            wasZoom_targ = H_camera.CurCamera.Zoom;
        }
        if (H_input.Downed[0])
        {
            if (wasCameraZoom == false)
            {
                if (wasZoom_targ != H_camera.CurCamera.Zoom)
                {
                    wasCameraZoom = true;
                }
            }
        }
    }

    /// <summary>
    /// Reads the pointer's plane hit in map units, clamps it to the map and stores it as
    /// `Drag_targ`. It also rebuilds the tooltip when none is shown or the cursor has moved far
    /// enough.
    /// </summary>
    void GetCurrentPos()
    {
        Vector2 mousePosition2D = new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z);
        mousePosition2D.x = Mathf.Clamp(mousePosition2D.x, -2.2044f, 2.2044f);
        mousePosition2D.y = Mathf.Clamp(mousePosition2D.y, -1.066f, 1.066f);

        Vector3 shipPos1 = new Vector3(mousePosition2D.x, 0, mousePosition2D.y);
        // Marks the tooltip as shown by a press, which pauses gamepad target movement until the
        // next direction press.
        if (QwestList.gameObject.activeSelf == false || (LastCursorVec3 - shipPos1).sqrMagnitude > 0.02f)
        {
            HintOnMap();
            if (QwestList.gameObject.activeSelf == true)
            {
                ShowedQwestListNow = true;
            }
        }
        Drag_targ = mousePosition2D;
    }

    /// <summary>
    /// Sets `Drag_curr` from the ship's exact map position, as the start for the next `MapFindWay`.
    /// </summary>
    void GetPointInSea()
    {
        Drag_curr = new Vector2(ShipPointVirtual.x, ShipPointVirtual.z);

        int X = WrldToGridX(Drag_curr.x);
        int Y = WrldToGridY(Drag_curr.y);

        if (grid[X, Y] == 1 || grid[X, Y] == 2)
        {
            int x = 0, y = 0;

            for (int radius = 0; radius < 1; radius++)
            {
                for (int part = 0; part < 8; part++)
                {
                    switch (part)
                    {
                        case 0:
                            x = X;
                            y = Y - radius;
                            break;
                        case 1:
                            x = X + radius;
                            y = Y - radius;
                            break;
                        case 2:
                            x = X + radius;
                            y = Y;
                            break;
                        case 3:
                            x = X + radius;
                            y = Y + radius;
                            break;
                        case 4:
                            x = X;
                            y = Y + radius;
                            break;
                        case 5:
                            x = X - radius;
                            y = Y + radius;
                            break;
                        case 6:
                            x = X - radius;
                            y = Y;
                            break;
                        case 7:
                            x = X - radius;
                            y = Y - radius;
                            break;
                    }
                    // Index errors for neighbour cells outside the grid are caught and that
                    // direction is skipped.
                    try
                    {
                        if (grid[x, y] == 0)
                        {
                            ShipPointVirtual = new Vector3(GridToWrldX(x), ShipPointVirtual.y, GridToWrldY(y));
                            break;
                        }
                    }
                    catch { }
                }
            }
        }
    }

    /// <summary>
    /// Previous frame's value of `LStickSumm`, used to detect the press and release edges of the
    /// direction buttons.
    /// </summary>
    float WasLStickSumm;
    void GamePadMapControl()
    {
        float LStickSumm = 0f;

        // Any of the four mapped direction buttons (gamepad map slots 16 to 19) counts as held.
        if (
            H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[16]] ||
            H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[17]] ||
            H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[18]] ||
            H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[19]]

            )
        {
            LStickSumm = 0.5f;
        }
        // Press edge: clears the track, starts dragging with the target at the ship's position,
        // and shows the selection marker there.
        if (LStickSumm > 0f && WasLStickSumm == 0f)
        {
            ClearMapTrack();
            DraggingFlag = true;

            Drag_curr = new Vector2(ShipPointVirtual.x, ShipPointVirtual.z);
            Drag_targ = Drag_curr;

            Drag_targ.x = Mathf.Clamp(Drag_targ.x, -2.2044f, 2.2044f);
            Drag_targ.y = Mathf.Clamp(Drag_targ.y, -1.066f, 1.066f);

            MySelection.position = new Vector3(Drag_targ.x, 0, Drag_targ.y);

            MySelection.GetComponent<Renderer>().enabled = true;
            ShowedQwestListNow = false;
        }
        // While held and no tooltip is pinned, the target moves 0.25 map units per second per
        // axis. Slot 18 is left, 19 right, 16 up and 17 down, and the target stays clamped to the
        // map.
        if (ShowedQwestListNow == false && LStickSumm > 0f && WasLStickSumm > 0f && DraggingFlag)
        {

            if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[18]])
            {
                Drag_targ.x -= 0.25f * Time.deltaTime;
            }
            if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[19]])
            {
                Drag_targ.x += 0.25f * Time.deltaTime;
            }
            if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[16]])
            {
                Drag_targ.y += 0.25f * Time.deltaTime;
            }
            if (H_input.Gamepad_Downed[SavesManager.Instance.Settings.gamepadMap[17]])
            {
                Drag_targ.y -= 0.25f * Time.deltaTime;
            }

            Drag_targ.x = Mathf.Clamp(Drag_targ.x, -2.2044f, 2.2044f);
            Drag_targ.y = Mathf.Clamp(Drag_targ.y, -1.066f, 1.066f);

            MySelection.position = new Vector3(Drag_targ.x, 0, Drag_targ.y);
        }
        // Release edge: resumes camera follow unless a path had finished revealing, ends dragging,
        // and shows the tooltip at the target.
        if (LStickSumm == 0f && WasLStickSumm > 0f)
        {
            if (DraggingFlag && GainEnding == false)
            {
                FallowShip = true;
            }
            DraggingFlag = false;

            HintOnMapGamepad();
            ShowedQwestListNow = true;
        }
        WasLStickSumm = LStickSumm;
    }

    /// <summary>
    /// Map input is accepted only when the map UI is open and interactable and no reward, settings,
    /// message, slot offer, journal or faction window is open. The game must not be paused, and the
    /// black screen must be off or only peeking.
    /// </summary>
    bool CanGetTouchOnMap()
    {
        return (NEW_UI_aditional.singletne.UI_map.activeSelf &&
            MainUIenablCheck.interactable &&
            !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf &&
            !H_Core.Pause &&
            !H_Settings.singletone.SettingsWindow.activeSelf &&
            !H_Message.singletone.MsgWin.activeSelf &&
            !NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf &&
            (!H_blackScreen.singletone.gameObject.activeSelf || H_blackScreen.ShowingPeek) &&
            !NEW_UI_aditional.singletne.UI_Journal.activeSelf &&
            !NEW_UI_aditional.singletne.UI_faction_change_mobile.activeSelf);
    }

    /// <summary>
    /// On a click outside GUI or the mapped confirm button (slot 4), it clears the old track and
    /// computes a new path from the ship to the target. Both ends are moved to sea cells first, and
    /// the start is also pulled in from beyond the map edge.
    /// </summary>
    void MapFindWay()
    {
        if ((H_input.Click[0] && H_input.OnGui == false) || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[4]])
        {
            isShipSelected = true;
            H_camera.CurCamera.Pan_By_LMB_or_Finger = false;

            if (H_input.Click[0] || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[4]])
            {
                ClearMapTrack();

                // The start is corrected for positions beyond the grid edges before the land
                // check.
                Vector2 currOut = FindOutBorderPoint(Drag_curr.x, Drag_curr.y);

                int currX = (int)currOut.x;
                int currY = (int)currOut.y;
                int targX = WrldToGridX(Drag_targ.x);
                int targY = WrldToGridY(Drag_targ.y);

                // The target goes first: both ends use the ship's cell as the reference for
                // choosing among equally near sea cells.
                FindClosetGroundPoint(ref targX, ref targY);
                FindClosetGroundPoint(ref currX, ref currY);

                // The selection marker is placed at the centre of the corrected target cell, not
                // at the raw click.
                MySelection.position = new Vector3(GridToWrldX(targX + 0.5f), 0, GridToWrldY(targY + 0.5f));

                MySelection.GetComponent<Renderer>().enabled = true;
                Drag_free = FindPath(currX, currY, targX, targY);
            }
        }
    }
    private bool pathBuilding;
    /// <summary>
    /// Reveals one waypoint of `Drag_free` per frame into `MyWay` and the `WayPoints` sprites.
    /// After the last one, it stops, enables camera follow and sets `GainEnding`.
    /// </summary>
    void MapCreatePath()
    {
        // Paths longer than the `WayPoints` pool stop revealing at the pool's end, with an error
        // logged.
        if (lastPointWrite >= WayPoints.Length)
        {
            Debug.LogError("lastPointWrite >= WayPoints.Length");
            return;
        }

        // An overloaded ship (`GRUZOPODJOMmul` zero or less) has its path emptied and returns
        // every frame, so nothing is revealed.
        if (T_Core.MyShip != null && ConfigPanel.GRUZOPODJOMmul <= 0f)
        {
            if (MyWay.Count > 0) MyWay.Clear(); return;
        }

        if (lastPointWrite < Drag_free.Count && isShipSelected)
        {
            pathBuilding = true;
            MyWay.Add(Drag_free[lastPointWrite]);

            WayPoints[lastPointWrite].transform.position = new Vector3(MyWay[lastPointWrite].x, 0, MyWay[lastPointWrite].z);
            // The sprite's z rotation takes the waypoint's y value.
            WayPoints[lastPointWrite].transform.localRotation = Quaternion.Euler(0, 0, MyWay[lastPointWrite].y);
            WayPoints[lastPointWrite].gameObject.SetActive(true);
            WayPoints[lastPointWrite].sprite = NewPointWay;

            // For example, 4 points reveal indices 0, 1, 2 and 3 over four frames; the index stays
            // at 3 and the last frame ends the build.
            if (lastPointWrite < Drag_free.Count - 1)
            {
                lastPointWrite++;
            }
            else
            {
                DraggingFlag = false;
                isShipSelected = false;
                pathBuilding = false;
                FallowShip = true;
                GainEnding = true;
            }
        }
    }

    /// <summary>
    /// Sails the marker along `MyWay` toward waypoint `SwimTo`, advancing game time as it goes. It
    /// stops at land cells and marks each waypoint reached; reaching past the last one enters a
    /// highlighted town.
    /// </summary>
    void GlobalMapSwimming()
    {
        // Overload empties the path and shows a notice each frame instead of moving.
        if (T_Core.MyShip != null && ConfigPanel.GRUZOPODJOMmul <= 0f)
        {
            if (MyWay.Count > 0) MyWay.Clear();
            H_Notify.AddNotify(H_Notify.singletone.Overload, 7, true, "notf_overload", false, true, false);
            return;
        }
        // Tournament mode runs five movement steps per frame, each advancing time by one frame's
        // worth.
        int iter = 1;
        if (H_Network.TournamentMode)
        {
            iter = 5;
        }
        for (int i = 0; i < iter; i++)
        {
            // Sailing waits while the path is being dragged, stops after a land stop, and never
            // passes the last revealed waypoint.
            if (MyWay.Count == 0 || SwimTo >= MyWay.Count || SwimTo > lastPointWrite || DraggingFlag || wasBreakWhileDrag == true) break;

            AllowSpounLoot = true;
            AnyMapMovement = true;

            // Map speed and time scale grow with the map time speed setting plus 0.5. Each active
            // fight bar removes 20% of the movement factor and 13% of the time factor; for
            // example, two bars leave 60% and 74%.
            float MapSpeed_K = AdvCnfg.MapSpeed_K * (SavesManager.Instance.Settings.mapTimeSpeed + 0.5f);
            float tak = 0.35f * (SavesManager.Instance.Settings.mapTimeSpeed + 0.5f);
            tak *= 1f - Events.FightBAR_cnt * 0.2f;
            MapSpeed_K *= 1f - Events.FightBAR_cnt * 0.13f;
            // Time passes with movement, so a quest or event fired by `DayProcAdd` may clear the
            // path; the check below stops the step then.
            DayProcAdd(AdvCnfg.Time_Speed * MapSpeed_K * 0.8f * Time.deltaTime, true);
            if (MyWay.Count == 0) break;
            Vector3 currPos = new Vector3(ShipPointVirtual.x, 0, ShipPointVirtual.z);
            // The vector points from the waypoint back to the marker; only its direction is used.
            // Its sign is handled by taking absolute values below.
            Vector3 shiftVector = currPos;
            shiftVector.x = shiftVector.x - (MyWay[SwimTo].x);
            shiftVector.z = shiftVector.z - (MyWay[SwimTo].z);
            shiftVector.y = 0;
            shiftVector.Normalize();

            float current = ShipPoint.localRotation.eulerAngles.z;

            // The target heading is derived from that direction, and the marker's z rotation is
            // updated toward it through `H_math.AngularFlow_GRAD`.
            float target = -(H_math.GetAngle2D(0f, 0f, shiftVector.x, shiftVector.z) * Mathf.Rad2Deg) + 90f;

            H_math.AngularFlow_GRAD(ref current, target, 2, 3, false);

            ShipPoint.localRotation = Quaternion.Euler(0, 0, current);
            // A zero-length direction, when the marker is already on the waypoint, is replaced by
            // a random unit vector, so the step sizes below are not zero.
            if (Mathf.Abs(shiftVector.x) + Mathf.Abs(shiftVector.z) < 0.2f)
            {
                shiftVector.x = UnityEngine.Random.Range(-0.5f, 0.5f);
                shiftVector.z = UnityEngine.Random.Range(-0.5f, 0.5f);
                shiftVector.Normalize();
                Debug.Log("Antibag");
            }

            if (T_Core.MyShip != null)
            {
                // Sail health sets the base step: full sails give 0.012 + 0.0035 = 0.0155, half
                // sails 0.0095. It is then scaled by ship speed, the time factor, the cargo factor
                // and 0.2 + 0.8 × sail efficiency.
                float sailsValue = (float)T_Core.MyShip.parus_HP.Get() / T_Core.MyShip.Max_HP_parus.Get();
                sailsValue = sailsValue * 0.012f + 0.0035f;

                sailsValue *= ConfigPanel.__Speed * tak * ConfigPanel.GRUZOPODJOMmul * (0.2f + ConfigPanel.Efective_Parus * 0.8f);
                shiftVector *= sailsValue;
                float param = 0.7f;
                // A heading compared with the marker's scaled x+z sum gives `angleSpeed` from 0 to
                // 1. The 0.7 factor then becomes 0.7 × (1.1 − 0.5 × `angleSpeed`), ranging from
                // 0.42 to 0.77.
                float angle3 = ShipPoint.transform.position.x * SCALE_COORD + ShipPoint.transform.position.z * SCALE_COORD;
                float newSpeed = 0f;
                float angleSpeed = 1f - Mathf.Abs(Mathf.DeltaAngle(-ShipPoint.localRotation.eulerAngles.z - 90, angle3)) / 180f;
                newSpeed = 1f - (angleSpeed * 0.5f) + 0.1f;

                param *= newSpeed;

                // The waypoint's cell is found by truncation, so a point anywhere inside a cell
                // maps to that cell.
                int gridX = RealWrldToGridX(MyWay[SwimTo].x);
                int gridY = RealWrldToGridY(MyWay[SwimTo].z);
                // Sea cells are always passable; on map 2, five listed land cells are passable
                // too.
                if (grid[gridX, gridY] == 0 ||
        (SavesManager.Profile.map.currentMapNumber == 2 &&
         ((gridX == 23 && gridY == 24) ||
          (gridX == 47 && gridY == 29) ||
          (gridX == 70 && gridY == 29) ||
          (gridX == 98 && gridY == 48) ||
          (gridX == 121 && gridY == 21))))
                {
                    H_math.Fade(ref currPos.x, MyWay[SwimTo].x, Mathf.Abs(shiftVector.x) * param, false);
                    H_math.Fade(ref currPos.z, MyWay[SwimTo].z, Mathf.Abs(shiftVector.z) * param, false);
                }
                else
                {
                    // A waypoint on land ends the trip: the track is cleared and the land stop is
                    // flagged until the finished path is tidied up below.
                    ClearMapTrack();
                    wasBreakWhileDrag = true;
                }
            }
            currPos.y = 0;
            ShipPointVirtual = currPos;
            Vector3 pos = ShipPoint.position;
            // Two 80/20 blends move the visible marker 36% of the remaining gap per frame. For
            // example, a gap of 1 leaves 0.64.
            pos = (pos * 4 + ShipPointVirtual) * 0.2f;
            pos = (pos * 4 + ShipPointVirtual) * 0.2f;
            ShipPoint.position = pos;
            if (wasBreakWhileDrag == false)
            {
                if (lastPointWrite >= SwimTo)
                {
                    // A waypoint counts as reached only when both coordinates equal it exactly.
                    if (currPos.x == MyWay[SwimTo].x && currPos.z == MyWay[SwimTo].z)
                    {
                        WayPoints[SwimTo].sprite = PassedPointWay;
                        // Inner waypoints already passed are turned along the line from the
                        // previous to the next point.
                        if (SwimTo > 0 && SwimTo < lastPointWrite - 1)
                        {
                            float angle = H_math.GetAngle2D(MyWay[SwimTo - 1].x, MyWay[SwimTo - 1].z, MyWay[SwimTo + 1].x, MyWay[SwimTo + 1].z) * Mathf.Rad2Deg;
                            WayPoints[SwimTo].transform.localRotation = Quaternion.Euler(0, 0, -angle + 90f);
                        }
                        SavesManager.Statictics.distancePassed += 1;
                        // Each reached waypoint adds one to the distance statistic.
                        SwimTo += 1;
                        // Passing the last revealed waypoint enters a highlighted town point on
                        // the map, if there is one.
                        if (SwimTo > lastPointWrite)
                        {
                            PointOnMap ZoneExit = PointsOnMap.Find(_ => _.ClickHighlight.activeSelf && _.IsTown);
                            if (ZoneExit)
                                ZoneExit.Enter();
                        }
                    }
                }
            }
        }

        // Once a land stop happens after the full path was revealed and dragging has ended, the
        // track is cleared again and the stop flag is reset. `SwimTo` is set to 1, one past the
        // reset `lastPointWrite`.
        if (wasBreakWhileDrag == true && DraggingFlag == false && GainEnding == true)
        {
            ClearMapTrack();
            wasBreakWhileDrag = false;
            SwimTo = lastPointWrite + 1;
        }
    }
    /// <summary>
    /// Pans the map camera while following: it centres halfway between the ship and the selection
    /// marker while sailing, otherwise it snaps to the ship and stops following.
    /// </summary>
    void CameraFollowShip()
    {
        if (FallowShip == true && MapShowed == true)
        {
            // The halfway pan sets only the current pan values, not the targets.
            if (SwimTo < lastPointWrite && DraggingFlag == false && wasBreakWhileDrag == false)
            {
                H_camera.CurCamera.PaningX = (ShipPointVirtual.x + MySelection.transform.position.x) * 0.5f;
                H_camera.CurCamera.PaningZ = (ShipPointVirtual.z + MySelection.transform.position.z) * 0.5f;
            }
            else
            {
                // Setting both pan and pan target fixes the view on the ship; following then ends
                // until something sets `FallowShip` again.
                H_camera.CurCamera.PaningX_targ = H_camera.CurCamera.PaningX = ShipPointVirtual.x;
                H_camera.CurCamera.PaningZ_targ = H_camera.CurCamera.PaningZ = ShipPointVirtual.z;
                FallowShip = false;
            }
            // A pending `ShowPoint` request overrides this and pans to `PointToShow`, 0.045 lower
            // in z, then ends following.
            if (ShowPoint == true)
            {
                FallowShip = false;
                ShowPoint = false;
                H_camera.CurCamera.PaningX = PointToShow.x;
                H_camera.CurCamera.PaningZ = PointToShow.y - 0.045f;
            }
        }
    }
    void CheatMovement()
    {
    }
    void DrawMapEdges()
    {
    }
}
