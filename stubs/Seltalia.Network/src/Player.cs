// Stand-in for the Seltalia.Network library (not the real library): a player in a session, with its byte packet queues.
using System.Collections.Concurrent;

namespace Seltalia.Network
{
    public partial class Player
    {
        // The connection to the other side: on the host the joined player's, on a client the host's.
        // Null for the host's own player, whose packets loop back inside the process.
        internal volatile Link link;
        internal readonly ConcurrentQueue<byte[]> serverInbox = new ConcurrentQueue<byte[]>();
        internal readonly ConcurrentQueue<byte[]> clientInbox = new ConcurrentQueue<byte[]>();
        readonly string name;

        internal Player(ulong uniqueId, string name, Link link)
        {
            UniqueId = uniqueId;
            this.name = name;
            this.link = link;
        }

        public ulong UniqueId { get; private set; }

        public string getNameFromAPI() { return name; }

        // Host side: next packet this player sent to the server, or null.
        public byte[] serverRecv()
        {
            byte[] data;
            return serverInbox.TryDequeue(out data) ? data : null;
        }

        // Client side: next packet the server sent to this (local) player, or null.
        public byte[] clientRecv()
        {
            byte[] data;
            return clientInbox.TryDequeue(out data) ? data : null;
        }

        public void serverSend(byte[] packet)
        {
            Link l = link;
            if (l == null) clientInbox.Enqueue(packet);
            else l.Send(Link.DATA, packet);
        }

        public void clientSend(byte[] packet)
        {
            Link l = link;
            if (l == null) serverInbox.Enqueue(packet);
            else l.Send(Link.DATA, packet);
        }
    }
}
