// The stand-in's copy of Unity's serialization as Instantiate uses it: a whole hierarchy is copied with
// its components' serialized state (public and [SerializeField] fields, arrays, lists and [Serializable]
// classes by value), and references that lead inside the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();
        static readonly Assembly s_stubs = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldSpace)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = Engine.building;
            Engine.building = true;
            GameObject copy;
            try
            {
                copy = CopyHierarchy(srcRoot, map);
                foreach (KeyValuePair<Object, Object> p in map)
                    if (p.Key is Component c) CopyState(c, (Component)p.Value, map);
            }
            finally
            {
                Engine.building = wasBuilding;
            }
            copy.name = srcRoot.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (worldSpace)
                {
                    t.position = srcRoot.transform.position;
                    t.rotation = srcRoot.transform.rotation;
                }
            }
            else
            {
                Engine.RegisterRoot(copy);
                if (position.HasValue)
                {
                    t.m_localPosition = position.Value;
                    t.m_localRotation = rotation.Value;
                }
            }
            if (Engine.IsLive(copy) && copy.activeInHierarchy) Engine.ActivateScene(new[] { copy });
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            Transform srcT = src.transform;
            Transform t = (Transform)Engine.NewComponent(srcT.GetType(), null);
            GameObject go = new GameObject(src.name, t);
            t.m_gameObject = go;
            go.m_components.Add(t);
            go.m_activeSelf = src.m_activeSelf;
            go.m_layer = src.m_layer;
            go.m_tag = src.m_tag;
            map[src] = go;
            map[srcT] = t;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component cc = Engine.NewComponent(c.GetType(), go);
                go.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in srcT.m_children)
            {
                GameObject cgo = CopyHierarchy(child.gameObject, map);
                cgo.transform.m_parent = t;
                t.m_children.Add(cgo.transform);
            }
            return go;
        }

        /// <summary>As Unity's serializer leaves them on a new script: no null string, array, list or [Serializable] class.</summary>
        internal static void FillDefaults(MonoBehaviour mb)
        {
            foreach (FieldInfo f in SerializedFields(mb.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(mb) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                if (t == typeof(string)) f.SetValue(mb, "");
                else if (t.IsArray) f.SetValue(mb, Array.CreateInstance(t.GetElementType(), 0));
                else f.SetValue(mb, JsonUtility.New(t));
            }
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static void CopyState(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform st)
            {
                Transform dt = (Transform)dst;
                dt.m_localPosition = st.m_localPosition;
                dt.m_localRotation = st.m_localRotation;
                dt.m_localScale = st.m_localScale;
                if (st is RectTransform sr)
                {
                    RectTransform dr = (RectTransform)dt;
                    dr.m_anchorMin = sr.m_anchorMin;
                    dr.m_anchorMax = sr.m_anchorMax;
                    dr.m_pivot = sr.m_pivot;
                    dr.m_sizeDelta = sr.m_sizeDelta;
                }
            }
            if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
            CopyFields(src, dst, src.GetType(), map);
        }

        /// <summary>The fields Unity serializes: for the engine's own components every field they keep,
        /// for scripts the public and [SerializeField] ones, without [NonSerialized], static or readonly ones.</summary>
        static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (s_fields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_stubs;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!engineType && !Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            return s_fields[type] = list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            if (t.Assembly == s_stubs) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(type))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsValueType || (!Serializable(t) && t.Assembly != s_stubs)) return value;
            object clone = JsonUtility.New(t);
            // Unlike Unity, this copies every field of a nested serializable object except
            // constant and [NonSerialized] ones. That includes private fields without
            // [SerializeField], readonly fields and delegates, and values of types Unity does not
            // serialize are shared by reference. Unity applies the same public or [SerializeField]
            // rule as for script fields and leaves all other fields of the clone at their
            // defaults.
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object v = f.GetValue(value);
                    f.SetValue(clone, typeof(Delegate).IsAssignableFrom(f.FieldType) ? v : CopyValue(v, map));
                }
            return clone;
        }
    }
}
