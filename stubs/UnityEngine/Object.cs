// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's null rules
// (a destroyed object equals null and converts to false), Instantiate, Destroy and the Find calls.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId = 1;
        /// <summary>
        /// Ids count up from 1 in creation order; in Unity the engine assigns them, and objects
        /// created at runtime get negative ids.
        /// </summary>
        [NonSerialized] internal int m_instanceId = s_nextId++;
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Gives the short type name, as in "Cube (Transform)", where Unity gives the full name,
        /// "Cube (UnityEngine.Transform)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override int GetHashCode() { return m_instanceId; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a), bNull = !Alive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        // --- Instantiate ---

        public static T Instantiate<T>(T original) where T : Object { return (T)Serializer.Instantiate(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Serializer.Instantiate(original, position, rotation, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Serializer.Instantiate(original, null, null, parent, false); }

        // --- Destroy ---

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
        }

        // --- Find ---

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type, false)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindObjects(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }
    }
}
