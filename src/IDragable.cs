/*
 * Contract pairing a settable Rigidbody2D with a Drag call that takes a float gain.
 */
using UnityEngine;

public interface IDragable 
{
	Rigidbody2D body { get; set; }

	void Drag(float gain);
}
