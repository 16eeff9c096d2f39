using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job: scenario events advance. The part of the game scene that the events and an academy lesson use, wired as the
// editor would: what StandIn.Blank leaves empty (fields of the game's own types, arrays, buttons) is set by hand.
public class ScenarioEventTests : IDisposable
{
    /// <summary>
    /// Every top-level object made by Add stays inactive here until all wiring is done, so none of
    /// them wakes with fields still unset.
    /// </summary>
    readonly List<GameObject> built = new List<GameObject>();
    readonly Events events;
    readonly NEW_UI_aditional ui;
    readonly ConfigPanel config;

    public ScenarioEventTests()
    {
        StandIn.Reset();
        var saves = Add<SavesManager>();
        events = Add<Events>();
        Add<New_Event_Loader>();
        Add<H_Message>();
        // The result window gets the quest board as its caller.
        Add<M_Event_ResultWin>().callit = Add<QWEST_window>();
        ui = Add<NEW_UI_aditional>();
        ui.taskWindow = Child<TaskWindow>(ui, "TaskWindow");
        ui.highlightInterface = Child<HighlightInterface>(ui, "Highlight");
        ui.highlightInterface.ButtonHighlight.AddComponent<Image>();
        ui.highlightInterface.gameObject.SetActive(false);    // hidden until a lesson shows it
        ui.UI_fracBtnChange = Child<EquipSlot_new>(ui, "FractionChange");
        ui.UI_fracBtnChange.gameObject.AddComponent<Button>();
        ui.UI_top_alert = Child<Alert>(ui, "TopAlert");
        ui.UI_journBtn = Btn(ui, "Journal");
        ui.UI_SwitchToMap = Btn(ui, "SwitchToMap");
        ui.PauseBt = Btn(ui, "Pause");
        ui.AvatarVK = null;                                   // no social-network avatar on this platform
        config = Add<ConfigPanel>();
        config.AvailableTeamProblems = Child<Alert>(config, "TeamProblems");
        // No equipment slots: an empty array instead of none.
        config.AllSlots_New = new EquipSlot_new[0];
        Btn(config.BackBtn.transform, "Back");
        // Seven config buttons; index 2 is the quests button the lesson highlights below.
        config.buttonsCONFIG = new GameObject[7];
        for (int i = 0; i < 7; i++) config.buttonsCONFIG[i] = Btn(config, "Config" + i);
        var controls = Add<NewControlling>();
        controls.SpeedToggle_Icon.transform.SetParent(Btn(controls, "Sails").transform, false);
        foreach (GameObject area in new[] { controls.Arrow1_area, controls.Arrow2_area }) Child<Image>(area.transform, "Arrow");
        Add<Analytics>();
        var factories = Add<RecourcesFactoriesManager>();
        // The field is private, so it is set by reflection; Blank leaves fields of the game's own
        // types empty.
        typeof(RecourcesFactoriesManager).GetField("tutorialFactory", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(factories, Child<ResourcesFactory>(factories, "TutorialQuests"));
        var ship = new GameObject("PlayerShip");              // only its state is read here: without its prefab it stays in port
        // Inactive, so the Ship component's Awake and updates never run; only its fields are read.
        ship.SetActive(false);
        T_Core.MyShip = ship.AddComponent<Ship>();
        // One activation after all the wiring, so each object's Awake and OnEnable see the fields
        // already set.
        foreach (GameObject go in built) go.SetActive(true);
        // The profile is set after activation and before the first frame.
        saves.SetProfile(saves.CreateProfile());
        // One frame lets the Start methods run before any test body.
        StandIn.Frame();
    }

    // Leaves the lesson as resetting the progress does, so its locks on the controls do not outlive the test.
    public void Dispose()
    {
        InGameEventManager.SendEvent(InGameEvents.OnResetProgress);
        StandIn.Reset();
    }

    /// <summary>
    /// A top-level object, created inactive and recorded for the activation at the end of the
    /// constructor.
    /// </summary>
    T Add<T>(string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        built.Add(go);
        return Put<T>(go);
    }

    /// <summary>
    /// A child takes its activity from its parent, so it wakes along with it.
    /// </summary>
    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return Put<T>(go);
    }

    static T Put<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        StandIn.Blank(c);
        return c;
    }

    static GameObject Btn(Component parent, string name) => Child<Button>(parent, name).gameObject;

    [Fact]
    public void HourTickPassesTheIfThenDoesTheDoAndTheLessonItStartsReachesItsFirstStep()
    {
        // An academy lesson: from 10 to 12 o'clock its quest prefab is created, then the event waits on the quest.
        var lesson = new NewEvent { ID = "t_quest_rail", NAME = "t_quest_rail" };
        lesson.ENABLE.Set(1);
        // Steps 0, 1, 2: at 7 o'clock the IF fails and the index stays 0; at 10 it passes, the DO
        // runs and the event stops at the WAIT, index 2.
        lesson.SCR.Add(new CMD { type = CommandTypes.IfHourInInterval, IF = true, param_int = { 10, 12 } });
        lesson.SCR.Add(new CMD { type = CommandTypes.CreateQuestPrefab, DO = true, param_str = { "TutorialQuest1_rail" } });
        lesson.SCR.Add(new CMD { type = CommandTypes.WaitForNextScriptStep, WAIT = true });
        // The events asset holds this lesson alone and is processed as Events.ResetEvents does with the game's own.
        typeof(Events).GetField("eventsScrObj", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(events, new EventsScriptableObject { Events = new List<NewEvent> { lesson } });
        // The loader processes the asset only after it has been replaced.
        New_Event_Loader.Singleton.ProcessEvents();
        Resources.Load<TutorialQuest1_rail>("TutorialQuest1_rail"); // the quest prefab carries its script

        SavesManager.Profile.map.time = 7f;
        NewGlobalMap.ProcessQuests(true);                    // the hour tick's pass over the events (OnNextHour)
        Assert.Equal(0, lesson.EXE.Get());
        Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialQuest1_rail>());

        SavesManager.Profile.map.time = 10f;
        NewGlobalMap.ProcessQuests(true);
        Assert.Equal(2, lesson.EXE.Get());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TutorialQuest1_rail>());

        // The lesson's first step: the controls are locked but for the quests button, which is highlighted.
        Transform quests = config.buttonsCONFIG[2].transform;
        // The button is moved to a known point, so a matching position shows the highlight follows
        // it.
        quests.position = new Vector3(3, 1, 0);
        // Two frames let the lesson's first step lock the controls and place the highlight.
        StandIn.Frames(2);
        GameObject highlight = ui.highlightInterface.ButtonHighlight;
        Assert.True(highlight.activeInHierarchy);
        Assert.Equal(quests.position, highlight.transform.position);
        Assert.True(quests.GetComponent<Button>().interactable);
        Assert.False(ui.UI_journBtn.GetComponent<Button>().interactable);
    }

    [Fact]
    public void AnEventThatEndsAnotherQuestGoesOnToItsNextStep()
    {
        var ender = new NewEvent { ID = "ender", NAME = "ender" };
        ender.ENABLE.Set(1);
        ender.SCR.Add(new CMD { type = CommandTypes.EndQuest, DO = true, param_str = { "ended" } });
        ender.SCR.Add(new CMD { type = CommandTypes.WaitForNextScriptStep, WAIT = true });
        var ended = new NewEvent { ID = "ended", NAME = "ended" };
        // Three WAIT steps, so the last index is 2, where EndQuest leaves the event.
        ended.SCR.Add(new CMD { type = CommandTypes.WaitForNextScriptStep, WAIT = true });
        ended.SCR.Add(new CMD { type = CommandTypes.WaitForNextScriptStep, WAIT = true });
        ended.SCR.Add(new CMD { type = CommandTypes.WaitForNextScriptStep, WAIT = true });
        typeof(Events).GetField("eventsScrObj", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(events, new EventsScriptableObject { Events = new List<NewEvent> { ender, ended } });
        New_Event_Loader.Singleton.ProcessEvents();

        NewGlobalMap.ProcessQuests(true);
        Assert.Equal(2, ended.EXE.Get());                    // the other quest is at its last step
        Assert.Equal(1, ender.EXE.Get());                    // and this one past the command
    }
}
