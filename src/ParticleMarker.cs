/*
 * While emit is set and the primary mouse button is held, emits one particle per physics step
 * tinted with Decal.currentGradient; when a particle hits an object that has a Decal, the first
 * collision point is passed to Mark.
 */
using UnityEngine;

/// <summary>
/// Used By particle system
/// </summary>
public class ParticleMarker: Marker {
	public ParticleSystem part;
	public ParticleCollisionEvent[] collisionEvents;
	public bool emit;

	private Material mat;

	void Start()
	{
		part = GetComponent<ParticleSystem>();
        collisionEvents = new ParticleCollisionEvent[16];
		mat = GetComponent<Renderer>().sharedMaterial;
	}

	void FixedUpdate()
	{
		if (emit)
		{
			if (Input.GetMouseButton(0))
			{
				mat.color = Decal.currentGradient;
				part.Emit(1);
			}
		}
	}

	void OnParticleCollision(GameObject other)
	{
		int safeLength = part.GetSafeCollisionEventSize();
		// The buffer only grows, to the size the particle system reports as enough for every
		// event, so GetCollisionEvents is never cut short.
		if (collisionEvents.Length < safeLength) {
			collisionEvents = new ParticleCollisionEvent[safeLength];
		}

		Decal target = other.GetComponent<Decal>();
		if (target == null)
			return;

		int eventCount = part.GetCollisionEvents(other, collisionEvents);

		// Only the first event is used, and hits below y zero are ignored.
		if (eventCount > 0 && collisionEvents[0].intersection.y >= 0)
		{
			Mark(target, collisionEvents[0].intersection);
		}
	}
}
