/*
 * Three status bar behaviors; zero, the default value, is Ignore.
 */
namespace ChartboostSDK
{
public enum CBStatusBarBehavior : int
	{
		Ignore=0, 
		RespectButtons=1, 
		Respect=2,
	}
}
