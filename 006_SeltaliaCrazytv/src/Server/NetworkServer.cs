/*
 * Hosts a networked game. CreateNewGame builds the game state on a server thread, registers every
 * configured player with network streams and a hidden avatar, then calls Start. Connected clients
 * live in the clients dictionary, guarded by locking gameState. Removed ids wait in lostPlayers,
 * under that list's own lock, until RejoinPlayer registers them again. The game is unpaused once
 * no lost players remain.
 */
using System;
using System.Threading;
using Seltalia.Crazytv;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameActions;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Network;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Calculation;
using Seltalia.Util.Threading;
using Seltalia.Util;
using System.Collections.Generic;
using System.Drawing;
using Seltalia.Crazytv.GameState.Campaign;
using Seltalia.Crazytv.Client;

namespace Seltalia.Crazytv.Server
{
    class NetworkServer : Server
    {
        public void CreateNewGame(GameSettings settings)
        {
            this.settings = settings;
            Thread thread = ThreadManager.CreateThreadServer(Server_CreateNewGame);
            thread.Start();
            // Blocks until Server_CreateNewGame is done, so Start sees the finished state and
            // registered players.
            thread.Join(Int32.MaxValue);

            Start();
        }

        public void Server_CreateNewGame()
        {
            CustomUserContentPool.Create();

            gameState = Game.CreateServer(settings);

            foreach (var playerSetting in settings.Players)
            {
                Seltalia.Network.Player networkPlayer = ClientMain.App.Multiplayer.GetPlayerByUniqueID(playerSetting.uniquePlayerID);
                AddPlayer(networkPlayer, playerSetting.Player);
                // The avatar goes to the first room of the player's own floor, offset by (0, 1)
                // and facing a quarter turn. The cast throws if Station is not an ElevatorStation.
                playerSetting.Player.SetAvatar(new Avatar(playerSetting.Name, false, string.Empty, playerSetting.Name, (ElevatorStation)playerSetting.Player.Station, playerSetting.Player.Station.Floor.Rooms[0].CellPosition.Add(0, 1), new PointF(0, 0), 0.5f * MathHelper.PI));
                playerSetting.Player.Avatar.Visible = false;
            }

            GameLoader.PostCheck();
        }

        internal override ulong AddPlayer() { throw new Exception("TODO: you should not call Server.AddPlayer() in network mode. The whole custom game and assign player logic has to be changed/implemented..."); }

        internal ulong AddPlayer(Seltalia.Network.Player networkPlayer, Seltalia.Crazytv.GameState.Player player)
        {
            lock (gameState)
            {
                // Each unique id maps to at most one client; a known id changes nothing and
                // returns ulong.MaxValue.
                if (!clients.ContainsKey(networkPlayer.UniqueId))
                {
                    clients.Add(networkPlayer.UniqueId, new ClientData());

                    // The record ties the network id to a receiver for incoming packets, a stream
                    // for outgoing ones and the player's object id, and the player stores the id
                    // back.
                    clients[networkPlayer.UniqueId].clientId = networkPlayer.UniqueId;
                    clients[networkPlayer.UniqueId].serverFromClient = new PacketStreamReceiverNetwork(networkPlayer, true);
                    clients[networkPlayer.UniqueId].serverToClient = new PacketStreamOutNetwork(networkPlayer, true);
                    clients[networkPlayer.UniqueId].playerId = player.ObjectId;
                    player.ClientID = networkPlayer.UniqueId;

                    lock (uninitializedClients)
                    {
                        uninitializedClients.Add(networkPlayer.UniqueId);
                    }

                    return networkPlayer.UniqueId;
                }
                else
                {
                    return ulong.MaxValue;
                }
            }
        }

        /// <summary>
        /// Holds the ids removed by RemovePlayer; entries leave only through RejoinPlayer.
        /// </summary>
        List<ulong> lostPlayers = new List<ulong>();

        public bool IsLostPlayer(ulong uniqueId)
        {
            bool isLost;
            lock (lostPlayers)
            {
                isLost = lostPlayers.Contains(uniqueId);
            }
            return isLost;
        }

        public void RemovePlayer(Seltalia.Network.Player networkPlayer)
        {
            lock (gameState)
            {
                if (clients.ContainsKey(networkPlayer.UniqueId))
                {
                    ClientData client = clients[networkPlayer.UniqueId];
                    // The outgoing stream is dropped from the broadcast set before the record
                    // goes, so later broadcasts skip this client. Unknown ids are ignored. Adding
                    // the id to lostPlayers is what lets RejoinPlayer accept the player later.
                    serverToAllClients.RemoveClientStream(clients[networkPlayer.UniqueId].serverToClient);

                    clients.Remove(networkPlayer.UniqueId);

                    this.ClearClient(client.clientId);
                    lock (this.lostPlayers)
                    {
                        lostPlayers.Add(networkPlayer.UniqueId);
                    }
                }
            }
        }

        public bool RejoinPlayer(Seltalia.Network.Player joiningNetworkPlayer)
        {
            // A rejoin needs the id to be absent from clients and present in lostPlayers.
            if (this.clients.ContainsKey(joiningNetworkPlayer.UniqueId))
            {
                Logging.Error("A player who is already logged in tried to rejoin... this should never happen.");
                return false;
            }

            if (!this.lostPlayers.Contains(joiningNetworkPlayer.UniqueId))
            {
                Logging.Error("A player who wasn't logged in tried to rejoin... this should never happen.");
                return false;
            }

            foreach (var player in settings.Players)
            {
                if (player.uniquePlayerID == joiningNetworkPlayer.UniqueId)
                {
                    // The client is re-added with its original game player from the settings, so
                    // the new record points at the same player object.
                    this.AddPlayer(joiningNetworkPlayer, player.Player);
                    lock (this.lostPlayers)
                    {
                        this.lostPlayers.Remove(joiningNetworkPlayer.UniqueId);
                        // Paused is cleared only when the last lost player returns.
                        if (this.lostPlayers.Count == 0)
                        {
                            this.Paused = false;
                        }
                    }
                    return true;
                }
            }

            Logging.Error("A player tried to rejoin but he never played on this server...");
            return false;
        }

        protected override PacketStreamOut GetServerInStream(PacketStreamReceiver receiver)
        {
            // Packets written to this stream go straight to the receiver, tagged with the local
            // client's id.
            return new PacketStreamOutLocal(receiver);
        }
    }
}
