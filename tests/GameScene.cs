using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The game's scenes as the start builds them (host/Scenes.cs), on a fresh save folder unless asked to keep it, with
// every exception that the game logs kept.
static class GameScene
{
    public static readonly List<string> Exceptions = new List<string>();

    public static void Prepare(bool keepSaves = false)
    {
        StandIn.Reset();
        Random.InitState(1);                              // the same rolls every run
        Application.logMessageReceived += (condition, stack, type) =>
        {
            if (type == LogType.Exception) Exceptions.Add(condition + "\n" + stack);
        };
        if (!keepSaves && Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        StandIn.Scenes[0] = Scenes.BuildLogo;
        StandIn.Scenes[1] = Scenes.BuildGame;
    }

    public static void Start(bool keepSaves = false)
    {
        Prepare(keepSaves);
        SceneManager.LoadScene(1);
        StandIn.Frames(5);
    }
}
