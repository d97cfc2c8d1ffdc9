// Not a Unity type: the stand-in's clock for the built-in components that are not scripts (AudioSource,
// ParticleSystem, Animator). They register when constructed and are ticked at the end of every frame
// through Engine.onFrameEnd (subscribed once, when the ticker is first used). A component also learns
// here when it becomes live or stops being live (object active, component enabled, not a prefab):
// polled once a frame, as these components get no OnEnable/OnDisable call.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    internal interface ITicked
    {
        void Tick();
    }

    internal static class ComponentTicker
    {
        static readonly List<Component> s_items = new List<Component>();

        static ComponentTicker() { Engine.onFrameEnd += TickAll; }

        internal static void Add(Component c) { s_items.Add(c); }

        static void TickAll()
        {
            s_items.RemoveAll(c => c.m_destroyed);
            foreach (Component c in s_items.ToArray())
                if (!c.m_destroyed && c.m_gameObject != null) ((ITicked)c).Tick();
        }

        /// <summary>True while the component would run in Unity: its object active in a scene (not a prefab), itself enabled.</summary>
        internal static bool Live(Component c)
        {
            if (!c || c.m_gameObject == null || Engine.IsAsset(c.m_gameObject) || !c.m_gameObject.activeInHierarchy) return false;
            return !(c is Behaviour b) || b.m_enabled;
        }
    }
}
