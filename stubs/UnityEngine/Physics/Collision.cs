// Stand-in for UnityEngine.Collision and ContactPoint: what OnCollisionEnter receives, seen from the
// receiver: the other collider and its object, one contact point (the middle of the two
// bounds' overlap) and the other body's velocity relative to the receiver's.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;

        public Vector3 point { get { return m_Point; } }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts;

        public Collider collider { get { return m_Collider; } }
        public GameObject gameObject { get { return m_Collider.gameObject; } }
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }
}
