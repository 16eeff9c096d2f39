// The game's two scenes, built in code from the game's own components, as the Unity editor's scenes would hold them.
// Fields that the editor would have set are filled with blank placeholders (StandIn.Blank); the few that a job
// cannot run without are set by hand, each with a comment.
using UnityEngine;
using UnityEngine.UI;

static class Scenes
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
        config.AvailableTeamProblems = Add<Alert>(); // the team alert that Awake lights
        var items = Add<TowarListLoad>();
        config.TowarListLoad = items;                // the item list the panel reads
        var loot = Add<TowarLootLoad>();
        loot.TowarListLoad = items;                  // loot lists name the items
        Add<ShipListLoader>().TowarListLoad = items; // ship lists name the items
        Add<New_Event_Loader>();
        Add<Events>();
        Add<Ocean>();
        Add<SimpleFogOfWar.FogOfWarSystem>();
        Add<NewGlobalMap>();
        Add<MapLoader>();
        Add<NewControlling>();
        Add<Explore>().ExitAreaInited = null;        // made when a landing begins: none at the start
        var settings = Add<H_Settings>();
        settings.Resol = Many<Toggle>(9); // 8 screen sizes, each named on its 2nd child, then full screen
        for (int i = 0; i < 8; i++) Child<Text>(settings.Resol[i].transform, 1);
        var mobile = Add<Settings_mobile>();
        Options(mobile.Language, System.Enum.GetNames(typeof(GameLanguage))); // one entry a language, in its order
        Options(mobile.WaterQ, "low", "mid", "high");                         // OnLanguageChanged names three of each
        Options(mobile.Difficulty, "low", "mid", "high");
        Add<H_Menu>();
        Add<H_profile>();
        var black = Add<H_blackScreen>("BlackScreen");
        black.gameObject.AddComponent<Image>();
        Add<H_InterfacePresetup>().Blackscreen = black;       // the game scene's own black screen
        var ui = Add<NEW_UI_aditional>();
        ui.UI_fracBtnChange = Add<EquipSlot_new>();  // the faction button that Awake moves
        Nest(Nest(ui.AvatarVK.transform));           // Start hides the VK avatar's panel, two levels up
        Add<Journal>();
        var result = Add<M_Event_ResultWin>();
        Add<TaskWindow>();
        result.callit = Add<QWEST_window>();         // the quest window that its Start makes the one
        var weather = Add<WeatherController>();
        Set(weather, "SkyBoxMaterialTextures", Assets<Material>(4)); // the four skies the weather picks from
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
        var core = Add<T_Core>("H_core"); // H_input finds itself by this name
        core.TowarLootLoad = loot;        // enemy ship lists take their loot from it
        core.Ship_Cases_Mtrl = Assets<Material>(3); // hull paints: a new ship takes paint 2
        core.Ship_Deck_Mtrl = Assets<Material>(3);  // deck paints, the same
        // The first ship's prefab: Awake takes its first child's first child for the visual model.
        Transform model = new GameObject("Model").transform;
        model.SetParent(Resources.Load<Ship>("Ships/Rank1").transform, false);
        model.SetAsFirstSibling();
        Child<Transform>(model, 0);
        var input = Blank(core.gameObject.AddComponent<H_input>());
        input.Gamepad_Cursor.AddComponent<Image>();    // the pad cursor: an image over an image
        Child<Image>(input.Gamepad_Cursor.transform, 0);
        Blank(core.gameObject.AddComponent<H_Core>());
        Cam("H_Camera_Main").InitialCamera = true; // the sea camera, the one the scene starts with (wakes after H_core)
        // As in Unity, every field is set before the first Awake: the objects wake in the order their scripts rely on.
        foreach (GameObject go in built) go.SetActive(true);
        built.Clear();
    }

    static readonly System.Collections.Generic.List<GameObject> built = new System.Collections.Generic.List<GameObject>();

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
