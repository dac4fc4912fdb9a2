// Stand-in for the Mogre renderer (not the real library): textures; a loaded file keeps its image size when it can be read, otherwise 1x1 blank.
using System;
namespace Mogre
{
    public enum TextureType { TEX_TYPE_1D = 1, TEX_TYPE_2D = 2, TEX_TYPE_3D = 3, TEX_TYPE_CUBE_MAP = 4 }
    public enum TextureUsage { TU_STATIC = 1, TU_DYNAMIC = 2, TU_WRITE_ONLY = 4, TU_STATIC_WRITE_ONLY = 5, TU_DYNAMIC_WRITE_ONLY = 6, TU_DYNAMIC_WRITE_ONLY_DISCARDABLE = 14, TU_AUTOMIPMAP = 16, TU_RENDERTARGET = 32, TU_DEFAULT = 21 }
    public enum PixelFormat { PF_UNKNOWN = 0, PF_L8 = 1, PF_A8 = 7, PF_R5G6B5 = 6, PF_R8G8B8 = 10, PF_B8G8R8 = 11, PF_A8R8G8B8 = 12, PF_A8B8G8R8 = 13, PF_B8G8R8A8 = 14, PF_R8G8B8A8 = 28, PF_X8R8G8B8 = 26, PF_X8B8G8R8 = 27, PF_DXT1 = 17, PF_DXT2 = 18, PF_DXT3 = 19, PF_DXT4 = 20, PF_DXT5 = 21, PF_FLOAT32_RGBA = 25 }
    public partial class Texture : Resource
    {
        public Texture() { Width = Height = Depth = 1; Format = PixelFormat.PF_A8R8G8B8; TextureType = TextureType.TEX_TYPE_2D; }
        public uint Width { get; set; }
        public uint Height { get; set; }
        public uint Depth { get; set; }
        public PixelFormat Format { get; set; }
        public TextureType TextureType { get; set; }
        public int Usage { get; set; }
        public uint NumMipmaps { get; set; }
        public override uint Size { get { return Width * Height * Depth * PixelUtil.GetNumElemBytes(Format); } }
        HardwarePixelBufferSharedPtr buffer;
        public HardwarePixelBufferSharedPtr GetBuffer(uint face = 0, uint mipmap = 0)
        {
            if (buffer == null || buffer.Width != Width || buffer.Height != Height || buffer.Format != Format) buffer = new HardwarePixelBufferSharedPtr(this);
            return buffer;
        }
    }
    public partial class TexturePtr : Texture
    {
        public Texture Target { get { return this; } }
        public new bool IsNull { get { return false; } }
        public static explicit operator TexturePtr(ResourcePtr r) { return r == null ? null : r.Target as TexturePtr; }
        public static implicit operator ResourcePtr(TexturePtr p) { return p == null ? null : new ResourcePtr(p); }
    }
}
