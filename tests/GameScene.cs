using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The game's scenes as the start builds them (host/Scenes.cs), on a fresh save folder unless asked to keep it, with
// every exception that the game logs kept.
static class GameScene
{
    /// <summary>
    /// Static, so each fresh copy of the game starts with an empty list.
    /// </summary>
    public static readonly List<string> Exceptions = new List<string>();

    public static void Prepare(bool keepSaves = false)
    {
        StandIn.Reset();
        // A fixed seed gives the same rolls every run.
        Random.InitState(1);                              // the same rolls every run
        Application.logMessageReceived += (condition, stack, type) =>
        {
            if (type == LogType.Exception) Exceptions.Add(condition + "\n" + stack);
        };
        // Deleting the folder gives a new profile; keepSaves lets a second copy start on the saves
        // of the first.
        if (!keepSaves && Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        StandIn.Scenes[0] = Scenes.BuildLogo;
        StandIn.Scenes[1] = Scenes.BuildGame;
    }

    public static void Start(bool keepSaves = false)
    {
        Prepare(keepSaves);
        // Scene 1 is the game scene, so the logo scene is skipped.
        SceneManager.LoadScene(1);
        StandIn.Frames(5);
    }

    // A scenario event of the events data, by its ID.
    public static NewEvent Event(string id) => Events.Singletone.NewEventsList.Find(e => e.ID == id);

    // The ship reaches a town of the events data: the detector that the map puts on its location lets it in.
    public static TownDetector EnterTown(string id)
    {
        var detector = new GameObject(id).AddComponent<TownDetector>();
        detector.eventLink = Event(id);
        // Placed at the ship, so the ship is in its range when it enters.
        detector.transform.position = T_Core.MyShip.transform.position;
        detector.Enter_TOWN();
        StandIn.Frames(2);
        return detector;
    }
}
