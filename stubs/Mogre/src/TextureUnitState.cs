// Stand-in for the Mogre renderer (not the real library): a texture unit of a pass; keeps its texture name and settings.
using System;
namespace Mogre
{
    public partial class TextureUnitState : IDisposable
    {
        public enum TextureAddressingMode { TAM_WRAP, TAM_MIRROR, TAM_CLAMP, TAM_BORDER }
        internal TextureUnitState(Pass parent) { Parent = parent; TextureName = ""; TextureUScale = TextureVScale = 1; }
        public Pass Parent { get; private set; }
        public string Name { get; set; }
        public string TextureName { get; set; }
        public ushort TextureCoordSet { get; set; }
        public float TextureUScale { get; set; }
        public float TextureVScale { get; set; }
        public void SetTextureName(string name) { TextureName = name ?? ""; }
        public void SetTextureName(string name, TextureType type) { SetTextureName(name); }
        public void SetTexture(TexturePtr tex) { TextureName = tex == null ? "" : tex.Name; }
        public void SetTextureFiltering(TextureFilterOptions f) { }
        public void SetTextureFiltering(FilterOptions min, FilterOptions mag, FilterOptions mip) { }
        public void SetColourOperationEx(LayerBlendOperationEx op, LayerBlendSource s1 = LayerBlendSource.LBS_TEXTURE, LayerBlendSource s2 = LayerBlendSource.LBS_CURRENT, ColourValue? arg1 = null, ColourValue? arg2 = null, float manualBlend = 0) { }
        public void Dispose() { }
        internal TextureUnitState CloneFor(Pass p) { var u = (TextureUnitState)MemberwiseClone(); u.Parent = p; return u; }
    }
}
