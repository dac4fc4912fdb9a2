/*
 * Sets off a sabotage from the player's inventory against a room. The sabotage leaves the
 * inventory only when triggering reports success.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Util.LogSystem;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class TriggerSabotageMessage : Message
    {
        public const byte ID = 32;
        protected int sabotageID, roomID;

        public override byte MessageType
        {
            get { return TriggerSabotageMessage.ID; }
        }

        public TriggerSabotageMessage()
        {
        }

        public TriggerSabotageMessage(int sabotageID, int roomID)
        {
            this.sabotageID = sabotageID;
            this.roomID = roomID;
        }

        public override void Handle(Game gameState, Player player)
        {
            Sabotage sabotage = (Sabotage) gameState.GetObject(sabotageID);
            Room subjectRoom = (Room) gameState.GetObject(roomID);
            // A room that already has an active sabotage accepts only a SabotageCaliper. Any other
            // kind returns without triggering and stays in the inventory.
            if (subjectRoom.ActiveSabotage != null && !(sabotage is SabotageCaliper))
            {
                return;
            }
            if (sabotage.TriggerSabotage(player, subjectRoom))
            {
                player.Avatar.Inventory.Remove(sabotage);
            }
        }
    }
}
