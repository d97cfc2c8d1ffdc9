using UnityEngine;

public static class ColliderUtility {
    /// <summary>
    /// Each axis between min and max in size, with a random sign.
    /// </summary>
    public static Vector3 RandomVector3(float min, float max) {
        return new Vector3(RandomSigned(min, max), RandomSigned(min, max), RandomSigned(min, max));
    }

    /// <summary>
    /// A flat (y 0) vector of the given length in a random direction.
    /// </summary>
    public static Vector3 RandomDirection(float length) {
        float angle = Random.Range(0f, Mathf.PI * 2f);
        return new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * length;
    }

    private static float RandomSigned(float min, float max) {
        return Random.Range(min, max) * (Random.value < 0.5f ? -1 : 1);
    }
}
