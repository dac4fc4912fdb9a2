/*
 * Declares located objects that expose skeletal and texture animation controllers.
 */
using Seltalia.Crazytv.Client.Visualization.Animation;

namespace Seltalia.Crazytv.Client.Visualization
{
    public interface IAnimatable : ILocatable
    {
        SkeletalAnimation GetSkeletalController();
        TextureAnimation GetTextureController();
    }
}
