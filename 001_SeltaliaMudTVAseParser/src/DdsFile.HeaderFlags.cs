using System;

namespace Seltalia.MudTV.AseParser
{
    public partial class DdsFile
    {
        // Header flag values for writers such as TiledTextureBlit.SaveDDS; the same numbers as
        // SurfaceFlags and CapsBase.
        public const int DDSD_CAPS = 1;
        public const int DDSD_HEIGHT = 2;
        public const int DDSD_WIDTH = 4;
        public const int DDSD_PIXELFORMAT = 0x1000;
        public const int DDSD_LINEARSIZE = 0x80000;
        public const int DDSCAPS_TEXTURE = 0x1000;

        [Flags]
        private enum CapsAdditional : int
        {
            DDSCAPS2_CUBEMAP = 0x200,
            DDSCAPS2_VOLUME = 0x200000
        }
    }
}
