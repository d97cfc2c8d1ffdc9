/*
 * Drives a list of WUIElements and runs in edit mode as well. Awake calls Init on each element.
 * Every frame, Update turns mouse and touch input into touch phases for the elements under the
 * pointer, then calls UpdateElement on every element.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class WUILayout : MonoBehaviour {

	[SerializeField]
	private List<WUIElement> elements;
	public bool doLayout;

	private Camera cam;
	private Collider2D[] cachedColliders = new Collider2D[10];
	void Awake()
	{
		cam = Camera.main;
		for(int i = 0 ; i < elements.Count; ++i)
		{
			elements[i].Init();
		}
	}

	void Update()
	{
		ListenEvents();
		for(int i = 0 ; i < elements.Count; ++i)
		{
			elements[i].UpdateElement();
		}
	}

	void CheckOverlap(Vector2 point, TouchPhase phase)
	{
		// Only the first 10 colliders at the point are reported, because the cached array holds 10
		// entries.
		int count = Physics2D.OverlapPointNonAlloc(point,cachedColliders);

		for(int j = 0 ; j < count ; ++j)
		{
			GameObject touchedGO = cachedColliders[j].gameObject;
			for(int i = 0 ; i < elements.Count; ++i)
			{
				WUIElement element = elements[i];
				if(element.gameObject == touchedGO)
				{
					element.RaiseTouchEvent(phase);
				}
			}
		}
	}

	void ListenEvents()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 point = cam.ScreenToWorldPoint(Input.mousePosition);
			CheckOverlap(point, TouchPhase.Began);
		}
		if(Input.GetMouseButtonUp(0))
		{
			// a press ends wherever the button is released, on its element or off it
			for(int i = 0 ; i < elements.Count; ++i)
			{
				if(elements[i].isTouching) elements[i].RaiseTouchEvent(TouchPhase.Ended);
			}
		}

		int count = Input.touchCount;

		for(int i = 0 ; i < count; ++i)
		{
			Touch touch = Input.GetTouch(i);
			// Stationary touches are skipped, so a held finger produces no event until it moves,
			// ends or is cancelled.
			if( touch.phase == TouchPhase.Began ||
			    touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Moved)
			{
				CheckOverlap(cam.ScreenToWorldPoint(touch.position),touch.phase);
			}
		}
	}
}
