/*
 * Names four orientations in quarter-turn steps of ninety degrees.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum Orientation
    {
        Zero,
        Ninety,
        Oneeighty,
        Twoseventy
    }
}
