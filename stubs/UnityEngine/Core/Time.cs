// Stand-in for the Unity engine: Time (game time advanced only by EngineHost.Step, never by the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta, s_FixedTime, s_LevelLoadTime;
        internal static bool s_InFixed;
        internal static int s_Frame;
        static float s_TimeScale = 1f;

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_Delta = s_UnscaledDelta = s_FixedTime = s_LevelLoadTime = 0f;
            s_Frame = 0; s_TimeScale = 1f; fixedDeltaTime = 0.02f; maximumDeltaTime = 0.3333333f;
        }
        /// <summary>
        /// Unlike Unity, which caps deltaTime at maximumDeltaTime, this stub does not clamp the
        /// step.
        /// </summary>
        internal static void Advance(float step)
        {
            s_UnscaledDelta = step;
            s_Delta = step * s_TimeScale;
            s_Unscaled += step;
            s_Time += s_Delta;
            s_Frame++;
        }

        public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledTime { get { return s_Unscaled; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        /// <summary>
        /// Not smoothed here: this is the current scaled delta, where Unity averages recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return s_Delta; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
        public static int frameCount { get { return s_Frame; } }
        public static float realtimeSinceStartup { get { return s_Unscaled; } }
        public static double realtimeSinceStartupAsDouble { get { return s_Unscaled; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float fixedTime { get { return s_FixedTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
        public static double timeAsDouble { get { return time; } }
    }
}
