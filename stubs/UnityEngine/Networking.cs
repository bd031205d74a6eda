// Plain stand-in of the Unity engine: UnityEngine.Networking (UNET) as src/EasyNetwork calls it.
// Messages go over TCP (loopback unless NetworkServer.address widens it), each framed as [int length][short msgType][bytes];
// sockets are read on their own threads and every handler runs on the frame loop's thread after Update (EngineLoop.Post), in arrival order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class MsgType
    {
        public const short Connect = 32, Disconnect = 33, Error = 34;
    }

    public enum QosType { ReliableSequenced, Unreliable }

    public class ConnectionConfig
    {
        public List<QosType> channels = new List<QosType>();
        public byte AddChannel(QosType value) { channels.Add(value); return (byte)(channels.Count - 1); }
    }

    public class NetworkConnection
    {
        public int connectionId;
        internal TcpClient tcp;
        internal NetworkConnection peer; // the other end of a connection within the process (the host's own client)
        internal Dictionary<short, NetworkMessageDelegate> handlers; // where messages received on it go
        internal volatile bool closed;

        internal bool Send(short msgType, MessageBase msg)
        {
            var w = new NetworkWriter();
            msg.Serialize(w);
            byte[] b = w.ToArray();
            if (peer != null) { peer.Post(msgType, b); return !closed; }
            try
            {
                lock (this) { var s = new BinaryWriter(tcp.GetStream()); s.Write(b.Length); s.Write(msgType); s.Write(b); s.Flush(); }
                return true;
            }
            catch (Exception) { return false; }
        }

        // Hands a message to the handler on the frame loop's thread, unless this end has been closed by then.
        internal void Post(short msgType, byte[] bytes, Action first = null)
        {
            EngineLoop.Post(() =>
            {
                if (closed) return;
                if (first != null) first();
                NetworkMessageDelegate h;
                // A message type with no registered handler is dropped here without a word, while
                // UNET logs an error for an unknown message ID.
                if (handlers.TryGetValue(msgType, out h)) h(new NetworkMessage { msgType = msgType, conn = this, reader = new NetworkReader(bytes) });
            });
        }

        // Reads until the other end leaves (Disconnect) or the stream fails (Error, then Disconnect).
        internal void Receive(Action left)
        {
            try { var r = new BinaryReader(tcp.GetStream()); for (;;) { int n = r.ReadInt32(); short t = r.ReadInt16(); Post(t, r.ReadBytes(n)); } }
            catch (EndOfStreamException) { }
            catch (Exception e) { var w = new NetworkWriter(); w.Write(e.Message); Post(MsgType.Error, w.ToArray()); }
            Post(MsgType.Disconnect, new byte[0], () => { left(); closed = true; });
        }

        internal void Close() { closed = true; if (tcp != null) tcp.Close(); }
    }

    public class NetworkWriter
    {
        readonly List<byte> bytes = new List<byte>();
        public byte[] ToArray() { return bytes.ToArray(); }
        /// <summary>
        /// Each byte holds seven bits, lowest first, with the high bit set on every byte but the
        /// last: 300 is written as 0xAC then 0x02. UNET's own writer packs differently (a single
        /// byte up to 240), so these bytes match only this stub's reader.
        /// </summary>
        public void WritePackedUInt32(uint value) { for (; value >= 0x80; value >>= 7) bytes.Add((byte)(value | 0x80)); bytes.Add((byte)value); }
        public void WriteBytesFull(byte[] buffer)
        {
            buffer = buffer ?? new byte[0];
            WritePackedUInt32((uint)buffer.Length);
            bytes.AddRange(buffer);
        }
        public void Write(string value)
        {
            byte[] b = System.Text.Encoding.UTF8.GetBytes(value ?? "");
            WriteBytesFull(b);
        }
    }

    public class NetworkReader
    {
        readonly byte[] bytes;
        int pos;
        public NetworkReader(byte[] bytes) { this.bytes = bytes; }
        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7) { byte b = bytes[pos++]; value |= (uint)(b & 0x7f) << shift; if (b < 0x80) return value; }
        }
        public byte[] ReadBytesAndSize()
        {
            int n = (int)ReadPackedUInt32();
            var b = new byte[n];
            Array.Copy(bytes, pos, b, 0, n);
            pos += n;
            return b;
        }
        public string ReadString() { return System.Text.Encoding.UTF8.GetString(ReadBytesAndSize()); }
    }

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new() { var m = new TMsg(); m.Deserialize(reader); return m; }
    }

    public class NetworkClient
    {
        public Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        public NetworkConnection connection { get; internal set; }
        public bool isConnected { get; internal set; }
        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }
        public void UnregisterHandler(short msgType) { handlers.Remove(msgType); }

        /// <summary>Connects on another thread; Connect reaches the handlers when it is made, Disconnect when it fails.</summary>
        public void Connect(string serverIp, int serverPort)
        {
            var c = connection = new NetworkConnection { connectionId = 1, handlers = handlers, tcp = new TcpClient() };
            new Thread(() =>
            {
                try { c.tcp.Connect(serverIp, serverPort); }
                catch (Exception) { c.Post(MsgType.Disconnect, new byte[0]); return; }
                c.Post(MsgType.Connect, new byte[0], () => isConnected = true);
                c.Receive(() => isConnected = false);
            }) { IsBackground = true }.Start();
        }

        public bool Send(short msgType, MessageBase msg) { return isConnected && connection.Send(msgType, msg); }
        public void Disconnect() { if (connection != null) connection.Close(); isConnected = false; }
        public void Shutdown() { Disconnect(); }
    }

    public static class NetworkServer
    {
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal static readonly Dictionary<int, NetworkConnection> connections = new Dictionary<int, NetworkConnection>();
        static TcpListener listener;
        /// <summary>The address Listen binds (a setting; loopback here).</summary>
        public static IPAddress address = IPAddress.Loopback;
        public static bool active { get; private set; }
        /// <summary>
        /// Listen never reads this flag and always opens a TCP socket, while in UNET setting it
        /// keeps the server from listening on its network port.
        /// </summary>
        public static bool dontListen;
        /// <summary>
        /// Both arguments are ignored and this always returns true, whereas UNET applies the
        /// channel configuration and the connection limit.
        /// </summary>
        public static bool Configure(ConnectionConfig config, int maxConnections) { return true; }

        /// <summary>Accepts clients on another thread; remote connections are numbered from 1.</summary>
        public static bool Listen(int serverPort)
        {
            var l = new TcpListener(address, serverPort);
            try { l.Start(); } catch (SocketException e) { Debug.LogError("Listen " + serverPort + ": " + e.Message); return false; }
            listener = l;
            active = true;
            new Thread(() =>
            {
                try
                {
                    for (int next = 1; ; next++)
                    {
                        var c = new NetworkConnection { connectionId = next, handlers = handlers, tcp = l.AcceptTcpClient() };
                        c.Post(MsgType.Connect, new byte[0], () => connections[c.connectionId] = c);
                        new Thread(() => c.Receive(() => connections.Remove(c.connectionId))) { IsBackground = true }.Start();
                    }
                }
                catch (Exception) { } // stopped
            }) { IsBackground = true }.Start();
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }
        public static void UnregisterHandler(short msgType) { handlers.Remove(msgType); }
        public static void ClearHandlers() { handlers.Clear(); }

        public static void SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            NetworkConnection c;
            if (connections.TryGetValue(connectionId, out c)) c.Send(msgType, msg);
        }

        public static void Shutdown()
        {
            active = false;
            if (listener != null) listener.Stop();
            foreach (var c in connections.Values) c.Close();
            connections.Clear();
        }
    }

    public static class ClientScene
    {
        /// <summary>The host's own client: connection 0 at both ends, delivered within the process.</summary>
        public static NetworkClient ConnectLocalServer()
        {
            var client = new NetworkClient { isConnected = true };
            var server = new NetworkConnection { connectionId = 0, handlers = NetworkServer.handlers };
            client.connection = server.peer = new NetworkConnection { connectionId = 0, handlers = client.handlers, peer = server };
            NetworkServer.connections[0] = server;
            server.Post(MsgType.Connect, new byte[0]);
            client.connection.Post(MsgType.Connect, new byte[0]);
            return client;
        }
    }
}
