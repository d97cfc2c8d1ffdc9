/*
 * A Coin that activates the environment's power-up when picked up, and eases its scale toward one
 * while isShown is set and toward zero otherwise.
 */
using UnityEngine;

public class PowerUp : Coin 
{
	public bool isShown;

    BoxCollider box;

	public AnimationCurve jump;
    float jumpTimer;

	public override void Init()
	{
		base.Init();
		box = GetComponentInChildren<BoxCollider>(true);
	}

    public override void OnPickUp()
    {
		Game.Environment.ActivatePoweUp();
    }

	public override void Animate(Vector3 playerPos)
    {
		base.Animate(playerPos);

		Vector3 newScale = isShown? Vector3.one : Vector3.zero;

		if (cachedTransform.localScale != newScale)
		{
            // Each frame closes deltaTime*10 of the remaining gap: at 60 fps that is about 0.17,
            // so growing from 0 the scale goes 0.17, 0.31, 0.42.
            cachedTransform.localScale = Vector3.Lerp(cachedTransform.localScale, newScale, Time.deltaTime * 10);
		}
		
		// Counts as visible only while shown and while the child box's bounds are in the camera's
		// view.
		isVisible = isShown && Game.Camera.IsVisible(box.bounds);
	}
}
