// Stand-in for UnityEngine.Time (Unity engine): frame clock advanced by Engine.Step, FrameDeltaTime per frame (scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;

        /// <summary>Scaled seconds the current frame took.</summary>
        public static float deltaTime { get; internal set; }
        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; internal set; }
        /// <summary>Unscaled seconds since the start, as counted by the frame loop (FrameDeltaTime a frame).</summary>
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>Scaled seconds since the scene was loaded (the one scene is loaded at start).</summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            s_TimeScale = 1f;
            deltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
        }

        internal static void Advance(float frameSeconds)
        {
            frameCount++;
            realtimeSinceStartup += frameSeconds;
            deltaTime = frameSeconds * s_TimeScale;
            time += deltaTime;
        }
    }
}
