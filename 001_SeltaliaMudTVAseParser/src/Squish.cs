
/*
 * Wraps the native squish library's single-block DXT compression and decompression through
 * P/Invoke. The pointer overloads pass straight through. The array overloads allocate the output
 * buffer at the size the flags call for, and they pin both arrays with fixed so the garbage
 * collector cannot move them during the native call. One call handles one 4x4 block, which is 16
 * RGBA pixels or 64 bytes on the uncompressed side.
 */
namespace Seltalia.MudTV.AseParser
{
    /// <summary>
    /// based upon squish compiled for c++ dll in dll\squish.cpp
    /// </summary>
    internal static class Squish
    {
        /// <summary>
        /// Flag bits passed to the native calls; only kDxt1 is tested here, to size the compressed
        /// block.
        /// </summary>
        private const int kDxt1 = (1 << 0);
        private const int kDxt3 = (1 << 1);
        private const int kDxt5 = (1 << 2);
        private const int kColourIterativeClusterFit = (1 << 8);
        private const int kColourClusterFit = (1 << 3);
        private const int kColourRangeFit = (1 << 4);
        private const int kColourMetricPerceptual = (1 << 5);
        private const int kColourMetricUniform = (1 << 6);
        private const int kWeightColourByAlpha = (1 << 7);

        private const int BLOCK_PIXELSIZE = 4;
        private const int BLOCK_BYTESIZE_DXT1 = 8;
        private const int BLOCK_BYTESIZE_DXT5 = 16;

        [System.Runtime.InteropServices.DllImport("squish", EntryPoint = "?Compress@@YAXPBEPAXH@Z")]
        private static extern unsafe int CompressEx(byte* rgba, byte* block, int flags);
        [System.Runtime.InteropServices.DllImport("squish", EntryPoint = "?Decompress@@YAXPAEPBXH@Z")]
        private static extern unsafe int DecompressEx(byte* rgba, byte* block, int flags);

        public static unsafe int Compress( byte* rgba, byte* block, int flags )
        {
            return CompressEx( rgba, block, flags );
        }

        public static unsafe int Decompress( byte* rgba, byte* block, int flags )
        {
            return DecompressEx( rgba, block, flags );
        }

        public static unsafe void Compress( byte[] rgba, out byte[] compressed, int flags )
        {
            // The rgba array must hold the full 64-byte block, because the native call reads 16
            // pixels from it.
            compressed = new byte[GetBlockStorage( flags )];
            fixed( byte* rgbaAsPtr = rgba, compressedAsPtr = compressed )
            {
                Compress( rgbaAsPtr, compressedAsPtr, flags );
            }
        }

        public static unsafe void Decompress( out byte[] rgba, byte[] compressed, int flags )
        {
            // Sixteen pixels of four bytes each.
            rgba = new byte[64];
            fixed( byte* rgbaAsPtr = rgba, compressedAsPtr = compressed )
            {
                Decompress( rgbaAsPtr, compressedAsPtr, flags );
            }
        }

        static int GetBlockStorage( int flags )
        {
            // Any flags without the kDxt1 bit count as 16-byte blocks: kDxt1 | kColourRangeFit
            // (17) gives 8, and kDxt5 (4) gives 16.
            if( ( flags & kDxt1 ) == kDxt1 ) return BLOCK_BYTESIZE_DXT1;
            return BLOCK_BYTESIZE_DXT5;
        }
    }
}
