/*
 * Holds only layout constants for a stress display. The whole control is 76 by 36, the bar is 64
 * by 24 and the indicator 12 by 12, with X offsets of 3 for the bar and 6 for the indicator.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    public class StressIndicator
	{
        private const int HEIGHT = 36;
        private const int WIDTH = 76;

        public const int STRESSBAR_WIDTH = 64;
        public const int STRESSBAR_HEIGHT = 24;
        public const int STRESSBAR_XOFFSET = 3;
        public const int INDICATOR_WIDTH = 12;
        public const int INDICATOR_HEIGHT = 12;
        public const int INDICATOR_XOFFSET = 6;

        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);
        public static readonly Size STRESSBAR_SIZE = new Size(STRESSBAR_WIDTH, STRESSBAR_HEIGHT);
        public static readonly Size INDICATOR_SIZE = new Size(INDICATOR_WIDTH, INDICATOR_HEIGHT);
	}
}
