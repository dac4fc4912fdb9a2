// Stand-in for the Mogre renderer (not the real library): a render pass; keeps its colours, blending, texture units and program parameters.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class Pass
    {
        internal readonly List<TextureUnitState> units = new List<TextureUnitState>();
        internal Pass(Technique parent) { Parent = parent; Ambient = ColourValue.White; Diffuse = ColourValue.White; Specular = ColourValue.Black; SelfIllumination = ColourValue.Black; LightingEnabled = true; DepthWriteEnabled = true; DepthCheckEnabled = true; CullingMode = CullingMode.CULL_CLOCKWISE; SourceBlendFactor = SceneBlendFactor.SBF_ONE; DestBlendFactor = SceneBlendFactor.SBF_ZERO; }
        public Technique Parent { get; private set; }
        public string Name { get; set; }
        public ColourValue Ambient { get; set; }
        public ColourValue Diffuse { get; set; }
        public ColourValue Specular { get; set; }
        public ColourValue SelfIllumination { get; set; }
        public bool LightingEnabled { get; set; }
        public bool DepthWriteEnabled { get; set; }
        public bool DepthCheckEnabled { get; set; }
        public CullingMode CullingMode { get; set; }
        public SceneBlendFactor SourceBlendFactor { get; private set; }
        public SceneBlendFactor DestBlendFactor { get; private set; }
        public bool IsTransparent { get { return !(SourceBlendFactor == SceneBlendFactor.SBF_ONE && DestBlendFactor == SceneBlendFactor.SBF_ZERO); } }
        public void SetAmbient(ColourValue c) { Ambient = c; }
        public void SetAmbient(float r, float g, float b) { Ambient = new ColourValue(r, g, b); }
        public void SetDiffuse(ColourValue c) { Diffuse = c; }
        public void SetDiffuse(float r, float g, float b, float a) { Diffuse = new ColourValue(r, g, b, a); }
        public void SetSpecular(ColourValue c) { Specular = c; }
        public void SetSelfIllumination(ColourValue c) { SelfIllumination = c; }
        public void SetSelfIllumination(float r, float g, float b) { SelfIllumination = new ColourValue(r, g, b); }
        public void SetSceneBlending(SceneBlendFactor src, SceneBlendFactor dst) { SourceBlendFactor = src; DestBlendFactor = dst; }
        public void SetSceneBlending(SceneBlendType t)
        {
            switch (t)
            {
                case SceneBlendType.SBT_TRANSPARENT_ALPHA: SetSceneBlending(SceneBlendFactor.SBF_SOURCE_ALPHA, SceneBlendFactor.SBF_ONE_MINUS_SOURCE_ALPHA); break;
                case SceneBlendType.SBT_TRANSPARENT_COLOUR: SetSceneBlending(SceneBlendFactor.SBF_SOURCE_COLOUR, SceneBlendFactor.SBF_ONE_MINUS_SOURCE_COLOUR); break;
                case SceneBlendType.SBT_MODULATE: SetSceneBlending(SceneBlendFactor.SBF_DEST_COLOUR, SceneBlendFactor.SBF_ZERO); break;
                case SceneBlendType.SBT_ADD: SetSceneBlending(SceneBlendFactor.SBF_ONE, SceneBlendFactor.SBF_ONE); break;
                default: SetSceneBlending(SceneBlendFactor.SBF_ONE, SceneBlendFactor.SBF_ZERO); break;
            }
        }
        internal bool placeholder;
        public TextureUnitState GetTextureUnitState(ushort i) { return GetTextureUnitState((int)i); }
        /// <summary>
        /// While placeholder is set, an index past the end creates empty texture units until that
        /// index exists. Ogre's getter never adds units. Without placeholder, the list indexer here
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public TextureUnitState GetTextureUnitState(int i) { while (placeholder && units.Count <= i) CreateTextureUnitState(); return units[i]; }
        public TextureUnitState GetTextureUnitState(string name) { return units.Find(u => u.Name == name); }
        public TextureUnitState CreateTextureUnitState() { var u = new TextureUnitState(this); units.Add(u); return u; }
        public TextureUnitState CreateTextureUnitState(string textureName, ushort texCoordSet = 0) { var u = CreateTextureUnitState(); u.SetTextureName(textureName); u.TextureCoordSet = texCoordSet; return u; }
        public string FragmentProgramName { get; private set; }
        public bool HasFragmentProgram { get { return !string.IsNullOrEmpty(FragmentProgramName); } }
        GpuProgramParametersSharedPtr vpParams = new GpuProgramParametersSharedPtr(), fpParams = new GpuProgramParametersSharedPtr();
        /// <summary>
        /// Both getters always return a parameter set, even when no program is bound. Ogre throws
        /// when the pass has no vertex or fragment program assigned.
        /// </summary>
        public GpuProgramParametersSharedPtr GetVertexProgramParameters() { return vpParams; }
        public GpuProgramParametersSharedPtr GetFragmentProgramParameters() { return fpParams; }
        internal Pass CloneFor(Technique t)
        {
            var p = (Pass)MemberwiseClone();
            p.Parent = t;
            var us = new List<TextureUnitState>();
            foreach (var u in units) us.Add(u.CloneFor(p));
            typeof(Pass).GetField("units", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(p, us);
            p.vpParams = vpParams.Copy(); p.fpParams = fpParams.Copy();
            return p;
        }
    }
    public partial class GpuProgramParameters
    {
        /// <summary>
        /// Values are stored under any name without checking it against a program's constants. Ogre
        /// throws for a name the program does not define, unless missing parameters are set to be
        /// ignored.
        /// </summary>
        internal readonly Dictionary<string, float[]> values = new Dictionary<string, float[]>();
        public void SetNamedConstant(string name, float v) { values[name] = new[] { v }; }
        public void SetNamedConstant(string name, int v) { values[name] = new float[] { v }; }
        public void SetNamedConstant(string name, Vector3 v) { values[name] = new[] { v.x, v.y, v.z }; }
        public void SetNamedConstant(string name, Vector4 v) { values[name] = new[] { v.x, v.y, v.z, v.w }; }
        public void SetNamedConstant(string name, ColourValue v) { values[name] = new[] { v.r, v.g, v.b, v.a }; }
        public void SetNamedConstant(string name, Matrix4 m) { var a = new float[16]; for (int i = 0; i < 16; i++) a[i] = m[i / 4, i % 4]; values[name] = a; }
        public void SetNamedConstant(string name, float[] v) { values[name] = (float[])v.Clone(); }
    }
    public partial class GpuProgramParametersSharedPtr : GpuProgramParameters, IDisposable
    {
        public GpuProgramParameters Target { get { return this; } }
        /// <summary>
        /// Fixed to false, because the pointer here is the parameter set itself. Dispose below
        /// releases nothing.
        /// </summary>
        public bool IsNull { get { return false; } }
        internal GpuProgramParametersSharedPtr Copy() { var c = new GpuProgramParametersSharedPtr(); foreach (var kv in values) c.values[kv.Key] = kv.Value; return c; }
        public void Dispose() { }
    }
}
