// Stand-in for UnityEngine.Screen: the size the host sets (--screen WxH).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return StandIn.Device.screenWidth; } }
        public static int height { get { return StandIn.Device.screenHeight; } }
    }
}
