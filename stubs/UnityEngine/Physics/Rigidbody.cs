// Stand-in for UnityEngine.Rigidbody and ForceMode: a body that PhysicsWorld moves at each fixed step
// (forces, gravity, drag, velocity into position, angular velocity into rotation). Bodies pass through
// each other and only get the contact messages; a static collider stops a dynamic body (PhysicsWorld).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        // Inspector settings, copied by Instantiate.
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        bool m_isKinematic;

        // Runtime state.
        [field: NonSerialized] public Vector3 velocity { get; set; }
        [field: NonSerialized] public Vector3 angularVelocity { get; set; }
        [NonSerialized] internal Vector3 m_deltaV, m_deltaW;
        [NonSerialized] internal Vector3? m_movePosition;
        [NonSerialized] Vector3 m_inertia;
        [NonSerialized] bool m_inertiaSet;
        [NonSerialized] internal Vector3 m_lastPosition;
        [NonSerialized] internal bool m_hasLastPosition;
        [NonSerialized] internal Vector3 m_stepVelocity;

        public Rigidbody() { PhysicsWorld.Add(this); }

        /// <summary>Turning kinematic drops the velocities and pending forces, as the game's pools expect.</summary>
        public bool isKinematic
        {
            get { return m_isKinematic; }
            set
            {
                if (value && !m_isKinematic)
                {
                    velocity = angularVelocity = m_deltaV = m_deltaW = Vector3.zero;
                }
                m_isKinematic = value;
            }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>Diagonal, in the body's local axes; unless set, a box of the colliders' bounds and the mass.</summary>
        public Vector3 inertiaTensor
        {
            get
            {
                if (m_inertiaSet) return m_inertia;
                Bounds b = new Bounds(transform.position, Vector3.zero);
                bool any = false;
                foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
                    if (c.attachedRigidbody == this)
                    {
                        if (any) b.Encapsulate(c.bounds); else b = c.bounds;
                        any = true;
                    }
                Vector3 s = any ? b.size : Vector3.one;
                Vector3 q = new Vector3(s.x * s.x, s.y * s.y, s.z * s.z);
                Vector3 i = new Vector3(q.y + q.z, q.x + q.z, q.x + q.y) * (mass / 12f);
                return Vector3.Max(i, Vector3.one * 1e-4f);
            }
            set { m_inertia = value; m_inertiaSet = true; }
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_isKinematic) return;
            m_deltaV += Scale(force, mode, mass);
        }

        public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force, ForceMode.Force); }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

        // The torque goes through the inertia tensor in the body's axes and comes back to world axes.
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (m_isKinematic) return;
            Quaternion r = transform.rotation;
            Vector3 local = Quaternion.Inverse(r) * torque;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
            {
                Vector3 i = inertiaTensor;
                local = new Vector3(local.x / i.x, local.y / i.y, local.z / i.z);
            }
            m_deltaW += r * Scale(local, mode, 1f);
        }

        public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.rotation * torque, ForceMode.Force); }

        /// <summary>Moves the body there at the next fixed step.</summary>
        public void MovePosition(Vector3 position) { m_movePosition = position; }

        // Force and Acceleration act over one fixed step; Impulse and VelocityChange at once.
        static Vector3 Scale(Vector3 v, ForceMode mode, float m)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / m;
                default: return v;
            }
        }

        // The force pushes the centre and turns the body about it.
        internal void AddForceAtPoint(Vector3 force, Vector3 point)
        {
            AddForce(force);
            AddTorque(Vector3.Cross(point - transform.position, force));
        }
    }
}
