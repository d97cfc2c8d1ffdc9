// Stand-in for UnityEngine.Events: UnityAction and UnityEvent. Listeners added from code (AddListener)
// are runtime-only and not copied by Instantiate; the inspector's persistent listeners are stood in for
// by AddPersistentListener (a target and a method name, kept and copied with the object, and invoked
// before the runtime listeners as Unity does).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [Serializable]
        internal class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
            public bool hasArgument;
        }

        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_Calls = new List<Delegate>();

        /// <summary>The inspector's listener: calls target.methodName() on Invoke, or with the event's argument if the method takes one.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        /// <summary>The inspector's listener with a fixed argument (bool, int, float, string or Object).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });
        }

        /// <summary>Removes the listeners added from code; persistent ones stay, as in Unity.</summary>
        public void RemoveAllListeners() { Calls.Clear(); }

        List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        internal void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        internal void RemoveCall(Delegate call) { Calls.Remove(call); }

        // Calls the persistent listeners, then returns the runtime ones as they stand.
        internal Delegate[] InvokePersistent(object[] args)
        {
            foreach (PersistentCall c in m_PersistentCalls.ToArray())
            {
                if (!c.target || string.IsNullOrEmpty(c.methodName)) continue;
                object[] a = c.hasArgument ? new[] { c.argument } : args;
                MethodInfo m = Find(c.target.GetType(), c.methodName, a.Length);
                if (m == null && !c.hasArgument) m = Find(c.target.GetType(), c.methodName, (a = new object[0]).Length);
                if (m == null) { Debug.LogError("Persistent listener " + c.target.GetType().Name + "." + c.methodName + " not found"); continue; }
                try { m.Invoke(c.target, a); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            return Calls.ToArray();
        }

        static MethodInfo Find(Type type, string name, int parameters)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                if (m.Name == name && m.GetParameters().Length == parameters) return m;
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in InvokePersistent(new object[0])) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in InvokePersistent(new object[] { arg0 })) ((UnityAction<T0>)d)(arg0);
        }
    }
}
