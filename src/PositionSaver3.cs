/*
 * Uses the same save-and-restore scheme for 3D physics objects: world and local pose are kept
 * separately, and each Restore writes its pair back and zeroes the Rigidbody's velocities when
 * resetRigidbody is on. Init caches the Transform and body and must come before every other call.
 * The read-only properties expose the cached objects and the stored values.
 */
using UnityEngine;

/// <summary>
/// Need for storing positions of objects
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class PositionSaver3 : MonoBehaviour
{
	Transform _cachedTransform;
	Rigidbody _body;
	
	Vector3 _savedPosition;
	Quaternion _savedRotation;
	Vector3 _savedLocalPosition;
	Quaternion _savedLocalRotation;

	/// <summary>
	/// These return default values until Init and the matching Save have run.
	/// </summary>
	public Transform cachedTransform { get { return _cachedTransform; } }
	public Rigidbody body { get { return _body; } }
	public Vector3 savedPosition { get { return _savedPosition; } }
	public Quaternion savedRotation { get { return _savedRotation; } }
	public Vector3 savedLocalPosition { get { return _savedLocalPosition; } }
	public Quaternion savedLocalRotation { get { return _savedLocalRotation; } }

	//Rigidbody is reseting just in simulation mode (from gameplay) because otherwise obkect just sleeping
	public bool resetRigidbody = true;
	
	public void Init () 
	{
		_cachedTransform = transform;
		_body = GetComponent<Rigidbody>();
		
		if (_body == null)
			resetRigidbody = false;
	}
	
	public void SaveWorld()
	{
		_savedPosition = _cachedTransform.position;
		_savedRotation = _cachedTransform.rotation;
	}
	
	public void RestoreLocal()
	{
		_cachedTransform.localRotation = _savedLocalRotation;
		_cachedTransform.localPosition = _savedLocalPosition;
		
		if (resetRigidbody)
			ResetRigidbody();
	}

	/// <summary>
	/// Clearing both velocities stops the body from carrying its old motion away from the restored
	/// pose.
	/// </summary>
	void ResetRigidbody()
	{
		_body.angularVelocity = Vector3.zero;
		_body.velocity = Vector3.zero;
	}
	
	public void RestoreWorld()
	{
		_cachedTransform.position = _savedPosition;
		_cachedTransform.rotation = _savedRotation;
		
		if (resetRigidbody)
			ResetRigidbody();
	}
	
	public void SaveLocal()
	{
		_savedLocalPosition = _cachedTransform.localPosition;
		_savedLocalRotation = _cachedTransform.localRotation;
	}
	
}
