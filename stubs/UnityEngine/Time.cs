// Stand-in for UnityEngine.Time: the player loop advances it once a frame (PlayerLoop.Step); inside
// FixedUpdate, deltaTime is fixedDeltaTime as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        static float s_DeltaTime;
        static bool s_InFixedStep;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }

        internal static void BeginFrame(float unscaledDelta)
        {
            frameCount++;
            unscaledDeltaTime = unscaledDelta;
            unscaledTime += unscaledDelta;
            // deltaTime is not clamped to maximumDeltaTime here, unlike Unity, where a long
            // frame's deltaTime is capped at maximumDeltaTime.
            s_DeltaTime = unscaledDelta * timeScale;
            time += s_DeltaTime;
        }

        internal static void BeginFixedStep() { s_InFixedStep = true; }

        internal static void EndFixedStep() { s_InFixedStep = false; }

        internal static void ResetState()
        {
            time = unscaledTime = unscaledDeltaTime = s_DeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            s_InFixedStep = false;
        }
    }
}
