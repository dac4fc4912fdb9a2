/*
 * Sets the pause flag of a pausable process on the server. The constructor records the process id
 * and the desired state, and Handle looks the process up by id and applies the flag.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ChangePauseStatusMessage : Message
    {
        public const byte ID = 8;
        protected int processId;
        protected bool isPaused;

        public override byte MessageType
        {
            get { return ChangePauseStatusMessage.ID; }
        }

        public ChangePauseStatusMessage()
        {
        }

        public ChangePauseStatusMessage(PausableProcess process, bool isPaused)
        {
            processId = process.ObjectId;
            this.isPaused = isPaused;
        }

        public override void Handle(Game gameState, Player player)
        {
            // Only the id crosses to the server, so the flag is set on the server's own instance.
            PausableProcess process = gameState.GetObject(processId) as PausableProcess;
            process.IsPaused = isPaused;
        }
    }
}
