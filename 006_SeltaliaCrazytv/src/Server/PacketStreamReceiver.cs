/*
 * Moves game packets between byte arrays and binary streams. Incoming packets queue in
 * PacketStreamReceiver; the network subclass pulls at most one packet from the player connection
 * on each ReadNextPackage call before dequeuing. Outgoing data goes into a memory buffer from
 * GetStream, optionally through Deflate. MarkPacketEnd closes that buffer and hands its bytes to
 * WritePacket, which sends them to one player or, in the broadcaster, passes them on to several
 * streams.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Seltalia.Network;
#endregion

namespace Seltalia.Crazytv.Server
{
    /// <summary>
    /// Can receive uncompressed or compressed packets.
    /// </summary>
    public class PacketStreamReceiver
    {
        Queue<PacketStreamReceiver.InPacket> inPackets = new Queue<InPacket>();
        AutoResetEvent packetReceived = new AutoResetEvent(true);

        public PacketStreamReceiver()
        {
        }

        public void AddNewPacket(UInt64 clientId, byte[] data)
        {
            inPackets.Enqueue(new InPacket(clientId, data));
            packetReceived.Set();
        }

        /// <summary>
        /// Returns null when the queue is empty; packets come out in arrival order.
        /// </summary>
        public virtual Nullable<InPacket> ReadNextPackage()
        {
            if (inPackets.Count == 0)
                return null;
            return inPackets.Dequeue();
        }

        public struct InPacket
        {
            public UInt64 clientId;
            public byte[] data;

            public InPacket(UInt64 clientId, byte[] data)
            {
                this.clientId = clientId;
                this.data = data;
            }

            /// <summary>
            /// The flag must match the GetStream(compressed) call on the sending side, since
            /// Deflate data cannot be read as plain bytes or the reverse.
            /// </summary>
            public BinaryReader GetAsStream(bool compressed)
            {
                if (compressed)
                    return new BinaryReader(
                            new DeflateStream(new MemoryStream(data), CompressionMode.Decompress));
                return new BinaryReader(new MemoryStream(data));
            }
        }
    }

    public class PacketStreamReceiverNetwork : PacketStreamReceiver
    {
        Player networkPlayer;
        bool isServer;

        public PacketStreamReceiverNetwork(Player networkPlayer, bool isServer)
        {
            this.networkPlayer = networkPlayer;
            this.isServer = isServer;
        }

        public override Nullable<InPacket> ReadNextPackage()
        {
            byte[] data;
            // Server and client roles use different receive calls on the same player; a null
            // result means nothing arrived now, and a packet queued earlier is still returned.
            if (isServer)
                data = networkPlayer.serverRecv();
            else
                data = networkPlayer.clientRecv();
            if (data != null)
                AddNewPacket(networkPlayer.UniqueId, data);
            return base.ReadNextPackage();
        }
    }
    
    public abstract class PacketStreamOut
    {
        protected MemoryStream memory;
        protected BinaryWriter stream;
        
        public PacketStreamOut()
        {
        }

        /// <summary>
        /// Keeps returning the open writer until MarkPacketEnd, so the compressed flag only counts
        /// when a new packet starts.
        /// </summary>
        public BinaryWriter GetStream(bool compressed)
        {
            if (stream == null)
            {
                memory = new MemoryStream();
                if (compressed)
                    stream = new BinaryWriter(new DeflateStream(memory, CompressionMode.Compress));
                else
                    stream = new BinaryWriter(memory);
            }
            return stream;
        }

        public void MarkPacketEnd()
        {
            // GetStream must have been called since the last MarkPacketEnd. Closing the writer
            // first flushes the final Deflate block into memory, and ToArray still works on the
            // closed MemoryStream.
            stream.Close();
            stream = null;
            WritePacket(memory.ToArray());
        }

        public abstract void WritePacket(byte[] packet);
    }
    /// <summary>
    /// Can send uncompressed or compressed packets to a player. 
    /// </summary>
    public class PacketStreamOutNetwork : PacketStreamOut
    {
        private Player networkPlayer;
        private bool isServer;

        public PacketStreamOutNetwork(Player networkPlayer, bool isServer)
        {
            this.networkPlayer = networkPlayer;
            this.isServer = isServer;
        }

        /// <summary>
        /// isServer selects serverSend or clientSend on the same player.
        /// </summary>
        public override void WritePacket(byte[] packet)
        {
            if (isServer)
                networkPlayer.serverSend(packet);
            else
                networkPlayer.clientSend(packet);
        }
    }
    
    public class PacketStreamBroadcaster : PacketStreamOut
    {
        protected List<PacketStreamOut> forwardTo = new List<PacketStreamOut>();
        public PacketStreamBroadcaster() : base()
        {
        }

        public void AddClientStream(PacketStreamOut streamOut)
        {
            forwardTo.Add(streamOut);
        }

        public void RemoveClientStream(PacketStreamOut streamOut)
        {
            forwardTo.Remove(streamOut);
        }
        
        /// <summary>
        /// The same byte array goes to each registered stream's WritePacket, bypassing those
        /// streams' own GetStream buffers.
        /// </summary>
        public override void WritePacket(byte[] packet)
        {
            foreach (PacketStreamOut streamOut in forwardTo)
            {
                streamOut.WritePacket(packet);
            }
        }
    }
}
