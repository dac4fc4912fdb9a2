/*
 * Declares a container of game objects that supports adding, removing and listing object ids.
 */
using System.Collections.Generic;

namespace Seltalia.Crazytv.GameState
{
    public interface IGameObjectContainer
    {
        bool RemoveGameObject(GameObject item);
        bool AddGameObject(GameObject item);
        List<int> ToObjectIdCollection();
    }
}
