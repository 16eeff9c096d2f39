// Stand-in for UnityEngine.Input: keys, mouse and axes read the state the host sets on StandIn; no touches, no joysticks.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key) => StandIn.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => StandIn.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => StandIn.up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey => StandIn.held.Count > 0;
        public static Vector3 mousePosition => StandIn.MousePosition;
        /// <summary>
        /// An axis the host never set reads 0 here; Unity throws for an axis missing from the input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName) => StandIn.Axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static string[] GetJoystickNames() => new string[0];
        public static Gyroscope gyro { get; } = new Gyroscope();
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }
}
