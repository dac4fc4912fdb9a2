/*
 * Client request to show or hide one worker. Only the worker's id and the flag travel with the
 * message, and handling looks the worker up again in the game state.
 */
using System;
using Seltalia.Util.LogSystem;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ChangeWorkerVisibilityMessage : Message
    {
        private bool visible;
        private int workerID;

        public override byte MessageType
        {
            get { return 35; }
        }

        public ChangeWorkerVisibilityMessage()
        {

        }

        public ChangeWorkerVisibilityMessage(Worker worker, bool visible)
        {
            this.workerID = worker.ObjectId;
            this.visible = visible;
        }

        /// <summary>
        /// Shows or hides the worker in the game state.
        /// </summary>
        public override void Handle(Game gameState, Player player)
        {
            // Unknown ids, or objects that are not workers, are ignored.
            Worker worker = gameState.GetObject(workerID) as Worker;
            if (worker == null)
                return;

            worker.Visible = visible;
        }
    }
}
