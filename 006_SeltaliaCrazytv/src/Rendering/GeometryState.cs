using System.Collections.Generic;
using Mogre;

namespace Seltalia.Crazytv.Rendering
{
    /// <summary>
    /// Settings of a geometry that outlive its render objects: texture overrides per texture unit
    /// and custom shader parameters, replayed whenever the objects are (re)created.
    /// </summary>
    public class GeometryState
    {
        public struct TextureUnitChange
        {
            public ushort Technique;
            public ushort Pass;
            public ushort TextureUnit;
            public string TextureName;
        }

        private Dictionary<ulong, TextureUnitChange> textureUnits = new Dictionary<ulong, TextureUnitChange>();
        private Dictionary<uint, Vector4> customParameters = new Dictionary<uint, Vector4>();

        /// <summary>
        /// Keyed by technique, pass and unit; a later override of the same unit replaces the earlier.
        /// </summary>
        public Dictionary<ulong, TextureUnitChange> TextureUnits
        {
            get { return textureUnits; }
        }

        public Dictionary<uint, Vector4> CustomParameters
        {
            get { return customParameters; }
        }

        public void SetTexture(ushort technique, ushort pass, ushort textureUnit, string textureName)
        {
            ulong key = ((ulong)technique << 32) | ((ulong)pass << 16) | textureUnit;
            textureUnits[key] = new TextureUnitChange { Technique = technique, Pass = pass, TextureUnit = textureUnit, TextureName = textureName };
        }
    }
}
