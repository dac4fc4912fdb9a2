// Stand-in for the Mogre renderer (not the real library): fonts by name; an unknown font gives a placeholder true-type font.
using System;
namespace Mogre
{
    public enum FontType { FT_TRUETYPE = 1, FT_IMAGE = 2 }
    public partial class Font : Resource
    {
        public Font() { Type = FontType.FT_TRUETYPE; TrueTypeSize = 16; TrueTypeResolution = 96; Source = ""; }
        public FontType Type { get; set; }
        public string Source { get; set; }
        public float TrueTypeSize { get; set; }
        public uint TrueTypeResolution { get; set; }
        public MaterialPtr Material { get { return MaterialManager.Singleton.GetOrDefault("Fonts/" + Name); } }
    }
    public partial class FontPtr : Font
    {
        public Font Target { get { return this; } }
        /// <summary>
        /// Always false in this stub, so it never flags a missing font the way a null Mogre pointer
        /// does.
        /// </summary>
        public new bool IsNull { get { return false; } }
        public static explicit operator FontPtr(ResourcePtr r) { return r == null ? null : r.Target as FontPtr; }
        public static implicit operator ResourcePtr(FontPtr p) { return p == null ? null : new ResourcePtr(p); }
    }
    public partial class FontManager : ResourceManager
    {
        static FontManager instance = new FontManager();
        public static FontManager Singleton { get { return instance; } }
        public FontManager() { ResourceType = "Font"; }
        public FontPtr Create(string name, string group) { var f = Register(new FontPtr(), name, group); f.IsLoaded = true; return f; }
        public new ResourcePtr GetByName(string name) { return Find(name) != null ? base.GetByName(name) : (ResourcePtr)Create(name, ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME); }
    }
}
