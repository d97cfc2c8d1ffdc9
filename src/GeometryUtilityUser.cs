using UnityEngine;

public static class GeometryUtilityUser {
    /// <summary>
    /// Fills the caller's array with the camera's six frustum planes.
    /// </summary>
    public static void CalculateFrustumPlanes(Camera camera, ref Plane[] planes) {
        Plane[] current = GeometryUtility.CalculateFrustumPlanes(camera);
        for (int i = 0; i < planes.Length; i++) {
            planes[i] = current[i];
        }
    }
}
