// Not a Unity or SDK type: the hidden helper the SDK stand-ins run on. A DontDestroyOnLoad object made
// on demand runs their delayed answers (an ad that loads the next frame, closes a second later) as
// coroutines in StandIn.Engine's frames.
using System;
using System.Collections;
using UnityEngine;

namespace StandIn
{
    internal sealed class SdkRunner : MonoBehaviour
    {
        static SdkRunner s_runner;

        /// <summary>How long a shown ad (interstitial or video) stays on screen before it closes, in unscaled seconds.</summary>
        internal const float AdSeconds = 1f;

        /// <summary>Whether the device has internet (the host's `net on|off`).</summary>
        internal static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

        static SdkRunner Get()
        {
            if (!s_runner)
            {
                GameObject go = new GameObject("SDK stand-ins");
                DontDestroyOnLoad(go);
                s_runner = go.AddComponent<SdkRunner>();
            }
            return s_runner;
        }

        /// <summary>Runs action after the given seconds of unscaled time, or the next frame for 0.</summary>
        internal static void After(float seconds, Action action)
        {
            SdkRunner r = Get();
            r.StartCoroutine(Run(seconds, action));
        }

        static IEnumerator Run(float seconds, Action action)
        {
            if (seconds > 0f) yield return new WaitForSecondsRealtime(seconds);
            else yield return null;
            action();
        }
    }
}
