// Stand-in for the Mogre renderer (not the real library): materials with techniques, passes and texture units; they keep their settings, nothing is drawn.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public enum SceneBlendType { SBT_TRANSPARENT_ALPHA, SBT_TRANSPARENT_COLOUR, SBT_ADD, SBT_MODULATE, SBT_REPLACE }
    public enum SceneBlendFactor { SBF_ONE, SBF_ZERO, SBF_DEST_COLOUR, SBF_SOURCE_COLOUR, SBF_ONE_MINUS_DEST_COLOUR, SBF_ONE_MINUS_SOURCE_COLOUR, SBF_DEST_ALPHA, SBF_SOURCE_ALPHA, SBF_ONE_MINUS_DEST_ALPHA, SBF_ONE_MINUS_SOURCE_ALPHA }
    public enum CullingMode { CULL_NONE = 1, CULL_CLOCKWISE = 2, CULL_ANTICLOCKWISE = 3 }
    public enum FilterOptions { FO_NONE, FO_POINT, FO_LINEAR, FO_ANISOTROPIC }
    public enum FilterType { FT_MIN, FT_MAG, FT_MIP }
    public enum TextureFilterOptions { TFO_NONE, TFO_BILINEAR, TFO_TRILINEAR, TFO_ANISOTROPIC }
    public enum LayerBlendOperationEx { LBX_SOURCE1, LBX_SOURCE2, LBX_MODULATE, LBX_MODULATE_X2, LBX_MODULATE_X4, LBX_ADD, LBX_ADD_SIGNED, LBX_ADD_SMOOTH, LBX_SUBTRACT, LBX_BLEND_DIFFUSE_ALPHA, LBX_BLEND_TEXTURE_ALPHA, LBX_BLEND_CURRENT_ALPHA, LBX_BLEND_MANUAL, LBX_DOTPRODUCT, LBX_BLEND_DIFFUSE_COLOUR }
    public enum LayerBlendSource { LBS_CURRENT, LBS_TEXTURE, LBS_DIFFUSE, LBS_SPECULAR, LBS_MANUAL }
    public partial class Material : Resource
    {
        internal readonly List<Technique> techniques = new List<Technique>();
        public Material() { }
        internal void MakeDefault() { CreateTechnique().CreatePass(); }
        public Technique GetTechnique(ushort i) { return techniques[i]; }
        public Technique GetTechnique(int i) { return techniques[i]; }
        public Technique GetTechnique(string name) { return techniques.Find(t => t.Name == name); }
        /// <summary>
        /// Returns the first technique whatever lodIndex is, while Ogre picks among supported
        /// techniques by material scheme and LOD.
        /// </summary>
        public Technique GetBestTechnique(ushort lodIndex = 0) { return techniques.Count > 0 ? techniques[0] : null; }
        public Technique CreateTechnique() { var t = new Technique(this); techniques.Add(t); return t; }
        public bool ReceiveShadows { get; set; }
        public bool TransparencyCastsShadows { get; set; }
        /// <summary>
        /// Does nothing, so no technique is ever dropped as unsupported, unlike Ogre's compile.
        /// </summary>
        public void Compile(bool autoManageTextureUnits = true) { }
        public bool IsTransparent { get { foreach (var t in techniques) foreach (var p in t.passes) if (p.IsTransparent) return true; return false; } }
        void ForPasses(Action<Pass> a) { foreach (var t in techniques) foreach (var p in t.passes) a(p); }
        public void SetAmbient(ColourValue c) { ForPasses(p => p.SetAmbient(c)); }
        public void SetAmbient(float r, float g, float b) { SetAmbient(new ColourValue(r, g, b)); }
        public void SetDiffuse(ColourValue c) { ForPasses(p => p.SetDiffuse(c)); }
        public void SetDiffuse(float r, float g, float b, float a) { SetDiffuse(new ColourValue(r, g, b, a)); }
        public void SetSpecular(ColourValue c) { ForPasses(p => p.SetSpecular(c)); }
        public void SetSelfIllumination(ColourValue c) { ForPasses(p => p.SetSelfIllumination(c)); }
        public void SetSelfIllumination(float r, float g, float b) { SetSelfIllumination(new ColourValue(r, g, b)); }
        public void SetLightingEnabled(bool e) { ForPasses(p => p.LightingEnabled = e); }
        public void SetDepthWriteEnabled(bool e) { ForPasses(p => p.DepthWriteEnabled = e); }
        public void SetSceneBlending(SceneBlendType t) { ForPasses(p => p.SetSceneBlending(t)); }
        public MaterialPtr Clone(string newName, bool changeGroup = false, string newGroup = "")
        {
            var m = MaterialManager.Singleton.Create(newName, changeGroup ? newGroup : Group);
            m.techniques.Clear();
            foreach (var t in techniques) m.techniques.Add(t.CloneFor(m));
            m.ReceiveShadows = ReceiveShadows; m.TransparencyCastsShadows = TransparencyCastsShadows;
            return m;
        }
    }
    public partial class MaterialPtr : Material
    {
        public Material Target { get { return this; } }
        /// <summary>
        /// Always false, unlike a null Mogre pointer.
        /// </summary>
        public new bool IsNull { get { return false; } }
        public static explicit operator MaterialPtr(ResourcePtr r) { return r == null ? null : r.Target as MaterialPtr; }
        public static implicit operator ResourcePtr(MaterialPtr p) { return p == null ? null : new ResourcePtr(p); }
    }
    public partial class Technique
    {
        internal readonly List<Pass> passes = new List<Pass>();
        internal Technique(Material parent) { Parent = parent; }
        public Material Parent { get; private set; }
        public string Name { get; set; }
        public string SchemeName { get; set; }
        public ushort LodIndex { get; set; }
        public ushort NumPasses { get { return (ushort)passes.Count; } }
        public Pass GetPass(ushort i) { return passes[i]; }
        public Pass GetPass(int i) { return passes[i]; }
        public Pass GetPass(string name) { return passes.Find(p => p.Name == name); }
        public Pass CreatePass() { var p = new Pass(this); passes.Add(p); return p; }
        public bool IsTransparent { get { return passes.Exists(p => p.IsTransparent); } }
        public void SetAmbient(ColourValue c) { passes.ForEach(p => p.SetAmbient(c)); }
        public void SetDiffuse(ColourValue c) { passes.ForEach(p => p.SetDiffuse(c)); }
        public void SetSelfIllumination(ColourValue c) { passes.ForEach(p => p.SetSelfIllumination(c)); }
        public void SetSceneBlending(SceneBlendType t) { passes.ForEach(p => p.SetSceneBlending(t)); }
        public void SetLightingEnabled(bool e) { passes.ForEach(p => p.LightingEnabled = e); }
        public void SetDepthWriteEnabled(bool e) { passes.ForEach(p => p.DepthWriteEnabled = e); }
        internal Technique CloneFor(Material m)
        {
            var t = new Technique(m) { Name = Name, SchemeName = SchemeName, LodIndex = LodIndex };
            foreach (var p in passes) t.passes.Add(p.CloneFor(t));
            return t;
        }
    }
}
