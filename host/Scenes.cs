// The game's two scenes, built in code from the game's own components, as the Unity editor's scenes would hold them.
// Fields that the editor would have set are filled with blank placeholders (StandIn.Blank); the few that a job
// cannot run without are set by hand, each with a comment.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // Scene 0: the logos, the terms of use, then the game scene.
    public static void BuildLogo()
    {
        var black = new GameObject("BlackScreen");
        black.AddComponent<Image>();
        // The scene 0 objects are active when their components are added, so H_logos has already
        // run its Awake here. The fields set below are in place only for its Start, which Unity
        // runs before the logo's first update.
        var logo = new GameObject("Logo").AddComponent<H_logos>();
        logo.antibag = black.AddComponent<H_blackScreen>();   // the fade that H_logos drives
        logo.logos = new[] { new GameObject("Logo1") };        // one splash logo
        logo.emoji_anims = Objs(4); // Start shows one at random; the 4th shows an emoji on its 3rd child
        // Objs objects are inactive and never woken here. Child pads the 4th with blank children
        // 0..2, so its 3rd child carries the image.
        Child<Image>(logo.emoji_anims[3].transform, 2);
        logo.emoji = new[] { new GameObject("Emoji").AddComponent<Image>().transform }; // the emoji it may show
        StandIn.Blank(logo);
        // Get and Set read and write, by reflection, an instance field that is not public and is
        // declared on the object's own runtime type. A name that matches no such field throws.
        // These two windows are read back only after StandIn.Blank has filled the logo's fields.
        GameObject terms = Get<GameObject>(logo, "termsOfUseWindow"), pads = Get<GameObject>(logo, "useControllersWindow");
        // Each tuple holds a window, the new button's name and its handler. The terms window
        // appears twice, so it gets two buttons and is closed twice, which changes nothing.
        foreach (var (window, name, click) in new (GameObject, string, UnityEngine.Events.UnityAction)[] { (terms, "TermsOfUseRead",
            logo.OnTermsOfUseReadClick), (terms, "TermsOfUseAccept", logo.OnTermsOfUseAcceptClick), (pads, "UseControllersButton",
            logo.OnUseControllersButtonClick) })          // the terms window's read and accept buttons, the controllers
        {                                                 // window's button; both windows closed: the terms shown after
            Button b = Part<Button>(window.transform);    // the logos until accepted, the controllers window by nothing
            b.name = name;
            b.onClick.AddListener(click);
            window.SetActive(false);
        }
    }

    // Scene 1: the game.
    public static void BuildGame()
    {
        // Made active at once rather than through Add, so it wakes before every object in the
        // built list.
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>(); // H_input asks it every frame
        // Children of an inactive object stay asleep whatever their own flag says. Part adds them
        // active, so a copy placed outside the holder is already active.
        var prefabs = new GameObject("Prefabs").transform; // prefabs whose copies wake: kept under an inactive holder
        prefabs.gameObject.SetActive(false);
        // From here on the order of the Add calls is the order of the Awake calls: SavesManager is
        // listed first and wakes first, then H_math.
        Add<SavesManager>();
        Add<H_math>();                                    // fills its table of sines by whole degrees on Awake
        var config = Add<ConfigPanel>();
        config.AvailableTeamProblems = Add<Alert>();      // the team alert that Awake lights
        config.AvailableQwestsCounter = Add<Alert>();     // the count of quests on offer, hidden on the map
        config.AvailableSkillPoint = Add<Alert>();        // the count of skill points, shown when one can be spent
        Nest(config.OffersOutput.transform);              // the offers text sits on its own panel, hidden on the map
        config.AllSlots_New = Many<EquipSlot_new>(64);    // the ship's slots, one a saved slot: an image,
        foreach (EquipSlot_new slot in config.AllSlots_New) // its item's icon (child 0) and its lock (child 1)
        {
            slot.gameObject.AddComponent<Image>();
            Child<Image>(slot.transform, 0);
            Child<Transform>(slot.transform, 1);
        }
        foreach (EquipSlot_new slot in config.AllSlots_New)  // each slot is a button: a click offers its items
            slot.gameObject.AddComponent<Button>().onClick.AddListener(slot.ClickME);
        // Every slot is first made a group of one, of kind NONE: it is its own main slot and has
        // no perks (-1). The groups below overwrite their members, so this pass has to come first
        // or it would reset them.
        for (int i = 0; i < 64; i++)                      // each slot knows its number, and is named by it
        {
            Slots(config.AllSlots_New, AWE_global.SlotType.NONE, i);
            config.AllSlots_New[i].name = "Slot" + i;
        }
        // The groups cover sails 0..8, artefacts 24..35, cannons 36..41 and 60..62, the officer 51
        // and the ship 59. Slots 9..23, 42..50, 52..58 and 63 stay NONE. Every index must stay
        // below 64, the length of AllSlots_New.
        foreach (int m in new[] { 0, 3, 6 }) Slots(config.AllSlots_New, AWE_global.SlotType.Parus, m, m + 1, m + 2); // sails and
        foreach (int m in new[] { 36, 60, 39 }) Slots(config.AllSlots_New, AWE_global.SlotType.Canon, m, m + 1, m + 2); // cannons:
        Slots(config.AllSlots_New, AWE_global.SlotType.Officer_Parus, 51); // three main slots with two perk slots each;
        Slots(config.AllSlots_New, AWE_global.SlotType.SHIP, 59);          // the sails officer; the ship itself
        foreach (int m in new[] { 24, 27, 30, 33 }) Slots(config.AllSlots_New, AWE_global.SlotType.Artefact, m, m + 1, m + 2); // artefacts
        var offer = Part<PredlogItem>(prefabs);           // an item offered for a slot: its icon (child 0) and count (child 1)
        offer.gameObject.AddComponent<RectTransform>();   // an offer is a button that chooses it
        // A persistent listener is stored with the button, and Instantiate copies it with its
        // target remapped to the copy's PredlogItem. One added with AddListener would be missing
        // from every copied offer. UnityEditor is an editor-only assembly, so this builder runs
        // only in the editor.
        UnityEditor.Events.UnityEventTools.AddPersistentListener(offer.gameObject.AddComponent<Button>().onClick, offer.ClickOnMe);
        Child<Image>(offer.transform, 0);
        Child<Text>(offer.transform, 1);
        config.ItemPredlogPrefab = offer.gameObject;
        // Parented before any offer is added, so the selector keeps its place ahead of them.
        config.Selector.AddComponent<RectTransform>();    // the offer list's first child marks the chosen offer
        config.Selector.transform.SetParent(config.ItemsPredlog_LIST, false);
        // Nest returns the new holder, so this is the holder two levels above the list. The page
        // buttons and the close area become its children, beside the inner holder, and this same
        // holder is moved into the offers window further down.
        Transform offers = Nest(Nest(config.ItemsPredlog_LIST)); // the offer list scrolls in a panel with its page buttons
        Part<Button>(offers).name = "Prev";
        Part<Button>(offers).name = "Next";
        // Part<Transform> adds a plain child and returns its Transform; Child then puts the close
        // button on that child's child 0.
        Button close = Child<Button>(Part<Transform>(offers), 0); // and its close area, a button on child 0
        close.transform.parent.name = "COSE UNCLICK PC";
        close.name = "CloseOffers_btn";
        close.onClick.AddListener(config.HideEquipmentDialog);
        // Objs makes inactive objects that are not in the built list, and nothing wakes them, so
        // these buttons are switched on by hand.
        config.buttonsCONFIG = Objs(7);                   // the panel's seven window buttons, shown, named by their place
        for (int i = 0; i < 7; i++)
        {
            config.buttonsCONFIG[i].AddComponent<Button>();
            config.buttonsCONFIG[i].name = "buttonsCONFIG" + i;
            config.buttonsCONFIG[i].SetActive(true);
        }                                                 // the 2nd opens the captain's skills
        config.buttonsCONFIG[1].GetComponent<Button>().onClick.AddListener(config.CallHeroXP);
        config.buttonsCONFIG[4].GetComponent<Button>().onClick.AddListener(config.Call_TeamWindow); // the 5th the team,
        config.buttonsCONFIG[5].GetComponent<Button>().onClick.AddListener(config.CallEquipment);   // the 6th the equipment,
        config.buttonsCONFIG[6].GetComponent<Button>().onClick.AddListener(config.Call_Trum_Store_Storage); // the 7th the hold
        config.Hire_Price_output = Many<Text>(3);         // the tavern's prices of the three ranks it hires
        config.PerkSlotsAllToHideOrShow = Objs(3);        // the chosen slot's main and perk slots shown large: each
        // Append puts MainSlotAll last, so index 3 of the arrays below is the main slot and 0..2
        // are the perk slots.
        foreach (GameObject big in config.PerkSlotsAllToHideOrShow.Append(config.MainSlotAll)) // an icon and a lock
        {
            Child<Image>(big.transform, 0);
            Child<Transform>(big.transform, 1);
        }
        // bigClicks, selectors and the loop's objects are matched by index: perk slots 1..3, then
        // the main slot.
        UnityEngine.Events.UnityAction[] bigClicks = { config.ClickPerkSlot_1, config.ClickPerkSlot_2, config.ClickPerkSlot_3, config.ClickMainSlot };
        GameObject[] selectors = { config.Selector_P1, config.Selector_P2, config.Selector_P3, config.Selector_M };
        for (int i = 0; i < 4; i++)                       // each is a button, marked when chosen by its selector
        {
            GameObject big = i < 3 ? config.PerkSlotsAllToHideOrShow[i] : config.MainSlotAll;
            big.AddComponent<Button>().onClick.AddListener(bigClicks[i]);
            selectors[i].transform.SetParent(big.transform, false);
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
        // Child pads the point with blank children up to index 9, so it then has at least ten. The
        // three parts below are each moved to the last place in turn, keeping this order.
        Child<Transform>(point.transform, 9);              // its marks (storm, fight, reputation ...) are children 0..6,
        foreach (Transform part in new[] { point.ClickHighlight.transform, point.MapHighlight.transform, point.MyCollision.transform })
            part.SetSiblingIndex(point.transform.childCount); // its highlights and collider come after them
        Child<SpriteRenderer>(point.transform, 0);        // the first: the flag of the town's faction
        Set(events, "Event_Point_Prefab", point);
        var icons = new List<New_Event_Loader.EventIconsSprites>(); // one icon a kind of point
        // One entry per value of EventIcons, keyed by the value and named after it, so a new value
        // gets its icon with no change here.
        foreach (EventIcons i in System.Enum.GetValues(typeof(EventIcons)))
            icons.Add(new New_Event_Loader.EventIconsSprites { Key = i, Value = new Sprite { name = i.ToString() } });
        Set(events, "EventIconsParameters", icons);
        var fights = Add<Events>();                       // the map's three fight bars: each a bar, its place, three
        fights.FightBAR = Objs(3);                        // skip fills, an auto button, two flags, an icon button, a title
        fights.FightBAR_rect = Many<RectTransform>(3);
        fights.FightBAR_skip1 = Many<Image>(3);
        fights.FightBAR_skip2 = Many<Image>(3);
        fights.FightBAR_skip3 = Many<Image>(3);
        fights.FightBAR_auto = Objs(3);
        // Numbered names the objects FightBAR_auto0..2 and adds a Button to each; a click calls
        // FightBarActAuto with the bar's index.
        Numbered(fights.FightBAR_auto, "FightBAR_auto", fights.FightBarActAuto); // the auto button fights the bar's fight out
        fights.FightBAR_f1 = Many<Image>(3);
        fights.FightBAR_f2 = Many<Image>(3);
        fights.FightBAR_icon = Many<Image>(3);
        Numbered(fights.FightBAR_icon.Select(i => i.gameObject), "FightBAR_icon", fights.FightBarAct); // the icon button
        for (int i = 0; i < 3; i++)                       // fights it at sea: it sits on its bar, shown while it is up
            fights.FightBAR_icon[i].transform.SetParent(fights.FightBAR[i].transform, false);
        fights.FightBAR_title = Many<Text>(3);
        // These seven arrays hold one value per bar, so their length must match the three bars
        // above.
        fights.FightBarEXE = new int[3];                  // and each bar's step, skip and motion
        fights.FightBAR_skipSpeed = new float[3];
        fights.FightBAR_skipValue = new float[3];
        fights.FightBAR_appearCURR = new float[3];
        fights.FightBAR_appearTARG = new float[3];
        fights.FightBAR_slide_CURR = new float[3];
        fights.FightBAR_slide_TARG = new float[3];
        fights.EventsIcons = Assets<Sprite>(7);           // a bar's icons: the kinds of fight, night and day
        fights.skipEnem1 = Color.red;                     // a bar's fill tells an enemy from an ally
        fights.skipAllay1 = Color.green;
        Add<Ocean>();
        var fog = Add<SimpleFogOfWar.FogOfWarSystem>();   // the fog lies over the whole map, 140 x 70 grid cells
        // The fog is centred on the map's middle cell: 140 / 2 = 70 across and 70 / 2 = 35 down.
        fog.transform.position = new Vector3(NewGlobalMap.GridToWrldX(70f), 0f, NewGlobalMap.GridToWrldY(35f));
        fog.transform.localScale = new Vector3(NewGlobalMap.GLOBAL_SCALE_DOWN.x * 140f, 1f, NewGlobalMap.GLOBAL_SCALE_DOWN.z * 70f);
        var map = Add<NewGlobalMap>();
        map.FractionFlags = Assets<Sprite>(9);            // each faction's flag, shown on its towns' map points
        map.MapSignatures = Objs(4);                      // each map's signature, shown for the loaded map
        map.MySelection.gameObject.AddComponent<SpriteRenderer>(); // the mark of the chosen point
        map.WayPoints = Parts<SpriteRenderer>(map.transform, 200); // the marks of a way, one a grid step: enough to cross the map
        var loader = Add<MapLoader>();
        loader.SideMaps = Objs(4);                        // the side maps shown around maps 0..3
        MapController dlcMap = Part<MapController>(prefabs); // map 3's prefab (DLC): its copy wakes and follows the ship by
                                                          // chunks of 50
        var chunks = Part<ChunksController>(dlcMap.transform);
        chunks.chunkSize = 50;
        Set(chunks, "followShip", true);
        Set(dlcMap, "chunksController", chunks);
        foreach (Vector2 cell in new[] { new Vector2(125.5f, 32f), new Vector2(102f, 46.5f), new Vector2(62.5f, 22f) })
        {                                                 // its islands over map 3's land, shown within 200 of the ship
            Island island = Part<Island>(dlcMap.transform);
            island.transform.localPosition = new Vector3(NewGlobalMap.GridToWrldX(cell.x), 0f, NewGlobalMap.GridToWrldY(cell.y)) * NewGlobalMap.SCALE_COORD;
            island.highLoadingRadius = island.showingRadius = 200f;
            // The chunks controller was added first and is child 0, so the three islands are
            // children 1..3 and get the IDs Island1, Island2 and Island3. Adding another child
            // before them would shift these names.
            Set(island, "islandResourceID", "Island" + (dlcMap.transform.childCount - 1));
        }
        loader.DLCMapController = dlcMap.gameObject;
        // Index 89 is named Prefab89, index 90 StarsTarget and index 101 Prefab101. The array has
        // exactly 102 entries, 0..101.
        Add<Location_Load>().prefabNames = Enumerable.Range(0, 102).Select(i => i == 90 ? "StarsTarget" : "Prefab" + i).ToArray(); // builds the towns and
                                                          // sea places near the ship from their prefabs by number (0..101)
                                                          // (90: the circle of a place to visit, 100: a ship's spawn point)
        Resources.Load<ShipSpoun>("LocationsPrefabs/Prefab100"); // the spawn point prefab carries its ShipSpoun
        var controls = Add<NewControlling>();
        controls.Artefact_ICON = Many<Button>(4);         // the four artefact buttons and their backgrounds
        controls.Atefact_BG = Many<Image>(4);
        for (int i = 0; i < 4; i++)                       // each, named by its place, uses its artefact
        {
            // The for loop's i is one variable shared by every lambda. Without this copy, each
            // button would call DownArtefacet(4), the value i has when the loop ends.
            int n = i;
            controls.Artefact_ICON[i].onClick.AddListener(() => controls.DownArtefacet(n));
            controls.Artefact_ICON[i].name = "Artefact_ICON" + i;
        }
        foreach (Button b in controls.Artefact_ICON) b.gameObject.AddComponent<Image>(); // each shows its artefact's icon,
        controls.Artefact_txt_power = Many<Text>(4);      // its power, its energy cost and its cooldown
        controls.Artefact_txt_energycost = Many<Text>(4);
        controls.Artefact_reload_culldown = Many<Text>(4);
        foreach (var (name, choice) in new (string, UnityEngine.Events.UnityAction)[] { ("BRtakeShip", controls.AfterBoarTrophyShip),
            ("BRsink", controls.EndBoardingWithDestroy), ("BRrepair", controls.AfterBoardRepair), ("BRrecruit", controls.AfterBoardTeam) })
        {                                                 // the four choices after a won boarding, each a button on its
            Button b = Part<Button>(controls.BoardingResult.transform); // panel: the boarded ship taken as a trophy or
            b.name = name;                                // sunk for its loot, a repair from it or recruits from its crew
            b.onClick.AddListener(choice);
        }
        controls.BoardingResult.SetActive(false);         // the choices after a won boarding, shown then
        // These three arrays and the names below are matched by index: shoot, ammo, sails.
        Image[] fightIcons = { controls.CANON_SHOOT_BUTTON_ICON, controls.SelectedAmunIcon, controls.SpeedToggle_Icon };
        UnityEngine.Events.UnityAction[] fightActs = { controls.Manual_Shoot, controls.OpenList, controls.Toggle_Speed };
        for (int i = 0; i < 3; i++)                       // shoot, ammo and sails: each icon sits on its button, which
        {                                                 // fires a broadside, opens the list of balls, sets the sails
            // The icon is nested under a new holder and the button goes on the holder, so the icon
            // is the button's child.
            Button b = Nest(fightIcons[i].transform).gameObject.AddComponent<Button>();
            b.onClick.AddListener(fightActs[i]);
            b.name = new[] { "ShootButton", "AmmoButton", "SailsButton" }[i];
        }
        controls.AmunList_group.SetActive(false);         // the list of balls, closed until the ammo button opens it: up
        controls.AmunList = Objs(10);                     // to ten kinds, each an icon and a count, each choosing its kind
        controls.AmunList_icon = Many<Image>(10);
        controls.AmunList_text = Many<Text>(10);
        Numbered(controls.AmunList, "AmunList", controls.SelectAmunitionSlot);
        Child<Transform>(controls.Arrow1_area.transform, 0); // the touch arrows: each turns its first child on or off
        Child<Transform>(controls.Arrow2_area.transform, 0);
        Child<Image>(Child<Transform>(controls.Morale.transform, 0), 0); // the morale bar's fill, coloured by morale
        controls.Morale.maxValue = 100f;                  // morale runs 0..100
        controls.MoraleDrink.AddComponent<Button>().onClick.AddListener(controls.DringRum); // the rum button, shown while
                                                          // morale is low and there is rum: the crew drinks
        var explore = Add<Explore>();
        explore.ExitAreaInited = null;                    // made when a landing begins: none at the start
        explore.TotPowIcons = Assets<Sprite>(9);          // the nine totem powers' icons, shown in the buff bar of the
        config.TotBufsBtns = Many<Image>(6);              // ship panel: up to six buffs, each with its time left
        config.TotBufsTimers = Many<Image>(6);
        var settings = Add<H_Settings>();
        // Only the first eight get a text, on child 1; Child adds a blank child 0 before it.
        settings.Resol = Many<Toggle>(9);                 // 8 screen sizes, each named on its 2nd child, then full screen
        for (int i = 0; i < 8; i++) Child<Text>(settings.Resol[i].transform, 1);
        settings.oceanPresetNames = new[] { "low", "mid", "high" }; // the sea's look for each water quality
        // One toggle per language name, in the order Enum.GetNames returns them. The group below
        // passes each toggle's index to SetLanguage, and the mobile dropdown lists the names in
        // the same order.
        settings.Lang = Many<Toggle>(System.Enum.GetNames(typeof(GameLanguage)).Length); // the screen's toggles: a language each,
        settings.AA = Many<Toggle>(3);                    // anti-aliasing off, 2x, 4x,
        Set(settings, "Difficult", Many<Toggle>(3));      // three difficulties, three water qualities
        Set(settings, "WaterQ", Many<Toggle>(3));
        settings.KeyTitle = Many<Text>(44);               // the name of each bound key
        settings.SettingsWindow.SetActive(false);         // the settings window, closed until opened
        Transform window = settings.SettingsWindow.transform; // it holds its controls, each calling its handler: the
        // These ranges are set before any listener is added, so a value change that the new limits
        // cause reaches no handler.
        Get<Slider>(settings, "CamCinemat").maxValue = 100f; // sliders (a cinematic view's chance is in percent, the UI
        Get<Slider>(settings, "UIsize").minValue = -300f; // size the UI cameras' distance to the canvas, 150 at first),
        Get<Slider>(settings, "UIsize").maxValue = -100f;
        // OnUIsizeChanged here and SetTV3D_render below take no value, so their lambdas drop it.
        foreach (var (field, changed) in new (string, UnityEngine.Events.UnityAction<float>)[] { ("Snd", settings.SetGlobalVolumeGame),
            ("Mus", settings.SetGlobalVolumeMusic), ("Cam", settings.SetCamSens), ("CamCinemat", settings.SetCamCinemat),
            ("MapSpd", settings.SetMapSpeed), ("EyeDst", settings.OnEyeDistanceChanged), ("AddDepth", settings.OnAddDepthChanged),
            ("UIsize", v => settings.OnUIsizeChanged()) })
        {
            Get<Slider>(settings, field).onValueChanged.AddListener(changed);
            Get<Slider>(settings, field).transform.SetParent(window, false);
        }
        foreach (var (field, changed) in new (string, UnityEngine.Events.UnityAction<bool>)[] { ("Wheel", settings.SetWheel),
            ("InvX", settings.SetInvX), ("InvY", settings.SetInvY), ("InvZoom", settings.SetInvZoom), ("Autoshoot", settings.SetAutoshoot),
            ("ClickToSwim", settings.SetMouseSwim), ("CamFallow", settings.SetCamFallow), ("TouchCntrl", settings.SetTouchControl),
            ("LockCursorInWindow", settings.SetLockCursor), ("Lighting", settings.SetLightnings), ("ShadowsLanding", settings.SetShadowsOnLand),
            ("TV3D_render", on => settings.SetTV3D_render()) })
        {                                                 // the switches (the wheel in the game hidden, as the
            Get<Toggle>(settings, field).onValueChanged.AddListener(changed); // settings start with it off),
            Get<Toggle>(settings, field).transform.SetParent(window, false);
        }
        Get<GameObject>(settings, "WheelInGame").SetActive(false);
        // The middle difficulty toggle is index 1 and calls SetDifficulty(1f); the second
        // anti-aliasing toggle calls SetAA(2). Water quality passes the index itself.
        float[] difficulty = { 0.6f, 1f, 1.4f };          // the groups: a water quality, a difficulty (the mobile
        int[] antiAliasing = { 0, 2, 4 };                 // settings' values), anti-aliasing as opening reads it,
        Group(Get<Toggle[]>(settings, "WaterQ"), "WaterQ", window, settings.OnChangedWaterQuality); // a language, a screen
        Group(Get<Toggle[]>(settings, "Difficult"), "Difficult", window, i => settings.SetDifficulty(difficulty[i])); // size
        Group(settings.AA, "AA", window, i => settings.SetAA(antiAliasing[i])); // (full screen a switch of its own),
        Group(settings.Lang, "Lang", window, settings.SetLanguage);
        // Only the first eight sizes are in the group, so choosing one switches the others off.
        // Full screen, index 8, stays outside it.
        Group(settings.Resol.Take(8), "Resol", window, settings.SetResolution);
        settings.Resol[8].name = "Resol8";
        settings.Resol[8].transform.SetParent(window, false);
        // Unlike the grouped toggles, this one calls SetResolution(8) whenever it changes, when
        // switched off as well as on.
        settings.Resol[8].onValueChanged.AddListener(on => settings.SetResolution(8));
        settings.ResetSaves_btn.AddComponent<Button>().onClick.AddListener(settings.ResetSaves); // the reset of progress
        settings.ResetSaves_btn.transform.SetParent(window, false); // and each bound key's button, the key named on
        // Each key's text is nested under a new holder, which is moved into the window and
        // returned. Numbered then names the holders KeyTitle0..43 and puts the buttons on them; a
        // click calls ListenKey with the key's index.
        Numbered(settings.KeyTitle.Select(t => { Transform b = Nest(t.transform); b.SetParent(window, false); return b.gameObject; }),
            "KeyTitle", settings.ListenKey);              // it, which waits for a new key
        var mobile = Add<Settings_mobile>();
        Options(mobile.Language, System.Enum.GetNames(typeof(GameLanguage))); // one entry a language, in its order
        Options(mobile.WaterQ, "low", "mid", "high");                         // OnLanguageChanged names three of each
        Options(mobile.Difficulty, "low", "mid", "high");
        // No entries are added here, only the caption.
        Options(mobile.Resolution);                       // the screen sizes, listed by OnStart under its caption
        var credits = Add<CreditsWindow>();               // the credits the settings open: the window's body holds
        // Nest returns the new parent, so the body is the credits object's parent, not its child.
        // Being inactive, it keeps CreditsWindow asleep after the final wake-up loop until the
        // body is shown.
        GameObject creditsBody = Nest(credits.transform).gameObject; // them, so they wake as it opens
        creditsBody.SetActive(false);
        Set(credits, "windowBody", creditsBody);
        Set(mobile, "creditsWindow", credits);
        mobile.transform.Find("creditsButton").gameObject.AddComponent<Button>().onClick.AddListener(mobile.OnCredirtsButtonClicked);
        var menu = Add<H_Menu>();
        menu.UserMainUI.AddComponent<CanvasGroup>();      // the main UI, locked while a window is over it
        var profile = Blank(menu.Profile.AddComponent<H_profile>()); // the name window, closed until the load opens it
        menu.Profile.SetActive(false);                    // for a captain with no name: its field checks the name as
        // The typed text is not passed on; OnPlayerNameChanged takes no argument.
        profile.PlayerName.onValueChanged.AddListener(name => profile.OnPlayerNameChanged()); // it is typed, and Close
        profile.Close.onClick.AddListener(profile.OnConfirmClick); // takes it, closes the window and shows the menu
        // Listeners run in the order added: the name is confirmed before the window closes and the
        // menu shows.
        profile.Close.onClick.AddListener(() => menu.Profile.SetActive(false));
        profile.Close.onClick.AddListener(() => menu.Menu.SetActive(true));
        profile.Close.interactable = false;               // greyed, as its field's check leaves it for a short name
        // A black screen of its own, separate from scene 0's but with the same name.
        var black = Add<H_blackScreen>("BlackScreen");
        black.gameObject.AddComponent<Image>();
        Add<H_InterfacePresetup>().Blackscreen = black;   // the game scene's own black screen
        var ui = Add<NEW_UI_aditional>();
        foreach (GameObject b in new[] { menu.Play_btn, menu.Resume_btn, menu.exitButton }) // the main menu's buttons:
            b.AddComponent<Button>().transform.SetParent(menu.Menu.transform, false);
        // MM_Play runs before the menu is hidden, since listeners run in the order added.
        menu.Play_btn.GetComponent<Button>().onClick.AddListener(menu.MM_Play); // Play closes the menu,
        menu.Play_btn.GetComponent<Button>().onClick.AddListener(() => menu.Menu.SetActive(false));
        menu.Resume_btn.GetComponent<Button>().onClick.AddListener(() => menu.MM_ResumeOrPause(false)); // Resume the menu
        menu.Resume_btn.GetComponent<Button>().onClick.AddListener(() => menu.Menu.SetActive(false)); // and its grey
        menu.Resume_btn.GetComponent<Button>().onClick.AddListener(() => ui.UI_main_menu_grey.gameObject.SetActive(false));
        menu.exitButton.GetComponent<Button>().onClick.AddListener(menu.MM_Exit); // backdrop; Exit quits
        Button openSettings = Part<Button>(menu.Menu.transform); // the menu's settings button opens the settings window,
        openSettings.name = "Settings_btn";               // which shows the settings; its close button saves them and
        openSettings.onClick.AddListener(() => settings.SettingsWindow.SetActive(true)); // closes it
        openSettings.onClick.AddListener(settings.OnSettingsOpenned);
        Button closeSettings = Part<Button>(window);
        closeSettings.name = "CloseSettings_btn";
        closeSettings.onClick.AddListener(settings.CloseSettings);
        closeSettings.onClick.AddListener(() => settings.SettingsWindow.SetActive(false));
        ui.gameObject.AddComponent<CanvasGroup>();        // the panels' canvas, made usable when a list shows
        Blank(ui.UI_InfoBar.AddComponent<InfoBar>());     // the info bar: the ship's bars, and the alert when an auto
                                                          // fight waits for the guns to reload
        ui.UI_fracBtnChange = Add<EquipSlot_new>();       // the faction button that Awake moves
        Nest(Nest(ui.AvatarVK.transform));                // Start hides the VK avatar's panel, two levels up
        Child<RectTransform>(ui.UI_journBtn.transform, 0); // the journal button's icon, moved when the map shows
        foreach (GameObject b in new[] { ui.UI_journBtn, ui.PauseBt, ui.UI_fracBtnChange.gameObject })
            b.AddComponent<Button>();                     // the top panel's buttons
        ui.UI_journBtn.GetComponent<Button>().onClick.AddListener(ui.Call_Journal); // the journal button opens the journal
        ui.PauseBt.GetComponent<Button>().onClick.AddListener(config.CallSettings); // the pause button opens the menu, and
        Blank(ui.PauseBt.AddComponent<Escape_key>());     // Escape presses it
        Button toMap = Child<Button>(ui.UI_SwitchToMap.transform, 0); // at sea, the map button is the first child
        toMap.name = "MapButton";
        toMap.onClick.AddListener(config.Call_Exit);
        ui.UI_SwitchToWorld.transform.SetParent(Child<Transform>(ui.UI_map.transform, 0), false); // on the map, the button
        ui.UI_SwitchToWorld.AddComponent<Button>().onClick.AddListener(ui.Ship_Map_TimeGoStop_nodelegat); // out to sea, 0/0
        ui.UI_RateMeDialog = Part<RateMeDialog>(ui.transform); // the rate-me dialog, hidden
        ui.UI_RateMeDialog.gameObject.SetActive(false);
        ui.skipTutBtn.AddComponent<Button>();             // the lessons' skip button
        foreach (GameObject w in new[] { ui.UI_conf_equip, ui.UI_conf_skill, ui.UI_conf_decor, ui.UI_conf_decor_mobile, ui.UI_conf_qwest,
            ui.UI_conf_artef, ui.UI_conf_team_mobile, ui.UI_Hold_Window, ui.UI_slot_predlog, config.BackBtn, config.BackBtnMobile.gameObject })
            w.SetActive(false);                           // the ship panel's windows and its back buttons start closed
        // offers is the outer holder made above, so the whole offer list, its page buttons and its
        // close area go into the window together.
        offers.SetParent(ui.UI_slot_predlog.transform, false); // the offer list is in its window, an item's description
        config.SlotDescribe.transform.SetParent(ui.UI_slot_details.transform, false); // in the item window, shown with it
        ui.UI_slot_details.SetActive(false);
        ui.UI_fight_pickup.SetActive(false);              // the sea's pick-up button, shown at sea when loot is near
        ui.FF_ProgressbarSlider.transform.SetParent(ui.FF_Progressbar.transform, false); // the count slider is part of the
        ui.FF_Progressbar.SetActive(false);               // item window's count bar, shown while a count is chosen
        var compass = Blank(ui.UI_Compass.AddComponent<Compass>()); // the compass at sea: marks of the four nearest map
        Set(compass, "TownsPoints", Many<Image>(4).Select(i => i.gameObject).ToArray()); // points, each its point's icon,
        Set(compass, "Enemy", Objs(10));                  // and of up to ten enemy and ten allied ships around
        Set(compass, "Allay", Objs(10));
        ui.UI_Compass.SetActive(false);                   // hidden until the panel shows it at sea, the events loaded
        var equip = Blank(ui.UI_conf_equip.AddComponent<UI_Equip>()); // the equipment window shows the ship's slots: the
        // These indexes are members of the groups set above: 0, 3 and 6 are the sail main slots,
        // and 36 is the first cannon main slot. A change to those groups needs these lists changed
        // to match.
        equip.Slots = new[] { 0, 3, 6, 36 }.Select(i => config.AllSlots_New[i].gameObject).ToArray(); // sails', the 1st cannon's
        // 1, 2, 4, 5, 7 and 8 are the sail perk slots, and 37 is a perk of the cannon group at 36.
        equip.SlotsExtentions = new[] { 1, 2, 4, 5, 7, 8, 37 }.Select(i => config.AllSlots_New[i].gameObject).ToArray(); // and their perks
        Button back = Child<Button>(config.BackBtn.transform, 0); // the back button's own button is its first child:
        back.name = "BackBtnSelf";                        // it goes back a window
        back.onClick.AddListener(config.Call_BACK);
        ui.FF_BuySimple_tovar = Objs(3);                  // an item's price in goods: up to three goods, each an icon and a count
        ui.FF_BuySimple_tovar_icon = Many<Image>(3);
        ui.FF_BuySimple_tovar_text = Many<Text>(3);
        foreach (GameObject b in new[] { ui.FF_BuySimple, ui.FF_Sell, ui.FF_ToStorage, ui.FF_ToShip, ui.FF_Equip, ui.FF_Unequip, ui.FF_ThrowAway })
            b.AddComponent<Button>();                     // an item's actions, each a button
        ui.FF_Equip.GetComponent<Button>().onClick.AddListener(config.Click_Change_or_Equip); // each calls its handler
        ui.FF_Unequip.GetComponent<Button>().onClick.AddListener(config.Click_Unequip);
        ui.FF_ToStorage.GetComponent<Button>().onClick.AddListener(config.Click_To_STORAGE);
        ui.FF_ToShip.GetComponent<Button>().onClick.AddListener(config.Click_To_TRUM);
        ui.UI_slot_details_BG.AddComponent<Button>();     // a click or Escape on the item window's background closes it
        Blank(ui.UI_slot_details_BG.AddComponent<Escape_key>());
        ui.FF_BuySimple.GetComponent<Button>().onClick.AddListener(config.BUY_DEFAULT); // buy and sell the chosen item
        ui.FF_Sell.GetComponent<Button>().onClick.AddListener(config.SELL_Selected);
        var team = Blank(ui.UI_conf_team.AddComponent<Team_managment_new>()); // the crew window, refreshed as it opens
        team.team_wund = Many<Image>(5);                  // and with the morale: five ranks of each kind of crew, each
        team.team_paru = Crew();                          // with its count, and buttons
        team.team_abor = Crew();
        team.team_case = Crew();
        team.count_wund = Many<Text>(5);
        team.count_paru = Many<Text>(5);
        team.count_abor = Many<Text>(5);
        team.count_case = Many<Text>(5);
        team.GradeButtons = Objs(12);                     // each rank's grade button (4 of sailors, boarders, gunners)
        Numbered(team.GradeButtons, "GradeButtons", team.GradeIt);
        // MoveBtns0 calls Click_MOVE_TEAM(1) and MoveBtns22 calls Click_MOVE_TEAM(23). The
        // tavern's four recruit buttons below continue at 24..27, so the numbers run 1..27 with no
        // gap.
        team.MoveBtns = Objs(23);                         // each rank's move (Click_MOVE_TEAM 1..23): boarders to the
        Numbered(team.MoveBtns, "MoveBtns", i => team.Click_MOVE_TEAM(i + 1)); // sails (0..4), sailors, then gunners
                                                          // to the boarders (5..14), boarders to the guns (15..19);
                                                          // sailors, boarders, gunners to the tavern (20..22)
        var fly = Part<flyAnim>(prefabs);                 // a crewman flying from one place to another: an image that fades
        fly.gameObject.AddComponent<RectTransform>();
        fly.Myself = fly.gameObject.AddComponent<Image>();
        team.FlyPrefab = fly.gameObject;
        team.HealButton.AddComponent<Button>().onClick.AddListener(team.HealIt); // the sick bay's heal button
        team.hire_salag.AddComponent<Button>().onClick.AddListener(() => config.Click_HIRE_BTN(1)); // hires a rookie
        team.gameObject.AddComponent<RectTransform>();    // the window slides between the ship and the tavern
        team.team_rest = Many<Image>(4);                  // the tavern: four ranks of recruits, each a count, and three
        team.count_rest = Many<Text>(4);                  // ranks to hire, each a price; each taken by the button on
        team.team_hire = Many<Image>(3);                  // its child 0: a recruit of ranks 2..5 to the ship, a hire
        team.price_hire = Many<Text>(3);                  // of ranks 2..4
        Numbered(team.team_rest.Select(i => Child<Transform>(i.transform, 0).gameObject), "team_rest", i => team.Click_MOVE_TEAM(24 + i));
        // Hire button i calls Click_HIRE_BTN(2 + i), so ranks 2, 3 and 4. Rank 1 is the rookie
        // button above.
        Numbered(team.team_hire.Select(i => Child<Transform>(i.transform, 0).gameObject), "team_hire", i => config.Click_HIRE_BTN(2 + i));
        // Twelve arrays are flattened into one sequence, followed by the grade and move buttons'
        // transforms. Every part is moved into the window's object.
        foreach (Component part in new Component[][] { team.team_wund, team.team_paru, team.team_abor, team.team_case, team.count_wund,
            team.count_paru, team.count_abor, team.count_case, team.team_rest, team.count_rest, team.team_hire, team.price_hire }
            .SelectMany(a => a).Concat(team.GradeButtons.Concat(team.MoveBtns).Select(b => b.transform)))
            part.transform.SetParent(team.transform, false); // all of them in the window, shown with it
        var hold = Blank(ui.UI_trum_storage_market.AddComponent<Trum_managment_new>()); // the hold window: a category
        hold.Trum_Categories = Many<Image>(8).Select(i => i.gameObject).ToArray(); // button a kind of goods, in the
        hold.Storage_Categories = Many<Image>(8).Select(i => i.gameObject).ToArray(); // hold, the storage and the
        hold.Market_Categories = Many<Image>(11).Select(i => i.gameObject).ToArray(); // market (8: ships, 9: officers, 10: decor)
        hold.buttonAllToShip.AddComponent<Button>();      // "all to the ship/storage" are buttons
        hold.buttonAllToStorage.AddComponent<Button>();
        hold.gameObject.AddComponent<RectTransform>();    // the window slides between the market and the storage
        Numbered(hold.Trum_Categories, "Trum_Categories", config.Show_TRUMED_TOWAR); // each category, named by its list
        Numbered(hold.Storage_Categories, "Storage_Categories", config.Show_STORED_TOWAR); // and place, lists its kind
        AWE_global.SlotType[] sold = { AWE_global.SlotType.SHIP, AWE_global.SlotType.Officer_Parus, AWE_global.SlotType.ALL_decor };
        // Buttons 0..7 pass their own index. Button 8 passes (int)SHIP, 9 passes
        // (int)Officer_Parus and 10 passes (int)ALL_decor: the values of those kinds, not a
        // position.
        Numbered(hold.Market_Categories, "Market_Categories", i => config.Show_MARKET_TOWAR(i < 8 ? i : (int)sold[i - 8]));
                                                          // of goods; the market's last three its ships, its officers
                                                          // (the kind the ship's officer slot takes) and its decor
        var repair = Blank(ui.UI_RepairServ.AddComponent<Services_Repair>()); // the town's repair panel: its slider
        // The maximum is raised before the value. A slider's default maximum is 1, so setting the
        // value to 100 first would clamp it to 1.
        repair.RepairVal.maxValue = 100f;                 // is the percent of the damage to mend, all of it until
        repair.RepairVal.value = 100f;                    // slid back; its repair and gold repair buttons
        repair.Repair.AddComponent<Button>().onClick.AddListener(repair.Repair_Act_Btn);
        repair.Repair_Prem.AddComponent<Button>().onClick.AddListener(repair.Repair_PREM_Act_Btn);
        config.Twn_Btn_MAIL.AddComponent<Button>().onClick.AddListener(config.Call_MAIL); // the town's mail button
        foreach (string say in new[] { "yes", "no" })     // the chat's phrases, a line each: its first child the text and key
            Child<Text>(Child<Transform>(ui.UI_chat_list, ui.UI_chat_list.childCount), 0).gameObject.AddComponent<H_locaHolder>().LocaLink = say;
        ui.UI_Journal.SetActive(false);                   // the journal's panel, closed until called
        ui.UI_faction_change_mobile.SetActive(false);     // the faction change window, closed until called
        var journal = Add<Journal>();
        journal.Reputation_Percent = Many<Text>(5);       // the five reputations, each a percent and an icon
        journal.ReputationICONS = Many<Button>(5);
        journal.Task_List = new GameObject[10];           // a page of ten task lines: a text, a status flag and a mark
        for (int i = 0; i < 10; i++)
        {
            Text line = Add<Text>("Task" + i);
            line.transform.SetParent(journal.Task.transform, false);
            Child<Image>(line.transform, 0);
            Child<Transform>(line.transform, 1);
            journal.Task_List[i] = line.gameObject;
        }
        Numbered(journal.Task_List, "Task", journal.Task_List_Click); // a click on a line shows its task
        journal.Status_Flags = Many<Image>(9);            // the task status flags
        journal.Status_StatePoints = Many<Text>(9);       // the factions tab: a line a faction, its points, its name
        journal.Status_StateName = Many<Text>(9);         // and its bar, filled by its second child's child
        journal.Status_Progress = Many<Slider>(9);
        // Child at index 1 also adds a blank child 0 if the bar has none; the fill image is on
        // child 1's child 0.
        foreach (Slider bar in journal.Status_Progress) Child<Image>(Child<Transform>(bar.transform, 1), 0);
        journal.Legend_List = Many<Text>(10).Select(t => t.gameObject).ToArray(); // the legends tab: a page of ten names,
        Nest(journal.Legend_Describe.transform).gameObject.AddComponent<ScrollRect>(); // the chosen one's story scrolls
        journal.Goods_List = Many<Image>(3).Select(i => i.gameObject).ToArray(); // the goods tab: its three kinds (the hold's,
        journal.Goods_Tovars = Objs(9);                   // the storage's, the towns'), a page of nine goods, each a count
        foreach (GameObject g in journal.Goods_Tovars)    // or name (child 0) and an icon (child 1)
        {
            Child<Text>(g.transform, 0);
            Child<Image>(g.transform, 1);
        }
        journal.Statistic_Text = Many<Text>(15);          // the statistics tab: its fifteen numbers
        Transform[] tabButtons = { journal.Btn_Task, journal.Btn_Lege, journal.Btn_Immu, journal.Btn_Frac, journal.Btn_Stat };
        UnityEngine.Events.UnityAction[] tabs = { journal.Task_refresh, journal.Legend_refresh, journal.Goods_refresh, journal.Status_Refresh, journal.Statistic_Refresh };
        for (int i = 0; i < 5; i++)                       // each tab's button shows its tab
            tabButtons[i].gameObject.AddComponent<Button>().onClick.AddListener(tabs[i]);
        foreach (GameObject tab in new[] { journal.Legend, journal.Goods, journal.Status, journal.Statistic })
            tab.SetActive(false);                         // the journal opens on its task tab
        // ToArray copies the children first. Moving a child while walking the live list shifts the
        // rest down, so every other child would be skipped.
        foreach (Transform part in journal.transform.Cast<Transform>().ToArray()) // the journal's tabs, their buttons
            part.SetParent(ui.UI_Journal.transform, false); // and lines sit in its window, and its close button
        Button closeJournal = Part<Button>(ui.UI_Journal.transform);
        closeJournal.name = "CloseJournal_btn";
        closeJournal.onClick.AddListener(journal.Close_Journal);
        var result = Add<M_Event_ResultWin>();
        result.MySelf = ui.UI_evnt_revard;                // the event window is the interface's reward window,
        result.MySelf.AddComponent<RectTransform>();      // placed by its anchors, hidden until an event shows it
        result.MySelf.SetActive(false);
        result.Accept.transform.SetParent(result.MySelf.transform, false); // its accept and decline buttons are in it
        result.Decline.transform.SetParent(result.MySelf.transform, false);
        Set(result, "rewards", Parts<RewardInMessageBox>(result.MySelf.transform, 5)); // its reward buttons
        var textLine = new GameObject("ImageAndText");    // a lesson's line of the window: a picture and a text
        Child<Image>(textLine.transform, 0);
        Child<RectTransform>(textLine.transform, 1).gameObject.AddComponent<Text>();
        Set(result, "imageAndTextPrefab", textLine);
        ui.taskWindow = Part<TaskWindow>(ui.transform);   // the lessons' task panel and their highlight of a button,
        ui.highlightInterface = Part<HighlightInterface>(ui.transform); // each hidden until a lesson shows it
        foreach (Component c in new Component[] { ui.taskWindow, ui.highlightInterface }) c.gameObject.SetActive(false);
        ui.highlightInterface.ButtonHighlight.AddComponent<RectTransform>(); // the highlight shrinks onto its button
        // Made by Prefab, so the board is not in the built list and stays inactive until something
        // shows it.
        var board = Prefab<QWEST_window>();               // a town's quest board: a window of its own, hidden until
        board.MyWindow = board.gameObject;                // called, that the event window's Start makes the one
        result.callit = board;
        board.qwests_titles = Many<Text>(10);             // ten quests, each a title, a button and its availability
        board.qwests_buttons = Many<Button>(10);
        board.qwests_available = Many<Text>(10);
        // Asking for index 3 pads each button with blank children 0..2 first.
        foreach (Button b in board.qwests_buttons) Child<Transform>(b.transform, 3); // the academy hides a lesson's mark, child 3
        for (int i = 0; i < 10; i++)                      // each takes its quest
        {
            // Copied for the same reason: each quest button must keep its own index.
            int n = i;
            board.qwests_buttons[i].onClick.AddListener(() => board.Run_QWEST(n));
            board.qwests_buttons[i].name = "qwests_buttons" + i;
        }
        config.buttonsCONFIG[2].GetComponent<Button>().onClick.AddListener(board.CallWindow); // the panel's 3rd button opens it
        board.Fraction_spec_button = Objs(9);             // each faction's own service button
        ui.UI_top_alert = Add<Alert>();                   // the alert over the top panel, cleared when the board closes
        Child<Image>(Child<Transform>(board.ReputatoionBar.transform, 3), 0); // the reputation bar's fill, in its colour
        var weather = Add<WeatherController>();
        Child<Transform>(weather.skyBoxTransform, 0);     // the sky turns, and its first child against it
        // Child 0 is left blank; the stars are children 1..16.
        for (int i = 1; i <= 16; i++) Child<MeshRenderer>(weather.starsTransform, i); // 16 stars around point to a place to visit
        Set(weather, "SkyBoxMaterialTextures", Assets<Material>(4)); // the four skies the weather picks from
        foreach (string hours in new[] { "HoursColor_Light", "HoursColor_HAZE", "HoursColor_Fog", "HoursColor_Shadow" })
            Set(weather, hours, new Color[24]);                      // a colour for each hour of the day
        Add<H_Sound_Music>().AllTracks = Many<AudioSource>(20); // the music, one source a track: the sea's, the map's, towns', lands' (0..19)
        Set(Add<WaterWeatherController>(), "comunityWeather", Prefab<ComunityOceanWeather>()); // the sea's weather
        var message = Add<H_Message>();
        message.Btns = Many<Button>(3);                   // its three buttons, each labelled on its first child
        foreach (Button b in message.Btns) Child<Text>(b.transform, 0);
        Set(message, "windowBody", message.MsgWin);       // the message window, closed until a message opens it
        message.MsgWin.SetActive(false);
        UnityEngine.Events.UnityAction[] answers = { message.Act_Btn_1, message.Act_Btn_2, message.Act_Btn_3 };
        Numbered(message.Btns.Select(b => b.gameObject), "Btns", i => answers[i]()); // in it, each button gives its answer
        foreach (Button b in message.Btns) b.transform.SetParent(message.MsgWin.transform, false);
        Add<H_Notify>();
        var skills = Add<Skills>();
        skills.ButtonsPos = Many<RectTransform>(12);      // the twelve skills' buttons, each with a lock shown once
        skills.ButtonsLOCK = Objs(12);                    // the other skill of its pair is learned
        skills.SkillLevelTexts = Many<Text>(4);           // the chosen skill's four levels
        skills.LearnBtn.AddComponent<Button>().onClick.AddListener(skills.Learn); // learns the chosen skill
        Numbered(skills.ButtonsPos.Select(b => b.gameObject), "ButtonsPos", skills.SelectSkill); // each chooses its skill
        skills.ResetBtn.AddComponent<Button>().onClick.AddListener(skills.ResetAct); // the reset button, labelled on its
        Child<Text>(skills.ResetBtn.transform, 0);                                   // first child
        skills.BookPanel.gameObject.AddComponent<Button>().onClick.AddListener(skills.WriteBook); // the skill book writes
                                                          // experience into a skill point
        var shares = Add<PartInShopManager>();            // town shop shares, paid by the hour: for a town of 1..3 stars,
        // One entry per star count, 1..3, in order. A 2-star share costs 10000, pays 500 and needs
        // a level of 20 with its faction.
        Set(shares, "shopStarValue", new List<int> { 5000, 10000, 20000 }); // a share's price, its pay and the regard
        Set(shares, "shopStarPayment", new List<int> { 200, 500, 1000 });   // of the town's faction that it needs
        Set(shares, "minFractionLevel", new List<int> { 0, 20, 40 });
        Set(shares, "moneyAndFractionLevelPrefab", Prefab<ShopRequirements>()); // the window of what it needs
        var town = Add<OurTownScript>();                  // the player's own town (DLC), asked for in every town: at each
        Set(town, "townLocations", Enumerable.Repeat("loc_town_port", 4).ToList()); // level its look (one location here),
        Set(town, "townGoodsNamesLists", new[] { new[] { "Rum", "Sugar" }, new[] { "Tobacco", "Cannons01" }, new[] { "Cannons02" },
            new[] { "Sails01" } }.Select(g => new OurTownScript.ListOfGoods { goodsList = g.ToList() }).ToList()); // the goods it sells,
        // There are four locations and four goods lists, one per town level, but three quest and
        // money entries, one per step up: three quests and 10000 for the first.
        Set(town, "questsRequirdForNextLevel", new List<int> { 3, 6, 8 }); // the town's quests done and the money that
        Set(town, "piastrsForUpgrade", new List<int> { 10000, 25000, 50000 }); // the next level needs,
        Set(town, "RequirmentsForUpgradeWindow", Prefab<ShopRequirements>()); // and the window that shows them
        config.TownUpgradeBtn.AddComponent<Button>().onClick.AddListener(town.UpgradeBtnAct); // the town panel's upgrade
        config.BuyShopPartButton.AddComponent<Button>().onClick.AddListener(shares.OnPurchaseClick); // and share buttons
        Set(mobile, "achievementsWindow", Add<H_Achieves>()); // the achievements window the settings open
        var factories = Add<RecourcesFactoriesManager>();
        Set(factories, "tutorialFactory", Part<ResourcesFactory>(factories.transform)); // academy lessons: prefabs by name
        Set(factories, "dlcIslandsFactory", Part<ResourcesFactory>(factories.transform)); // map 3's islands (DLC) by name,
        Set(factories, "dlcResourceFactory", Part<ResourcesFactory>(factories.transform)); // and its other prefabs
        var quest0 = Resources.Load<TutorialQuest0>("TutorialQuest0");
        Set(quest0, "sprites", Assets<Sprite>(6));        // the first lesson's pictures, and its kraken: a sea monster
        Ship kraken = Part<Ship>(prefabs);                // that stands (a tower) with the monster's params, its body
        kraken.IsTower = true;                            // its first child
        kraken.Sys_config = "SYS_kraken";
        // Moved to child 0 after it is made, so the body is the first child.
        Part<Transform>(kraken.transform).SetAsFirstSibling();
        kraken.ParusesModel = kraken.ParusesModelCloth = null; // no sails
        Set(quest0, "kraken", kraken.gameObject);
        Lesson<TutorialQuest1_rail>(null);                // the lesson that leads to the academy's quest board
        Lesson<TutorialQuest1>("AcademySea");             // the academy's lessons 1-5: prefabs carrying their scripts,
        Lesson<TutorialQuest2>(null);                     // the sea lessons with the sea scene they load
        Lesson<TutorialQuest3>(null);
        Lesson<TutorialQuest4>("AcademySea");
        Lesson<TutorialQuest5>(null);
        Lesson<TutorialQuest8>("AcademySea");             // lessons 8 and 10; lesson 9: a prefab a phase
        Lesson<TutorialQuest10>(null);
        foreach (TutorialQuest9.QuestPhase phase in new[] { TutorialQuest9.QuestPhase.ShowLowOffer, TutorialQuest9.QuestPhase.WaitForPlayerBuyGoods,
            TutorialQuest9.QuestPhase.ShowHighOffer, TutorialQuest9.QuestPhase.WaitForPlayerSellGoods })
            Resources.Load<TutorialQuest9>("TutorialQuest9_" + phase).questPhase = phase;
        Add<GUIWindowsController>();
        var speed = Add<ButtonSpeedUpDown>();             // the speed button: pressed, the sea runs twice as fast, or back
        speed.gameObject.AddComponent<Button>().onClick.AddListener(() => speed.SetSlowMo_nonstatc(2f));
        Add<ScriptsStarter>();
        Add<H_UI_Resizer>();
        var core = Add<T_Core>("H_core");                 // H_input finds itself by this name
        core.TowarLootLoad = loot;                        // enemy ship lists take their loot from it
        core.Ship_Cases_Mtrl = Assets<Material>(3);       // hull paints: a new ship takes paint 2
        core.Ship_Deck_Mtrl = Assets<Material>(3);        // deck paints, the same
        core.Hit = Assets<AudioClip>(5);                  // the sounds of cannon hits
        core.Shooting = Assets<AudioClip>(4);             // of a broadside fired, the crew's shouts, the sails set
        core.TeamScreem = Assets<AudioClip>(5);           // and of a ball falling into the water
        core.DeployingSails = Assets<AudioClip>(1);
        core.WaterSplashes = Assets<AudioClip>(2);
        core.BigExplose = Assets<AudioClip>(2);           // and of a ship blowing up
        // Made under the inactive prefab holder, so this telegraph itself never wakes in the
        // scene.
        core._Telegraph = Broadside(prefabs).gameObject;  // the telegraph given to each other ship
        core.AllSnarTypeList = new[] { Prefab<CanonBall>().gameObject }; // the cannonball shot, by the balls' type 0
        Add<Light>("H_light");                            // the flash of a shot, copied for each light put at sea
        Add<H_light>("Lights");
        core.Pref_PickUp = new GameObject[3];             // loot afloat: piastres, then goods in two looks; each with
        for (int i = 0; i < 3; i++)                       // three sparkles and a mesh
        {
            PickUp pickUp = Part<PickUp>(prefabs);
            Set(pickUp, "particleSystems", Parts<ParticleSystem>(pickUp.transform, 3));
            Set(pickUp, "meshes", Parts<MeshRenderer>(pickUp.transform, 1));
            core.Pref_PickUp[i] = pickUp.gameObject;
        }
        map.CONT_33 = Tile(prefabs);                      // the map's land tiles, laid around the ship at sea
        map.CONT_44 = Tile(prefabs);
        map.CONT_52 = Tile(prefabs);
        map.CONT_63 = Tile(prefabs);
        map.CONT_73 = Tile(prefabs);
        map.CONT_95 = Tile(prefabs);
        // Child<Slider> at indexes 1..3 also creates a blank child 0. Each fill is child 0 of its
        // slider's child 0.
        core.Marker = Prefab<Canvas>().gameObject;        // a ship's marker: sails, crew and hull bars 1..3, each with
        for (int i = 1; i <= 3; i++)                      // a fill image two levels down; parts 6..8 are its marks
            Child<Image>(Child<Transform>(Child<Slider>(core.Marker.transform, i).transform, 0), 0);
        Child<Text>(core.Marker.transform, 8);            // and its label
        Child<Image>(core.Marker.transform, 4).gameObject.SetActive(false); // the aim mark, shown while aimed at
        // GetChild does no padding, so this line relies on the calls above having made child 4.
        // Moved before them, it would throw.
        Child<TextMesh>(core.Marker.transform.GetChild(4), 1); // with the aim's precision written under it
        Child<RectTransform>(core.Marker.transform, 9).gameObject.SetActive(false); // the precision ring, shown by the first lesson
        // Child 2 is the crew bar's slider made above; its own children 0..2 are padded here.
        Child<Transform>(core.Marker.transform.GetChild(2), 2); // the crew bar's parts 1 and 2, hidden on a tower's marker
        core.Ship_Flags_Mtrl = Assets<Material>(2);       // the flag sheets, 8x4 and 4x8 flags
        core.Pref_Artefacts = Objs(16);                   // the look of each of the 16 artefacts on a deck
        core.AllLandingFX = Assets<AudioClip>(22);        // the landing sounds: chests, totems ...
        Transform mapShip = Child<Transform>(map.ShipPoint, 0); // the ship on the map flies the player's flag and
        for (int i = 3; i <= 4; i++)                            // faction: each a waving mesh
        {
            Child<MeshRenderer>(mapShip, i);
            Child<MeshFilter>(mapShip, i);
            Child<H_Flag>(mapShip, i);
        }
        var input = Blank(core.gameObject.AddComponent<H_input>());
        input.Gamepad_Cursor.AddComponent<Image>();       // the pad cursor: an image over an image
        Child<Image>(input.Gamepad_Cursor.transform, 0);
        input.Gamepad_Title = Many<Text>(24);             // the name of each pad button's action
        input.LinkCentralPanel = Objs(186).Select(g => g.transform).ToArray(); // the pad's stops on the ship panel
        input.LinkTowDescribe = Objs(4).Select(g => g.transform).ToArray();    // and on an item's description
        foreach (Text t in input.Gamepad_Title) Nest(t.transform).gameObject.AddComponent<Button>(); // each on its button
        Blank(core.gameObject.AddComponent<H_Core>());
        // Added after the core, so it is listed, and wakes, after it.
        var network = Add<H_Network>();                   // after H_core: its Start shows the settings H_Core loads
        network.gameObject.AddComponent<PhotonView>();    // H_Network sends its RPCs through its PhotonView
        network.MAIN_button.AddComponent<Button>();       // the network and region buttons
        network.MAIN_button_region.AddComponent<Button>();
        network.joinOrCreate.onClick.AddListener(network.JoinOrCreate); // a typed room's join, greyed out by the room
        network.RoomName.onValueChanged.AddListener(name => network.OnChangeRoomName()); // name's field while too short
        foreach (var (b, click) in new (GameObject, UnityEngine.Events.UnityAction)[] { (network.OpenPublicBtn, network.Toggle_openToPublic),
            (network.ON_alliesBTN, network.Toggle_allay), (network.ON_SpactatorBTN, network.Toggle_Spectat) })
            b.AddComponent<Button>().onClick.AddListener(click); // the room's switches: open to all, all allies, a spectator
        network.NewChatInput.gameObject.SetActive(false); // the chat's input line, closed until Enter opens it
        network.torn1 = Add<Tornado>();                   // the two tornadoes circling the map, far from the start
        network.torn2 = Add<Tornado>();
        foreach (Tornado t in new[] { network.torn1, network.torn2 })
        {
            t.globalDistance = 400f;
            Child<MeshRenderer>(t.transform, 0);          // its funnel, shown when near: two meshes
            Child<MeshRenderer>(t.transform, 1);
        }
        H_camera main = Cam("H_Camera_Main");             // the sea camera, the one the scene starts with (it wakes
        main.InitialCamera = true;                        // after H_core, which it finds), following the ship
        // Each new system is moved to child 0, so the second one made ends up first and the first
        // one made second.
        for (int i = 0; i < 2; i++)                       // with the weather's rain and wind as its children 0 and 1
            Part<ParticleSystem>(main.transform).transform.SetAsFirstSibling();
        Blank(main.gameObject.AddComponent<Auto_camera>()).MainCamera = main;
        settings.mainCam = main;                          // the settings' camera, turned back to the ship on a reset
        H_camera mapCam = Cam("H_Camera_Map");            // the map camera, high over the map and looking down on it
        mapCam.transform.position = new Vector3(0f, 2f, 0f);
        mapCam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        mapCam.Pan_As_Align_To_Object = mapCam.Rot_As_Fallow_object = null; // the map pans it over the ship; it follows nothing
        foreach (string name in new[] { "CameraNPCship", "FreeCamera", "H_Camera_Zoom", "CameraNPC", "CameraEXPLORE", "H_Camera_Killed" })
        {                                                 // the cameras the game switches to by name: the captain's, the
            H_camera cam = Cam(name);                     // free one, the spyglass, a town's NPC, a landing's and its fall
            cam.Pan_As_Align_To_Object = cam.Rot_As_Fallow_object = null; // each following nothing of its own
            if (name == "CameraEXPLORE") explore.ExplorCamera = cam; // the landing's, the one a boarding looks through
        }
        for (int rank = 1; rank <= 2; rank++) BuildShip(rank); // the ships a player sails: the first, and the next one bought
        explore.CrewPrefab = new GameObject[11];          // the boarders by rank (1, then a pair a rank from 2 to 9) and a
        for (int i = 0; i < 11; i++)                      // ship's captain (10): men with swords, moved by their body,
        {                                                 // struck through their collider, with no foe until the melee
            Skeleton man = Part<Skeleton>(prefabs);       // gives them one
            man.HumanMode = true;
            man.NearestTargArg = null;
            man.gameObject.AddComponent<Rigidbody>();
            man.gameObject.AddComponent<CapsuleCollider>();
            explore.CrewPrefab[i] = man.gameObject;
        }
        core.HPDamage.AddComponent<TextMesh>();           // a blow's damage, a number over the fighter struck
        explore.UI_HP.maxValue = explore.UI_HP.value = 100f; // the captain's health, full
        explore.FoliageReactOnIt = Parts<Transform>(explore.transform, 2); // what bends the grass: the captain and a blow
        explore.FootstepBoarding = Assets<AudioClip>(3);  // the melee's sounds: steps on deck, a sword's hit, a cry of
        explore.SwordHit = Assets<AudioClip>(3);          // pain, a blade on a blade
        explore.Hurt = Assets<AudioClip>(3);
        core.BoardingSword = Assets<AudioClip>(3);
        explore.BlockHit = Assets<AudioClip>(3);          // a blade blocked, a fighter's cry as he strikes, a blade's
        explore.Might = Assets<AudioClip>(3);             // swing; a pistol shot and its hit
        explore.SwordWhoos = Assets<AudioClip>(3);
        core.BoardingShoot = Assets<AudioClip>(3);        // (the captain's shot picks one of three)
        core.BoardingHit = Assets<AudioClip>(3);
        // As in Unity, every field is set before the first Awake: the objects wake in the order their scripts rely on.
        foreach (GameObject go in built) go.SetActive(true);
        // Emptied once every listed object is awake, so a later build starts its own wake order
        // from nothing.
        built.Clear();
        // Closed only after the final loop, so both windows have woken once, their Awake has run,
        // and they start hidden.
        ui.UI_conf_team.SetActive(false);                 // the crew and hold windows, opened by NEW_UI_aditional.Awake
        ui.UI_trum_storage_market.SetActive(false);       // so that their scripts wake, are closed when play begins
    }

    // A player ship's prefab (Resources Ships/RankN), the parts of it that a player ship uses.
    static void BuildShip(int rank)
    {
        Ship ship = Resources.Load<Ship>("Ships/Rank" + rank);
        ship.CaseIndex = rank;                            // its hull number, as its name says
        // Moved to child 0 and given a child of its own, which is the one Awake takes.
        Transform model = Part<Transform>(ship.transform); // Awake takes its first child's first child for the model
        model.SetAsFirstSibling();
        Part<Transform>(model);
        ship.gameObject.AddComponent<CapsuleCollider>();  // its hull and body, and the deck the boarders walk
        ship.gameObject.AddComponent<Rigidbody>();
        ship.gameObject.AddComponent<AudioSource>();      // a fire aboard crackles on the ship itself
        ship.boardingCollider = Part<PolygonCollider>(ship.transform);
        // For rank 1, beam is 0.08 + 0.02 = 0.10 and length is 0.28 + 0.07 = 0.35. For rank 2 they
        // are 0.12 and 0.42.
        float beam = 0.08f + 0.02f * rank, length = 0.28f + 0.07f * rank; // half its beam and half its length
        // For rank 1, x = -0.12: 0.02 outside the left rail, the middle of the 0.04 of water. The
        // boarding areas below sit at twice that, -0.24 and +0.24.
        ship.BoardingSizer.localPosition = new Vector3(-beam - 0.02f, 0f, 0f); // a boarded ship lies off its left side,
        ship.boardingCollider.transform.localRotation = Quaternion.Euler(0f, 180f, 0f); // 0.04 of water between: its deck
        // For rank 1 the points are (-0.10, 0, -0.15), (-0.10, 0, 0.35), (0.10, 0, 0.35), (0.10,
        // 0, -0.15) and (0, 0, -0.35). That is a rectangle 0.5 long, with a point 0.2 (twice the
        // beam) beyond its -z edge.
        Set(ship.boardingCollider, "points", new[] { new Vector3(-beam, 0f, 2f * beam - length), new Vector3(-beam, 0f, length),
            new Vector3(beam, 0f, length), new Vector3(beam, 0f, 2f * beam - length), new Vector3(0f, 0f, -length) });
        // For rank 1 the area runs from x 0.06 to 0.18 and from y -0.10 to 0.10. The width of 0.12
        // is 0.04 inside the rail, 0.04 of water and 0.04 beyond.
        Set(ship.boardingCollider, "boardingArea", new Rect(beam - 0.04f, -beam, 0.12f, 2f * beam)); // is
        Set(ship.boardingCollider, "wallHeight", 0.1f);   // outlined looking aft, so that side is on its right: the stern
        ship.BoardingArea1.transform.localPosition = 2f * ship.BoardingSizer.localPosition; // flat, the bow pointed; the
        ship.BoardingArea2.transform.localPosition = -2f * ship.BoardingSizer.localPosition; // gangway from 0.04 inside
        ship.BoardingArea1.SetActive(false);              // its rail to 0.04 inside the other's; the boarding rails left
        ship.BoardingArea2.SetActive(false);              // and right, where a ship
                                                          // alongside lies, shown when one can board
        ship.DestructibleHolder = null;                   // a tower's ruins: a ship has none
        ship.Telegraph_LEFT = Line(ship.transform);       // its two broadsides' telegraphs, lines as the player aims
        ship.Telegraph_RIGHT = Line(ship.transform);
        Parts<MeshRenderer>(ship.MyShootTargets, 2);      // the points on it that a hitting ball flies to
        ship.MapFP.gameObject.AddComponent<MeshRenderer>(); // the small map seen in first person
        ship.Compass = Parts<TextMesh>(ship.transform, 4);  // the four compass points around it
        ship.Officers1 = Part<PFX_Officers>(ship.transform); // the officers drawn as particles
        ship.Officers1.gameObject.AddComponent<ParticleSystem>();
        ship.ParusesModelCloth.gameObject.AddComponent<Cloth>(); // the sails, cloth in the wind,
        ship.ParusesDamage = Assets<Material>(3);                // whole, torn and in rags
        Parts<MeshRenderer>(ship.MyShootPoints, 2);       // its cannons, one a side: a ship with cannons flies a faction
        ship.ArtefactsLimit = 1;                          // and one artefact on board, at its place
        Parts<MeshRenderer>(ship.ArtefactPlacingGO, 1);
        ship.ArtefactGO = new GameObject[4];              // the artefacts put on it, one a slot
        ship.LeftRightDamageCamera = Parts<Camera>(ship.transform, 8); // the broadside's cinematic views, four a side:
        foreach (Camera view in ship.LeftRightDamageCamera) // game cameras, heard when current, following nothing of their
        {                                                 // own, no stereo eyes (made at run time): no blanks in them
            view.gameObject.AddComponent<AudioListener>();
            view.gameObject.AddComponent<H_camera>();
        }
    }

    /// <summary>
    /// Holds the objects made by Add, and so by Many and Cam, in creation order. BuildGame
    /// activates them in this order at its end, which fixes the order of their Awake calls.
    /// </summary>
    static readonly List<GameObject> built = new List<GameObject>();

    // a component on its own blank object, woken with the scene
    static T Add<T>(string name = null) where T : Component
    {
        // The name defaults to the type's name, so several objects may share it.
        var go = new GameObject(name ?? typeof(T).Name);
        // Deactivated before AddComponent, so the component's Awake and OnEnable wait until the
        // object is activated, and every field set in between is in place when they run.
        go.SetActive(false);
        built.Add(go);
        return Blank(go.AddComponent<T>());
    }

    // n blank inactive objects: a scene array of objects that the code shows by index
    static GameObject[] Objs(int n)
    {
        var a = new GameObject[n];
        // These objects are not added to built, so BuildGame never wakes them. They are named
        // Item0, Item1 and so on.
        for (int i = 0; i < n; i++) (a[i] = new GameObject("Item" + i)).SetActive(false);
        return a;
    }

    // n blank assets of an engine type, as a scene array of art
    static T[] Assets<T>(int n) where T : Object, new()
    {
        var a = new T[n];
        // Named after the type and index, for example Sprite0 and Sprite1.
        for (int i = 0; i < n; i++) a[i] = new T { name = typeof(T).Name + i };
        return a;
    }

    // a dropdown's options as the editor lists them, and its caption label
    static void Options(Dropdown d, params string[] texts)
    {
        foreach (string t in texts) d.options.Add(new Dropdown.OptionData { text = t });
        // Each call makes a new caption label under the dropdown.
        d.captionText = new GameObject("Label").AddComponent<Text>();
        d.captionText.transform.SetParent(d.transform, false);
    }

    // slots that the editor grouped, all of one kind: a main slot, then its perk slots
    static void Slots(EquipSlot_new[] all, AWE_global.SlotType type, params int[] group)
    {
        // Every member of a group gets the same links. For the group 36, 37, 38, each slot has
        // MyMainLink 36, MyPerkLink_1 37 and MyPerkLink_2 38; only its own number differs. A group
        // of one links to itself with -1 perks, and MyPerkLink_3 is always -1.
        foreach (int i in group)
        {
            EquipSlot_new s = all[i];
            s.Auto_InedxNumber = i;
            s.EquipType = type;
            s.MyMainLink = group[0];
            s.MyPerkLink_1 = group.Length > 1 ? group[1] : -1;
            s.MyPerkLink_2 = group.Length > 2 ? group[2] : -1;
            s.MyPerkLink_3 = -1;
        }
    }

    // numbered scene buttons: each named by its index and calling its handler with it
    static void Numbered(IEnumerable<GameObject> buttons, string name, System.Action<int> click)
    {
        int i = 0;
        foreach (GameObject b in buttons)
        {
            // A copy per button, so each lambda keeps its own index rather than the final count of
            // i.
            int n = i++;
            // Names run name0, name1 and so on in the order of the sequence. An existing Button is
            // reused rather than doubled.
            b.name = name + n;
            (b.GetComponent<Button>() ?? b.AddComponent<Button>()).onClick.AddListener(() => click(n));
        }
    }

    // an academy lesson's prefab (Resources, by its script's name) and the additive scene it loads, if any
    static void Lesson<T>(string scene) where T : AbstractQuest =>
        Set(Resources.Load<T>(typeof(T).Name), "additionalScene", scene);

    // a private field as the editor set it
    static T Get<T>(object o, string field) =>
        (T)o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);

    // toggles of one group in a window, each named by its place and calling its handler with it when switched on
    static void Group(IEnumerable<Toggle> toggles, string name, Transform window, System.Action<int> on)
    {
        // The group object is named after the group and placed in the window, and the toggles are
        // moved under it.
        var group = new GameObject(name).AddComponent<ToggleGroup>();
        group.transform.SetParent(window, false);
        int i = 0;
        foreach (Toggle t in toggles)
        {
            int n = i++;
            t.name = name + n;
            t.group = group;
            t.transform.SetParent(group.transform, false);
            // The handler runs only when a toggle turns on. A switch within the group calls it
            // once, for the new choice, and not for the toggle turned off.
            t.onValueChanged.AddListener(isOn => { if (isOn) on(n); });
        }
    }

    // a private field that the editor sets
    static void Set(object o, string field, object v) =>
        o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, v);

    // five crew images that can be dragged
    static Image[] Crew()
    {
        Image[] a = Many<Image>(5);
        foreach (Image i in a)
        {
            i.gameObject.AddComponent<RectTransform>();   // sized as a crewman flies from it
            Blank(i.gameObject.AddComponent<Dragable>());
        }
        return a;
    }

    // a land tile of the map: its shores up, left, down and right (children 0..3), solid
    static GameObject Tile(Transform holder)
    {
        GameObject tile = Part<BoxCollider>(holder).gameObject;
        // Index 3 pads the tile with blank children 0..3, its four shores.
        Child<Transform>(tile.transform, 3);
        return tile;
    }

    // a ship's broadside telegraph: a cone drawn wide, mid or thin; or a circle, a meteor's target
    static Telegraph Broadside(Transform ship)
    {
        Telegraph t = Part<Telegraph>(ship);
        t.Cone = true;
        foreach (GameObject g in new[] { t.Circle, t.Wide, t.Mid, t.Thin }) g.AddComponent<MeshRenderer>();
        return t;
    }

    // a player ship's broadside telegraph: a line drawn by its own mesh and the sprite under it
    static Telegraph Line(Transform ship)
    {
        Telegraph t = Part<Telegraph>(ship);
        t.Linear = true;
        t.gameObject.AddComponent<MeshRenderer>();
        t.Circle.AddComponent<SpriteRenderer>();
        return t;
    }

    // a prefab of a game component: an inactive blank object that is never woken
    static T Prefab<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // Not listed in built, so BuildGame never activates it.
        go.SetActive(false);
        return Blank(go.AddComponent<T>());
    }

    // n game or engine components, each on its own blank object woken with the scene
    static T[] Many<T>(int n) where T : Component
    {
        var a = new T[n];
        // Each goes through Add, so it is named after the type, listed in built and woken in order
        // with the rest.
        for (int i = 0; i < n; i++) a[i] = Add<T>();
        return a;
    }

    // the component T on a parent's child at an index, adding blank children up to it
    static T Child<T>(Transform parent, int index) where T : Component
    {
        while (parent.childCount <= index) new GameObject("Child").transform.SetParent(parent, false);
        // The parent is padded with blank children named Child up to the index. An existing
        // component of type T is returned instead of a second one, so for T = Transform nothing is
        // added.
        GameObject c = parent.GetChild(index).gameObject;
        return c.GetComponent<T>() ?? c.AddComponent<T>();
    }

    // a new child of a parent carrying T
    static T Part<T>(Transform parent) where T : Component
    {
        // The child is named after T; for T = Transform, the component returned is the child's own
        // Transform.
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
        // The holder takes t's parent and is appended as its last child, so t's old sibling index
        // is not kept. The holder, not t, is returned.
        var holder = new GameObject(t.name + "Holder").transform;
        holder.SetParent(t.parent, false);
        t.SetParent(holder, false);
        return holder;
    }

    // a game camera as the scene holds it, found by its name
    static H_camera Cam(string name)
    {
        // Made through Add, so the camera wakes in order with the built list. The rig holder made
        // by Nest is not listed and is active from the start.
        GameObject go = Add<Camera>(name).gameObject;
        Nest(go.transform); // a camera sits in a rig: it turns its holder against the rig
        go.AddComponent<AudioListener>();
        H_camera cam = Blank(go.AddComponent<H_camera>());
        cam.FirstEyeCamera = cam.SecondEyeCamera = null; // made at run time, for stereo 3D only
        cam.Smooth_Camera_Rotation = true;               // it turns smoothly (off only for VR)
        return cam;
    }

    /// <summary>
    /// Fills the component's fields with placeholders and returns it, so calls can be chained.
    /// </summary>
    static T Blank<T>(T c) where T : Component
    {
        StandIn.Blank(c);
        return c;
    }
}
