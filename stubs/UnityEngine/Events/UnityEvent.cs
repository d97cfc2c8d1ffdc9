// Stand-in for UnityEngine.Events: UnityAction and UnityEvent. Listeners are added from code
// (AddListener); they are runtime-only and not copied by Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> m_Calls = new List<Delegate>();

        /// <summary>Removes the listeners added from code.</summary>
        public void RemoveAllListeners() { Calls.Clear(); }

        List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        internal void AddCall(Delegate call) { if (call != null) Calls.Add(call); }

        // The listeners as they stand.
        internal Delegate[] Listeners() { return Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in Listeners()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Listeners()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
