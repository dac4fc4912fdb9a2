// Stand-in for the Seltalia.Network library (not the real library): one framed TCP connection (int32 length, type byte, payload).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Seltalia.Network
{
    internal sealed partial class Link
    {
        internal const byte QUERY = 1, INFO = 2, HELLO = 3, ACCEPT = 4, REJECT = 5, DATA = 6, LEAVE = 7;

        readonly TcpClient tcp;
        readonly NetworkStream stream;
        readonly object sendLock = new object();

        internal Link(TcpClient tcp)
        {
            this.tcp = tcp;
            tcp.NoDelay = true;
            stream = tcp.GetStream();
        }

        internal static Link Connect(string address, int port, int timeoutMs)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                IPAddress ip;
                if ((IPAddress.TryParse(address, out ip) ? tcp.ConnectAsync(ip, port) : tcp.ConnectAsync(address, port)).Wait(timeoutMs))
                    return new Link(tcp);
            }
            catch (Exception) { }
            tcp.Close();
            return null;
        }

        internal int ReceiveTimeout { set { tcp.ReceiveTimeout = value; } }

        internal bool Send(byte type, byte[] payload)
        {
            payload = payload ?? new byte[0];
            byte[] frame = new byte[5 + payload.Length];
            BitConverter.GetBytes(payload.Length + 1).CopyTo(frame, 0);
            frame[4] = type;
            payload.CopyTo(frame, 5);
            try
            {
                lock (sendLock) stream.Write(frame, 0, frame.Length);
                return true;
            }
            catch (Exception) { return false; }
        }

        internal bool Receive(out byte type, out byte[] payload)
        {
            type = 0;
            payload = null;
            byte[] head = ReadFully(4);
            if (head == null) return false;
            int length = BitConverter.ToInt32(head, 0);
            if (length < 1 || length > 64 << 20) return false;
            byte[] body = ReadFully(length);
            if (body == null) return false;
            type = body[0];
            payload = new byte[length - 1];
            Array.Copy(body, 1, payload, 0, payload.Length);
            return true;
        }

        byte[] ReadFully(int count)
        {
            byte[] buffer = new byte[count];
            try
            {
                for (int read = 0, n; read < count; read += n)
                    if ((n = stream.Read(buffer, read, count - read)) <= 0) return null;
            }
            catch (Exception) { return null; }
            return buffer;
        }

        internal void Close()
        {
            try { tcp.Close(); } catch (Exception) { }
        }

        internal static byte[] Pack(Action<BinaryWriter> write)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(memory)) write(writer);
                return memory.ToArray();
            }
        }
    }
}
