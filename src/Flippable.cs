/*
 * Mirrors a physics-driven object across an axis. Awake caches its anchored joints, its collider
 * polygon and its renderer children. Flip then reflects the joints, hinge limits, collision shape
 * and visuals together so they stay consistent with each other. Flip toggles both flipped and
 * direction, so two calls with the same axis restore the original layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flippable : MonoBehaviour
{
	public int direction;

	AnchoredJoint2D[] _joints;
	PolygonCollider2D _polygon;
	Collider2D _coll;
	Transform _transform;
	List<Transform> _sprites;

	Vector2[] _polygonPath;

	void Awake()
	{
		Init();
	}

	void Init()
	{
		direction = 1;
		_joints = GetComponents<AnchoredJoint2D>();
		_polygon = GetComponent<PolygonCollider2D>();
		_coll = GetComponent<Collider2D>();
		_transform = transform;
		_sprites = new List<Transform>(transform.childCount);

		if (_polygon)
		{
			_polygonPath = _polygon.points;
		}

		for (int i = 0; i < _transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			
			// Children that have their own Flippable are skipped, because a Flipper flips every
			// Flippable in its hierarchy and would otherwise flip those sprites twice.
			if (child.GetComponent<Renderer>() != null && child.GetComponent<Flippable>() == null)
				_sprites.Add(child);
		}

		FixJoints();
	}

	void FixJoints()
	{
		for (int i = 0; i < _joints.Length; i++)
		{
			AnchoredJoint2D joint = _joints[i];
			// Flip sets connected anchors by hand, so auto-configuration is turned off to keep the
			// physics engine from recomputing them.
			joint.autoConfigureConnectedAnchor = false;
		}
	}

	HingeJoint2D ReplaceHinge(HingeJoint2D hinge, JointAngleLimits2D limits)
	{
		HingeJoint2D newHinge = gameObject.AddComponent<HingeJoint2D>();

		if (hinge.useLimits)
		{
			newHinge.limits = limits;
			newHinge.useLimits = true;
		}

		newHinge.anchor = hinge.anchor;
		newHinge.connectedBody = hinge.connectedBody;
		newHinge.connectedAnchor = hinge.connectedAnchor;

		Destroy(hinge);
		return newHinge;
	}

	public bool flipped;
	public void Flip(Vector2 dir)
	{
		flipped = !flipped;

		Helper.FlipTransform(_transform,dir,false);

		direction *= -1;

		for (int i = 0; i < _joints.Length; i++)
		{
			AnchoredJoint2D joint = _joints[i];
			joint.connectedAnchor = Vector2.Reflect(joint.connectedAnchor,dir);
			joint.anchor = Vector2.Reflect(joint.anchor,dir);
			
			HingeJoint2D hinge = joint as HingeJoint2D;
			if (hinge && hinge.useLimits)
			{
				// Mirroring negates the range and swaps its ends: limits of min -30 and max 60
				// become min -60 and max 30.
				hinge.limits = new JointAngleLimits2D
				{ 
					min = hinge.limits.max * -1, 
					max = hinge.limits.min * -1
				};
			}
		}

		if (_polygon != null)
		{
			for (int i = 0; i < _polygon.points.Length; i++)
			{
				// _polygonPath keeps the reflected points between calls, so each flip builds on
				// the one before it.
				_polygonPath[i] = Vector2.Reflect(_polygonPath[i],dir);
			}
			_polygon.SetPath(0, _polygonPath);
		}

		if (_coll != null)
		{
			_coll.offset = Vector2.Reflect(_coll.offset,dir);
		}

		for (int i = 0; i < _sprites.Count; i++)
        {
           Helper.FlipTransform(_sprites[i],dir,true);
        }
	}
}
