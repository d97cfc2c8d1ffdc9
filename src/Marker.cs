using UnityEngine;

/// <summary>
/// Leaves a smudge of its colour and size on the Decal surfaces it touches; the subclasses decide
/// when.
/// </summary>
public class Marker : MonoBehaviour {
    public Color color = Color.black;
    public float size = 1f;

    protected Transform _cachedTransform;
    protected Collider _collider;

    void Awake() {
        _cachedTransform = transform;
        _collider = GetComponent<Collider>();
    }

    public void Mark(Decal decal, Vector3 point) {
        decal.PlaceSmudge(point, color, size);
    }
}
