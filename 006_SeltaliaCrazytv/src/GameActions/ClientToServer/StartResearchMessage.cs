/*
 * Starts research in a research room on the server. The client sends the room id and a tech type,
 * not the Tech itself.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Util.LogSystem;
using static Seltalia.Crazytv.GameState.TechData;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class StartResearchMessage : Message
    {
        public const byte ID = 31;
        protected int roomID;
        protected TechType techType;

        public override byte MessageType
        {
            get { return StartResearchMessage.ID; }
        }

        public StartResearchMessage()
        {
        }


        public StartResearchMessage(ResearchRoom room, Tech tech)
        {
            roomID = room.ObjectId;
            techType = tech.TechType;
        }

        public override void Handle(Game gameState, Player player)
        {
            ResearchRoom room = (ResearchRoom) gameState.GetObject(roomID);
            // The server picks the tech to research by asking the room's station tech tree for the
            // next tech of that type.
            Tech tech = room.ElevatorStation.TechTree.getNextTech(techType);
            room.StartResearch(tech);
        }
    }
}
