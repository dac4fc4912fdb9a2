using System;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Workers that belong to no station: fired or bought-back workers wait here until the auction
    /// house offers them again.
    /// </summary>
    [Serializable]
    public class WorkerPool : GameObject
    {
        protected readonly GameObjectList<Worker> workers;

        public WorkerPool()
        {
        }

        public WorkerPool(int objectId)
            : base(objectId)
        {
        }

        public GameObjectList<Worker> Workers
        {
            get { return workers; }
        }
    }
}
