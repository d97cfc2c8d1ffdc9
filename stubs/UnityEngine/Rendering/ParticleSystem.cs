// Stand-in for UnityEngine.ParticleSystem: no particles are simulated. Play logs "particle: <name>" when
// the system (or one of its child systems, which Play starts too) was not already playing; Emit logs the
// count. isPlaying lasts main.duration seconds of game time (scaled), or until Stop, or for good with
// main.loop. Unity's defaults hold: duration 5, loop on, playOnAwake on (played the first frame its object
// is active, checked at each frame's end); deactivating the object stops it. As in Unity, adding a
// ParticleSystem adds its ParticleSystemRenderer (the object's Renderer, holding the particles' material).
// Collisions: Emit's hit is kept for GetCollisionEvents until the frame's end and OnParticleCollision(other)
// is sent to the system's scripts.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component, ITicked
    {
        float m_Duration = 5f;
        bool m_Loop = true;
        bool m_PlayOnAwake = true;
        [NonSerialized] bool m_playing, m_wasLive;
        [NonSerialized] float m_time;
        [NonSerialized] readonly List<KeyValuePair<GameObject, ParticleCollisionEvent>> m_collisions = new List<KeyValuePair<GameObject, ParticleCollisionEvent>>();

        public ParticleSystem() { ComponentTicker.Add(this); }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return m_playing; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            bool started = Begin();
            if (withChildren)
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                    if (child != this) child.Begin();
            if (started) Log.Write("particle", name);
        }

        bool Begin()
        {
            if (m_playing || !ComponentTicker.Live(this)) return false;
            m_playing = true;
            m_time = 0f;
            return true;
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_playing = false;
            if (withChildren)
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true)) child.m_playing = false;
        }

        /// <summary>Emitted particles fly along the system's forward axis; the first collider they meet
        /// is reported as a collision (OnParticleCollision), as the collision module would.</summary>
        public void Emit(int count)
        {
            if (count <= 0 || !ComponentTicker.Live(this)) return;
            Log.Write("particle", name + " x" + count);
            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.forward, out hit))
                ReportCollision(hit.collider.gameObject, hit.point);
        }

        void ReportCollision(GameObject other, Vector3 intersection)
        {
            m_collisions.Add(new KeyValuePair<GameObject, ParticleCollisionEvent>(other, new ParticleCollisionEvent(intersection)));
            gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
        }

        public int GetSafeCollisionEventSize() { return m_collisions.Count; }

        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents)
        {
            int n = 0;
            foreach (KeyValuePair<GameObject, ParticleCollisionEvent> c in m_collisions)
                if (c.Key == go && n < collisionEvents.Length) collisionEvents[n++] = c.Value;
            return n;
        }

        void ITicked.Tick()
        {
            m_collisions.Clear();
            bool live = ComponentTicker.Live(this);
            if (live && !m_wasLive && m_PlayOnAwake && Begin()) Log.Write("particle", name);
            if (!live) m_playing = false;
            m_wasLive = live;
            if (m_playing && !m_Loop)
            {
                m_time += Time.deltaTime;
                if (m_time >= m_Duration) m_playing = false;
            }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer { }
}
