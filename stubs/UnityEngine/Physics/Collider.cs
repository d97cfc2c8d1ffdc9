// Stand-in for UnityEngine.Collider, BoxCollider and SphereCollider: shapes placed by their
// transform (position, rotation, lossy scale). Physics queries and PhysicsWorld's contacts use
// them; bounds is the world AABB of the rotated shape (empty when disabled or inactive, as in Unity).

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Collider() { PhysicsWorld.Add(this); }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get { return enabled && gameObject.activeInHierarchy ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero); }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        /// <summary>The nearest point of the shape to p (p itself when inside).</summary>
        internal virtual Vector3 Closest(Vector3 p) { return WorldBounds().ClosestPoint(p); }

        /// <summary>Distance along a normalized ray to where it enters the shape, and the normal there.</summary>
        internal virtual bool Hit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Bounds b = WorldBounds();
            return PhysicsWorld.Slab(origin, dir, b.min, b.max, out distance, out normal);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            Vector3 h = size * 0.5f;
            return Bounds.OfBox(-h, h, p => transform.TransformPoint(center + p), transform.TransformPoint(center));
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p) - center, h = size * 0.5f;
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return transform.TransformPoint(l + center);
        }

        // The ray taken into the box's own axes, where the box is a plain slab test.
        internal override bool Hit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Vector3 o = transform.InverseTransformPoint(origin);
            Vector3 d = transform.InverseTransformPoint(origin + dir) - o;
            Vector3 h = size * 0.5f;
            if (!PhysicsWorld.Slab(o, d, center - h, center + h, out distance, out normal)) return false;
            normal = transform.TransformDirection(normal);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override Bounds WorldBounds() { return new Bounds(worldCenter, Vector3.one * (2f * worldRadius)); }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = worldCenter, d = p - c;
            float r = worldRadius;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }

        internal override bool Hit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Vector3 c = worldCenter, m = origin - c;
            float r = worldRadius, b = Vector3.Dot(m, dir), q = Vector3.Dot(m, m) - r * r, disc = b * b - q;
            distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
            normal = (origin + dir * distance - c).normalized;
            return q > 0f && disc >= 0f && distance >= 0f;
        }
    }
}
