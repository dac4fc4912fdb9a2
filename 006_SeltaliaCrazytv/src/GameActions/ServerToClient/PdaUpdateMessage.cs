/*
 * Asks the client to redraw its PDA; the message has no fields, and Handle logs the receiver's id
 * before calling UpdateGui.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.LogSystem;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.Client;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class PdaUpdateMessage : MessageBody
    {
        public const byte ID = 26;
        
        public override byte MessageType
        {
            get { return ID; }
        }

        public PdaUpdateMessage()
        {
        }


        public override void Handle(GameObject receiver)
        {
            Logging.Info("PdaUpdateMessage received from server. " +
                "Destination object: " + receiver.ObjectId);
            
            // Neither ClientMain.ModeGame nor its Pda is checked for null here, so both must exist
            // when this message arrives.
            ClientMain.ModeGame.Pda.UpdateGui();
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
