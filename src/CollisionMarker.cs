/*
 * Puts a mark on a struck Decal at the first contact point when the impact is hard enough.
 */
using UnityEngine;

public class CollisionMarker : Marker {
	
	public float magnitudeThreshold = 1;
	
	void OnCollisionEnter(Collision collision)
	{
		// Squared speed: a threshold of 4 means relative speed above 2.
		if(collision.relativeVelocity.sqrMagnitude > magnitudeThreshold)
		{
			Decal decal = collision.collider.GetComponent<Decal>();
			
			if(decal)
				Mark(decal, collision.contacts[0].point);
		}
	}
}
