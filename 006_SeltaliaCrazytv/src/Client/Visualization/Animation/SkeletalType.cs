/*
 * Names the kinds of skeletal animation the client's visualization code distinguishes.
 */
namespace Seltalia.Crazytv.Client.Visualization.Animation
{
    public enum SkeletalType
    {
        Idle,
        Move,
        Standard,
        Finalized,
        TEMP_Transition
    }
}
