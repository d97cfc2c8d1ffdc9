// Stand-in for UnityEngine.Resources and TextAsset: there is no Resources folder and nothing registers an
// asset, so LoadAll finds nothing (an empty array).
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public class AsyncOperation : YieldInstruction { }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true); o.name = type.Name; return o; }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
