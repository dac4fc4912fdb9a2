/*
 * Names rounding directions; values start at one, so zero matches no member.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum RoundingMode
    {
        Floor = 1,
        Ceil = 2
    }
}
