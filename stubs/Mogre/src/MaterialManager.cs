// Stand-in for the Mogre renderer (not the real library): keeps materials by name; every new material has one technique with one pass.
using System;
namespace Mogre
{
    public partial class MaterialManager : ResourceManager
    {
        static MaterialManager instance;
        public static MaterialManager Singleton { get { if (instance == null) { instance = new MaterialManager(); instance.Create("BaseWhite", ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME); instance.Create("BaseWhiteNoLighting", ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME); } return instance; } }
        public MaterialManager() { ResourceType = "Material"; }
        public MaterialPtr Create(string name, string group, bool isManual = false, ManualResourceLoader loader = null)
        { var m = Register(new MaterialPtr(), name, group); m.MakeDefault(); m.IsLoaded = true; return m; }
        public uint DefaultAnisotropy { get; set; }
        TextureFilterOptions filtering = TextureFilterOptions.TFO_BILINEAR;
        public void SetDefaultTextureFiltering(TextureFilterOptions f) { filtering = f; }
        public void SetDefaultTextureFiltering(FilterOptions min, FilterOptions mag, FilterOptions mip) { }
        public FilterOptions GetDefaultTextureFiltering(FilterType t) { return filtering == TextureFilterOptions.TFO_ANISOTROPIC ? FilterOptions.FO_ANISOTROPIC : filtering == TextureFilterOptions.TFO_NONE ? FilterOptions.FO_POINT : FilterOptions.FO_LINEAR; }
        // material scripts are art: an unknown material name gives a default (white, one pass) material
        public new ResourcePtr GetByName(string name) { return name == null ? null : new ResourcePtr(GetOrDefault(name)); }
        internal MaterialPtr GetOrDefault(string name)
        {
            var m = Find(name) as MaterialPtr;
            if (m != null) return m;
            // the placeholder's pass gives blank texture units for whatever unit the callers' materials have
            m = Create(name, ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME);
            m.GetTechnique(0).GetPass(0).placeholder = true;
            return m;
        }
    }
}
