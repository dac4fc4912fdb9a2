/*
 * Reports that a player is leaving. Handle raises a Condition_Quit event for the player's station,
 * carrying the gameOver flag.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ExitGameMessage : Message
    {
        public const byte ID = 14;
        protected bool gameOver;

        public override byte MessageType
        {
            get { return ExitGameMessage.ID; }
        }

        public ExitGameMessage()
        {
        }

        public ExitGameMessage(bool gameOver)
        {
            this.gameOver = gameOver;
        }

        public override void Handle(Game gameState, Player player)
        {
            // The event goes through the server event manager, with the sending player's station
            // as its subject and gameOver passed on unchanged.
            GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(player.Station,
                                                                            new Condition_Quit(gameOver)));

            if (GameSettings.Instance.IsMultiplayer)
            {
                int playerCount = 0;
                for (int i = 0; i < gameState.Stations.Count; i++)
                {
                    playerCount += gameState.Stations[i].Players.Count;
                }
            }
        }
    }
}
