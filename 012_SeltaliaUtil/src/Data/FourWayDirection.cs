/*
 * Four directions counterclockwise from East, numbered 0 to 3.
 */
namespace Seltalia.Util.Data
{
	public enum FourWayDirection
	{
		East,
		North,
		West,
		South
	}
}
