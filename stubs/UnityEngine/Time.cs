// Stand-in for UnityEngine.Time: the clock of StandIn.Engine's frames (scaled and unscaled time,
// delta times, the fixed step and the frame count).
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeAsDouble, unscaledTimeAsDouble, fixedTimeAsDouble, realtimeSinceStartupAsDouble, levelLoadTime;

        public static float time { get { return (float)timeAsDouble; } }
        public static float unscaledTime { get { return (float)unscaledTimeAsDouble; } }
        public static float fixedTime { get { return (float)fixedTimeAsDouble; } }
        public static float realtimeSinceStartup { get { return (float)realtimeSinceStartupAsDouble; } }
        public static float timeSinceLevelLoad { get { return (float)(timeAsDouble - levelLoadTime); } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static bool inFixedTimeStep { get; internal set; }
    }
}
