// Stand-in for the Facebook SDK (Facebook.Unity.FB): Init succeeds at once ("facebook: initialized")
// and calls its callback; ActivateApp logs the app-activation event. Nothing is sent anywhere.
using StandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        static bool s_initialized;

        public static bool IsInitialized { get { return s_initialized; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            if (!IsInitialized)
            {
                s_initialized = true;
                Log.Write("facebook", "initialized");
            }
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { Log.Write("facebook", "app activated"); }
    }
}
