// The device the stand-in plays on: the host's settings (data folder, screen size, internet
// reachability, bundle identifier) and the end of the program.
using System;
using System.IO;

namespace StandIn
{
    public static class Device
    {
        /// <summary>Where PlayerPrefs and persistentDataPath live (--data DIR).</summary>
        public static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
        public static int screenWidth = 720;
        public static int screenHeight = 1280;
        public static bool internetReachable = true;
        public static string bundleIdentifier = "com.standin.game";

        /// <summary>True once Application.Quit has run.</summary>
        public static bool quit;

        internal static void Quit()
        {
            if (quit) return;
            quit = true;
            Engine.Broadcast("OnApplicationQuit");
            UnityEngine.PlayerPrefs.Save();
        }
    }
}
