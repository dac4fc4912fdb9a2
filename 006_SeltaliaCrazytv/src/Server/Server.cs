/*
 * Runs the game simulation on its own server thread in fixed 100 ms steps. Each frame drains
 * incoming client packets into Messages, lets the Game handle them, advances the game, and
 * broadcasts an update to all registered clients. Clients added since the last frame also get a
 * full initialization, and they pause the simulation until each reports ready, while messages keep
 * being handled. Start must be called before the loop runs, because it creates the starting-client
 * set and the broadcaster that the loop uses; if gameState is null, the loop exits on its first
 * unpaused pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.SaveLoad;
using Seltalia.Util;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Threading;
using Timer = Seltalia.Util.Timer;
namespace Seltalia.Crazytv.Server {
    [Network(isNetworked = false)]
    public abstract class Server : IDisposable {

        internal enum MessageIds : ushort {
            GetTime = 1
        }

        /// <summary>
        /// Message types up to this value are reserved; ProcessMessage only passes higher types on
        /// as game messages.
        /// </summary>
        public const ushort RESERVED_MESSAGE_IDS = 64;

        /// <summary>
        /// Fixed simulated step passed to gameState.Update each frame, whatever real time has
        /// elapsed.
        /// </summary>
        private const long serverFrameTime = 100;  // in msec

        private Thread serverThread;
        private volatile bool paused;
        /// <summary>
        /// Signalled by Exit to stop the loop; it also serves as the sleep timer while paused.
        /// </summary>
        private ManualResetEvent serverEnd = new ManualResetEvent(false);

        public Game gameState;
        public PacketStreamReceiver serverFromAllClients = new PacketStreamReceiver();
        protected PacketStreamBroadcaster serverToAllClients;

        private Queue<Message> inMessages = new Queue<Message>();

        protected Dictionary<ulong, ClientData> clients = new Dictionary<ulong, ClientData>();

        /// <summary>
        /// Client ids added by AddPlayer that still need a full initialization packet. This list
        /// has its own lock, which in this class is always taken after the gameState lock.
        /// </summary>
        protected List<ulong> uninitializedClients = new List<ulong>();
        private Timer timer;

        protected GameSettings settings;
        /// <summary>
        /// Clients that were sent an initialization and have not yet reported ready; ClientIsReady
        /// only clears Paused once this set is empty.
        /// </summary>
        private HashSet<ulong> startingClients;

        protected Server() {
            serverThread = ThreadManager.CreateThreadServer(MainLoop);
        }

        public virtual void Start() {
            startingClients = new HashSet<ulong>();
            serverToAllClients = new PacketStreamBroadcaster();
            serverThread.Start();
        }

        public bool Paused {
            get {
                return paused;
            }
            set {
                paused = value;
            }
        }

        /// <summary>
        /// Signals the loop and waits up to five seconds before aborting the thread, then disposes
        /// the game state through CallSimulatedServerMethod. Errors are only logged, and serverEnd
        /// is reset afterwards.
        /// </summary>
        public virtual void Exit() {
            try {
                serverEnd.Set();
                if(!serverThread.Join(5000)) {
                    serverThread.Abort();
                }
                ThreadManager.ThreadParam.CallSimulatedServerMethod(CleanupGameState);
            } catch(Exception e) {
                Logging.Error(e);
            } finally {
                serverEnd.Reset();
            }
        }

        private void CleanupGameState() {
            if(gameState != null) {
                gameState.Dispose();
            }
            gameState = null;
            settings = null;
            GameState.LocalUpdater.Updater.ClearLocal();
        }

        private void MainLoop() {
            try {
                timer = new Timer();
                long counter = 0;
                while(true) {
                    if(ClientMain.App.Multiplayer != null) {
                        ClientMain.App.Multiplayer.Update();
                    }

                    // While paused, messages are handled only if some client is still starting, so
                    // that ready reports can arrive. WaitOne(200) both throttles this loop and
                    // lets Exit break out of it.
                    while(Paused) {
                        if(startingClients.Count > 0) {
                            lock(gameState) {
                                ReadAndHandleMessages();
                            }
                        }

                        if(ClientMain.App.Multiplayer != null) {
                            ClientMain.App.Multiplayer.Update();
                        }

                        if(serverEnd.WaitOne(200)) {
                            break;
                        }
                    }
                    // Leaves the loop on shutdown or once no game state is loaded; the finally
                    // block then logs and flushes.
                    if(serverEnd.WaitOne(0) || this.gameState == null) {
                        break;
                    }
                    lock(gameState) {
                        ReadAndHandleMessages();

                        // counter carries real time not yet covered by simulated frames. Example:
                        // a 30 ms frame sleeps 70 ms, leaving counter near 100, which then drops
                        // to about 0. A 250 ms frame skips the sleep and keeps 150, so the
                        // following frames run without sleeping until time catches up. The cap at
                        // 500 limits how many frames run back to back.
                        long elapsed = timer.GetElapsed();
                        counter += elapsed;
                        if(counter < serverFrameTime) {
                            Thread.Sleep((int)(serverFrameTime - counter));
                            counter += timer.GetElapsed();
                        }
                        counter -= serverFrameTime;
                        // avoid to large times
                        counter = Math.Min(counter, 500);
                        gameState.Update(serverFrameTime);
                        GameUpdateStreamer.WriteClientUpdate(gameState, serverToAllClients.GetStream(false));
                        serverToAllClients.MarkPacketEnd();

                        lock(uninitializedClients) {
                            // Each new client pauses the game and gets a full initialization on
                            // its own stream before it joins the broadcast, so its regular updates
                            // start with the next frame.
                            foreach(ulong uninitializedClient in uninitializedClients) {
                                ClientData client = clients[uninitializedClient];
                                WaitingForClient(uninitializedClient);
                                GameUpdateStreamer.WriteClientInitialization(gameState, client.serverToClient.GetStream(true));
                                client.serverToClient.MarkPacketEnd();
                            }
                            if(uninitializedClients.Count > 0) {
                                AddNewClientsToBroadcast();
                                uninitializedClients.Clear();
                            }
                        }

                        // Cleared only after both the update and the initializations were written,
                        // so each frame starts with empty lists.
                        gameState.NewGameObjects.Clear();
                        gameState.RemovedGameObjects.Clear();
                    }
                }
            } catch(Exception e) {
                Logging.Error(e);
            } finally {
                Logging.Info("Closing server");
                Logging.Flush();
            }
        }

        private void ReadAndHandleMessages() {
            ReadNewMessages();
            while(inMessages.Count > 0) {
                Message message = inMessages.Dequeue();
                gameState.HandleMessage(message);
            }
        }



        /// <summary>
        /// A NetworkServer reads each client's own receiver; a LocalServer reads the one shared
        /// receiver under its lock. Every packet is passed with type 1000, which is above
        /// RESERVED_MESSAGE_IDS, so each one goes to ProcessGameMessage.
        /// </summary>
        private void ReadNewMessages() {
            {
                PacketStreamReceiver.InPacket? receivedPacket;
                if(ClientMain.App.Server is NetworkServer) {
                    foreach(ClientData client in clients.Values) {
                        while( (receivedPacket = client.serverFromClient.ReadNextPackage()) != null) {
                            ProcessMessage(1000, receivedPacket);
                        }
                    }
                } else if(ClientMain.App.Server is LocalServer) {

                    // The game thread adds to this queue (ClientApp.SendToServer).
                    lock(serverFromAllClients)
                    while( (receivedPacket = serverFromAllClients.ReadNextPackage()) != null) {
                        ProcessMessage(1000, receivedPacket);
                    }

                }
            }
        }

        /// <summary>
        /// Gives the lowest free id from 0 to 254 a new ClientData, whose outgoing stream is a
        /// PacketStreamOutLocal built on its receiver. The client is bound to the first player of
        /// the station at the same index and queued for initialization in the next frame.
        /// gameState.Stations must have an entry at the chosen index. Returns 255 when all ids are
        /// in use.
        /// </summary>
        internal virtual ulong AddPlayer() {
            lock(gameState) {
                byte newClientId = 0;

                for(newClientId = 0; newClientId < 255; newClientId++) {
                    if(!clients.ContainsKey(newClientId)) {
                        clients.Add(newClientId, new ClientData());
                        clients[newClientId].serverFromClient = new PacketStreamReceiver();
                        clients[newClientId].serverToClient = new PacketStreamOutLocal(clients[newClientId].serverFromClient);
                        clients[newClientId].playerId = gameState.Stations[(int)newClientId].Players[0].ObjectId;
                        lock(uninitializedClients) {
                            uninitializedClients.Add(newClientId);
                        }
                        return newClientId;
                    }
                }
            }
            return 255;

        }

        /// <summary>
        /// Called while uninitializedClients still holds the ids whose initialization was just
        /// written, before the list is cleared.
        /// </summary>
        private void AddNewClientsToBroadcast() {
            lock(uninitializedClients) {
                foreach(ulong client in uninitializedClients) {
                    ClientData data = clients[client];
                    serverToAllClients.AddClientStream(data.serverToClient);
                }
            }
        }

        public PacketStreamReceiver GetClientInStream(ulong clientId) {
            return clients[clientId].serverFromClient;
        }

        /// <summary>
        /// Example: a 50-byte packet of reserved type 5 is logged with its first 20 bytes as 40 hex
        /// digits.
        /// </summary>
        protected void ProcessMessage(ushort messageType, PacketStreamReceiver.InPacket? packet) {
            if(messageType > RESERVED_MESSAGE_IDS) {
                ProcessGameMessage(messageType, packet);
                return;
            }
            int byteCountToPrint = 20;

            var stringBuilder = new System.Text.StringBuilder(byteCountToPrint);

            for(int i = 0; i < System.Math.Min(byteCountToPrint, packet.Value.data.Length); i++) {
                stringBuilder.Append(packet.Value.data[i].ToString("X2"));
            }
            Logging.Warn("Unrecognized message was recieved: ID {0}, {1} bytes, Starts with: {2}", messageType, packet.Value.data.Length, stringBuilder.ToString());
        }

        /// <summary>
        /// PlayerId is taken from the server's clients map using the packet's clientId, overwriting
        /// whatever was deserialized. A failed decode or an unknown clientId is logged, and the
        /// packet is dropped.
        /// </summary>
        protected void ProcessGameMessage(ushort messageType, PacketStreamReceiver.InPacket? packet) {
            if(packet.Value.data == null) {
                Logging.Error("Packet data null in Server::ProcessGameMessage (clientId {0})", packet.Value.clientId);
                return;
            }

            Message message;
            try {
                message = Dispatcher.DeserializeMessage(new BinaryReader(new MemoryStream(packet.Value.data)));

                message.PlayerId = clients[packet.Value.clientId].playerId;
            } catch(Exception e) {
                Logging.Error(e);
                return;
            }

            inMessages.Enqueue(message);
        }

        /// <summary>
        /// Collects everything a save needs: the money and time of the first player of station 0,
        /// the static object and room id counters, and the current game, event manager, settings
        /// and mission history.
        /// </summary>
        public SaveGameManager.GameStateSet GetCurrentGameStateSet() {
            var result = new SaveGameManager.GameStateSet();
            var player = gameState.Stations[0].Players[0];
            result.Info.Money = player.Station.Money;
            result.Info.Time = gameState.Time.GetCurrentDayTimeData();

            result.StaticData.ObjectIdCounter = GameObject.GetObjectIdCountServer();
            result.StaticData.RoomIdCounter = Room.GetRoomIdCounter();
            result.GameState = gameState;
            result.EventManager = GameEventManager.ServerInstance;
            result.Settings = GameSettings.Instance;
            result.StaticData.MissionInfo = GameEventManager.BigMessageHistory;
            return result;
        }

        /// <summary>
        /// Restores the id counters and static singletons before assigning gameState, and calls
        /// OnPostLoadGame last, once everything else is in place.
        /// </summary>
        public void SetCurrentGameStateSet(SaveGameManager.GameStateSet set) {
            GameObject.SetObjectIdCountServer(set.StaticData.ObjectIdCounter);
            Room.SetRoomIdCounter(set.StaticData.RoomIdCounter);
            gameState = set.GameState;
            GameEventManager.SetServerInstance(set.EventManager);
            GameSettings.SetInstance(set.Settings);
            GameEventManager.BigMessageHistory = set.StaticData.MissionInfo;
            gameState.OnPostLoadGame();
        }

        /// <summary>
        /// Lost players on a NetworkServer are skipped, so they do not pause the game.
        /// </summary>
        private void WaitingForClient(ulong clientId) {
            if(this is NetworkServer && ((NetworkServer)this).IsLostPlayer(clientId)) {
                return;
            }
            startingClients.Add(clientId);
            Paused = true;
        }

        /// <summary>
        /// Unpauses and sends ResumeDisconnectedGameMessage only when this call removed a starting
        /// client and none remain; a repeated or unknown id changes nothing.
        /// </summary>
        public void ClientIsReady(ulong clientId) {
            bool wasStarting = ClearClient(clientId);

            if(wasStarting && startingClients.Count == 0) {
                Paused = false;
                ResumeClients();
            }
        }
        public bool ClearClient(ulong clientId) {
            bool wasStarting = startingClients.Remove(clientId);
            return wasStarting;
        }

        public void ResumeClients() {
            // Iterates ClientMain.App.gameState rather than this server's own gameState,
            // dispatching one message per player of each station.
            foreach(Station station in ClientMain.App.gameState.Stations) {
                foreach(Player player in station.Players) {
                    Game.Instance.ServerToClientMessageDispatcher.Dispatch(new Seltalia.Crazytv.GameActions.ServerToClient.MessageHeader(player.ObjectId, new Seltalia.Crazytv.GameActions.ServerToClient.ResumeDisconnectedGameMessage()));
                }
            }
        }
        /// <summary>
        /// Tears down all state and aborts the server thread; Start cannot be used again
        /// afterwards, because serverThread is null.
        /// </summary>
        public void Dispose() {
            clients.Clear();
            clients = null;
            if(gameState != null) {
                gameState.Dispose();
            }
            gameState = null;
            inMessages.Clear();
            inMessages = null;
            serverEnd.Close();
            serverEnd = null;
            serverFromAllClients = null;
            serverToAllClients = null;
            serverThread.Abort();
            serverThread = null;
            timer = null;

            uninitializedClients.Clear();
            uninitializedClients = null;
        }

        protected abstract PacketStreamOut GetServerInStream(PacketStreamReceiver receiver);
    }
}
