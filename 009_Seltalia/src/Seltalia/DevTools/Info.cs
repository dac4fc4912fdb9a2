/*
 * Declares Info, an empty public class in Seltalia.DevTools.
 */
namespace Seltalia.DevTools
{
	public class Info
	{
	}
}
