// Stand-in for the Vungle SDK (global Vungle class): rewarded videos of a plain ad network. After
// init, a video is ready from the next frame on while the device has internet. playAdWithOptions plays
// it: onAdStartedEvent and "ad: vungle video shown"; after a second of unscaled time the video ends
// by itself (onAdFinishedEvent, "ad: vungle video closed"), and the next one is ready the frame after.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

public static class Vungle
{
    static bool s_initialized, s_playing;
    static int s_readyFrame;

    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string androidAppId, string iosAppId, string winAppId)
    {
        if (s_initialized) return;
        s_initialized = true;
        s_readyFrame = Time.frameCount + 1;
        Log.Write("ad", "vungle initialized");
    }

    public static bool isAdvertAvailable()
    {
        return s_initialized && !s_playing && Time.frameCount >= s_readyFrame && SdkRunner.Online;
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        if (!isAdvertAvailable()) return;
        s_playing = true;
        Log.Write("ad", "vungle video shown");
        if (onAdStartedEvent != null) onAdStartedEvent();
        SdkRunner.After(SdkRunner.AdSeconds, () =>
        {
            s_playing = false;
            s_readyFrame = Time.frameCount + 1;
            Log.Write("ad", "vungle video closed");
            if (onAdFinishedEvent != null)
                onAdFinishedEvent(new AdFinishedEventArgs());
        });
    }
}

public class AdFinishedEventArgs : EventArgs { }
