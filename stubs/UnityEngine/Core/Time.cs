// Stand-in for UnityEngine.Time: frame time advanced by the stand-in's frame loop in fixed steps.
namespace UnityEngine
{
    public static class Time
    {
        const float Step = 0.02f;
        internal static double exact;
        public static float time => (float)exact;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Step;
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            // Each frame lasts a fixed 0.02 s, scaled by timeScale; Unity measures the real time
            // between frames.
            deltaTime = Step * timeScale;
            unscaledDeltaTime = Step;
            exact += deltaTime;
            realtimeSinceStartup += Step;
            frameCount++;
        }
        internal static void Clear()
        {
            exact = 0; deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = Step; timeScale = 1f; frameCount = 0;
        }
    }
}
