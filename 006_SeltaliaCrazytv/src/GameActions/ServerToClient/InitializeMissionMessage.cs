/*
 * Marks the mission as chosen on both sides: creating the message sets the mission on the server's
 * event manager, and handling it sets it on the client's.
 */
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState.GameEvents;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    /// <summary>
    /// Informs the clients that the server has selected a mission.
    /// </summary>
    public class InitializeMissionMessage : MessageBody
    {
        public InitializeMissionMessage()
        {
            GameEventManager.ServerInstance.SetMission();
        }

        public override byte MessageType
        {
            // Type 22 is written as a literal rather than an ID constant; the message has no
            // fields of its own.
            get { return 22; }
        }

        public override void Handle(GameObject receiver)
        {
            GameEventManager.ClientInstance.SetMission();
        }


        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
        }
    }
}
