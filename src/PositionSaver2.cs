/*
 * Keeps a 2D physics object's world pose and local pose in separate slots and writes either one
 * back, clearing the Rigidbody2D's linear and angular velocity when resetRigidbody is on. Init
 * must run before any other call, and each Restore reads only what its matching Save stored.
 */
using UnityEngine;

/// <summary>
/// Need for storing positions of objects
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PositionSaver2 : MonoBehaviour 
{
	Transform _transform;
	Rigidbody2D _body;
	
	Vector3 savedPosition;
	Quaternion savedRotation;
	Vector3 savedLocalPosition;
	Quaternion savedLocalRotation;

	//Rigidbody is reseting just in simulation mode (from gameplay) because otherwise obkect just sleeping
	public bool resetRigidbody = true;
	
	public void Init () 
	{
		_transform = transform;
		_body = GetComponent<Rigidbody2D>();
		
		// With no body there is nothing to reset, so the flag is forced off and ResetRigidbody
		// never touches a null body.
		if (_body == null)
			resetRigidbody = false;
	}
	
	public void SaveWorld()
	{
		savedPosition = _transform.position;
		savedRotation = _transform.rotation;
	}
	
	public void RestoreLocal()
	{
		_transform.localRotation = savedLocalRotation;
		_transform.localPosition = savedLocalPosition;
		
		if (resetRigidbody)
			ResetRigidbody();
	}

	void ResetRigidbody()
	{
		_body.angularVelocity = 0;
		_body.velocity = Vector3.zero;
	}
	
	public void RestoreWorld()
	{
		_transform.position = savedPosition;
		_transform.rotation = savedRotation;
		
		if (resetRigidbody)
			ResetRigidbody();
	}
	
	public void SaveLocal()
	{
		savedLocalPosition = _transform.localPosition;
		savedLocalRotation = _transform.localRotation;
	}
	
}
