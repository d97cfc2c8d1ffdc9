/*
 * A pickup of one of three kinds, animated each frame from the player position. While active and
 * not picked up, a squared planar distance under 3 starts the pickup: a sound plays, a rigid body
 * is frozen, coins and hearts are parented to the main camera and the local start point is stored.
 * _curveValue then grows by deltaTime times animationSpeed and drives position, spin or scale
 * until it reaches 1. At that point OnPickUp runs and the object is hidden at
 * EnvironmentManager.hiddenPos. reset returns it to an inactive, unparented state for reuse.
 */
using UnityEngine;

public class Coin : EnvironmentObject {
	public enum Type{
		Coin,
		SuperPower,
		Heart,
	}
	public const float HEIGHT = 1f;
	public bool isPickedUp{get;set;}
	
	public float animationSpeed = 1f;
	
	public float magnetForce = 10;
	
	public AnimationCurve pickupCurve;
	
	public Rigidbody body;
	
	protected float _curveValue;

	private bool inited;
	public bool isRigid;

	private Vector3 pickedSpot;

	public Type type;
	
	public override void Init ()
	{
		// The inited guard makes repeat calls, such as from reset, do nothing after the first.
		if(!inited){
			inited = true;
			base.Init();
			isActive = false;
			body = GetComponent<Rigidbody>();
		}
	}

	public void SetInnactiveForTime(float t) 
	{
		isActive = false;
		// Invoke calls SetActive by name after t seconds.
		Invoke("SetActive", t);
	}

	private void SetActive()
	{
		isActive = true;
	}
	
	public void reset()
	{
		if(!inited){
			Init ();
		}
		isActive = false;
		isPickedUp = false;
		isVisible = false;
		_curveValue = 0;
		cachedTransform.SetParent(null);
	}
	
	public virtual void OnPickUp()
	{
		if(type == Type.Coin){
			Game.PickUpCoin(this);
		}
	}
	
	public virtual void Animate(Vector3 playerPos)
	{if(!isActive) return;
		
		var pos = cachedTransform.position;
		
		// Only x and z count, so height does not affect range; the value is squared, so 3 means a
		// radius of about 1.73.
		float distance = (new Vector2(playerPos.x, playerPos.z) - new Vector2(pos.x, pos.z)).SqrMagnitude();
		
		if(isPickedUp)
		{
			// With animationSpeed 1 the flight takes about one second; with 2, about half a
			// second.
			_curveValue += Time.deltaTime * animationSpeed;

			if(type == Type.Coin){
				cachedTransform.localPosition = Vector3.Lerp(pickedSpot, Game.Environment.coinSpot, _curveValue);
				cachedTransform.Rotate(new Vector3(0,0, Time.deltaTime * 700f));
				cachedTransform.localScale = Vector3.Lerp(Vector3.one, new Vector3(2,2,2), _curveValue);
			}else if(type == Type.SuperPower){
				cachedTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, _curveValue);
			}else if(type == Type.Heart){
				cachedTransform.localPosition = Vector3.Lerp(pickedSpot, Game.Environment.heartSpot, _curveValue);
				cachedTransform.Rotate(new Vector3(0,0, Time.deltaTime * 700f));
			}
			if(_curveValue >= 1)
			{
				isActive = false;
				OnPickUp();
				isVisible = false;
				cachedTransform.position = EnvironmentManager.hiddenPos;
				cachedTransform.localScale = Vector3.one;
				if(type == Type.Coin || type == Type.Heart){
					cachedTransform.SetParent(null);
				 	Game.UI.ScaleUpCoinText();
				}
			}
		}
		else
		{		
			if(distance < 3)
			{
				isPickedUp = true;
				if(type == Type.Coin){
					Game.Sound.Play(Game.Sound.coin, 0.5f);
				}else if(type == Type.Heart){
					Game.Sound.Play(Game.Sound.heartSound, 1);
				}
				if(isRigid){
					body.isKinematic = true;
				}
				if(type == Type.Coin || type == Type.Heart){
					cachedTransform.SetParent(Camera.main.transform);
				}
				pickedSpot = cachedTransform.localPosition;
			}
			
			if(distance < 15)
			{
				playerPos.y = 3;
			}
		}
		
	}
}
