/*
 * Carries a research room's object id from client to server. On the server, Handle looks the room
 * up in the game state and aborts its research. The id is captured from the room in the
 * constructor.
 */
using System;
using Seltalia.Crazytv.GameState;
using static Seltalia.Crazytv.GameState.TechData;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    [GameSystem.Network.Network(isNetworked = false)]
    public class AbortResearchMessage : Message
    {
        public const byte ID = 1;
        protected int roomID;
        protected TechType techType;

        public override byte MessageType
        {
            get { return AbortResearchMessage.ID; }
        }

        public AbortResearchMessage()
        {
        }

        public AbortResearchMessage(ResearchRoom room)
        {
            // Only the id is stored, so the server resolves its own room instance when the message
            // arrives.
            roomID = room.ObjectId;
        }

        public override void Handle(Game gameState, Player player)
        {
            ResearchRoom room = (ResearchRoom) gameState.GetObject(roomID);
            room.AbortResearch();
        }
    }
}
