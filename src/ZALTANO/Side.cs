/*
 * Same four sides and values as the global Side, in its own namespace.
 */
namespace ZALTANO
{
public enum Side : int
	{
		Top=0, 
		Bottom=1, 
		Left=2, 
		Right=3,
	}
}
