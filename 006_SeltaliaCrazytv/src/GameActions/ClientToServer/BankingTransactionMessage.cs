/*
 * Applies a credit or investment change that a client sends to the sending player's station. A
 * credit change moves money now and also adjusts the next credit volume. An investment change only
 * adjusts the next investment volume.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    internal class BankingTransactionMessage : Message
    {
        public const byte ID = 4;
        protected bool isCreditTransaction;
        protected int dVolume;


        public override byte MessageType
        {
            get { return BankingTransactionMessage.ID; }
        }

        //Serialize and Deserialize not necessary

        public BankingTransactionMessage()
        {
        }


        public BankingTransactionMessage(bool isCreditTransaction, int dVolume)
        {
            this.isCreditTransaction = isCreditTransaction;
            this.dVolume = dVolume;
        }

        public override void Handle(Game gameState, Player player)
        {
            // For example, a dVolume of -500 charges 500 as bank costs and lowers NextCreditVolume
            // by 500, and +500 pays 500 and raises it by 500. A dVolume of zero moves no money and
            // leaves the volume unchanged.
            if (isCreditTransaction)
            {
                if (dVolume < 0)
                {
                    player.Station.DecreaseMoney(-dVolume, MoneyDecreaseReason.BankCosts);
                }
                else if (dVolume > 0)
                {
                    player.Station.IncreaseMoney(dVolume, MoneyIncreaseReason.Undefined);
                }
                player.Station.NextCreditVolume += dVolume;
            }
            else
            {
                player.Station.NextInvestmentVolume += dVolume;
            }
        }
    }
}
