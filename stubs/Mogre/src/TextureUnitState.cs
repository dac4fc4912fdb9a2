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
        public float TextureUScroll { get; set; }
        public float TextureVScroll { get; set; }
        public float TextureUScale { get; set; }
        public float TextureVScale { get; set; }
        public Radian TextureRotate { get; set; }
        public TextureAddressingMode AddressingMode { get; private set; }
        public void SetTextureName(string name) { TextureName = name ?? ""; }
        public void SetTextureName(string name, TextureType type) { SetTextureName(name); }
        public void SetTexture(TexturePtr tex) { TextureName = tex == null ? "" : tex.Name; }
        public void SetTextureScroll(float u, float v) { TextureUScroll = u; TextureVScroll = v; }
        public void SetTextureScale(float u, float v) { TextureUScale = u; TextureVScale = v; }
        public void SetTextureRotate(Radian r) { TextureRotate = r; }
        public void SetTextureAddressingMode(TextureAddressingMode m) { AddressingMode = m; }
        public void SetTextureFiltering(TextureFilterOptions f) { }
        public void SetTextureFiltering(FilterOptions min, FilterOptions mag, FilterOptions mip) { }
        public void SetTextureAnisotropy(uint a) { }
        public void SetColourOperation(LayerBlendOperation op) { }
        public void SetColourOperationEx(LayerBlendOperationEx op, LayerBlendSource s1 = LayerBlendSource.LBS_TEXTURE, LayerBlendSource s2 = LayerBlendSource.LBS_CURRENT, ColourValue? arg1 = null, ColourValue? arg2 = null, float manualBlend = 0) { }
        public void SetAlphaOperation(LayerBlendOperationEx op, LayerBlendSource s1 = LayerBlendSource.LBS_TEXTURE, LayerBlendSource s2 = LayerBlendSource.LBS_CURRENT, float arg1 = 1, float arg2 = 1, float manualBlend = 0) { }
        public void SetScrollAnimation(float u, float v) { }
        public void SetRotateAnimation(float speed) { }
        public void Dispose() { }
        internal TextureUnitState CloneFor(Pass p) { var u = (TextureUnitState)MemberwiseClone(); u.Parent = p; return u; }
    }
}
