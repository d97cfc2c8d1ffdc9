/*
 * Signs match Direction's: -1 disables after reverse play, 1 after forward, 0 never.
 */
namespace AnimationOrTween
{
public enum DisableCondition : int
	{
		DisableAfterReverse=-1, 
		DoNotDisable=0, 
		DisableAfterForward=1,
	}
}
