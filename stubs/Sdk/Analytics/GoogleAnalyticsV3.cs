// Stand-in for the Google Analytics plug-in's GoogleAnalyticsV3 component: each logged event is
// written on the host's log ("analytics: event category/action/label value"); nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        StandIn.Log.Write("analytics", "event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
    }
}
