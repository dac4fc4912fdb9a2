/*
 * Declares objects that expose a game Time value.
 */
namespace Seltalia.Crazytv.GameState
{
    public interface ITime
    {
        Time Time { get; }
    }
}
