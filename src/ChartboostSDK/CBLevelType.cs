/*
 * Five level kinds numbered from 1, so a default zero matches none.
 */
namespace ChartboostSDK
{
public enum CBLevelType : int
	{
		HIGHEST_LEVEL_REACHED=1, 
		CURRENT_AREA=2, 
		CHARACTER_LEVEL=3, 
		OTHER_SEQUENTIAL=4, 
		OTHER_NONSEQUENTIAL=5,
	}
}
