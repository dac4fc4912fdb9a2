/*
 * Relays a chat line from one player to every player in the game. Handle builds a "Name: text"
 * line and sends a server-to-client InGameChatMessage to each player of each station, the sender
 * included.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    internal class InGameChatMessage : Message
    {
        public const byte ID = 16;
        protected string message;

        public override byte MessageType
        {
            get { return InGameChatMessage.ID; }
        }

        public InGameChatMessage()
        {
        }

        public InGameChatMessage(string message)
        {
            this.message = message;
        }

        public override void Handle(Game gameState, Player player)
        {
            // A null message is logged and dropped, so nothing is broadcast.
            if (message == null)
            {
                Logging.Error("We received a chat message that's null :-(");
                return;
            }

            string command = "";
            if (message.StartsWith("/"))
            {
                command = message.Split(new char[] {' '}, 2)[0].Trim();
            }

            string playerName;
            // Without an avatar, the player's own name is used; otherwise it is the avatar's first
            // and last name joined by a space.
            if (player.Avatar == null)
            {
                playerName = player.GetName();
            }
            else
            {
                playerName = player.Avatar.FirstName + " " + player.Avatar.LastName;
            }

            // The variable now holds the whole line; for example, the name X Y and the text hi
            // give "X Y: hi".
            playerName = playerName + ": " + message;
            foreach (Station station in gameState.Stations)
            {
                foreach (Player otherPlayer in station.Players)
                {
                    // Each copy is addressed by the recipient's ObjectId and also carries the
                    // sending player.
                    Game.Instance.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(otherPlayer.ObjectId,
                                                                                             new
                                                                                                 ServerToClient.
                                                                                                 InGameChatMessage(
                                                                                                 playerName, player)));
                }
            }
        }
    }
}
