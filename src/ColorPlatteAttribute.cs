using UnityEngine;

/// <summary>
/// Editor only: shows a colour field with the project's palette.
/// </summary>
public class ColorPlatteAttribute : PropertyAttribute {
}
