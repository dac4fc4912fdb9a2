/*
 * Base for client-to-server messages: each subclass supplies its type byte and a Handle that
 * applies it to the game state for the sending player.
 */
using System;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public abstract class Message
    {
        private int playerId;

        public abstract byte MessageType
        {
            get;
        }

        public abstract void Handle(Game gameState, Player player);

        public int PlayerId
        {
            get { return playerId; }
            set { playerId = value; }
        }

        public Message()
        {
        }
    }
}
