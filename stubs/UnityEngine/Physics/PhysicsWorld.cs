// The stand-in's physics step (no Unity counterpart): the registry of bodies, colliders and springs,
// and what runs after FixedUpdate at each fixed step (StandIn.Engine.onPhysicsStep): springs, then
// integration of the bodies, then OnCollisionEnter for each pair of colliders that began to overlap.
// The only collision response: a static collider (one with no body) stops a dynamic body. There are
// no triggers (the game has no OnTrigger* method).
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        const float MaxAngularVelocity = 7f;

        static readonly List<Rigidbody> s_bodies = new List<Rigidbody>();
        static readonly List<Collider> s_colliders = new List<Collider>();
        static readonly List<SpringJoint> s_springs = new List<SpringJoint>();
        static readonly List<Rigidbody2D> s_bodies2D = new List<Rigidbody2D>();
        static readonly List<Collider2D> s_colliders2D = new List<Collider2D>();
        static HashSet<long> s_touching = new HashSet<long>();

        static PhysicsWorld() { Engine.onPhysicsStep += Step; }

        internal static void Add(Rigidbody b) { s_bodies.Add(b); }
        internal static void Add(Collider c) { s_colliders.Add(c); }
        internal static void Add(SpringJoint j) { s_springs.Add(j); }
        internal static void Add(Rigidbody2D b) { s_bodies2D.Add(b); }
        internal static void Add(Collider2D c) { s_colliders2D.Add(c); }

        static bool InScene(Component c)
        {
            return c.m_gameObject != null && c.m_gameObject.activeInHierarchy && Engine.IsLive(c.m_gameObject);
        }

        static bool InMask(Component c, int layerMask) { return (layerMask & (1 << c.m_gameObject.m_layer)) != 0; }

        /// <summary>The colliders that queries see.</summary>
        internal static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Collider c in s_colliders.ToArray())
                if (!c.m_destroyed && c.enabled && InMask(c, layerMask) && InScene(c)) yield return c;
        }

        internal static IEnumerable<Collider2D> Colliders2D(int layerMask)
        {
            foreach (Collider2D c in s_colliders2D.ToArray())
                if (!c.m_destroyed && c.enabled && InMask(c, layerMask) && InScene(c)) yield return c;
        }

        /// <summary>Slab test of a ray against a box: the entry distance and face normal; misses a box the ray starts inside.</summary>
        internal static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                float sign = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; sign = 1f; }
                if (t1 > tIn)
                {
                    tIn = t1;
                    normal = Vector3.zero;
                    normal[i] = sign;
                }
                tOut = Mathf.Min(tOut, t2);
            }
            distance = tIn;
            return tIn >= 0f && tIn <= tOut;
        }

        // --- The step ---

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            s_bodies.RemoveAll(b => b.m_destroyed);
            s_colliders.RemoveAll(c => c.m_destroyed);
            s_springs.RemoveAll(j => j.m_destroyed);
            s_bodies2D.RemoveAll(b => b.m_destroyed);
            s_colliders2D.RemoveAll(c => c.m_destroyed);

            foreach (SpringJoint j in s_springs.ToArray())
                if (InScene(j)) Pull(j);
            foreach (Rigidbody b in s_bodies.ToArray())
            {
                if (InScene(b)) Integrate(b, dt);
                else b.m_deltaV = b.m_deltaW = Vector3.zero;
            }
            foreach (Rigidbody2D b in s_bodies2D.ToArray())
                if (InScene(b))
                {
                    Transform t = b.transform;
                    t.position += (Vector3)(b.velocity * dt);
                    t.rotation = Quaternion.AngleAxis(b.angularVelocity * dt, Vector3.forward) * t.rotation;
                }
            Deliver(FindContacts());
        }

        static void Pull(SpringJoint j)
        {
            Rigidbody other = j.connectedBody;
            if (other == null || !InScene(other)) return;
            Vector3 from = other.transform.TransformPoint(j.connectedAnchor);
            Vector3 to = j.transform.TransformPoint(j.anchor);
            Vector3 stretch = to - from;
            float length = stretch.magnitude;
            if (length < 1e-6f) return;
            Vector3 dir = stretch / length;
            Rigidbody own = j.gameObject.GetComponent<Rigidbody>();
            Vector3 closing = other.m_stepVelocity - (own != null ? own.m_stepVelocity : Vector3.zero);
            Vector3 force = dir * (j.spring * length - j.damper * Vector3.Dot(closing, dir));
            other.AddForceAtPoint(force, from);
            if (own != null) own.AddForce(-force);
        }

        static void Integrate(Rigidbody b, float dt)
        {
            Transform t = b.transform;
            if (b.m_movePosition.HasValue)
            {
                t.position = b.m_movePosition.Value;
                b.m_movePosition = null;
            }
            if (!b.isKinematic)
            {
                Vector3 v = b.velocity + b.m_deltaV;
                if (b.useGravity) v += Physics.gravity * dt;
                v *= Mathf.Max(0f, 1f - dt * b.drag);
                Vector3 w = (b.angularVelocity + b.m_deltaW) * Mathf.Max(0f, 1f - dt * b.angularDrag);
                w = Vector3.ClampMagnitude(w, MaxAngularVelocity);
                b.velocity = v;
                b.angularVelocity = w;
                t.position += v * dt;
                float angle = w.magnitude * dt * Mathf.Rad2Deg;
                if (angle > 0f) t.rotation = Quaternion.Normalize(Quaternion.AngleAxis(angle, w) * t.rotation);
            }
            b.m_deltaV = b.m_deltaW = Vector3.zero;
            // The velocity a contact sees: a kinematic body's is how far it was moved since the last step.
            Vector3 p = t.position;
            b.m_stepVelocity = !b.isKinematic ? b.velocity : b.m_hasLastPosition ? (p - b.m_lastPosition) / dt : Vector3.zero;
            b.m_lastPosition = p;
            b.m_hasLastPosition = true;
        }

        // --- Contacts ---

        struct Contact
        {
            public Collider a, b;
            public Vector3 point;
        }

        // Pairs of enabled, solid colliders whose bounds overlap, at least one of them on a dynamic
        // body, on layers that collide and not on the same body; Enter for the pairs new this step.
        static List<Contact> FindContacts()
        {
            List<Collider> all = new List<Collider>();
            List<Bounds> bounds = new List<Bounds>();
            List<Rigidbody> owners = new List<Rigidbody>();
            foreach (Collider c in Colliders(Physics.AllLayers))
            {
                if (c.isTrigger) continue;
                all.Add(c);
                bounds.Add(c.WorldBounds());
                owners.Add(c.attachedRigidbody);
            }
            HashSet<long> touching = new HashSet<long>();
            List<Contact> entered = new List<Contact>();
            for (int i = 0; i < all.Count; i++)
            {
                if (!Dynamic(owners[i])) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    if (i == j || (j < i && Dynamic(owners[j]))) continue;
                    if (owners[i] == owners[j] || !bounds[i].Intersects(bounds[j])) continue;
                    if (Physics.GetIgnoreLayerCollision(all[i].m_gameObject.m_layer, all[j].m_gameObject.m_layer)) continue;
                    if (owners[j] == null) bounds[i] = Stop(owners[i], bounds[i], bounds[j]);
                    int x = all[i].m_instanceId, y = all[j].m_instanceId;
                    long key = ((long)Math.Min(x, y) << 32) | (uint)Math.Max(x, y);
                    touching.Add(key);
                    if (s_touching.Contains(key)) continue;
                    Bounds overlap = new Bounds();
                    overlap.SetMinMax(Vector3.Max(bounds[i].min, bounds[j].min), Vector3.Min(bounds[i].max, bounds[j].max));
                    entered.Add(new Contact { a = all[i], b = all[j], point = overlap.center });
                }
            }
            s_touching = touching;
            return entered;
        }

        static bool Dynamic(Rigidbody b) { return b != null && !b.isKinematic; }

        // Pushes the body out of the static collider along the axis of least overlap and drops its
        // velocity into it, so that it comes to rest on it; returns its collider's bounds moved.
        static Bounds Stop(Rigidbody body, Bounds own, Bounds other)
        {
            int axis = 0;
            float depth = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float up = other.max[k] - own.min[k], down = other.min[k] - own.max[k];
                float d = up < -down ? up : down;
                if (Mathf.Abs(d) < Mathf.Abs(depth)) { depth = d; axis = k; }
            }
            Vector3 push = Vector3.zero, v = body.velocity;
            push[axis] = depth;
            if (v[axis] * depth < 0f) v[axis] = 0f;
            body.velocity = v;
            body.transform.position += push;
            own.center += push;
            return own;
        }

        static void Deliver(List<Contact> contacts)
        {
            foreach (Contact c in contacts)
            {
                if (c.a.m_destroyed || c.b.m_destroyed) continue;
                Vector3 va = Velocity(c.a), vb = Velocity(c.b);
                Send(c.a, c.b, vb - va, c.point);
                Send(c.b, c.a, va - vb, c.point);
            }
        }

        static Vector3 Velocity(Collider c)
        {
            Rigidbody b = c.attachedRigidbody;
            return b != null ? b.m_stepVelocity : Vector3.zero;
        }

        // To every script of the receiver's object, and of its body's object if that differs; disabled
        // scripts too, as in Unity. Skipped when an earlier callback destroyed or deactivated the receiver.
        static void Send(Collider receiver, Collider other, Vector3 relativeVelocity, Vector3 point)
        {
            if (receiver.m_destroyed || other.m_destroyed || !receiver.m_gameObject.activeInHierarchy) return;
            Collision collision = new Collision
            {
                m_Collider = other,
                m_RelativeVelocity = relativeVelocity,
                m_Contacts = new[] { new ContactPoint { m_Point = point } }
            };
            GameObject own = receiver.m_gameObject;
            Rigidbody body = receiver.attachedRigidbody;
            SendTo(own, collision);
            if (body != null && body.m_gameObject != own) SendTo(body.m_gameObject, collision);
        }

        static void SendTo(GameObject go, Collision collision)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (!mb.m_destroyed) Engine.CallMessage(mb, "OnCollisionEnter", collision);
        }
    }
}
