/*
 * Holds cached transform, rigidbody and renderer references for a bullet, filled in by Init before
 * use.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

    public Transform cachedTransform;
    public Rigidbody body;
    public MeshRenderer rend;
    public bool exploded = false;

    private bool canHit = false;

    public void Init() {
        rend = GetComponent<MeshRenderer>();
        cachedTransform = transform;
        body = GetComponent<Rigidbody>();
    }
}
