/*
 * Positions a sprite at a screen edge or corner and exposes pointer events for it. Init must run
 * first: it creates the three events, which stay null until then, and lays the element out.
 * UpdateElement raises onPointerStay on every frame between a Began and an Ended or Canceled
 * touch, then repeats the layout. Elements named arrowRight or arrowLeft rotate a sibling found by
 * a fixed name at 100 degrees per second while held.
 */
using UnityEngine;

public class WUIElement : MonoBehaviour  {

	public TextAnchor anchor;
	public Vector2 offset;

	public GameEvent onPointerDown{get;private set;}
	public GameEvent onPointerUp{get;private set;}
	public GameEvent onPointerStay{get;private set;}

	private bool _isTouching;
	public bool isTouching{get{return _isTouching;}}

	public void Init()
	{
		onPointerDown = new GameEvent();
		onPointerUp = new GameEvent();
		onPointerStay = new GameEvent();
		DoLayout();

		if(this.name == "arrowRight")
		{
			onPointerStay.AddListener(()=> 
				{
					transform.parent.FindChild("shit").Rotate(Vector3.forward, Time.deltaTime * 100);
				});
		}
		if(this.name == "arrowLeft")
		{
			onPointerStay.AddListener(()=> 
				{
					transform.parent.FindChild("shit").Rotate(Vector3.forward, Time.deltaTime * -100	);
				});
		}
			
	}

	public void UpdateElement()
	{
		if(_isTouching)
		{
			onPointerStay.RaiseEvent();
		}
		DoLayout();
	}

	/// <summary>
	/// Began and Ended or Canceled toggle isTouching; Moved and Stationary change nothing.
	/// </summary>
	public void RaiseTouchEvent(TouchPhase phase)
	{
		Debug.Log(string.Format("{0}" ,phase) );
		switch(phase)
		{
			case TouchPhase.Began:
				onPointerDown.RaiseEvent();
				_isTouching = true;
				break;
			case TouchPhase.Stationary:
				break;
			case TouchPhase.Moved:
				break;
			case TouchPhase.Canceled:
				onPointerUp.RaiseEvent();
				_isTouching = false;
				break;
			case TouchPhase.Ended:
				onPointerUp.RaiseEvent();
				_isTouching = false;
				break;
		}

	}

	/// <summary>
	/// Half sizes are in world units, from the sprite's pixel rect divided by pixelsPerUnit and
	/// multiplied by the absolute scale, so the sprite's edge sits offset units inside the screen
	/// edge. For example, a 128-pixel-wide sprite at 100 per unit has a halfWidth of 0.64; with a
	/// screen half width of 5 and offset.x 0.2, UpperLeft gives an x of -4.16. Centre anchors leave
	/// that axis as it is.
	/// </summary>
	public void DoLayout()
	{

		Sprite sprite = this.GetComponent<SpriteRenderer>().sprite;
		float halfWidth = (sprite.rect.width/sprite.pixelsPerUnit) / 2f;
		float halfHeight = (sprite.rect.height/sprite.pixelsPerUnit)/2F;

		halfWidth *= Mathf.Abs(transform.localScale.x);
		halfHeight *= Mathf.Abs(transform.localScale.y);

		Vector2 _screenSize = Camera.main.GetSize() / 2f;

		Vector3 localPosition = transform.localPosition;

		switch (anchor)
		{
			case TextAnchor.UpperLeft:
				localPosition.x = -_screenSize.x + halfWidth + offset.x;
				localPosition.y = _screenSize.y - halfHeight - offset.y;
				break;
			case TextAnchor.UpperCenter:
				break;
			case TextAnchor.UpperRight:
				localPosition.x = _screenSize.x - halfWidth - offset.x;
				localPosition.y = _screenSize.y - halfHeight - offset.y;
				break;
			case TextAnchor.MiddleLeft:
				localPosition.x = -_screenSize.x + halfWidth + offset.x;
				break;
			case TextAnchor.MiddleCenter:
				break;
			case TextAnchor.MiddleRight:
				localPosition.x = _screenSize.x - halfWidth - offset.x;
				break;

			case TextAnchor.LowerLeft:
				localPosition.x = -_screenSize.x + halfWidth + offset.x;
				localPosition.y = -_screenSize.y + halfHeight + offset.y;
				break;
			case TextAnchor.LowerCenter:
				localPosition.y = -_screenSize.y + halfHeight + offset.y;
				break;
			case TextAnchor.LowerRight:
				localPosition.y = -_screenSize.y + halfHeight + offset.y;
				localPosition.x = _screenSize.x - halfWidth - offset.x;
				break;
		}
		transform.localPosition = localPosition;
	}
}
