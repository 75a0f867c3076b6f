// Stand-in for Unity's UnityEngine.Time, advanced by EngineLoop one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        // In FixedUpdate and the physics step it is the fixed step, as in Unity.
        public static float deltaTime { get => inFixedStep ? fixedDeltaTime : frameDelta; private set => frameDelta = value; }
        internal static bool inFixedStep;
        static float frameDelta;
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float realtimeSinceStartup { get; private set; }
        static float levelLoadTime;

        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += frameTime;
        }

        internal static void LevelLoaded() => levelLoadTime = time;
    }
}
