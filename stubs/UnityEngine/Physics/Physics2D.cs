// Stand-in for the 2D physics the loose components use: Rigidbody2D (velocity and angular velocity
// in degrees/s moved into the transform at each fixed step; no gravity or forces, which nothing
// gives them), Collider2D and PolygonCollider2D (world AABB in x, y), the 2D joints (settings only,
// they hold nothing) and Physics2D's point and circle queries against the colliders' bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [field: NonSerialized] public Vector2 velocity { get; set; }
        [field: NonSerialized] public float angularVelocity { get; set; }

        public Rigidbody2D() { PhysicsWorld.Add(this); }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public Collider2D() { PhysicsWorld.Add(this); }

        public Bounds bounds
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return new Bounds(Vector3.zero, Vector3.zero);
                Bounds b = new Bounds(transform.TransformPoint(offset), Vector3.zero);
                Vector2[] shape = LocalShape();
                if (shape != null)
                    foreach (Vector2 p in shape) b.Encapsulate(transform.TransformPoint(p + offset));
                Vector3 c = b.center, s = b.size;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(s.x, s.y, 0f));
            }
        }

        internal virtual Vector2[] LocalShape() { return null; }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] m_points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        /// <summary>The first path; a copy, as Unity gives.</summary>
        public Vector2[] points
        {
            get { return (Vector2[])m_points.Clone(); }
            set { m_points = (Vector2[])value.Clone(); }
        }

        /// <summary>One path is kept: SetPath(0, ...) replaces the points.</summary>
        public void SetPath(int index, Vector2[] points) { if (index == 0) this.points = points; }

        internal override Vector2[] LocalShape() { return m_points; }
    }

    public struct JointAngleLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public bool useLimits { get; set; }
        public JointAngleLimits2D limits { get; set; }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point)
        {
            List<Collider2D> found = Find(point, 0f);
            return found.Count > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point) { return Find(point, 0f).ToArray(); }

        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results) { return Physics.Fill(Find(point, 0f), results); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return Find(point, radius).ToArray(); }

        // Colliders on the default raycast layers whose bounds come within radius of the point.
        static List<Collider2D> Find(Vector2 point, float radius)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in PhysicsWorld.Colliders2D(Physics.DefaultRaycastLayers))
            {
                Bounds b = c.bounds;
                Vector2 d = point - (Vector2)b.ClosestPoint(new Vector3(point.x, point.y, b.center.z));
                if (d.sqrMagnitude <= radius * radius) list.Add(c);
            }
            return list;
        }
    }
}
