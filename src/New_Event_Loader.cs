/*
 * Turns the ID references stored in each loaded event's script commands into live objects, and
 * builds hidden map markers for commands that have a position. ProcessEvents walks every event in
 * Events.Singletone.NewEventsList, resets its run counters, then switches on each command's type.
 * Lookup-only commands get their event, goods, enemy ship or loot references filled from the
 * loaded lists. Placement commands instantiate a PointOnMap or radial prefab under the global map,
 * store it in the command's visualComponent and leave it inactive. Awake publishes the static
 * Singleton and deactivates the object, so ProcessEvents must be called from elsewhere once the
 * event, ship, goods and loot lists are loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class New_Event_Loader : MonoBehaviour {

    /// <summary>
    /// Source of the goods list that FillParamTovar searches by _ID.
    /// </summary>
    [SerializeField]
    private TowarListLoad TowarListLoad;

    /// <summary>
    /// Marker prefab for every placed command; the code needs a SpriteRenderer on it, uses child 0
    /// as the flag slot, and the Fort case also reads child 2.
    /// </summary>
    [SerializeField]
    private PointOnMap Event_Point_Prefab;

    /// <summary>
    /// Circle prefab for area commands; it needs a SpriteRenderer for the tint and icon.
    /// </summary>
    [SerializeField]
    private GameObject Event_Radial_Prefab;

    /// <summary>
    /// A serializable pair type lets the icon-to-sprite table be edited in the Inspector as a list,
    /// since Unity does not serialize dictionaries.
    /// </summary>
    [Serializable]
    public class EventIconsSprites : KeyValuePairClass<EventIcons, Sprite> { }

    /// <summary>
    /// Searched linearly by GetEventIcon, so if a key repeats, the first entry wins.
    /// </summary>
    [SerializeField]
    private List<EventIconsSprites> EventIconsParameters;
    
    /// <summary>
    /// Loot tables that Fight commands resolve by ID.
    /// </summary>
    [SerializeField]
    private TowarLootLoad TowarLootLoad;
    /// <summary>
    /// Assigned in Awake, so it is null until that has run.
    /// </summary>
    public static New_Event_Loader Singleton;

    public void ProcessEvents()
    {
        foreach (var e in Events.Singletone.NewEventsList)
        {
            
            // Every event's EXE and block/unblock day counters are zeroed before its commands are
            // processed.
            e.EXE = 0;
            e.DaysTo_Block = 0; 
            e.DaysTo_Unblock = 0;
           
            foreach (var cmd in e.SCR)
            {
                switch (cmd.type)
                {
                    // These commands only reference other events, so they get their event IDs
                    // resolved.
                    case CommandTypes.IfVisitOneTown:
                    case CommandTypes.IfVisitSomeTowns:
                    case CommandTypes.IfVisitAnyTown:
                    case CommandTypes.SetPriceInTown:
                    case CommandTypes.IfVisitLandLocation:
                    case CommandTypes.IfEventDisabled:
                        FillParamEvent(cmd);
                        break;

                    // When extra values exist, the first two overwrite param_int[0] and [1], so
                    // both lists need at least two entries or the list indexer throws.
                    case CommandTypes.ChangeItemAmount:
                        if (cmd.param_int_extra1.Count > 0)
                        {
                            cmd.param_int[0] = cmd.param_int_extra1[0];
                            cmd.param_int[1] = cmd.param_int_extra1[1];
                        }
                        break;

                    case CommandTypes.ChangeItemAmountForWarehouse:

                        FillParamEvent(cmd);
                        break;

                    // Resolves goods IDs only; the next case resolves both goods and event IDs.
                    case CommandTypes.IfItemEquipped:
                        FillParamTovar(cmd);
                        break;

                    case CommandTypes.IfTownWarehouseHasItems:
                        FillParamTovar(cmd);
                        FillParamEvent(cmd);
                        break;

                    case CommandTypes.Fight:
                        // The count comes from param_int_extra1, but the same index reads
                        // param_ship_ids and param_loot_ids, so both must be at least as long; an
                        // unknown ID adds null, since List.Find returns the default.
                        for (int i = 0; i < cmd.param_int_extra1.Count; i++)
                        {
                            var ep = ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == cmd.param_ship_ids[i]);
                            cmd.param_ship.Add(ep);

                            var lootp = TowarLootLoad.LootList.Find(l => l.ID == cmd.param_loot_ids[i]);
                            cmd.param_loot.Add(lootp);
                        }

                        // A Fight whose param_int has five or fewer entries gets no marker; this
                        // also guards the read of param_int[5] for the icon below. For example,
                        // six ints give a marker with the icon param_int[5].
                        if (cmd.param_int.Count <= 5)
                        {
                            continue;
                        }
                        var go_ep = Instantiate(Event_Point_Prefab);
                        go_ep.name = "EPFight_" + e.NAME;
                        cmd.visualComponent = go_ep.gameObject;                       
                        go_ep.transform.SetParent(NewGlobalMap.singletone.transform);
                        // param_flo[0] and [1] become x and z on the ground plane at y 0, and the
                        // 90 degree X rotation lays the sprite flat.
                        go_ep.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
                        go_ep.transform.rotation = Quaternion.Euler(90, 0, 0);
                        go_ep.gameObject.SetActive(false);
                        go_ep.MyEvent = e;
                        // The marker keeps its event and this command's position in SCR so it can
                        // find the command again.
                        go_ep.MyCMDindex = e.SCR.IndexOf(cmd);
                        go_ep.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
                        
                            
                            // All children start hidden; each case then shows only the flag child
                            // it needs.
                            for (int i = 0; i < go_ep.transform.childCount; i++)
                            {
                                go_ep.transform.GetChild(i).gameObject.SetActive(false);
                            }

                        go_ep.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[5].ToEnum<EventIcons>());
                        break;

                    case CommandTypes.IfVisitLocationInOpenWorld:
                    
                       
                        var epol = Instantiate(Event_Point_Prefab);
                        epol.name = "EPOpenWorld_" + e.NAME;
                        cmd.visualComponent = epol.gameObject;
                        epol.transform.SetParent(NewGlobalMap.singletone.transform);
                        // Unlike the other markers, open-world coordinates are divided by
                        // SCALE_COORD, so a value of 500 with a scale of 100 lands at 5.
                        epol.transform.position = new Vector3(cmd.param_flo[0] / NewGlobalMap.SCALE_COORD, 0, cmd.param_flo[1] / NewGlobalMap.SCALE_COORD);
                        epol.transform.rotation = Quaternion.Euler(90, 0, 0);
                        epol.gameObject.SetActive(false);
                        epol.MyEvent = e;
                        epol.MyCMDindex = e.SCR.IndexOf(cmd);
                        epol.mypos = new Vector2(cmd.param_flo[0] / NewGlobalMap.SCALE_COORD, cmd.param_flo[1] / NewGlobalMap.SCALE_COORD);
                       

                        
                        for(int i = 0; i<epol.transform.childCount; i++)
                        {
                            epol.transform.GetChild(i).gameObject.SetActive(false);
                        }

                        // Here param_int[2] picks the icon and param_int[1] is a faction index,
                        // where -1 means no flag.
                        var EventIconType = cmd.param_int[2].ToEnum<EventIcons>();

                        epol.GetComponent<SpriteRenderer>().sprite = GetEventIcon(EventIconType);

                        // The faction flag goes on child 0, shrunk to 80% and moved 0.15 left so
                        // it sits beside the icon.
                        if (cmd.param_int[1] != -1)
                        {
                            var map_point_child = epol.transform.GetChild(0);
                            map_point_child.gameObject.SetActive(true);
                            map_point_child.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[cmd.param_int[1]];
                            map_point_child.transform.localScale *= 0.8f;
                            map_point_child.transform.localPosition -= new Vector3(0.15f ,0,0);
                        }
                        // One step above MAP_POINT_ORDER draws Map icons over sprites sorted at
                        // that order.
                        if(EventIconType == EventIcons.Map)
                        {
                            epol.GetComponent<SpriteRenderer>().sortingOrder = NewGlobalMap.MAP_POINT_ORDER + 1;
                        }

                        break;

                    case CommandTypes.Fort:

                        var epfort = Instantiate(Event_Point_Prefab);
                        epfort.name = "EPFort_" + e.NAME;
                        cmd.visualComponent = epfort.gameObject;
                        // Assigning parent keeps the world position, the same as SetParent with
                        // its default argument.
                        epfort.transform.parent = NewGlobalMap.singletone.transform;
                        epfort.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
                        epfort.transform.rotation = Quaternion.Euler(90, 0, 0);
                        epfort.gameObject.SetActive(false);
                        epfort.MyEvent = e;
                        epfort.MyCMDindex = e.SCR.IndexOf(cmd);
                        epfort.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
                        for (int i = 0; i < epfort.transform.childCount; i++)
                        {
                            epfort.transform.GetChild(i).gameObject.SetActive(false);
                        }
                        
                        // Forts always use the Fort icon, whatever param_int holds.
                        epfort.GetComponent<SpriteRenderer>().sprite = GetEventIcon(EventIcons.Fort);
                        // Child 2's renderer is turned off as well as its object, so it stays
                        // invisible even if that child is activated later.
                        epfort.transform.GetChild(2).GetComponent<SpriteRenderer>().enabled = false;


                        if (cmd.param_int[1] != -1)
                        {
                            var map_point_child = epfort.transform.GetChild(0);
                            map_point_child.gameObject.SetActive(true);
                            map_point_child.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[cmd.param_int[1]];
                            map_point_child.transform.localScale *= 0.8f;
                            map_point_child.transform.localPosition -= new Vector3(0.15f, 0, 0);
                        }
                        break;

                    case CommandTypes.Town:
                        
                        var eptown = Instantiate(Event_Point_Prefab);
                        eptown.name = "EPTown_" + e.NAME;
                        cmd.visualComponent = eptown.gameObject;
                        eptown.transform.SetParent(NewGlobalMap.singletone.transform);
                        eptown.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
                        eptown.transform.rotation = Quaternion.Euler(90, 0, 0);
                        eptown.gameObject.SetActive(false);
                        eptown.MyEvent = e;
                        eptown.MyCMDindex = e.SCR.IndexOf(cmd);
                        eptown.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);

                            for (int i = 0; i < eptown.transform.childCount; i++)
                            {
                                eptown.transform.GetChild(i).gameObject.SetActive(false);
                            }

                            eptown.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[2].ToEnum<EventIcons>());

                            // A value of 0 or more selects a faction flag and -2 selects the
                            // academy flag; any other negative leaves the flag hidden. Unlike
                            // open-world and fort markers, this flag is not rescaled or moved.
                            if (cmd.param_int[1] >= 0 || cmd.param_int[1] == -2)
                            {
                                var map_point_child = eptown.transform.GetChild(0);
                                map_point_child.gameObject.SetActive(true);
                                if (cmd.param_int[1] == -2) map_point_child.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.AcademyFlag;
                                else
                                    map_point_child.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[cmd.param_int[1]];
                            }

                        // Towns also resolve their goods IDs after the marker is built.
                        FillParamTovar(cmd);
                        break;

                    case CommandTypes.IfVisitArea:

                        SetAreaRadial(cmd);

                        break;

                    case CommandTypes.IfLeaveArea:

                        // Leaving an area differs from visiting only by the dark red-brown tint on
                        // its circles.
                        SetAreaRadial(cmd, new Color32(94, 29, 0, 255));

                        break;

                    case CommandTypes.MultiPhaseSeaBattle:

                        // Only spawn-enemy tasks get ship parameters, looked up by paramString[0];
                        // an unknown ID leaves null.
                        foreach (var task in cmd.waterMultiPhase.tasks)
                        {
                            if (task.type == WaterFightTasksType.SpounEnemy)
                            {
                                task.shipParams = ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == task.paramString[0]);
                            }
                        }

                        // Unlike Fight, this marker is always created, and its icon comes from
                        // param_int[5].
                        var ep_mpf = Instantiate(Event_Point_Prefab);
                        ep_mpf.name = "EP_MPF_" + e.NAME;
                        cmd.visualComponent = ep_mpf.gameObject;
                        ep_mpf.transform.SetParent(NewGlobalMap.singletone.transform);
                        ep_mpf.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
                        ep_mpf.transform.rotation = Quaternion.Euler(90, 0, 0);
                        ep_mpf.gameObject.SetActive(false);
                        ep_mpf.MyEvent = e;
                        ep_mpf.MyCMDindex = e.SCR.IndexOf(cmd);
                        ep_mpf.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
                        for (int i = 0; i < ep_mpf.transform.childCount; i++)
                        {
                            ep_mpf.transform.GetChild(i).gameObject.SetActive(false);
                        }
                        ep_mpf.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[5].ToEnum<EventIcons>());
                        break;

                    default:
                        break;
                }

               
            }
        }

    }

    /// <summary>
    /// Draws circles only when param_bool[0] is true, one per param_vec3 entry: x and y give the
    /// ground position and z the size. The first circle is the root, hidden under the map and
    /// stored as visualComponent. Later circles are parented to it and left active, so they appear
    /// and disappear with the root.
    /// </summary>
    private void SetAreaRadial(CMD cmd, Color? color = null)
    {
        if (cmd.param_bool[0])
            for (int i = 0; i < cmd.param_vec3.Count; i++)
            {
                var Radial_go = Instantiate(Event_Radial_Prefab);
                if (i == 0)
                {
                   cmd.visualComponent = Radial_go;
                    Radial_go.transform.SetParent(NewGlobalMap.singletone.transform);
                    Radial_go.SetActive(false);
                }
                else
                {
                    Radial_go.transform.SetParent(cmd.visualComponent.transform);
                    Radial_go.SetActive(true);
                }

                float pr = cmd.param_vec3[i].z;
                // The size is scaled by 0.81, so z of 10 gives a uniform scale of 8.1.
                pr *= 0.81f;
                Radial_go.transform.localScale = new Vector3(pr, pr, pr);
                // Position is set in world space after parenting, so the parent's transform does
                // not offset it.
                Radial_go.transform.position = new Vector3(cmd.param_vec3[i].x, 0, cmd.param_vec3[i].y);
                Radial_go.transform.rotation = Quaternion.Euler(90, 0, 0);
                if (color != null) Radial_go.GetComponent<SpriteRenderer>().color = color.Value; 
            }

        // The optional second flag turns the root's first child into an icon; the visualComponent
        // check skips this when no circle was created.
        if (cmd.param_bool.Count > 1 && cmd.param_bool[1] && cmd.visualComponent != null)
        {
            var Radial_go = cmd.visualComponent.transform.GetChild(0).gameObject;
            float pr = 0.13f;
            // Dividing by lossyScale keeps the icon about 0.13 world units wide whatever the
            // circle's size. For a unit child under a root of 8.1, the local scale becomes about
            // 0.016.
            Radial_go.transform.localScale = new Vector3(pr / Radial_go.transform.lossyScale.x, pr / Radial_go.transform.lossyScale.y, pr / Radial_go.transform.lossyScale.z);
            Radial_go.SetActive(true);

            var SetIcon = cmd.param_int[2].ToEnum<EventIcons>();
            Radial_go.GetComponent<SpriteRenderer>().sprite = GetEventIcon(SetIcon);
            if(SetIcon == EventIcons.Map)
                Radial_go.GetComponent<SpriteRenderer>().sortingOrder = NewGlobalMap.MAP_POINT_ORDER + 1;

        }
    }

    /// <summary>
    /// Returns null after logging an error when no pair matches, so the marker is left with no
    /// sprite.
    /// </summary>
    public Sprite GetEventIcon(EventIcons eventIcon) 
    {
        var kvp = EventIconsParameters.Find(e => e.Key == eventIcon);
        if (kvp != null) return kvp.Value;
        Debug.LogError("Can't find icon " + eventIcon);
        return null;
    }

    /// <summary>
    /// Appends one entry per ID in order, with null for unmatched IDs; nothing here clears
    /// param_tovar first.
    /// </summary>
    private void FillParamTovar(CMD cmd)
    {
        foreach (var paramTovarId in cmd.param_tovar_ids)
        {
            cmd.param_tovar.Add(TowarListLoad.Tovars.Find(t => t._ID == paramTovarId));
        }
    }

    /// <summary>
    /// Searches the whole event list, so references to events later in the list resolve too;
    /// nothing clears param_event first.
    /// </summary>
    private void FillParamEvent(CMD cmd)
    {
        foreach (var paramEventId in cmd.param_event_ids)
        {
            cmd.param_event.Add(Events.Singletone.NewEventsList.Find(e => e.ID == paramEventId));
        }
    }

    /// <summary>
    /// The object is switched off right after registering, but its methods stay reachable through
    /// Singleton.
    /// </summary>
    private void Awake()
    {
        Singleton = this;
        gameObject.SetActive(false);
    }



}
