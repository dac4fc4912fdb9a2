// Stand-in for the Mogre renderer (not the real library): an image in memory (32-bit ARGB); files System.Drawing can read are loaded, others give a 1x1 white image.
using System;
using System.IO;
using System.Runtime.InteropServices;
namespace Mogre
{
    public partial class Image : IDisposable
    {
        int[] pixels = { unchecked((int)0xFFFFFFFF) };
        public uint Width { get; private set; } = 1;
        public uint Height { get; private set; } = 1;
        public uint Depth { get { return 1; } }
        public PixelFormat Format { get; private set; } = PixelFormat.PF_A8R8G8B8;
        public Image Load(string filename, string groupName)
        {
            string path = ResourceGroupManager.Singleton.FindFile(filename, groupName) ?? ResourceGroupManager.Singleton.FindFile(filename, null);
            if (path == null && System.IO.File.Exists(filename)) path = filename;
            pixels = new[] { unchecked((int)0xFFFFFFFF) }; Width = Height = 1;
            // Ogre throws for a missing or undecodable file, while this stub swallows both and
            // keeps the white pixel.
            if (path != null)
            {
                try
                {
                    using (var bmp = new System.Drawing.Bitmap(path))
                    {
                        Width = (uint)bmp.Width; Height = (uint)bmp.Height; pixels = new int[bmp.Width * bmp.Height];
                        for (int y = 0; y < bmp.Height; y++) for (int x = 0; x < bmp.Width; x++) pixels[y * bmp.Width + x] = bmp.GetPixel(x, y).ToArgb();
                    }
                }
                catch (Exception) { }
            }
            return this;
        }
        public Image LoadDynamicImage(IntPtr data, uint width, uint height, uint depth, PixelFormat format, bool autoDelete = false, uint numFaces = 1, uint numMipMaps = 0)
        {
            Width = System.Math.Max(1, width); Height = System.Math.Max(1, height); Format = format;
            pixels = new int[Width * Height];
            // Only 4-byte formats are copied, read as ARGB ints, and any other format leaves every
            // pixel 0; depth, numFaces, numMipMaps and autoDelete are ignored.
            if (data != IntPtr.Zero && PixelUtil.GetNumElemBytes(format) == 4) Marshal.Copy(data, pixels, 0, pixels.Length);
            return this;
        }
        public unsafe Image LoadDynamicImage(byte* data, uint width, uint height, uint depth, PixelFormat format, bool autoDelete = false, uint numFaces = 1, uint numMipMaps = 0)
        { return LoadDynamicImage((IntPtr)data, width, height, depth, format, autoDelete, numFaces, numMipMaps); }
        public unsafe Image LoadRawData(DataStreamPtr stream, uint width, uint height, PixelFormat format)
        {
            byte[] data = stream.Stream is MemoryStream m ? m.ToArray() : new byte[0];
            fixed (byte* p = data) return LoadDynamicImage(data.Length > 0 ? (IntPtr)p : IntPtr.Zero, width, height, 1, format);
        }
        public ColourValue GetColourAt(int x, int y, int z)
        {
            var c = new ColourValue();
            if (x < 0 || y < 0 || x >= Width || y >= Height) return c;
            c.SetAsARGB((uint)pixels[y * Width + x]);
            return c;
        }
        public ColourValue GetColourAt(uint x, uint y, uint z) { return GetColourAt((int)x, (int)y, (int)z); }
        public void Save(string filename)
        {
            using (var bmp = new System.Drawing.Bitmap((int)Width, (int)Height))
            {
                for (int y = 0; y < Height; y++) for (int x = 0; x < Width; x++) bmp.SetPixel(x, y, System.Drawing.Color.FromArgb(pixels[y * Width + x]));
                bmp.Save(filename);
            }
        }
        public void Dispose() { }
    }
}
