// The start: a console program that does the Unity player's part. It registers the game's two scenes, loads scene 0
// and runs the frame loop, turning typed lines into host input:
//   frames N | send OBJECT METHOD [ARG] | click OBJECT | key KEYCODE | quit      (end of input quits)
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        StandIn.Scenes[0] = Scenes.BuildLogo;
        StandIn.Scenes[1] = Scenes.BuildGame;
        SceneManager.LoadScene(0);
        string line;
        while (!StandIn.Quit && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            switch (w[0])
            {
                case "frames":
                    for (int n = int.Parse(w[1]); n > 0 && !StandIn.Quit; n--) StandIn.Frame();
                    break;
                case "send":
                    Find(w[1])?.SendMessage(w[2], w.Length > 3 ? Arg(w[3]) : null);
                    break;
                case "click":
                    Find(w[1])?.GetComponent<Button>().onClick.Invoke();
                    break;
                case "key":
                    StandIn.Press((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("unknown command: " + w[0]);
                    break;
            }
        }
        Application.Quit();
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) Console.WriteLine("no object named " + name);
        return go;
    }

    static object Arg(string a)
    {
        if (int.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(a, out bool b)) return b;
        return a;
    }
}
