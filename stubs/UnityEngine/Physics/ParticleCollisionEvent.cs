// Stand-in for UnityEngine.ParticleCollisionEvent: one particle's hit, filled in by the
// ParticleSystem stand-in through the internal constructor.
namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        Vector3 m_Intersection;

        internal ParticleCollisionEvent(Vector3 intersection) { m_Intersection = intersection; }

        public Vector3 intersection { get { return m_Intersection; } }
    }
}
