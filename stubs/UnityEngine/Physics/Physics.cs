// Stand-in for UnityEngine.Physics and RaycastHit: gravity, the layer collision matrix and the
// queries the game makes (overlaps, ray and sphere casts). Queries see enabled colliders on objects
// active in the scene (not prefabs), triggers included; hits come in the scene's creation order,
// casts test each collider's shape (boxes in their own axes, spheres exactly) and miss colliders
// the ray starts inside, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        public Transform transform
        {
            get
            {
                Rigidbody rb = rigidbody;
                return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly int[] s_ignored = new int[32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { s_ignored[layer1] |= 1 << layer2; s_ignored[layer2] |= 1 << layer1; }
            else { s_ignored[layer1] &= ~(1 << layer2); s_ignored[layer2] &= ~(1 << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_ignored[layer1] & (1 << layer2)) != 0; }

        // --- Overlaps ---

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            return Fill(Overlap(c => (c.Closest(position) - position).sqrMagnitude <= radius * radius, layerMask), results);
        }

        /// <summary>Tests the colliders' bounds against the bounds of the turned query box.</summary>
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = AllLayers)
        {
            Bounds box = Bounds.OfBox(-halfExtents, halfExtents, p => center + orientation * p, center);
            return Fill(Overlap(c => c.WorldBounds().Intersects(box), layerMask), results);
        }

        static List<Collider> Overlap(Func<Collider, bool> test, int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in PhysicsWorld.Colliders(layerMask))
                if (test(c)) list.Add(c);
            return list;
        }

        /// <summary>Copies what fits of found into results (Physics2D's NonAlloc query too); the count copied.</summary>
        internal static int Fill<T>(List<T> found, T[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        // --- Rays ---

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit h in Cast(origin, direction, 0f, maxDistance, layerMask))
                if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
            return found;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask), results);
        }

        /// <summary>Every collider the sphere meets along the ray (the collider's bounds grown by the radius).</summary>
        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask), results);
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (Collider c in PhysicsWorld.Colliders(layerMask))
            {
                float d;
                Vector3 n;
                bool hit;
                if (radius > 0f)
                {
                    Bounds b = c.WorldBounds();
                    b.Expand(2f * radius);
                    hit = PhysicsWorld.Slab(origin, dir, b.min, b.max, out d, out n);
                }
                else hit = c.Hit(origin, dir, out d, out n);
                if (!hit || d > maxDistance) continue;
                Vector3 p = origin + dir * d;
                if (radius > 0f) p = c.Closest(p);
                hits.Add(new RaycastHit { m_Collider = c, point = p, normal = n, distance = d });
            }
            return hits;
        }
    }
}
