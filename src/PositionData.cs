/*
 * Snapshots a Transform's parent and local placement so they can be written back later. The base
 * constructor records the parent and calls Save, and each subclass chooses which local values it
 * keeps and how Restore applies them. The rigidbody variants also zero the body's velocities on
 * Restore, so a restored object does not keep moving.
 */
using UnityEngine;

public abstract class PositionData
{
	public Transform parent;
	public Transform target;

	public abstract void Restore();
    public abstract void Save();

    public PositionData(Transform target)
	{
		this.target = target;
		parent = target.parent;
		Save();
	}

	/// <summary>
	/// The parent is captured only at construction and Restore does not reparent, so call this
	/// before Restore when the object was moved under another parent.
	/// </summary>
	public void RestoreParent()
	{
		target.SetParent(parent);
	}
}

public sealed class PositionData2 : PositionData
{
	/// <summary>
	/// Only x and y are kept, so Restore sets local z to 0.
	/// </summary>
	public Vector2 localPos;
	public Vector3 localEuler;

	public PositionData2(Transform target) : base(target) { }

	public override void Restore()
	{
		target.localPosition = localPos;
		target.localEulerAngles = localEuler;
	}

	public override void Save()
	{
		localEuler = target.localEulerAngles;
        localPos = target.localPosition;
	}
}

public class PositionData3 : PositionData
{
    public Vector3 localPos;
    public Quaternion localRotation;

    public PositionData3(Transform target) : base(target) { }

    public override void Restore()
    {
        target.localPosition = localPos;
        target.localRotation = localRotation;
    }

    public override void Save()
    {
        localRotation = target.localRotation;
        localPos = target.localPosition;
    }
}

public sealed class RigidbodyPosition : PositionData3
{
	Rigidbody body;

	public RigidbodyPosition(Rigidbody target)
		: base(target.transform)
	{
		body = target;
        Save();
	}

	public override void Restore()
	{
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
        base.Restore();
	}
}

public class Rigidbody2DPosition : PositionData3
{
    Rigidbody2D body;

    public Rigidbody2DPosition(Rigidbody2D target, Transform transform) : base(transform)
    {
        body = target;
        Save();
    }

    public override void Restore()
    {
        body.velocity = Vector2.zero;
        body.angularVelocity = 0;
        base.Restore();
    }
}
