/*
 * Base for scene objects. Init caches the transform and prepares the optional warning icon, and
 * Spawn then activates the object at a position.
 */
using UnityEngine;

public class EnvironmentObject : MonoBehaviour
{
	public bool useWarningIcon;
	public WarningIcon warningIcon;

	public virtual bool isVisible { get; protected set; }
	public virtual bool isActive { get; set; }
	Transform _cachedTransform;
	public Transform cachedTransform { get { return _cachedTransform; } }

	/// <summary>
	/// Init must run first, because cachedTransform is null until Init sets it.
	/// </summary>
	public virtual void Spawn(Vector3 pos)
	{
		gameObject.SetActive(true);
		cachedTransform.position = pos;
		isActive = true;
	}

	public virtual void Init()
	{
		_cachedTransform = transform;

		if (useWarningIcon) warningIcon.Init();
	}

	public virtual void HideWarningIcon()
	{
		warningIcon.Show(false);
	}
}
