using UnityEngine;
using System.Collections.Generic;

public static class Extensions {
    public static T Random<T>(this IList<T> list) {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static void Shuffle<T>(this IList<T> list) {
        for (int i = list.Count - 1; i > 0; i--) {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    public static T LastItem<T>(this IList<T> list) {
        return list[list.Count - 1];
    }

    /// <summary>
    /// The index after index, back to 0 past the end.
    /// </summary>
    public static int NextIndex<T>(this T[] array, int index) {
        return (index + 1) % array.Length;
    }

    /// <summary>
    /// The index before index, round to the last one before 0.
    /// </summary>
    public static int PreviousIndex<T>(this T[] array, int index) {
        return (index - 1 + array.Length) % array.Length;
    }

    public static float Remap(this float value, float from1, float to1, float from2, float to2) {
        return InterfaceUtilily.Remap(value, from1, to1, from2, to2);
    }

    public static Color SetAlpha(this Color color, float a) {
        color.a = a;
        return color;
    }

    /// <summary>
    /// The orthographic view's width and height in world units.
    /// </summary>
    public static Vector2 GetSize(this Camera camera) {
        return new Vector2(camera.orthographicSize * camera.aspect * 2, camera.orthographicSize * 2);
    }
}
