/*
 * Gathers shared resource names in one place: the engine's default resource group name, plus fixed
 * material and texture names grouped by kind.
 */
using Mogre;

namespace Seltalia.MogreUtil
{
    public static class Resources
    {
        public static readonly string DEFAULT_RESOURCE_GROUP = ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME;

        public static class Materials
        {
            public const string COLORIZER = "ColorModulated";
        }

        public static class Textures
        {
            public const string WHITE4x4 = "white4x4.dds";
            public const string DUMMY = "dummy.dds";
        }
    }
}
