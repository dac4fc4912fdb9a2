/*
 * Announces that a station's game has ended, with the station's id and whether it won. Building
 * the message on the sending side may pause game time. Handling it on each client shows a win or
 * loss popup for the local station, or reacts to another station's result. Both fields are written
 * after the base data.
 */
using System;
using System.IO;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.LogSystem;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class GameOverMessage : MessageBody
    {
        public const byte ID = 17;

        public int stationID;
        private bool isWinner;
        
        public override byte MessageType
        {
            get { return ID; }
        }

        public GameOverMessage()
        {
        }

        public GameOverMessage(Station s, bool won)
        {
            stationID = s.ObjectId;
            isWinner = won;

            // Time is paused when a station wins outside the tutorial, or when it loses in a
            // single-player game whose first player on that station is human; for example, an AI
            // rival losing in single player leaves time running.
            if ((won && !GameSettings.Instance.IsTutorial)
                || (!won && !GameSettings.Instance.IsMultiplayer && s.Players[0] is HumanPlayer))
            {   
                Logging.Info("GameOverMessage::Pause called (won=={0}, Ismutliplayer=={1}, Player[0]=={2})", won, GameSettings.Instance.IsMultiplayer, s.Players[0]);
                Game.Instance.Time.IsPaused = true;
            }
            
        }

        public override void Handle(GameObject receiver)
        {
            Logging.Info("GameOverMessage received from server. Receiver {0}, StationId '{1}', won=={2}", receiver, stationID, isWinner);
            
            // For the local station the tutorial shows nothing; otherwise input is ignored and the
            // popup shows the station's own result.
            if (stationID == ClientMain.App.Player.Station.ObjectId)
            {
                if (!GameSettings.Instance.IsTutorial)
                {
                    ClientMain.ModeGame.IgnoreInput = true;
                    ClientMain.ModeGame.ShowGameOverPopup(isWinner);
                }
            }
            else
            {
                if (ClientMain.ModeGame.CurrentPopup is ElevatorPopup)
                {
                    (ClientMain.ModeGame.CurrentPopup as ElevatorPopup).OnEnemyGameOver();
                }

                // When another station wins outside the tutorial, the popup is shown with false,
                // as a loss for the local station.
                if (isWinner && !GameSettings.Instance.IsTutorial)
                {
                    ClientMain.ModeGame.ShowGameOverPopup(false);
                }
            }
        }

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
			Serializers.Factory<int>.Get().SerializeComplete(stationID, outStream);
			Serializers.Factory<bool>.Get().SerializeComplete(isWinner, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            stationID = Serializers.Factory<int>.Get().Deserialize(inStream);
            isWinner = Serializers.Factory<bool>.Get().Deserialize(inStream);
        }

    }
}
