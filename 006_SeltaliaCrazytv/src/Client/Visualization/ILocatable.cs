/*
 * Declares objects that carry a settable position and orientation.
 */
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.Client.Visualization
{
    public interface ILocatable
    {
        PositionAndOrientation Location { get; set; }
    }
}
