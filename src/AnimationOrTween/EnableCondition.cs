/*
 * Three choices for a disabled target; zero, the default value, does nothing.
 */
namespace AnimationOrTween
{
public enum EnableCondition : int
	{
		DoNothing=0, 
		EnableThenPlay=1, 
		IgnoreDisabledState=2,
	}
}
