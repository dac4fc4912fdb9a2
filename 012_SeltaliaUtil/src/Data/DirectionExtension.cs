/*
 * Turns direction values into radians: the integer value times π/2 for four-way, π/4 for
 * eight-way.
 */
using System;

namespace Seltalia.Util.Data
{
	public static class DirectionExtension
	{
		public static float ToRadians(this FourWayDirection self)
		{
			return (float)(Math.PI / 2f) * (int)self;
		}

		public static float ToRadians(this EightWayDirection self)
		{
			return (float)(Math.PI / 4f) * (int)self;
		}
	}
}
