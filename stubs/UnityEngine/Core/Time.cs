// Stand-in for the engine's UnityEngine.Time over the host's simulated clock (each frame advances it by Host.DeltaTime).
namespace UnityEngine
{
    public partial class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime;
        internal static int s_FrameCount;
        internal static float s_DeltaTime;
        internal static bool s_InFixed;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = 0;
            s_FrameCount = 0;
            s_DeltaTime = 0;
            s_InFixed = false;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }

        internal static void BeginFrame(float dt)
        {
            // the first frame starts at time 0 but, like the engine, already has a non-zero deltaTime
            s_DeltaTime = dt * s_TimeScale;
            if (s_FrameCount > 0)
            {
                s_UnscaledTime += dt;
                s_Time += s_DeltaTime;
            }
            s_FrameCount++;
        }

        public static float time { get { return s_InFixed ? (float)s_FixedTime : (float)s_Time; } }
        public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime * s_TimeScale : s_DeltaTime; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0 ? 0 : value; } }
        public static int frameCount { get { return s_FrameCount; } }
        /// <summary>Simulated: the unscaled time of the host's clock.</summary>
        public static double realtimeSinceStartupAsDouble { get { return s_UnscaledTime; } }
    }
}
