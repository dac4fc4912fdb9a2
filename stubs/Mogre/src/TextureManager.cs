// Stand-in for the Mogre renderer (not the real library): keeps textures by name; a missing file gives a 1x1 blank texture.
using System;
using System.IO;
namespace Mogre
{
    public partial class TextureManager : ResourceManager
    {
        static TextureManager instance = new TextureManager();
        public static TextureManager Singleton { get { return instance; } }
        public TextureManager() { ResourceType = "Texture"; }
        public TexturePtr Create(string name, string group, bool isManual = false) { return Register(new TexturePtr(), name, group); }
        public TexturePtr Load(string name, string group, TextureType texType = TextureType.TEX_TYPE_2D, int numMipmaps = -1, float gamma = 1, bool isAlpha = false, PixelFormat desiredFormat = PixelFormat.PF_UNKNOWN)
        {
            var t = Find(name) as TexturePtr;
            if (t != null) return t;
            t = Create(name, group ?? ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME);
            t.TextureType = texType;
            string path = ResourceGroupManager.Singleton.FindFile(name, group) ?? ResourceGroupManager.Singleton.FindFile(name, null);
            if (path != null) ReadSize(t, path);
            t.IsLoaded = true;
            ResourceGroupManager.Singleton.RaiseLoadEnded();
            return t;
        }
        static void ReadSize(Texture t, string path)
        {
            try
            {
                using (var f = File.OpenRead(path))
                {
                    var b = new byte[32];
                    int n = f.Read(b, 0, b.Length);
                    if (n >= 20 && b[0] == 'D' && b[1] == 'D' && b[2] == 'S') { t.Height = BitConverter.ToUInt32(b, 12); t.Width = BitConverter.ToUInt32(b, 16); }
                    else if (n >= 24 && b[0] == 0x89 && b[1] == 'P') { t.Width = (uint)(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19]); t.Height = (uint)(b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]); }
                }
            }
            catch (Exception) { }
            if (t.Width == 0 || t.Height == 0) t.Width = t.Height = 1;
        }
        public TexturePtr CreateManual(string name, string group, TextureType texType, uint width, uint height, int numMipmaps, PixelFormat format, int usage = (int)TextureUsage.TU_DEFAULT, ManualResourceLoader loader = null, bool hwGammaCorrection = false, uint fsaa = 0)
        {
            var t = Create(name, group, true);
            t.TextureType = texType; t.Width = System.Math.Max(1, width); t.Height = System.Math.Max(1, height); t.NumMipmaps = (uint)System.Math.Max(0, numMipmaps); t.Format = format; t.Usage = usage;
            t.IsManuallyLoaded = true; t.IsLoaded = true;
            return t;
        }
        public TexturePtr CreateManual(string name, string group, TextureType texType, uint width, uint height, uint depth, int numMipmaps, PixelFormat format, int usage = (int)TextureUsage.TU_DEFAULT)
        { var t = CreateManual(name, group, texType, width, height, numMipmaps, format, usage); t.Depth = depth; return t; }
    }
}
