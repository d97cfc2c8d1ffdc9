/*
 * Each time maxRate seconds of accumulated time pass, this finds colliders inside a sphere around
 * the object. Each one carrying a Decal is marked at the point of its bounds nearest the sphere's
 * center.
 */
using UnityEngine;

public class SpherecastMarker : Marker
{
    public bool useColliderBounds;

    public float _radius = 1f;
    public float radiusOffset = 0.001f;
    public float radius
    {
        get
        {
            // With useColliderBounds, the radius is the length of the collider's world extents;
            // for example, extents (1, 2, 2) give 3 plus the offset.
            return useColliderBounds ? _collider.bounds.extents.magnitude + radiusOffset : _radius + radiusOffset;
        }
    }

    float _t;
    public float maxRate = 0.1f;
    /// <summary>
    /// Fixed buffer: OverlapSphereNonAlloc fills at most 10 entries per check.
    /// </summary>
    Collider[] _colliderCache = new Collider[10];

    void FixedUpdate()
    {
        _t += Time.deltaTime;

        if(_t >= maxRate)
        {
            var pos = _cachedTransform.position;
            var numFound = Physics.OverlapSphereNonAlloc(pos, radius, _colliderCache);

            for (int i = 0; i < numFound; i++)
            {
                var collider = _colliderCache[i];
                var decal = collider.GetComponent<Decal>();

                if (decal)
                    Mark(decal, collider.ClosestPointOnBounds(pos));
            }

            _t = 0f;
        }
    }
}
