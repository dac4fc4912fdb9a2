/*
 * Saves the current game on the server under the requested name, then tells every client that the
 * save finished. The message sent carries the overwrite name on success and null on failure.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.GameSystem.SaveLoad;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class SaveGameMessage : Message
    {
        public const byte ID = 23;

        protected string saveGameName;
        protected string overwriteSaveGameName;

        public override byte MessageType
        {
            get { return SaveGameMessage.ID; }
        }

        public SaveGameMessage()
        {
        }

        public SaveGameMessage(string saveGameName, string overwriteSaveGameName)
        {
            this.saveGameName = saveGameName;
            this.overwriteSaveGameName = overwriteSaveGameName;
        }

        public override void Handle(Game gameState, Player player)
        {
            // Without a running server there is nothing to save, and no client is told.
            if (ClientMain.App.Server == null)
            {
                return;
            }
            bool success = false;
            SaveGameManager.GameStateSet gameStateSet = ClientMain.App.Server.GetCurrentGameStateSet();
            // The save runs between OnPreSaveGame and OnPostSaveGame, called on the state being
            // saved.
            gameStateSet.GameState.OnPreSaveGame();
            success = ClientMain.App.SaveGameManager.Save(gameStateSet, saveGameName);
            gameStateSet.GameState.OnPostSaveGame();
            if (!success)
            {
                // On failure, the finished message carries null instead of the overwrite name.
                overwriteSaveGameName = null;
            }
            SaveFinishedMessage saveFinishedMessage = new SaveFinishedMessage(overwriteSaveGameName);
            Game.Instance.SendMessageToAllClients(saveFinishedMessage);
        }
    }
}
