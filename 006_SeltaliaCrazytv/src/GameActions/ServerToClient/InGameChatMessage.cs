/*
 * Delivers a chat line together with the sending player's id. The client adds the line to the
 * in-game chat in the color of the sender's station and opens the chat window for messages from
 * other players.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class InGameChatMessage : MessageBody
    {
        public const byte ID = 25;

        private string message;
        private int senderPlayerID;
        
        public override byte MessageType
        {
            get { return ID; }
        }

		public InGameChatMessage(string message, Player senderPlayer)
        {
            this.message = message;
            // Only the player's ObjectId is stored, so the sender is looked up again on the
            // receiving side in its own game state.
            senderPlayerID = senderPlayer.ObjectId;
        }
        
        public InGameChatMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
            // The id must resolve to a Player in the local game state, since its Station is read
            // right after to choose the color by station index.
            Player senderPlayer = (Player)ClientMain.App.gameState.GetObject(senderPlayerID);
            
            ClientMain.ModeGame.InGameChat.AddChatMessage(message, GameData.Instance.StationsData.GetChatColor(senderPlayer.Station.StationIndex));
            
            if (senderPlayer != ClientMain.App.gameState.GetLocalPlayer()) //Don't popup chat window if own chat message received.
            {
                ClientMain.ModeGame.InGameChat.ShowWindow(false, 0);
            }
        }


        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
			Serializers.Factory<string>.Get().SerializeComplete(message, outStream);
			Serializers.Factory<int>.Get().SerializeComplete(senderPlayerID, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
			message = Serializers.Factory<string>.Get().Deserialize(inStream);
			senderPlayerID = Serializers.Factory<int>.Get().Deserialize(inStream);
        }

    }
}
