// The game's two scenes, built in code from the game's own components, as the Unity editor's scenes would hold them.
// Fields that the editor would have set are filled with blank placeholders (StandIn.Blank); the few that a job
// cannot run without are set by hand, each with a comment.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // Scene 0: the logos, the terms of use, then the game scene.
    public static void BuildLogo()
    {
        var black = new GameObject("BlackScreen");
        black.AddComponent<Image>();
        var logo = new GameObject("Logo").AddComponent<H_logos>();
        logo.antibag = black.AddComponent<H_blackScreen>();   // the fade that H_logos drives
        logo.logos = new[] { new GameObject("Logo1") };        // one splash logo
        logo.emoji_anims = Objs(4); // Start shows one at random; the 4th shows an emoji on its 3rd child
        Child<Image>(logo.emoji_anims[3].transform, 2);
        logo.emoji = new[] { new GameObject("Emoji").AddComponent<Image>().transform }; // the emoji it may show
        StandIn.Blank(logo);
    }

    // Scene 1: the game.
    public static void BuildGame()
    {
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>(); // H_input asks it every frame
        Add<SavesManager>();
        var config = Add<ConfigPanel>();
        config.AvailableTeamProblems = Add<Alert>();      // the team alert that Awake lights
        config.AllSlots_New = Many<EquipSlot_new>(64);    // the ship's slots, one a saved slot: an image,
        foreach (EquipSlot_new slot in config.AllSlots_New) // its item's icon (child 0) and its lock (child 1)
        {
            slot.gameObject.AddComponent<Image>();
            Child<Image>(slot.transform, 0);
            Child<Transform>(slot.transform, 1);
        }
        var items = Add<TowarListLoad>();
        config.TowarListLoad = items;                     // the item list the panel reads
        var loot = Add<TowarLootLoad>();
        loot.TowarListLoad = items;                       // loot lists name the items
        Add<ShipListLoader>().TowarListLoad = items;      // ship lists name the items
        var events = Add<New_Event_Loader>();             // events name their items and loot, and show map points
        Set(events, "TowarListLoad", items);
        Set(events, "TowarLootLoad", loot);
        var point = Prefab<PointOnMap>();                 // the map point prefab, a sprite
        point.gameObject.AddComponent<SpriteRenderer>();
        Blank(point.gameObject.AddComponent<H_UI_button>()); // a point is a button on the map
        Child<Transform>(point.transform, 6);              // its marks (storm, fight, reputation ...) are children 0..6
        Set(events, "Event_Point_Prefab", point);
        var icons = new List<New_Event_Loader.EventIconsSprites>(); // one icon a kind of point
        foreach (EventIcons i in System.Enum.GetValues(typeof(EventIcons)))
            icons.Add(new New_Event_Loader.EventIconsSprites { Key = i, Value = new Sprite { name = i.ToString() } });
        Set(events, "EventIconsParameters", icons);
        Add<Events>();
        Add<Ocean>();
        Add<SimpleFogOfWar.FogOfWarSystem>();
        Add<NewGlobalMap>();
        Add<MapLoader>();
        var controls = Add<NewControlling>();
        controls.Artefact_ICON = Many<Button>(4);         // the four artefact buttons and their backgrounds
        controls.Atefact_BG = Many<Image>(4);
        Child<Transform>(controls.Arrow1_area.transform, 0); // the touch arrows: each turns its first child on or off
        Child<Transform>(controls.Arrow2_area.transform, 0);
        Child<Image>(Child<Transform>(controls.Morale.transform, 0), 0); // the morale bar's fill, coloured by morale
        var team = Add<Team_managment_new>();             // the crew panel, refreshed with the morale: five ranks
        team.team_wund = Many<Image>(5);                  // of each kind of crew, each with its count, and buttons
        team.team_paru = Crew();
        team.team_abor = Crew();
        team.team_case = Crew();
        team.count_wund = Many<Text>(5);
        team.count_paru = Many<Text>(5);
        team.count_abor = Many<Text>(5);
        team.count_case = Many<Text>(5);
        team.GradeButtons = Objs(12);
        team.MoveBtns = Objs(23);
        Add<Explore>().ExitAreaInited = null;             // made when a landing begins: none at the start
        var settings = Add<H_Settings>();
        settings.Resol = Many<Toggle>(9);                 // 8 screen sizes, each named on its 2nd child, then full screen
        for (int i = 0; i < 8; i++) Child<Text>(settings.Resol[i].transform, 1);
        settings.oceanPresetNames = new[] { "low", "mid", "high" }; // the sea's look for each water quality
        var mobile = Add<Settings_mobile>();
        Options(mobile.Language, System.Enum.GetNames(typeof(GameLanguage))); // one entry a language, in its order
        Options(mobile.WaterQ, "low", "mid", "high");                         // OnLanguageChanged names three of each
        Options(mobile.Difficulty, "low", "mid", "high");
        Add<H_Menu>();
        Add<H_profile>();
        var black = Add<H_blackScreen>("BlackScreen");
        black.gameObject.AddComponent<Image>();
        Add<H_InterfacePresetup>().Blackscreen = black;   // the game scene's own black screen
        var ui = Add<NEW_UI_aditional>();
        ui.UI_fracBtnChange = Add<EquipSlot_new>();       // the faction button that Awake moves
        Nest(Nest(ui.AvatarVK.transform));                // Start hides the VK avatar's panel, two levels up
        var journal = Add<Journal>();
        journal.Reputation_Percent = Many<Text>(5);       // the five reputations, each a percent and an icon
        journal.ReputationICONS = Many<Button>(5);
        journal.Task_List = new GameObject[10];           // a page of ten task lines: a text, a status flag and a mark
        for (int i = 0; i < 10; i++)
        {
            Text line = Add<Text>("Task" + i);
            Child<Image>(line.transform, 0);
            Child<Transform>(line.transform, 1);
            journal.Task_List[i] = line.gameObject;
        }
        journal.Status_Flags = Many<Image>(9);            // the task status flags
        foreach (GameObject tab in new[] { journal.Legend, journal.Goods, journal.Status, journal.Statistic })
            tab.SetActive(false);                         // the journal opens on its task tab
        var result = Add<M_Event_ResultWin>();
        Add<TaskWindow>();
        result.callit = Add<QWEST_window>();              // the quest window that its Start makes the one
        var weather = Add<WeatherController>();
        Set(weather, "SkyBoxMaterialTextures", Assets<Material>(4)); // the four skies the weather picks from
        foreach (string hours in new[] { "HoursColor_Light", "HoursColor_HAZE", "HoursColor_Fog", "HoursColor_Shadow" })
            Set(weather, hours, new Color[24]);                      // a colour for each hour of the day
        Add<H_Sound_Music>();
        Add<H_Network>().gameObject.AddComponent<PhotonView>(); // H_Network sends its RPCs through its PhotonView
        Add<H_Message>();
        Add<H_Notify>();
        Add<Skills>();
        Add<H_Achieves>();
        Add<RecourcesFactoriesManager>();
        Add<GUIWindowsController>();
        Add<ScriptsStarter>();
        Add<H_UI_Resizer>();
        var core = Add<T_Core>("H_core");                 // H_input finds itself by this name
        core.TowarLootLoad = loot;                        // enemy ship lists take their loot from it
        core.Ship_Cases_Mtrl = Assets<Material>(3);       // hull paints: a new ship takes paint 2
        core.Ship_Deck_Mtrl = Assets<Material>(3);        // deck paints, the same
        var input = Blank(core.gameObject.AddComponent<H_input>());
        input.Gamepad_Cursor.AddComponent<Image>();       // the pad cursor: an image over an image
        Child<Image>(input.Gamepad_Cursor.transform, 0);
        Blank(core.gameObject.AddComponent<H_Core>());
        H_camera main = Cam("H_Camera_Main");             // the sea camera, the one the scene starts with (it wakes
        main.InitialCamera = true;                        // after H_core, which it finds), following the ship
        Blank(main.gameObject.AddComponent<Auto_camera>()).MainCamera = main;
        BuildFirstShip();
        // As in Unity, every field is set before the first Awake: the objects wake in the order their scripts rely on.
        foreach (GameObject go in built) go.SetActive(true);
        built.Clear();
    }

    // The first ship's prefab (Resources Ships/Rank1), the parts of it that a new player ship uses.
    static void BuildFirstShip()
    {
        Ship ship = Resources.Load<Ship>("Ships/Rank1");
        ship.CaseIndex = 1;                               // hull number 1, as its name says
        Transform model = Part<Transform>(ship.transform); // Awake takes its first child's first child for the model
        model.SetAsFirstSibling();
        Part<Transform>(model);
        ship.gameObject.AddComponent<CapsuleCollider>();  // its hull and body, and the deck the boarders walk
        ship.gameObject.AddComponent<Rigidbody>();
        ship.boardingCollider = Part<PolygonCollider>(ship.transform);
        ship.Telegraph_LEFT = Broadside(ship.transform);  // its two broadsides' telegraphs
        ship.Telegraph_RIGHT = Broadside(ship.transform);
        ship.MapFP.gameObject.AddComponent<MeshRenderer>(); // the small map seen in first person
        ship.Compass = Parts<TextMesh>(ship.transform, 4);  // the four compass points around it
        ship.Officers1 = Part<PFX_Officers>(ship.transform); // the officers drawn as particles
        ship.Officers1.gameObject.AddComponent<ParticleSystem>();
        ship.ParusesModelCloth.gameObject.AddComponent<Cloth>(); // the sails, cloth in the wind,
        ship.ParusesDamage = Assets<Material>(3);                // whole, torn and in rags
    }

    static readonly List<GameObject> built = new List<GameObject>();

    // a component on its own blank object, woken with the scene
    static T Add<T>(string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        built.Add(go);
        return Blank(go.AddComponent<T>());
    }

    // n blank inactive objects: a scene array of objects that the code shows by index
    static GameObject[] Objs(int n)
    {
        var a = new GameObject[n];
        for (int i = 0; i < n; i++) (a[i] = new GameObject("Item" + i)).SetActive(false);
        return a;
    }

    // n blank assets of an engine type, as a scene array of art
    static T[] Assets<T>(int n) where T : Object, new()
    {
        var a = new T[n];
        for (int i = 0; i < n; i++) a[i] = new T { name = typeof(T).Name + i };
        return a;
    }

    // a dropdown's options as the editor lists them, and its caption label
    static void Options(Dropdown d, params string[] texts)
    {
        foreach (string t in texts) d.options.Add(new Dropdown.OptionData { text = t });
        d.captionText = new GameObject("Label").AddComponent<Text>();
        d.captionText.transform.SetParent(d.transform, false);
    }

    // a private field that the editor sets
    static void Set(object o, string field, object v) =>
        o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, v);

    // five crew images that can be dragged
    static Image[] Crew()
    {
        Image[] a = Many<Image>(5);
        foreach (Image i in a) Blank(i.gameObject.AddComponent<Dragable>());
        return a;
    }

    // a ship's broadside telegraph: a cone drawn wide, mid or thin
    static Telegraph Broadside(Transform ship)
    {
        Telegraph t = Part<Telegraph>(ship);
        t.Cone = true;
        foreach (GameObject g in new[] { t.Wide, t.Mid, t.Thin }) g.AddComponent<MeshRenderer>();
        return t;
    }

    // a prefab of a game component: an inactive blank object that is never woken
    static T Prefab<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return Blank(go.AddComponent<T>());
    }

    // n game or engine components, each on its own blank object woken with the scene
    static T[] Many<T>(int n) where T : Component
    {
        var a = new T[n];
        for (int i = 0; i < n; i++) a[i] = Add<T>();
        return a;
    }

    // the component T on a parent's child at an index, adding blank children up to it
    static T Child<T>(Transform parent, int index) where T : Component
    {
        while (parent.childCount <= index) new GameObject("Child").transform.SetParent(parent, false);
        GameObject c = parent.GetChild(index).gameObject;
        return c.GetComponent<T>() ?? c.AddComponent<T>();
    }

    // a new child of a parent carrying T
    static T Part<T>(Transform parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent, false);
        return Blank(go.GetComponent<T>() ?? go.AddComponent<T>());
    }

    // n new children of a parent, each carrying T
    static T[] Parts<T>(Transform parent, int n) where T : Component
    {
        var a = new T[n];
        for (int i = 0; i < n; i++) a[i] = Part<T>(parent);
        return a;
    }

    // puts t one level deeper, under a new object in its place
    static Transform Nest(Transform t)
    {
        var holder = new GameObject(t.name + "Holder").transform;
        holder.SetParent(t.parent, false);
        t.SetParent(holder, false);
        return holder;
    }

    // a game camera as the scene holds it, found by its name
    static H_camera Cam(string name)
    {
        GameObject go = Add<Camera>(name).gameObject;
        Nest(go.transform); // a camera sits in a rig: it turns its holder against the rig
        go.AddComponent<AudioListener>();
        H_camera cam = Blank(go.AddComponent<H_camera>());
        cam.FirstEyeCamera = cam.SecondEyeCamera = null; // made at run time, for stereo 3D only
        return cam;
    }

    static T Blank<T>(T c) where T : Component
    {
        StandIn.Blank(c);
        return c;
    }
}
