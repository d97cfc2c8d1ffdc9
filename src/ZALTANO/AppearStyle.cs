/*
 * Flags, each a distinct power of two, so styles combine with bitwise OR.
 */
using System;

namespace ZALTANO
{
[System.FlagsAttribute]
	public enum AppearStyle : int
	{
		XScale=1, 
		YScale=2, 
		Alpha=4, 
		XPos=8, 
		YPos=16,
	}
}
