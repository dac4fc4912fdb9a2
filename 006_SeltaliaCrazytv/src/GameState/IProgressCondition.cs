/*
 * Declares a condition that is fulfilled or not at a given level.
 */
namespace Seltalia.Crazytv.GameState
{
    public interface IProgressCondition
    {
        bool Fulfilled(int level);
    }
}
