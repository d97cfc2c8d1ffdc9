/*
 * Lets the mouse grab a rigidbody and pull it through a spring. Every frame Update moves the hook
 * body under the cursor in the way the mode sets. Pressing either button calls Hook, which links
 * the hook's SpringJoint to the nearest hit rigidbody at the hit point. While dragging, a rope
 * quad is stretched between that anchor and the hook; otherwise the rope shrinks away. Releasing
 * either button detaches the body.
 */
using UnityEngine;
using System.Collections.Generic;
public class Dragger : MonoBehaviour
{
	public enum Mode{Isometris, FPS, Perspective}
	public Mode mode;
	[SerializeField]
	private Rigidbody _hook;
	private float distance;
	private SpringJoint _spring;
	public Transform rope;
	public Transform arrowHead;
	private Mesh ropeMesh;
	private List<Vector3> ropeVertices;
	private Transform draggedTransform;
	private Vector3 dragStartPoint;
	private Vector3 pressedMouse;
	private Vector3 hookNormal;
	private bool dragging = false;
	/// <summary>
	/// Copies the rope vertices once so Update can rewrite the first four in place. The mesh must
	/// have at least four vertices.
	/// </summary>
	void Awake(){
		_spring = _hook.GetComponent<SpringJoint>();
		ropeMesh = rope.GetComponent<MeshFilter>().mesh;
		ropeVertices = new List<Vector3>(ropeMesh.vertices);
		ropeMesh.MarkDynamic();
	}
	private void OnDrawGizmos(){
		if(draggedTransform){
			Gizmos.DrawSphere(draggedTransform.TransformPoint(_spring.connectedAnchor), .1f);
		}
	}
	void Update()
	{
		Vector3 hitPoint = new Vector3();
		Ray ray = new Ray();
		switch(mode)
		{
		case Mode.Isometris:
			ray = Helper.ProjectIsometricRay();
			// The hook moves by however far the cursor's point at the grab depth has moved since
			// the press. For example, press point (2,0,0) and current point (3,0,0) give draggedTo
			// (-1,0,0), so the hook sits at dragStartPoint plus (1,0,0).
			Vector3 draggedTo = pressedMouse - ray.GetPoint(distance);
			hitPoint = dragStartPoint - draggedTo;
			_hook.MovePosition(hitPoint);
			break;
		case Mode.FPS:
			ray = Helper.ProjectFPSRay();
			_hook.MovePosition(ray.GetPoint(distance));
			break;
		case Mode.Perspective:
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			int hits = Helper.RaycastAll(ray);
			float minDist = float.MaxValue;
			// If the ray hits nothing, the hook goes 5 units along the ray, flattened to y 0.
			// Otherwise the nearest hit wins.
			hitPoint = ray.GetPoint(5);
			hitPoint.y = 0;
			for(int i = 0;i<hits;i++){
				if(Helper.RaycastCache[i].distance < minDist){
					minDist = Helper.RaycastCache[i].distance;
					hitPoint = Helper.RaycastCache[i].point;
				}
			}
			_hook.MovePosition(hitPoint);
			break;
		}
		if(Input.GetMouseButtonDown(0)){
			Hook(ray);
		}
		if(Input.GetMouseButtonDown(1)){
			Hook(ray);
		}
		if(dragging){
			// Vertices 0 and 2 sit at the object end and 1 and 3 at the hook end. The normal
			// offset gives the quad its width.
			Vector3 ropeEnd = draggedTransform.TransformPoint(_spring.connectedAnchor);
			Vector3 localRopeEnd = rope.InverseTransformPoint(ropeEnd);
			Vector3 localHookPoint = rope.InverseTransformPoint(_hook.position);
			ropeVertices[0] = localRopeEnd - hookNormal;
			ropeVertices[2] = localRopeEnd + hookNormal;
			ropeVertices[3] = localHookPoint - hookNormal;
			ropeVertices[1] = localHookPoint + hookNormal;
			
			ropeMesh.SetVertices(ropeVertices);
			ropeMesh.RecalculateNormals();
			ropeMesh.RecalculateBounds();
		}else if(rope.localScale.x > 0){
			// The target scale is slightly negative, so the x > 0 check ends the lerp instead of
			// creeping toward zero forever.
			rope.localScale = Vector3.Lerp(rope.localScale, new Vector3(-.1f,-.1f,-.1f), Time.deltaTime*10);
		}
		// Releasing either button frees the body, even if the other button is still held.
		if(Input.GetMouseButtonUp(0)){
			_spring.connectedBody = null;
			dragging = false;
		}
		if(Input.GetMouseButtonUp(1)){
			_spring.connectedBody = null;
			dragging = false;
		}
	}
	/// <summary>
	/// Takes the closest hit from the shared RaycastCache. A drag starts only when the hit
	/// collider's own GameObject has a Rigidbody.
	/// </summary>
	void Hook(Ray ray){
		int hits = Helper.RaycastAll(ray);
		if(hits > 0){
			RaycastHit hit = new RaycastHit();
			hit.distance = float.MaxValue;
			for(int i = 0; i < hits; i++){
				if(hit.distance > Helper.RaycastCache[i].distance){
					hit = Helper.RaycastCache[i];
				}
			}
			Rigidbody hitBody = hit.collider.GetComponent<Rigidbody>();
			if(hitBody)
			{
				rope.localScale = new Vector3(1,1,1);
				dragStartPoint = hit.point;
				draggedTransform = hit.transform;
				dragging = true;
				_hook.position = hit.point;
				// Isometric mode uses the hit height as the ray depth and other modes use the hit
				// distance. pressedMouse is the point that Update's isometric branch later
				// subtracts from.
				distance = mode == Mode.Isometris ? hit.point.y : hit.distance;
				pressedMouse = mode == Mode.Isometris ? Helper.ProjectIsometricRay().GetPoint(distance) : Helper.RaycastFromScreenCenter().point;
				_spring.connectedBody = hitBody;
				_spring.connectedAnchor = draggedTransform.InverseTransformPoint(hit.point);
				// At a fifth of unit length, the normal sets half the rope's width.
				hookNormal = hit.normal / 5;
			}
		}
	}
}
