/// <summary>
/// Axis choices; XY is 2 and Z is 3, so values aren't vector component indices.
/// </summary>
public enum Axis : int
{
	X = 0,
	Y = 1,
	XY = 2,
	Z = 3,
}
