// Stand-in for UnityEngine.Time: the clock of StandIn.Engine's frames (scaled and unscaled time,
// delta times, the fixed step and the frame count).
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeAsDouble, fixedTimeAsDouble, realtimeSinceStartupAsDouble;

        public static float realtimeSinceStartup { get { return (float)realtimeSinceStartupAsDouble; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }
}
