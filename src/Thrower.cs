/*
 * On each left mouse press, spawns a copy of the projectile rigidbody and pushes it with force.
 * With followMouse set, it fires from the cursor along the camera ray; otherwise it fires from
 * this object along its forward axis.
 */
using UnityEngine;

public class Thrower : MonoBehaviour {
    public Rigidbody projectile;

    public bool followMouse;

    public float force = 1000f;

	void Update()
    {
        if (followMouse)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Input.GetMouseButtonDown(0))
            {
                // GetPoint(0) is the ray origin, which is the cursor's position on the camera's
                // near plane.
                transform.position = ray.GetPoint(0);

                Rigidbody clone;
                clone = Instantiate(projectile, transform.position, transform.rotation);
                clone.gameObject.SetActive(true);

                // Add velocity to the bullet
                clone.AddForce(ray.direction * force);
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            Rigidbody clone;
            clone = Instantiate(projectile, transform.position, transform.rotation);

            // Add velocity to the bullet
            clone.AddForce(transform.TransformDirection(Vector3.forward) * force);
        }
	}
}
