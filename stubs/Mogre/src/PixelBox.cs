// Stand-in for the Mogre renderer (not the real library): a box of pixel memory described by size and format.
using System;
namespace Mogre
{
    public partial class PixelBox : IDisposable
    {
        public uint left, top, front, right, bottom, back, rowPitch, slicePitch;
        public PixelFormat format;
        public IntPtr data;
        public PixelBox() { }
        public PixelBox(uint width, uint height, uint depth, PixelFormat pixelFormat, IntPtr pixelData = default(IntPtr))
        { right = width; bottom = height; back = depth; format = pixelFormat; data = pixelData; rowPitch = width; slicePitch = width * height; }
        public uint Width { get { return right - left; } }
        public uint Height { get { return bottom - top; } }
        public uint Depth { get { return back - front; } }
        public void Dispose() { }
    }
}
