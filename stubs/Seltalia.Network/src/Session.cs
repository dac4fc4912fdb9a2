// Stand-in for the Seltalia.Network library (not the real library): sessions, game modes, search filter and accept answers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Seltalia.Network
{
    public enum AcceptStatus { OK, REJOINED, GAME_STARTED, GAME_FULL, NOT_ACCEPTED }

    public partial class GameMode
    {
        internal string game, description, mode;
        public string name, map;
        public int playerMax;
        public bool passwordProtected;
        readonly Dictionary<string, string> keys = new Dictionary<string, string>();

        public GameMode(string game, string name, string description, string map, string mode, int playerMax, bool passwordProtected)
        {
            this.game = game; this.name = name; this.description = description; this.map = map; this.mode = mode;
            this.playerMax = playerMax; this.passwordProtected = passwordProtected;
        }

        public void setKeyValue(string key, string value) { lock (keys) keys[key] = value; }

        public string getAdditionalKeysValue(string key)
        {
            string value;
            lock (keys) return keys.TryGetValue(key, out value) ? value : null;
        }

        public int WinConditionKey { get { return ReadInt("winconditionkey"); } }
        public int WinConditionValue { get { return ReadInt("winconditionvalue"); } }

        int ReadInt(string key)
        {
            int value;
            return int.TryParse(getAdditionalKeysValue(key), out value) ? value : 0;
        }

        internal void Write(BinaryWriter w)
        {
            foreach (string s in new[] { game, name, description, map, mode }) w.Write(s ?? "");
            w.Write(playerMax);
            w.Write(passwordProtected);
            lock (keys)
            {
                w.Write(keys.Count);
                foreach (KeyValuePair<string, string> pair in keys) { w.Write(pair.Key); w.Write(pair.Value ?? ""); }
            }
        }

        internal static GameMode Read(BinaryReader r)
        {
            GameMode g = new GameMode(r.ReadString(), r.ReadString(), r.ReadString(), r.ReadString(), r.ReadString(), r.ReadInt32(), r.ReadBoolean());
            for (int i = r.ReadInt32(); i > 0; i--) g.keys[r.ReadString()] = r.ReadString();
            return g;
        }
    }

    public partial class GameModeFilter
    {
        readonly string game, name, map, mode;
        readonly int playerMax;

        public GameModeFilter(string game, string name, string description, string map, string mode, int playerMax, bool passwordProtected)
        {
            this.game = game; this.name = name; this.map = map; this.mode = mode; this.playerMax = playerMax;
        }

        // Empty strings and 0 match anything.
        internal bool Matches(GameMode g)
        {
            return Same(game, g.game) && Same(name, g.name) && Same(map, g.map) && Same(mode, g.mode) && (playerMax == 0 || g.playerMax >= playerMax);
        }

        static bool Same(string wanted, string value) { return string.IsNullOrEmpty(wanted) || wanted == value; }
    }

    public partial class Session
    {
        readonly ulong id;
        internal readonly string address;
        internal readonly int port;
        public int playerCount;
        public int ping;

        internal Session(ulong id, string address, int port, GameMode gameMode)
        {
            this.id = id; this.address = address; this.port = port; GameMode = gameMode;
        }

        public GameMode GameMode { get; internal set; }

        public ulong getUniqueSessionID() { return id; }

        // Asks the host again in the background; the fields change when the answer comes.
        public void refreshServerInfo()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Session fresh = Query(address, port);
                if (fresh == null || fresh.id != id) return;
                GameMode = fresh.GameMode;
                playerCount = fresh.playerCount;
                ping = fresh.ping;
            });
        }

        internal void Write(BinaryWriter w, int players)
        {
            w.Write(id);
            w.Write(players);
            GameMode.Write(w);
        }

        internal static Session Read(BinaryReader r, string address, int port)
        {
            ulong id = r.ReadUInt64();
            int players = r.ReadInt32();
            return new Session(id, address, port, GameMode.Read(r)) { playerCount = players };
        }

        // Asks whoever listens on address:port for its session; null when nobody hosts there.
        internal static Session Query(string address, int port)
        {
            Stopwatch watch = Stopwatch.StartNew();
            Link link = Link.Connect(address, port, 500);
            if (link == null) return null;
            try
            {
                link.ReceiveTimeout = 1000;
                byte type;
                byte[] payload;
                if (!link.Send(Link.QUERY, null) || !link.Receive(out type, out payload) || type != Link.INFO) return null;
                Session s = Read(new BinaryReader(new MemoryStream(payload)), address, port);
                s.ping = (int)watch.ElapsedMilliseconds;
                return s;
            }
            catch (Exception) { return null; }
            finally { link.Close(); }
        }
    }
}
