/*
 * Declares game-state objects advanced by a parameterless Update call.
 */
namespace Seltalia.Crazytv.GameState
{
    public interface IUpdatable
    {
        void Update();
    }
}
