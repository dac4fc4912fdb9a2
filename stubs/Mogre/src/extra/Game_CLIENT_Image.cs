// Stand-in for the Mogre renderer (not the real library): encoding an image into a file format in memory.
using System.Drawing.Imaging;
using System.IO;
namespace Mogre
{
    public partial class Image
    {
        public DataStreamPtr Encode(string formatextension)
        {
            using (var bmp = new System.Drawing.Bitmap((int)Width, (int)Height))
            using (var ms = new MemoryStream())
            {
                for (int y = 0; y < Height; y++) for (int x = 0; x < Width; x++) bmp.SetPixel(x, y, System.Drawing.Color.FromArgb(pixels[y * Width + x]));
                string f = formatextension.ToLowerInvariant();
                bmp.Save(ms, f == "jpg" || f == "jpeg" ? ImageFormat.Jpeg : f == "bmp" ? ImageFormat.Bmp : ImageFormat.Png);
                return new DataStreamPtr("encoded." + f, ms.ToArray());
            }
        }
    }
}
