/*
 * Resigns a worker from the sending player's station; the worker is named by its object id.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    internal class ResignWorkerMessage : Message
    {
        public const byte ID = 21;
        public int workerId;

        public override byte MessageType
        {
            get { return ResignWorkerMessage.ID; }
        }

        public ResignWorkerMessage()
        {
        }

        public ResignWorkerMessage(Worker worker)
        {
            workerId = worker.ObjectId;
        }

        public override void Handle(Game gameState, Player player)
        {
            // The lookup uses Game.Instance rather than gameState, and the as cast passes null to
            // ResignEmployee if the id does not name a Worker.
            player.Station.ResignEmployee((Game.Instance.GetObject(workerId) as Worker));
        }
    }
}
