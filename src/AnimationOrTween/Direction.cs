/*
 * Tween play directions as signed ints: -1 reverses, 1 plays forward, 0 toggles.
 */
namespace AnimationOrTween
{
public enum Direction : int
	{
		Reverse=-1, 
		Toggle=0, 
		Forward=1,
	}
}
