// Stand-in for UnityEngine's lights and global render settings (Light, LightShadows, RenderSettings, FogMode, QualitySettings, Graphics, Gizmos, GUI, SortingLayer): holders of what is set; nothing is drawn.
namespace UnityEngine
{
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum FogMode { }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float shadowBias { get; set; } = 0.05f;
        public LightShadows shadows { get; set; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Color ambientLight { get; set; }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static float shadowDistance { get; set; }
        public static int vSyncCount { get; set; }
    }

    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class GUI
    {
        public static void Label(Rect position, string text) { }
    }

    public static class SortingLayer
    {
        // Only the built-in "Default" layer exists; its id is 0.
        public static int NameToID(string name) => 0;
    }
}
