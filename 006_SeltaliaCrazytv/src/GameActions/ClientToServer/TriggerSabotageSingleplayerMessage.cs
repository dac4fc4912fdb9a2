/*
 * Triggers a sabotage in single-player, where the target is a station rather than a room. The
 * sabotage is removed from the avatar's inventory only if TriggerSabotageInSingleplayer returns
 * true.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class TriggerSabotageSingleplayerMessage : Message
    {
        public const byte ID = 33;
        protected int sabotageID, stationID;

        public override byte MessageType
        {
            get { return TriggerSabotageSingleplayerMessage.ID; }
        }

        public TriggerSabotageSingleplayerMessage()
        {
        }

        public TriggerSabotageSingleplayerMessage(int sabotageID, int stationID)
        {
            this.sabotageID = sabotageID;
            this.stationID = stationID;            
        }

        public override void Handle(Game gameState, Player player)
        {
            // Both ids are resolved with direct casts, and unlike the room version there is no
            // check for an already active sabotage.
            Sabotage sabotage = (Sabotage) gameState.GetObject(sabotageID);
            Station sabotageStation = (Station)gameState.GetObject(stationID);
            if (sabotage.TriggerSabotageInSingleplayer(player, sabotageStation))
            {
                player.Avatar.Inventory.Remove(sabotage);
            }
        }
    }
}
