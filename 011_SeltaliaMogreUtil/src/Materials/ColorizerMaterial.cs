/*
 * Clones the "ColorModulated" material and sets two things on pass 0: the texture of unit 0 and
 * the fragment constant uColourModulationFactor. The shorter constructors default to
 * "white4x4.dds" and white.
 */
using Mogre;

namespace Seltalia.MogreUtil.Materials
{
    public class ColorizerMaterial : MaterialWrapper
    {
        public ColorizerMaterial() : this("white4x4.dds", ColourValue.White)
        {
        }

        public ColorizerMaterial(string textureName) : this(textureName, ColourValue.White)
        {
        }

        public ColorizerMaterial(ColourValue color) : this("white4x4.dds", color)
        {
        }

        public ColorizerMaterial(string textureName, ColourValue color) : base("ColorModulated")
        {
            TextureName = textureName;
            Color = color;
        }

        /// <summary>
        /// Write-only. Each set writes straight into this instance's cloned material, so there is
        /// no value to read back.
        /// </summary>
        public string TextureName
        {
            set { SetTexture(GetZeroPass(), 0, value); }
        }

        public ColourValue Color
        {
            set { SetFragmentParameter(GetZeroPass(), "uColourModulationFactor", value); }
        }

    }
}
