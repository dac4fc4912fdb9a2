/*
 * Write-only setters for the CircleMask material: each property writes its value straight into
 * pass zero, the texture to unit 0 and the aspect ratio, radius and cut colour as fragment
 * parameters. Nothing is stored, so no value can be read back.
 */
using Mogre;
using Seltalia.MogreUtil.Materials;

namespace Seltalia.Crazytv.Client.Sequences
{
    public class CircleMaskMaterial : MaterialWrapper
    {
        private const string MATERIAL_NAME = "CircleMask";

        private const string PARAM_ASPECT_RATIO = "AspectRatio";
        private const string PARAM_RADIUS = "MaskRadius";
        private const string PARAM_CUT_COLOR = "CutColor";

        public string TextureName{set{SetTexture(GetZeroPass(), 0, value);}} 
        public float AspectRatio{set{SetFragmentParameter(GetZeroPass(), PARAM_ASPECT_RATIO, value);}} 
        public float Radius{set{SetFragmentParameter(GetZeroPass(), PARAM_RADIUS, value);}} 
        public ColourValue CutColor{set{SetFragmentParameter(GetZeroPass(), PARAM_CUT_COLOR, value);}} 

        public CircleMaskMaterial() : base(MATERIAL_NAME) {}
    }
}
