// Stand-in for the Seltalia.Network library (not the real library): sessions over loopback TCP; events are raised from Update().
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Seltalia.Network
{
    public abstract partial class Network
    {
        public enum State { NONE, ROOM_CREATED, DENYING_CONNECTIONS, SERVER_PAUSED }

        public const int defaultTimeout = 10000;

        // Where sessions are hosted and searched: ports Port .. Port + PortCount - 1 on Address.
        public static string Address = Environment.GetEnvironmentVariable("SELTALIA_NET_ADDRESS") ?? "127.0.0.1";
        public static int Port = int.Parse(Environment.GetEnvironmentVariable("SELTALIA_NET_PORT") ?? "27015");
        public static int PortCount = 8;

        public event Action<string> PrintDebug;
        public event Action NetworkApiReady;
        public event Func<Player, AcceptStatus> ShouldAcceptPlayer;
        public event Action<Player, AcceptStatus, List<Player>> PlayerAccepted;
        public event Action<Player, AcceptStatus, List<Player>> PlayerDenied;
        public event Action<Player, List<Player>> PlayerKicked;
        public event Action<Player, List<Player>, bool> PlayerLeftPending;
        public event Action<Player, List<Player>, bool> PlayerLeft;
        public event Action<Session> SessionCreated;
        public event Action<Session, Player, AcceptStatus> SessionJoined;
        public event Action<Session, Player, AcceptStatus> SessionRejected;
        public event Action<List<Session>> SessionListChanged;
        public event Action SessionJoinTimeout;
        public event Action<bool> SessionLeft;

        readonly List<Player> allPlayers = new List<Player>();
        readonly List<Session> sessions = new List<Session>();
        readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
        readonly List<Link> openLinks = new List<Link>();
        readonly HashSet<ulong> lostPlayers = new HashSet<ulong>();
        TcpListener listener;
        Link hostLink;
        Session joining;
        DateTime joinDeadline;
        volatile bool disposed;

        public State CurrentState { get; private set; }
        public bool IsServer { get; private set; }
        public Player LocalPlayer { get; private set; }
        public Session HostSession { get; private set; }
        public List<Player> AllPlayers { get { return allPlayers; } }
        public List<Session> Sessions { get { return sessions; } }

        public abstract bool Init();
        public abstract void SignIn();

        protected void SignedIn(ulong uniqueId, string name)
        {
            LocalPlayer = new Player(uniqueId, name, null);
            Post(() => Raise(NetworkApiReady));
        }

        public Player GetPlayerByUniqueID(ulong uniqueId)
        {
            lock (allPlayers) return allPlayers.Find(p => p.UniqueId == uniqueId);
        }

        void Post(Action action) { if (!disposed) pending.Enqueue(action); }

        static void Raise(Action handler) { if (handler != null) handler(); }

        void Debug(string message) { Post(() => { if (PrintDebug != null) PrintDebug(message); }); }

        public void Update()
        {
            Action action;
            while (!disposed && pending.TryDequeue(out action)) action();
            if (joining != null && DateTime.UtcNow > joinDeadline)
            {
                joining = null;
                if (hostLink != null) { hostLink.Close(); hostLink = null; }
                Raise(SessionJoinTimeout);
            }
        }

        // Session state for the hosting side: no new players once the game starts.
        public void Starting() { if (CurrentState == State.ROOM_CREATED) CurrentState = State.DENYING_CONNECTIONS; }
        public void Started() { Starting(); }

        public void SessionUpdate(GameMode gameMode)
        {
            if (IsServer && HostSession != null) HostSession.GameMode = gameMode;
        }

        #region Hosting
        public void SessionCreate(bool internet, GameMode gameMode)
        {
            if (IsServer || LocalPlayer == null) return;
            IPAddress ip;
            if (!IPAddress.TryParse(Address, out ip)) ip = Array.Find(Dns.GetHostAddresses(Address), a => a.AddressFamily == AddressFamily.InterNetwork);
            for (int port = Port; port < Port + PortCount && listener == null; port++)
            {
                try
                {
                    listener = new TcpListener(ip, port);
                    listener.Start();
                    HostSession = new Session(BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0), Address, port, gameMode);
                }
                catch (SocketException) { listener = null; }
            }
            if (listener == null) { Debug("no free port from " + Port); return; }
            IsServer = true;
            CurrentState = State.ROOM_CREATED;
            TcpListener l = listener;
            Start(() => AcceptLoop(l));
            Debug("hosting on " + Address + ":" + HostSession.port);
            Session session = HostSession;
            Post(() =>
            {
                if (SessionCreated != null) SessionCreated(session);
                lock (allPlayers) allPlayers.Add(LocalPlayer);
                session.playerCount = allPlayers.Count;
                if (PlayerAccepted != null) PlayerAccepted(LocalPlayer, AcceptStatus.OK, allPlayers);
                if (SessionJoined != null) SessionJoined(session, LocalPlayer, AcceptStatus.OK);
            });
        }

        static void Start(ThreadStart body) { new Thread(body) { IsBackground = true }.Start(); }

        void AcceptLoop(TcpListener l)
        {
            while (true)
            {
                TcpClient tcp;
                try { tcp = l.AcceptTcpClient(); }
                catch (Exception) { return; }
                Start(() => Serve(new Link(tcp)));
            }
        }

        void Serve(Link link)
        {
            byte type;
            byte[] payload;
            Session session = HostSession;
            if (disposed || session == null || !link.Receive(out type, out payload)) { link.Close(); return; }
            if (type == Link.QUERY)
            {
                link.Send(Link.INFO, Link.Pack(w => session.Write(w, allPlayers.Count)));
                link.Close();
                return;
            }
            if (type != Link.HELLO) { link.Close(); return; }
            BinaryReader r = new BinaryReader(new MemoryStream(payload));
            Player player = new Player(r.ReadUInt64(), r.ReadString(), link);
            lock (openLinks) openLinks.Add(link);
            Post(() => Admit(player));
            bool clean = false;
            while (link.Receive(out type, out payload))
            {
                if (type == Link.DATA) player.serverInbox.Enqueue(payload);
                else if (type == Link.LEAVE) { clean = true; break; }
            }
            link.Close();
            lock (openLinks) openLinks.Remove(link);
            Post(() => Left(player, !clean));
        }

        void Admit(Player player)
        {
            Session session = HostSession;
            if (!IsServer || session == null) { player.link.Close(); return; }
            AcceptStatus status = GetPlayerByUniqueID(player.UniqueId) != null ? AcceptStatus.NOT_ACCEPTED
                : ShouldAcceptPlayer != null ? ShouldAcceptPlayer(player) : AcceptStatus.OK;
            if (status == AcceptStatus.OK || status == AcceptStatus.REJOINED)
            {
                lock (allPlayers) allPlayers.Add(player);
                session.playerCount = allPlayers.Count;
                player.link.Send(Link.ACCEPT, Link.Pack(w => { w.Write((byte)status); session.Write(w, allPlayers.Count); }));
                if (status == AcceptStatus.REJOINED && lostPlayers.Remove(player.UniqueId) && lostPlayers.Count == 0 && CurrentState == State.SERVER_PAUSED)
                    CurrentState = State.DENYING_CONNECTIONS;
                Debug(player.getNameFromAPI() + " accepted: " + status);
                if (PlayerAccepted != null) PlayerAccepted(player, status, allPlayers);
            }
            else
            {
                player.link.Send(Link.REJECT, new[] { (byte)status });
                player.link.Close();
                Debug(player.getNameFromAPI() + " denied: " + status);
                if (PlayerDenied != null) PlayerDenied(player, status, allPlayers);
            }
        }

        void Left(Player player, bool error)
        {
            lock (allPlayers) if (!allPlayers.Contains(player)) return;
            // The game frees a player's place for a rejoin only on a leave without error, so a lost connection is reported as a leave.
            if (PlayerLeftPending != null) PlayerLeftPending(player, allPlayers, false);
            lock (allPlayers) allPlayers.Remove(player);
            if (HostSession != null) HostSession.playerCount = allPlayers.Count;
            if (CurrentState == State.DENYING_CONNECTIONS || CurrentState == State.SERVER_PAUSED)
            {
                lostPlayers.Add(player.UniqueId);
                CurrentState = State.SERVER_PAUSED;
            }
            Debug(player.getNameFromAPI() + " left" + (error ? " (connection lost)" : ""));
            if (PlayerLeft != null) PlayerLeft(player, allPlayers, false);
        }
        #endregion

        #region Joining
        public void SessionSearch(bool internet, GameModeFilter filter)
        {
            int ownPort = IsServer && HostSession != null ? HostSession.port : -1;
            Start(() =>
            {
                List<Session> found = new List<Session>();
                for (int port = Port; port < Port + PortCount; port++)
                {
                    if (port == ownPort) continue;
                    Session s = Session.Query(Address, port);
                    if (s != null && (filter == null || filter.Matches(s.GameMode))) found.Add(s);
                }
                Post(() =>
                {
                    lock (sessions) { sessions.Clear(); sessions.AddRange(found); }
                    if (SessionListChanged != null) SessionListChanged(sessions);
                });
            });
        }

        public void SessionJoin(Session session, int timeout)
        {
            if (IsServer || joining != null || hostLink != null || LocalPlayer == null) return;
            joining = session;
            joinDeadline = DateTime.UtcNow.AddMilliseconds(timeout);
            Player me = LocalPlayer;
            Start(() =>
            {
                Link link = Link.Connect(session.address, session.port, timeout);
                if (link == null) return;
                Post(() => { if (joining == session) hostLink = link; else link.Close(); });
                link.Send(Link.HELLO, Link.Pack(w => { w.Write(me.UniqueId); w.Write(me.getNameFromAPI()); }));
                byte type;
                byte[] payload;
                bool clean = false;
                while (link.Receive(out type, out payload))
                {
                    // Through the event queue, so a packet is read only after the join that came before it was reported.
                    if (type == Link.DATA) { byte[] data = payload; Post(() => me.clientInbox.Enqueue(data)); }
                    else if (type == Link.ACCEPT)
                    {
                        AcceptStatus status = (AcceptStatus)payload[0];
                        Session info = Session.Read(new BinaryReader(new MemoryStream(payload, 1, payload.Length - 1)), session.address, session.port);
                        Post(() => Joined(link, session, status, info));
                    }
                    else if (type == Link.REJECT)
                    {
                        AcceptStatus status = (AcceptStatus)payload[0];
                        Post(() => Rejected(link, session, status));
                        clean = true;
                        break;
                    }
                    else if (type == Link.LEAVE) { clean = true; break; }
                }
                link.Close();
                Post(() => Lost(link, !clean));
            });
        }

        void Joined(Link link, Session session, AcceptStatus status, Session info)
        {
            if (hostLink != link) return;
            joining = null;
            session.GameMode = info.GameMode;
            session.playerCount = info.playerCount;
            HostSession = session;
            CurrentState = State.ROOM_CREATED;
            LocalPlayer.link = link;
            lock (allPlayers) { allPlayers.Clear(); allPlayers.Add(LocalPlayer); }
            if (SessionJoined != null) SessionJoined(session, LocalPlayer, status);
        }

        void Rejected(Link link, Session session, AcceptStatus status)
        {
            if (hostLink != link) return;
            joining = null;
            hostLink = null;
            if (SessionRejected != null) SessionRejected(session, LocalPlayer, status);
        }

        void Lost(Link link, bool error)
        {
            if (hostLink != link) return;
            hostLink = null;
            LocalPlayer.link = null;
            if (HostSession == null) return; // not joined yet: the join timeout reports it
            HostSession = null;
            CurrentState = State.NONE;
            lock (allPlayers) allPlayers.Clear();
            if (SessionLeft != null) SessionLeft(error);
        }
        #endregion

        public void Dispose()
        {
            disposed = true;
            if (listener != null) { listener.Stop(); listener = null; }
            List<Link> links = new List<Link>();
            lock (openLinks) links.AddRange(openLinks);
            if (hostLink != null) links.Add(hostLink);
            foreach (Link link in links) { link.Send(Link.LEAVE, null); link.Close(); }
            hostLink = null;
            joining = null;
            HostSession = null;
            IsServer = false;
            CurrentState = State.NONE;
            lock (allPlayers) allPlayers.Clear();
            Action ignored;
            while (pending.TryDequeue(out ignored)) { }
        }
    }
}
