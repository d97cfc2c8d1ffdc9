/*
 * Keeps an indicator at the edge of the camera view. Init instantiates the prefab under the main
 * camera and Show toggles it. Follow moves it to the nearest point of the camera box and turns it
 * toward the target as seen from the player.
 */
using UnityEngine;

[System.Serializable]
public class WarningIcon
{
	[SerializeField]
	Transform prefab;
	Vector3 scale;
	Transform transform;
	public AnimationCurve anim;

	bool isShown;
	float _t;
	
	public Timer timer = new Timer(0.3f);
	
	public void Init()
	{
		transform = GameObject.Instantiate(prefab);
		// The mesh half-size in local scale, with z dropped, is used as a margin so the clamp
		// below keeps the whole icon inside the bounds.
		scale = Vector2.Scale(transform.GetComponentInChildren<MeshFilter>().sharedMesh.bounds.extents,transform.localScale);
		transform.SetParent(Camera.main.transform);
		transform.rotation = prefab.rotation;
		prefab.gameObject.SetActive(false);

		isShown = true;
	}
	
	public void Show(bool show)
	{
		if (isShown == show) return;

		isShown = show;
		transform.gameObject.SetActive(show);
	}

	public void Follow(Vector3 point)
	{
		if (isShown == false) return;

		EnvironmentManager env = Game.Environment;
		transform.position = env.camBox.bounds.ClosestPoint(point);

		Vector3 b = env.bounds;
		
		Vector3 pos = transform.localPosition;
		Vector3 playerPos = Game.Player.cachedTransform.position;
		float angle = InterfaceUtilily.EulerToTarget(new Vector2(playerPos.x,playerPos.z), new Vector2(point.x,point.z), false);
		// Local z is fixed at 5, which keeps the icon in front of the camera.
		transform.localPosition = new Vector3(Mathf.Clamp(pos.x,-b.x+scale.x,b.x-scale.x),Mathf.Clamp(pos.y,-b.y+scale.y,b.y-scale.y),5);
		Vector3 euler = transform.localEulerAngles;
		euler.z = angle + 90;
		transform.localEulerAngles = euler;
	}
}
