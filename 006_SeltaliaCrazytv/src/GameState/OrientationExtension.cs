/*
 * Turns a degree value into an Orientation and also accepts the negative forms, so -90 gives
 * Twoseventy; any other value, such as 45, throws.
 */
using System;
namespace Seltalia.Crazytv.GameState
{
	public static class OrientationExtension
	{
		public static Orientation GetOrientation(this int self)
		{
			switch (self)
			{
				case -360: case 0: case 360:
					return Orientation.Zero;
				case -270: case 90:
					return Orientation.Ninety;
				case -180: case 180:
					return Orientation.Oneeighty;
				case -90: case 270:
					return Orientation.Twoseventy;
				default:
					throw new Exception("couldn't convert from int " + self + " to Orientation-Enum. the value must be 0, 90, 180 or 270");
			}
		}
	}
}
