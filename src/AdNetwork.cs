/// <summary>
/// Numbers ad networks from 1, so a default zero names no member.
/// </summary>
public enum AdNetwork : int
{
	VUNGLE = 1,
	CHARTBOOST = 2,
	ADMOB = 3,
}
