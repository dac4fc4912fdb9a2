/*
 * Immutable pair of long weights, start and end, set by the constructor and exposed through
 * read-only properties.
 */
namespace Seltalia.Pathfinding
{
	using System;

	[Serializable]
	public class AstarWeight
	{
		private long startweight;
		private long endweight;

		public AstarWeight(long _start, long _end, long _time)
		{
			startweight = _start;
			endweight = _end;
		}

		public long StartWeight
		{
			get
			{
				return startweight;
			}
		}

		public long EndWeight
		{
			get
			{
				return endweight;
			}
		}
	}
}
