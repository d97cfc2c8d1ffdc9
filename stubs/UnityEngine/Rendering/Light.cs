// Stand-ins for UnityEngine.Light (only its shadow setting), GUISkin (an asset placeholder) and Gizmos
// (editor drawing: nothing is drawn).
namespace UnityEngine
{
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public sealed class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }

    public sealed class GUISkin : ScriptableObject { }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
