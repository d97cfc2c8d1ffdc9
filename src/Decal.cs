using UnityEngine;

/// <summary>
/// A surface that markers can smudge; each smudge is taken from the DecalManager pool at poolIndex.
/// </summary>
public class Decal : MonoBehaviour {
    /// <summary>
    /// The colour particle markers paint with.
    /// </summary>
    public static Color currentGradient = Color.white;

    public int poolIndex;

    public void PlaceSmudge(Vector3 point, Color color, float size) {
        Transform smudge = DecalManager.Instance.GetPool(poolIndex).Pick();
        smudge.position = point;
        smudge.localScale = Vector3.one * size;
        smudge.GetComponent<Renderer>().material.color = color;
    }
}
