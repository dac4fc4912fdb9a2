/*
 * Eight directions counterclockwise from East, numbered 0 to 7.
 */
namespace Seltalia.Util.Data
{
	public enum EightWayDirection
	{
		East,
		NorthEast,
		North,
		NorthWest,
		West,
		SouthWest,
		South,
		SouthEast
	}
}
