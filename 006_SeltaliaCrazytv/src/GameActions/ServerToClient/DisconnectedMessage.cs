/*
 * Reports to the client that a player has left a multiplayer game; the message has no fields
 * beyond the base data.
 */
using System;
using System.IO;

using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.Client;


namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class DisconnectedMessage : MessageBody
    {
        public const byte ID = 23;
       
        public override byte MessageType
        {
            get { return ID; }
        }

        public DisconnectedMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
            // A non-null Server means this process also hosts the game, so the server is paused
            // before the host's notice is shown; a joining client only gets its own notice.
            if (ClientMain.App.Server != null)
            {
                //server
                ClientMain.App.Server.Paused = true;
                Multiplayer.ShowPlayerLeftForServer();
            }
            else
            {
                //client
                Multiplayer.ShowPlayerLeftForPlayer();
            }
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
