// Stand-in for UnityEngine.Screen: the size the host sets (--screen WxH).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return StandIn.Device.screenWidth; } }
        public static int height { get { return StandIn.Device.screenHeight; } }
        public static float dpi { get { return 326f; } }
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
