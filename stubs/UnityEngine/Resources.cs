// Stand-in for UnityEngine.Resources and TextAsset: assets are registered by path from code (the scene
// setup's data) instead of being read from a Resources folder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>Registers an asset under its Resources path (without extension).</summary>
        public static void Register(string path, Object asset) { s_assets[path] = asset; }

        public static Object Load(string path) { Object o; return s_assets.TryGetValue(path, out o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string prefix = path.TrimEnd('/');
            foreach (KeyValuePair<string, Object> p in s_assets)
                if ((prefix.Length == 0 || p.Key == prefix || p.Key.StartsWith(prefix + "/")) && p.Value is T t) list.Add(t);
            return list.ToArray();
        }

        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true); o.name = type.Name; return o; }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
