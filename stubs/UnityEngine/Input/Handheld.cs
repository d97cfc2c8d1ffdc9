// Stand-in for UnityEngine.Handheld: vibration and the activity indicator are reported on the host's
// log ("vibrate: Handheld.Vibrate", "activity: start", "activity: stop"); the indicator's style is not shown.
using StandIn;

namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate() { Log.Write("vibrate", "Handheld.Vibrate"); }
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { Log.Write("activity", "start"); }
        public static void StopActivityIndicator() { Log.Write("activity", "stop"); }
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }
}
