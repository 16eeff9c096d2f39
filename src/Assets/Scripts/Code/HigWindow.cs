/*
 * Controls one clickable point on the global map. Each physics step, it measures the 2D distance
 * from the ship marker to mypos. Within 0.1 units, it enables the collider and click highlight,
 * and for town points it flags the player's ship as being in a map town. Init hooks Enter into the
 * H_UI_button once. Enter acts only while the highlight is on, no result window, message or menu
 * is open, and the game is not paused. It then handles town, fort, fight, sea-battle and
 * visit-location commands of MyEvent.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class PointOnMap : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public bool Inited = false;

    private void Awake()
    {
        spriteRenderer = this.GetComponent<SpriteRenderer>();
    }

    public NewEvent MyEvent { get; set; }

    public GameObject ClickHighlight, MapHighlight;
    public Collider MyCollision;
    public int MyCMDindex = -1;
    public Vector2 mypos;
    /// <summary>
    /// True only when an event is set, a command index is chosen, and that command is a Town.
    /// </summary>
    public bool IsTown => MyEvent != null && MyCMDindex != -1 && MyEvent.SCR[MyCMDindex].type == CommandTypes.Town;

    private MapHider[] nearFogsOfWar;

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// The Inited guard makes the delegate assignment happen once, whether Init is called from
    /// outside or from Start.
    /// </summary>
    public void Init()
    {
        if (Inited == false)
        {
            Inited = true;
            GetComponent<H_UI_button>().DelegateAction = Enter;
        }
    }

    public static bool ClickedTown = false;

    public void Enter()
    {
        // The highlight is only on while the ship is within 0.1 units, so clicks on distant points
        // do nothing.
        if (ClickHighlight.activeSelf)
        if (M_Event_ResultWin.singletone.MySelf.activeSelf == false && H_Message.singletone.MsgWin.activeSelf == false && H_Menu.singletone.Menu.activeSelf == false && H_Core.Pause == false)
        {
            // MyEvent and MyCMDindex must both be set before the point can be clicked.
            CommandTypes CMDtype = MyEvent.SCR[MyCMDindex].type;

            if (CMDtype == CommandTypes.Fight || CMDtype == CommandTypes.IfVisitLocationInOpenWorld || CMDtype == CommandTypes.Town ||
                 CMDtype == CommandTypes.Fort || CMDtype == CommandTypes.MultiPhaseSeaBattle)
            {

                if (CMDtype == CommandTypes.Town || CMDtype == CommandTypes.Fort)
                {
                    // Towns and forts both advance the event and reset the high-water weather
                    // state. Only towns also clear ships and set ClickedTown.
                    MyEvent.Answer_FORVARD = true;
                    WeatherController.HighWATER = false;
                    WeatherController.TargHightWATER = false;
                    WeatherController.WaterChanger = 0.9f;


                    Debug.Log("targHeightWat=" + WeatherController.TargHightWATER);
                    if (CMDtype == CommandTypes.Town)
                    {
                        Ship.ClearShips();
                        ClickedTown = true;
                    }
                }

                bool FightOn = false;
                // Fight and sea-battle commands return early after handing the map stop a delegate
                // that re-enables this event's point. The fight-bar logic below is never reached
                // for them.
                if (CMDtype == CommandTypes.Fight || CMDtype == CommandTypes.MultiPhaseSeaBattle)
                {
                    if (Events.FightBAR_cnt != 0)
                        Events.Singletone.DisableAllFightBars();
                    H_Core.H_delegate act = () => { Events.Singletone.NEW_DisablingEnablingEventsPoint(MyEvent, true); };
                    NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(act);
                    return;
                }
                else
                if (CMDtype != CommandTypes.Town)
                {
                    // For forts and visit-location commands, the first of three active fight bars
                    // whose skip image is not the ally colour is triggered, and the scan stops
                    // there.
                    for (int i = 0; i < 3; i++)
                    {
                        if (Events.Singletone.FightBAR[i].activeSelf &&
                          Events.Singletone.FightBAR_skip1[i].GetComponent<Image>().color != Events.Singletone.skipAllay1)
                        {
                            FightOn = true;
                            Events.Singletone.FightBarAct(i);
                            break;
                        }
                    }
                }
                // When no bar is counted or none was triggered, this falls back to disabling all
                // bars and stopping with no callback. Towns always reach this branch, because
                // FightOn stays false for them.
                if (Events.FightBAR_cnt == 0 || FightOn == false)
                {
                    Events.Singletone.DisableAllFightBars();
                    NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();
                }
            }
        }
    }

    private void OnEnable()
    {
        // The highlight starts hidden each time the point is enabled; FixedUpdate turns it back on
        // when the ship is near.
        ClickHighlight.SetActive(false);
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Remembers that this point set InMapTown, so only the town the ship just left clears the
    /// flag.
    /// </summary>
    private bool collidedWithShip = false;

    private void FixedUpdate()
    {
        // The marker's x and z serve as the 2D plane, compared against mypos.
        float Sdst = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), mypos);

        MyCollision.enabled = Sdst < 0.1f;

        if (Sdst < 0.1f && IsTown)
        {
            collidedWithShip = true;
            T_Core.MyShip.InMapTown = true;
        }
        else if (collidedWithShip && IsTown)
        {
            collidedWithShip = false;
            T_Core.MyShip.InMapTown = false;
        }

        ClickHighlight.SetActive((Sdst < 0.1f));
    }
}
