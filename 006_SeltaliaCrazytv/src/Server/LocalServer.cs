/*
 * Runs a server inside the client for single-machine games. CreateGame builds a new game state on
 * a separate server thread and waits for it. LoadGame instead restores a save through the current
 * thread's simulated server call. Both then call Start. Packets written toward a receiver go
 * through PacketStreamOutLocal.
 */
using System;
using System.Threading;
using Seltalia.Crazytv;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameActions;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Calculation;
using Seltalia.Util.Threading;
using Seltalia.Util;
using Seltalia.Crazytv.Client;
using System.IO;
using System.Drawing;
using Seltalia.Crazytv.GameState.Campaign;
using Seltalia.Crazytv.GameSystem.SaveLoad;

namespace Seltalia.Crazytv.Server
{
    class LocalServer : Server
    {
        public void CreateGame(GameSettings settings)
        {
            // Stored before the thread starts, because StartGame reads the settings from this
            // field.
            this.settings = settings;
            Thread thread = ThreadManager.CreateThreadServer(StartGame);
            thread.Start();
            // Join blocks until StartGame has finished, so Start never runs on a half-built game
            // state.
            thread.Join(Int32.MaxValue);
            
            Start();
        }

        void StartGame()
        {
            CustomUserContentPool.Create();

            gameState = Game.CreateServer(settings);

            foreach (var station in gameState.Stations)
            {
                foreach(var player in station.Players)
                {
                    bool aiplayer = player is AiPlayer;
                    // AI players get their avatar at elevator station 0; other players get it at
                    // their own station.
                    ElevatorStation targetStation = aiplayer ? gameState.Elevator.GetStation(0) : station;
                    Room room = targetStation.Floor.GetRandomRoom("reception");
                    // Falls back to an elevator room when the floor has no reception. If neither
                    // exists, room stays null and building the avatar throws.
                    if (room == null)
                    {
                        room = targetStation.Floor.GetRandomRoom("elevator");
                    }
                    
                    // Each avatar stands at the room cell offset by (0, 1), faces 0.5π (a quarter
                    // turn), and is hidden right after it is set.
                    Avatar avatar = new Avatar(player.FirstName + " " + player.LastName, true, player.FirstName, player.LastName, 
                        targetStation, room.CellPosition.Add(0, 1), 
                        new PointF(0, 0), 0.5f * MathHelper.PI);

                    player.SetAvatar(avatar);
                    player.Avatar.Visible = false;
                }
            }

            GameLoader.PostCheck();
        }

        string saveGameName;
        public void LoadGame(string saveGameName)
        {
            this.saveGameName = saveGameName;
            ThreadManager.GetThreadParam(Thread.CurrentThread).CallSimulatedServerMethod(LoadGame);

            Start();
        }

        /// <summary>
        /// Loads the GameState from the save game named by saveGameName.
        /// </summary>
        private void LoadGame()
        {
            // The content pool is created before the save is read, in the same order as in
            // StartGame.
            CustomUserContentPool.Create();
            SaveGameManager.GameStateSet gameStateSet = ClientMain.App.SaveGameManager.Load(saveGameName);

            SetCurrentGameStateSet(gameStateSet);
        }

        protected override PacketStreamOut GetServerInStream(PacketStreamReceiver receiver)
        {
            return new PacketStreamOutLocal(receiver);
        }
    }
}
