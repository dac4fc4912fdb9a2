/*
 * Carries a game-speed scale factor to the server, which applies it to the game time in Handle.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ChangeSpeedMessage : Message
    {
        public const byte ID = 9;
        protected float speedScaleFactor;

        public override byte MessageType
        {
            get { return ChangeSpeedMessage.ID; }
        }

        public ChangeSpeedMessage()
        {
        }

        public ChangeSpeedMessage(float speedScale)
        {
            speedScaleFactor = speedScale;
            // Building the message also applies the factor to the local game time at once, before
            // the server handles it.
            Game.Instance.Time.ScaleFactor = speedScaleFactor;
        }

        public override void Handle(Game gameState, Player player)
        {
            gameState.Time.ScaleFactor = speedScaleFactor;
        }
    }
}
