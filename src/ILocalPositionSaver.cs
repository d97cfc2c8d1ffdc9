/*
 * Contract to save and restore local position and local Euler angles through settable properties.
 */
using UnityEngine;

public interface ILocalPositionSaver
{
	Vector3 savedLocalEuler { get; set; }
	Vector3 savedLocalPosition { get; set; }

	void SaveLocalPosition ();
	void RestoreLocalPosition ();
}
