// The start: a console program that does the Unity player's part. It registers the game's two scenes, loads scene 0
// and runs the frame loop, turning typed lines into host input:
//   frames N | send OBJECT METHOD [ARG] | click OBJECT [N] | key KEYCODE [down|up] | mouse X Y | quit (end of input quits)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
        var held = new HashSet<KeyCode>();               // keys held down from `key KEYCODE down` to `key KEYCODE up`
        string line;
        while (!StandIn.Quit && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            switch (w[0])
            {
                case "frames":
                    for (int n = int.Parse(w[1]); n > 0 && !StandIn.Quit; n--)
                    {
                        foreach (KeyCode k in held) StandIn.Press(k);
                        StandIn.Frame();
                    }
                    break;
                case "send":
                    Find(w[1])?.SendMessage(w[2], w.Length > 3 ? Arg(w[3]) : null);
                    break;
                case "click":
                    GameObject target = Find(w[1], w.Length > 2 ? int.Parse(w[2]) : 0);
                    Selectable control = target?.GetComponent<Button>() ?? (Selectable)target?.GetComponent<Toggle>();
                    if (target != null && control == null) Console.WriteLine("no button on " + w[1]);
                    else if (control != null && control.isActiveAndEnabled && control.interactable)
                        try                                           // as a pointer, only an enabled, interactable one:
                        {                                             // a toggle switches; a handler's exception is
                            if (control is Toggle toggle) toggle.isOn = !toggle.isOn; // logged and play goes on, as
                            else ((Button)control).onClick.Invoke();  // Unity's event system does
                        }
                        catch (Exception e) { Debug.LogException(e); }
                    break;
                case "key":
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                    if (w.Length < 3) StandIn.Press(key);
                    else if (w[2] == "down") held.Add(key);
                    else held.Remove(key);
                    break;
                case "mouse":
                    StandIn.MousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0f);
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

    // the active object of that name, or the Nth (from 0) of those, in the order they were made
    static GameObject Find(string name, int n = 0)
    {
        GameObject go = n == 0 ? GameObject.Find(name) : UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ElementAtOrDefault(n);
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
