// Stand-in for the Mogre renderer (not the real library): a texture's pixel memory; blits copy bytes, its render target draws nothing.
using System;
using System.Runtime.InteropServices;
namespace Mogre
{
    public partial class HardwarePixelBuffer : IDisposable
    {
        internal byte[] data;
        RenderTexture target;
        internal HardwarePixelBuffer(Texture t)
        {
            Owner = t; Width = t.Width; Height = t.Height; Depth = t.Depth; Format = t.Format;
            data = new byte[System.Math.Max(1, t.Size)];
        }
        public Texture Owner { get; private set; }
        public uint Width { get; private set; }
        public uint Height { get; private set; }
        public uint Depth { get; private set; }
        public PixelFormat Format { get; private set; }
        public uint SizeInBytes { get { return (uint)data.Length; } }
        public void BlitFromMemory(PixelBox src)
        {
            if (src == null || src.data == IntPtr.Zero) return;
            // Bytes are copied as they are, with no conversion between the box format and the
            // buffer's, unlike Ogre; a 4x4 PF_R8G8B8 box copies at most 4*4*1*3 = 48 bytes.
            int n = (int)System.Math.Min((long)data.Length, (long)src.Width * src.Height * System.Math.Max(1, src.Depth) * PixelUtil.GetNumElemBytes(src.format));
            if (n <= 0) n = data.Length;
            Marshal.Copy(src.data, data, 0, n);
        }
        public void BlitToMemory(PixelBox dst)
        {
            if (dst == null || dst.data == IntPtr.Zero) return;
            int n = (int)System.Math.Min((long)data.Length, (long)dst.Width * dst.Height * System.Math.Max(1, dst.Depth) * PixelUtil.GetNumElemBytes(dst.format));
            if (n <= 0) n = data.Length;
            Marshal.Copy(data, 0, dst.data, n);
        }
        /// <summary>
        /// slice is ignored, so every slice shares one render target.
        /// </summary>
        public RenderTexture GetRenderTarget(uint slice = 0) { return target ?? (target = new RenderTexture(Owner.Name, Width, Height)); }
        public virtual void Dispose() { }
    }
    public partial class HardwarePixelBufferSharedPtr : HardwarePixelBuffer
    {
        internal HardwarePixelBufferSharedPtr(Texture t) : base(t) { }
        public HardwarePixelBuffer Target { get { return this; } }
        public bool IsNull { get { return false; } }
    }
    public partial class RenderTexture : RenderTarget
    {
        public RenderTexture(string name, uint width, uint height) : base(name, width, height) { }
    }
    public partial class PixelUtil
    {
        public static uint GetNumElemBytes(PixelFormat f)
        {
            switch (f)
            {
                case PixelFormat.PF_L8: case PixelFormat.PF_A8: return 1;
                case PixelFormat.PF_R5G6B5: return 2;
                case PixelFormat.PF_R8G8B8: case PixelFormat.PF_B8G8R8: return 3;
                case PixelFormat.PF_FLOAT32_RGBA: return 16;
                case PixelFormat.PF_DXT1: case PixelFormat.PF_DXT2: case PixelFormat.PF_DXT3: case PixelFormat.PF_DXT4: case PixelFormat.PF_DXT5: return 1;
                default: return 4;
            }
        }
    }
}
