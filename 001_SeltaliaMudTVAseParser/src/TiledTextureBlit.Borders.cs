using System;

namespace Seltalia.MudTV.AseParser
{
    internal partial class TiledTextureBlit
    {
        /// <summary>
        /// In the border modes a texture that does not start at the atlas' left or top edge is
        /// moved right and down by one block, and that block column and row are filled: with copies
        /// of the texture's edge blocks (BorderBlockRepeat_EdgeAddress), or with blocks that are
        /// half the neighbour's edge and half the texture's edge (Border_EdgeAddress). The image
        /// is written over them afterwards. Returns true when the position moved.
        /// </summary>
        private unsafe bool WriteTextureBorders(ref int posX, ref int posY, byte* source, byte* dest, int numBlocksX, int numBlocksY, int srcLineByteSize, int destLineByteSize)
        {
            int shiftX = posX != 0 ? BorderWidthX : 0;
            int shiftY = posY != 0 ? BorderWidthY : 0;
            if (shiftX == 0 && shiftY == 0) return false;

            posX += shiftX;
            posY += shiftY;
            byte* image = dest + (shiftY / BLOCK_PIXELSIZE) * destLineByteSize + (shiftX / BLOCK_PIXELSIZE) * blockByteSize;
            int flags = blockByteSize == BLOCK_BYTESIZE_DXT1 ? kDxt1 : kDxt5;
            bool repeat = textureAddressingMode == TextureAddressing.BorderBlockRepeat_EdgeAddress;

            if (shiftX != 0)
            {
                for (int y = 0; y < numBlocksY; y++)
                {
                    byte* border = image - blockByteSize + y * destLineByteSize;
                    byte* edge = source + y * srcLineByteSize;
                    if (repeat) memcpy(border, edge, blockByteSize);
                    else borderGenerator.MakeBorderBlock(BorderGenerator.BorderType.Horizontal, border - blockByteSize, edge, border, flags);
                }
            }
            if (shiftY != 0)
            {
                for (int x = 0; x < numBlocksX; x++)
                {
                    byte* border = image - destLineByteSize + x * blockByteSize;
                    byte* edge = source + x * blockByteSize;
                    if (repeat) memcpy(border, edge, blockByteSize);
                    else borderGenerator.MakeBorderBlock(BorderGenerator.BorderType.Vertical, border - destLineByteSize, edge, border, flags);
                }
            }
            if (shiftX != 0 && shiftY != 0)
            {
                byte* corner = image - destLineByteSize - blockByteSize;
                if (repeat) memcpy(corner, source, blockByteSize);
                else
                {
                    byte* one, two, three, four;
                    GetEdgeBlockPointers(corner, out one, out two, out three, out four);
                    borderGenerator.MakeEdgeBlock(one, two, three, four, corner, flags);
                }
            }
            return true;
        }
    }
}
