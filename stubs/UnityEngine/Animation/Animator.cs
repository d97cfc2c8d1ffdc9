// Stand-in for UnityEngine.Animator: it takes bool parameters and triggers but keeps no parameter (nothing
// reads them back) and plays no animation. What the game needs from its clips is their animation events,
// which the scene setup declares with AddClipEvent(trigger, time, function): when SetTrigger(trigger) is
// called, `time` seconds of game time later (scaled, times speed) the Animator sends `function` to its
// GameObject (SendMessage, DontRequireReceiver). A null trigger is the entry state: its events are timed
// from each time the Animator becomes live (object active, Animator enabled). Setting a trigger again
// restarts its events; deactivating, disabling or destroying the Animator drops every pending event.
// Time is counted at each frame's end, from the frame in which the trigger was set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour, ITicked
    {
        [Serializable]
        class ClipEvent
        {
            public string trigger, function;
            public float time;
        }

        class Pending
        {
            public ClipEvent clip;
            public float left;
        }

        List<ClipEvent> m_ClipEvents = new List<ClipEvent>();
        [NonSerialized] readonly List<Pending> m_pending = new List<Pending>();
        [NonSerialized] bool m_wasLive;

        public float speed { get; set; } = 1f;

        public Animator() { ComponentTicker.Add(this); }

        /// <summary>Not Unity's: ties an animation event to the clip a trigger (null: the entry state) starts.</summary>
        public void AddClipEvent(string trigger, float time, string function)
        {
            m_ClipEvents.Add(new ClipEvent { trigger = trigger, time = time, function = function });
        }

        // A stable 32-bit FNV-1a hash of the name.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetBool(int id, bool value) { }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetTrigger(int id)
        {
            if (!ComponentTicker.Live(this)) return;
            m_pending.RemoveAll(p => p.clip.trigger != null && StringToHash(p.clip.trigger) == id);
            Schedule(c => c.trigger != null && StringToHash(c.trigger) == id);
        }

        void Schedule(Predicate<ClipEvent> match)
        {
            foreach (ClipEvent c in m_ClipEvents)
                if (match(c)) m_pending.Add(new Pending { clip = c, left = c.time });
        }

        void ITicked.Tick()
        {
            bool live = ComponentTicker.Live(this);
            if (live && !m_wasLive) Schedule(c => c.trigger == null);
            m_wasLive = live;
            if (!live)
            {
                m_pending.Clear();
                return;
            }
            float dt = Time.deltaTime * speed;
            foreach (Pending p in m_pending.ToArray())
            {
                if (!m_pending.Contains(p)) continue;
                p.left -= dt;
                if (p.left > 0f) continue;
                m_pending.Remove(p);
                gameObject.SendMessage(p.clip.function, null, SendMessageOptions.DontRequireReceiver);
                if (!ComponentTicker.Live(this)) { m_pending.Clear(); break; }
            }
        }
    }
}
