/*
 * Builds new compressed 4x4 pixel blocks from the edge pixels of neighbouring compressed blocks.
 * Each public method decompresses its neighbour blocks into 64-byte scratch buffers, substituting
 * zeros for any null block. It then assembles a 16-pixel block by copying edge pixels and
 * recompresses the result into outBlock with the same flags. The scratch buffers are instance
 * fields reused by every call, so calls on one instance must not overlap.
 */
using System;
using System.Runtime.InteropServices;

namespace Seltalia.MudTV.AseParser
{
    class BorderGenerator
    {
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe void memset(void* dest, int c, int count);

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe void memcpy(void* dest, void* src, int count);

        /// <summary>
        /// Each scratch buffer holds 16 pixels of 4 bytes, laid out as 4 rows of 16 bytes; all the
        /// pointer offsets below depend on this layout.
        /// </summary>
        private byte[] colourBufOne = new byte[4 * 16];
        private byte[] colourBufTwo = new byte[4 * 16];
        private byte[] colourBufThree = new byte[4 * 16];
        private byte[] colourBufFour = new byte[4 * 16];
        private byte[] borderBlock = new byte[4 * 16];

        /// <summary>
        /// Horizontal is tested as a bit, so Modulate, which contains it, takes the horizontal path
        /// in MakeBorderBlock.
        /// </summary>
        [Flags]
        public enum BorderType
        {
            Horizontal = (1 << 0),
            Vertical = (1 << 1),
            Modulate = (Horizontal | Vertical),
        }

        public unsafe void MakeEdgeBlock(byte* edgeBlockOne, byte* edgeBlockTwo, byte* edgeBlockThree, byte* edgeBlockFour, byte* outBlock, int flags)
        {
            // Pinning keeps the managed buffers from moving while native routines and raw pointers
            // write into them.
            fixed (byte* pColourBufOne = colourBufOne)
            fixed (byte* pColourBufTwo = colourBufTwo)
            fixed (byte* pColourBufThree = colourBufThree)
            fixed (byte* pColourBufFour = colourBufFour)
            fixed (byte* tmp = borderBlock)
            {
                // A null neighbour yields an all-zero pixel buffer instead of decoded colours.
                if (edgeBlockOne != null) Squish.Decompress(pColourBufOne, edgeBlockOne, flags);
                else memset(pColourBufOne, 0, 4 * 16);

                if (edgeBlockTwo != null) Squish.Decompress(pColourBufTwo, edgeBlockTwo, flags);
                else memset(pColourBufTwo, 0, 4 * 16);

                if (edgeBlockThree != null) Squish.Decompress(pColourBufThree, edgeBlockThree, flags);
                else memset(pColourBufThree, 0, 4 * 16);

                if (edgeBlockFour != null) Squish.Decompress(pColourBufFour, edgeBlockFour, flags);
                else memset(pColourBufFour, 0, 4 * 16);

                MakeEdgeBlock(pColourBufOne, pColourBufTwo, pColourBufThree, pColourBufFour, tmp);
                Squish.Compress(tmp, outBlock, flags);
            }
        }

        /// <summary>
        /// Output rows 0 and 1 each hold two copies of pixel 3 of the fourth buffer's top row, then
        /// two copies of pixel 0 of the second buffer's top row. Rows 2 and 3 repeat this pattern
        /// using both buffers' third rows. Only the output pointer advances per pixel, so within a
        /// row the same source pixels repeat.
        /// </summary>
        private unsafe void MakeEdgeBlock(byte* pColourOne, byte* pColourTwo, byte* pColourThree, byte* pColourFour, byte* pBorderBlock)
        {
            pColourFour += 12;

            // fill first row A D (4 pixel)
            memcpy(pBorderBlock, pColourFour, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourFour, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;

            // fill second row A D (4 pixel)
            memcpy(pBorderBlock, pColourFour, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourFour, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;

            // Adding 32 moves down two 16-byte rows: the fourth buffer goes from byte 12 to 44
            // (row 2, pixel 3), and the second from byte 0 to 32 (row 2, pixel 0).
            pColourFour += 32;
            pColourTwo += 32;

            // fill third row B C (4 pixel)               
            memcpy(pBorderBlock, pColourFour, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourFour, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;

            // fill fourth row B C (4 pixel)               
            memcpy(pBorderBlock, pColourFour, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourFour, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;
            memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;
        }

        unsafe private void MakeRed(byte* pBorderBlock)
        {
            for (int i = 0; i < 16; i++)
            {
                pBorderBlock[i * 4] = 255;
                pBorderBlock[i * 4 + 1] = 0;
                pBorderBlock[i * 4 + 2] = 0;
                pBorderBlock[i * 4 + 3] = 255;
            }
        }

        /// <summary>
        /// Follows the same decode, build and recompress sequence as MakeEdgeBlock, but from two
        /// neighbours, with type choosing the pixel layout.
        /// </summary>
        public unsafe void MakeBorderBlock(BorderType type, byte* edgeBlockOne, byte* edgeBlockTwo, byte* outBlock, int flags)
        {
            fixed (byte* pColourBufOne = colourBufOne)
            fixed (byte* pColourBufTwo = colourBufTwo)
            fixed (byte* tmp = borderBlock)
            {
                if (edgeBlockOne != null) Squish.Decompress(pColourBufOne, edgeBlockOne, flags);
                else memset(pColourBufOne, 0, 4 * 16);

                if (edgeBlockTwo != null) Squish.Decompress(pColourBufTwo, edgeBlockTwo, flags);
                else memset(pColourBufTwo, 0, 4 * 16);

                MakeBorderBlock(type, pColourBufOne, pColourBufTwo, tmp);
                Squish.Compress(tmp, outBlock, flags);
            }
        }

        private unsafe void MakeBorderBlock(BorderType type, byte* pColourOne, byte* pColourTwo, byte* pBorderBlock)
        {
            if ((type & BorderType.Horizontal) > 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    // Each pass moves the first buffer 12 bytes, to pixel 3 of row i, and the
                    // later 4-byte step lands it on the start of row i+1. The second buffer steps
                    // a full row, so in pass 1 the sources are bytes 28 and 16.
                    pColourOne += 12;

                    // fill A A B B
                    memcpy(pBorderBlock, pColourOne, 4); pBorderBlock += 4;
                    memcpy(pBorderBlock, pColourOne, 4); pBorderBlock += 4;
                    memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;
                    memcpy(pBorderBlock, pColourTwo, 4); pBorderBlock += 4;

                    pColourOne += 4;
                    pColourTwo += 16;
                }
            }
            else
            {
                // Output rows 0 and 1 copy the first buffer's bottom row (bytes 48 to 63) whole,
                // and rows 2 and 3 copy the second buffer's top row whole.
                pColourOne += 48; //three pixel row up
                memcpy(pBorderBlock, pColourOne, 4 * 4); pBorderBlock += 16;
                memcpy(pBorderBlock, pColourOne, 4 * 4); pBorderBlock += 16;
                memcpy(pBorderBlock, pColourTwo, 4 * 4); pBorderBlock += 16;
                memcpy(pBorderBlock, pColourTwo, 4 * 4); pBorderBlock += 16;
            }
        }
    }
}
