/*
 * Declares a container that looks up game-object containers by slot name.
 */
namespace Seltalia.Crazytv.GameState
{
    public interface INamedSlotContainer
    {
        bool ContainsSlot(string sName);
        IGameObjectContainer GetSlot(string sName);
    }
}
