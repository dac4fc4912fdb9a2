/*
 * Client-to-server message with type 20 that puts a worker into a job slot of a production room or
 * takes the worker off work. It carries only object ids and the slot index; Handle resolves the
 * ids against the receiving game state and sets a StartWork or QuitWork task for the worker.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    /// <summary>
    /// Provides the client command and server delegate to assign a worker to a production job.
    /// </summary>
    [Serializable]
    public class ProductionJobAssignmentMessage : Message
    {
        public const byte ID = 20;

        /// <summary>
        /// Slot in room.Production.Workers; -1 means stop working.
        /// </summary>
        protected int jobIndex;
        
        protected int workerIndex;
        protected int roomId;

        public override byte MessageType
        {
            get { return ID; }
        }

        public ProductionJobAssignmentMessage()
        {
        }

        public ProductionJobAssignmentMessage(Worker worker, ProductionRoom room, int jobIndex)
        {
            workerIndex = worker.ObjectId;
            roomId = room.ObjectId;
            this.jobIndex = jobIndex;
        }

        /// <summary>
        /// Sets jobIndex to -1 so Handle takes the stop branch.
        /// </summary>
        public ProductionJobAssignmentMessage(Worker worker, ProductionRoom room)
        {
            workerIndex = worker.ObjectId;
            roomId = room.ObjectId;
            jobIndex = -1;
        }

        public override void Handle(Game gameState, Player player)
        {
            ProductionRoom room = gameState.GetObject(roomId) as ProductionRoom;
            Worker worker = gameState.GetObject(workerIndex) as Worker;

            // Example: jobIndex 2 places the worker in Workers[2] and then starts work in the
            // room; -1 quits instead.
            if (jobIndex >= 0)
            {
                //Set selected job
                room.Production.Workers[jobIndex].Object = worker;

                // Start working
                worker.Station.JobManager.SetTask(worker, new StartWork(room), true);
            }
            else
            {
                // Stop working
                worker.Station.JobManager.SetTask(worker, new QuitWork(), true);
            }
        }
    }
}
