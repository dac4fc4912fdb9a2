/*
 * Tells a client that a game interrupted by a disconnect can go on; handling it only resets the
 * GUI manager's state, and the message has no fields beyond the base data.
 */
using System;
using System.IO;


using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;
using Miyagi.Core;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class ResumeDisconnectedGameMessage : MessageBody
    {
        public const byte ID = 24;
        
        public override byte MessageType
        {
            get { return ID; }
        }

        public ResumeDisconnectedGameMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
            GuiManager.Singleton.CleanupState();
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
