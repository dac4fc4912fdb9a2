/*
 * Asks the server to start defusing a sabotage on behalf of the sending player, who names the
 * sabotage by its object id.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    [GameSystem.Network.Network(isNetworked = false)]
    public class DiffuseSabotageMessage : Message
    {
        public const byte ID = 13;
        protected int sabotageID;

        public override byte MessageType
        {
            get { return DiffuseSabotageMessage.ID; }
        }

        public DiffuseSabotageMessage()
        {
        }

        public DiffuseSabotageMessage(Sabotage sabotage)
        {
            sabotageID = sabotage.ObjectId;
        }

        public override void Handle(Game gameState, Player player)
        {
            // If the lookup returns null, the handler returns without acting; an object that is
            // not a Sabotage makes the cast throw.
            Sabotage sabotage = (Sabotage) gameState.GetObject(sabotageID);
            if (sabotage == null)
            {
                return;
            }
            // The sending player is passed on, so the defuse is started for that player.
            sabotage.StartDefuse(player);
        }
    }
}
