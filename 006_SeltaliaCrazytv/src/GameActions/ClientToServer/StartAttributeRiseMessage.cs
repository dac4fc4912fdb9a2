/*
 * Starts raising an employee attribute in a cubefarm room. Handle sets the attribute on the room's
 * process and marks the rise as in progress.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Util.LogSystem;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    internal class StartAttributeRiseMessage : Message
    {
        public const byte ID = 29;

        public int roomID;
        public EmployeeAttribute attribute;

        public override byte MessageType
        {
            get { return StartAttributeRiseMessage.ID; }
        }


        public StartAttributeRiseMessage()
        {
        }

        public StartAttributeRiseMessage(Room room, EmployeeAttribute attribute)
        {
            this.roomID = room.ObjectId;
            this.attribute = attribute;
        }

        public override void Handle(Game gameState, Player player)
        {
            // Handle needs the id to name a CubefarmRoom; any other room type makes the cast
            // throw.
            CubefarmRoom roomX = (CubefarmRoom) gameState.GetObject(roomID);
            roomX.Process.SetAttribute(attribute);
            roomX.AttributeRiseInProgress = true;
        }
    }
}
