// Stand-in for UnityEngine.ParticleCollisionEvent: one particle's hit, filled in by the
// ParticleSystem stand-in through the internal constructor.
namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        Vector3 m_Intersection, m_Normal, m_Velocity;
        Component m_ColliderComponent;

        internal ParticleCollisionEvent(Vector3 intersection, Vector3 normal, Vector3 velocity, Component colliderComponent)
        {
            m_Intersection = intersection;
            m_Normal = normal;
            m_Velocity = velocity;
            m_ColliderComponent = colliderComponent;
        }

        public Vector3 intersection { get { return m_Intersection; } }
        public Vector3 normal { get { return m_Normal; } }
        public Vector3 velocity { get { return m_Velocity; } }
        public Component colliderComponent { get { return m_ColliderComponent; } }
    }
}
