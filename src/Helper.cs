using UnityEngine;

public static class Helper {
    /// <summary>
    /// The hits of the last RaycastAll, the first ones being the live ones.
    /// </summary>
    public static RaycastHit[] RaycastCache = new RaycastHit[20];

    private static Plane _ground = new Plane(Vector3.up, Vector3.zero);

    /// <summary>
    /// The ground (y 0) point under the cursor, as a ray pointing up, so GetPoint(h) is the point
    /// h above it.
    /// </summary>
    public static Ray ProjectIsometricRay() {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float enter;
        _ground.Raycast(ray, out enter);
        return new Ray(ray.GetPoint(enter), Vector3.up);
    }

    /// <summary>
    /// The main camera's line of sight through the screen centre.
    /// </summary>
    public static Ray ProjectFPSRay() {
        Transform cam = Camera.main.transform;
        return new Ray(cam.position, cam.forward);
    }

    public static int RaycastAll(Ray ray) {
        return Physics.RaycastNonAlloc(ray, RaycastCache);
    }

    public static RaycastHit RaycastFromScreenCenter() {
        RaycastHit hit;
        Physics.Raycast(ProjectFPSRay(), out hit);
        return hit;
    }

    /// <summary>
    /// Mirrors t across the line whose normal is dir. A body (child false) stays in place and only
    /// turns, as its caller reflects its joints and collider; a child sprite also moves to its
    /// mirrored spot and flips its x scale.
    /// </summary>
    public static void FlipTransform(Transform t, Vector2 dir, bool child) {
        Vector3 euler = t.localEulerAngles;
        if (child) {
            Vector3 pos = t.localPosition;
            Vector2 mirrored = Vector2.Reflect(pos, dir);
            t.localPosition = new Vector3(mirrored.x, mirrored.y, pos.z);

            Vector3 scale = t.localScale;
            scale.x *= -1;
            t.localScale = scale;

            euler.z = 2 * Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - euler.z;
        } else {
            euler.z = -euler.z;
        }
        t.localEulerAngles = euler;
    }
}
