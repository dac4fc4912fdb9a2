/*
 * Grants the sending player's station the requested amount of money, but only in a single-player
 * game.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class IncreaseMoneyMessage : Message
    {
        public const byte ID = 15;
        protected Int32 money;

        public override byte MessageType
        {
            get { return IncreaseMoneyMessage.ID; }
        }

        public IncreaseMoneyMessage()
        {
        }

        public IncreaseMoneyMessage(int money)
        {
            this.money = money;
        }

        public override void Handle(Game gameState, Player player)
        {
            // When GameSettings.Instance is null or the game is multiplayer, no money moves.
            // Instead the request is logged with the player and the amount.
            if (GameSettings.Instance != null && !GameSettings.Instance.IsMultiplayer)
            {
                player.Station.IncreaseMoney(money, MoneyIncreaseReason.Undefined);
            }
            else
            {
                Logging.Info("Cheater! Player {0} asked for {1}", player, money);
            }
        }
    }
}
