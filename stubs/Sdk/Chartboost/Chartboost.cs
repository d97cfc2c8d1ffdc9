// Stand-in for the Chartboost SDK (ChartboostSDK): interstitials of a plain ad network, cached per
// location. A Chartboost component in the scene (as the SDK's prefab) raises didInitialize the next
// frame: true when the device has internet. cacheInterstitial loads the next frame
// (didCacheInterstitial, or didFailToLoadInterstitial offline); showInterstitial shows a cached ad at
// once, or loads and shows it the next frame: didDisplayInterstitial and "ad: chartboost interstitial
// shown"; after a second of unscaled time the ad closes by itself (didDismissInterstitial,
// didCloseInterstitial, "ad: chartboost interstitial closed").
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace ChartboostSDK
{
    public class Chartboost : MonoBehaviour
    {
        static readonly HashSet<string> s_cached = new HashSet<string>();

        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;

        void Start()
        {
            bool online = SdkRunner.Online;
            Log.Write("ad", "chartboost " + (online ? "initialized" : "failed to initialize: no internet"));
            if (didInitialize != null) didInitialize(online);
        }

        public static bool hasInterstitial(CBLocation location) { return s_cached.Contains(location.ToString()); }

        public static void cacheInterstitial(CBLocation location)
        {
            SdkRunner.After(0f, () =>
            {
                if (!SdkRunner.Online) { Fail(location); return; }
                s_cached.Add(location.ToString());
                if (didCacheInterstitial != null) didCacheInterstitial(location);
            });
        }

        public static void showInterstitial(CBLocation location)
        {
            if (s_cached.Remove(location.ToString())) { Display(location); return; }
            SdkRunner.After(0f, () =>
            {
                if (SdkRunner.Online) Display(location);
                else Fail(location);
            });
        }

        static void Fail(CBLocation location)
        {
            if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.InternetUnavailable);
        }

        static void Display(CBLocation location)
        {
            Log.Write("ad", "chartboost interstitial shown");
            if (didDisplayInterstitial != null) didDisplayInterstitial(location);
            SdkRunner.After(SdkRunner.AdSeconds, () =>
            {
                Log.Write("ad", "chartboost interstitial closed");
                if (didDismissInterstitial != null) didDismissInterstitial(location);
                if (didCloseInterstitial != null) didCloseInterstitial(location);
            });
        }
    }

    public class CBLocation
    {
        readonly string m_name;

        CBLocation(string name) { m_name = name; }

        public static readonly CBLocation Startup = new CBLocation("Startup");

        public static CBLocation locationFromName(string name) { return new CBLocation(name); }

        public override string ToString() { return m_name; }
    }

    public enum CBImpressionError
    {
        Internal = 0, InternetUnavailable = 1, TooManyConnections = 2, WrongOrientation = 3,
        FirstSessionInterstitialsDisabled = 4, NetworkFailure = 5, NoAdFound = 6
    }
}
