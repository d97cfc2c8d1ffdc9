// Stand-in for UnityEngine.GameObject: a named object in a scene holding a Transform and components,
// with its own active state, layer and tag. Lifecycle calls go through StandIn.Engine.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_dontDestroy;
        internal bool m_isAsset;
        internal int m_layer;
        internal string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t)) ? typeof(RectTransform) : typeof(Transform);
            m_transform = (Transform)Engine.NewComponent(transformType, this);
            m_components.Add(m_transform);
            Engine.RegisterRoot(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            m_transform = transform;
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is stored as the layer here, but Unity accepts only 0 to 31 and logs an error
        /// for a value outside that range.
        /// </summary>
        public int layer { get { return m_layer; } set { m_layer = value; } }

        /// <summary>
        /// Any string is taken as the tag here, but in Unity, setting a tag that is not defined in
        /// the tag manager throws.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }

        /// <summary>
        /// This is a plain string comparison, so a tag that is not defined just gives false here,
        /// whereas Unity also reports an error.
        /// </summary>
        public bool CompareTag(string tag) { return m_tag == tag; }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.parent)
                    if (!t.gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive) Engine.OnActiveChanged(this, isActive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent req = (RequireComponent)attr;
                foreach (Type r in new[] { req.m_Type0, req.m_Type1 })
                    if (r != null && GetComponent(r) == null && !typeof(Transform).IsAssignableFrom(r)) AddComponent(r);
            }
            if (!(m_transform is RectTransform) && Engine.RequiresRectTransform(type)) UseRectTransform();
            Component c = Engine.NewComponent(type, this);
            m_components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        // UI components bring a RectTransform, which takes the place of the plain Transform.
        void UseRectTransform()
        {
            Transform old = m_transform;
            RectTransform rt = (RectTransform)Engine.NewComponent(typeof(RectTransform), this);
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            rt.m_children.AddRange(old.m_children);
            foreach (Transform c in old.m_children) c.m_parent = rt;
            m_components[0] = rt;
            m_transform = rt;
            old.m_destroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Collect<T>(false, true, false); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { T[] all = Collect<T>(true, includeInactive, false); return all.Length > 0 ? all[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false, false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false); }

        public T GetComponentInParent<T>() { T[] all = Collect<T>(false, false, true); return all.Length > 0 ? all[0] : default(T); }
        public Component GetComponentInParent(Type type) { object[] all = Collect<object>(false, false, true, type); return all.Length > 0 ? (Component)all[0] : null; }

        // Children are searched depth first, the object itself first; parents from the object up.
        // Without includeInactive, objects that are not active in the hierarchy are skipped.
        T[] Collect<T>(bool children, bool includeInactive, bool parents, Type type = null)
        {
            type = type ?? typeof(T);
            List<T> result = new List<T>();
            if (parents)
            {
                for (Transform t = m_transform; t != null; t = t.parent)
                    if (includeInactive || t.gameObject.activeInHierarchy) AddOwn(t.gameObject, type, result);
            }
            else if (children)
            {
                // The object itself is always searched; its children only when active, unless includeInactive.
                AddOwn(this, type, result);
                foreach (Transform child in m_transform.m_children.ToArray())
                    Walk(child.gameObject, type, includeInactive, result);
            }
            else AddOwn(this, type, result);
            return result.ToArray();
        }

        static void AddOwn<T>(GameObject go, Type type, List<T> result)
        {
            foreach (Component c in go.m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) result.Add((T)(object)c);
        }

        static void Walk<T>(GameObject go, Type type, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            AddOwn(go, type, result);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                Walk(child.gameObject, type, includeInactive, result);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && Engine.CallMessage(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
