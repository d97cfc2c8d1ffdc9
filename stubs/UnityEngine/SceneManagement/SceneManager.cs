// Stand-in for UnityEngine.SceneManagement: scenes are registered by name in build order, each with the
// code that builds its objects (there are no scene files). LoadScene destroys what is not
// DontDestroyOnLoad and builds the new scene at the start of the next frame, as Unity loads it.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        static Scene s_active;
        static int s_pending = -1;

        /// <summary>Adds a scene to the build settings: its name and the code that creates its objects.</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_scenes.RemoveAll(s => s.Key == name);
            s_scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() { return s_active; }

        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_scenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_pending = sceneBuildIndex;
        }

        static int IndexOf(string name)
        {
            int i = s_scenes.FindIndex(s => s.Key == name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        internal static void ProcessPendingLoad()
        {
            if (s_pending < 0) return;
            int index = s_pending;
            s_pending = -1;
            Load(index);
        }

        static void Load(int index)
        {
            Engine.DestroyScene();
            string name = s_scenes[index].Key;
            Log.Write("scene", name);
            s_active = new Scene { buildIndex = index };
            List<GameObject> before = new List<GameObject>(Engine.Roots());
            Engine.building = true;
            try { s_scenes[index].Value(); }
            finally { Engine.building = false; }
            List<GameObject> built = new List<GameObject>();
            foreach (GameObject go in Engine.Roots())
                if (!before.Contains(go)) built.Add(go);
            Engine.ActivateScene(built);
        }
    }
}
