// Plain stand-in of the Unity engine: UnityEngine.Networking (UNET) as src/EasyNetwork calls it.
using System.Collections.Generic;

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
    }

    public class NetworkWriter
    {
        readonly List<byte> bytes = new List<byte>();
        public byte[] ToArray() { return bytes.ToArray(); }
        public void WritePackedUInt32(uint value) { for (; value >= 0x80; value >>= 7) bytes.Add((byte)(value | 0x80)); bytes.Add((byte)value); }
        public void WriteBytesFull(byte[] buffer)
        {
            buffer = buffer ?? new byte[0];
            bytes.Add((byte)buffer.Length); bytes.Add((byte)(buffer.Length >> 8));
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
            int n = bytes[pos] | bytes[pos + 1] << 8;
            var b = new byte[n];
            System.Array.Copy(bytes, pos + 2, b, 0, n);
            pos += 2 + n;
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
        public void Connect(string serverIp, int serverPort) { }
        public bool Send(short msgType, MessageBase msg) { return isConnected; }
        public void Disconnect() { isConnected = false; }
        public void Shutdown() { isConnected = false; }
    }

    public static class NetworkServer
    {
        static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        public static bool active { get; private set; }
        public static bool dontListen;
        public static bool Configure(ConnectionConfig config, int maxConnections) { return true; }
        public static bool Listen(int serverPort) { active = true; return true; }
        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }
        public static void UnregisterHandler(short msgType) { handlers.Remove(msgType); }
        public static void ClearHandlers() { handlers.Clear(); }
        public static void SendToClient(int connectionId, short msgType, MessageBase msg) { }
        public static void Shutdown() { active = false; }
    }

    public static class ClientScene
    {
        public static NetworkClient ConnectLocalServer() { return new NetworkClient { connection = new NetworkConnection(), isConnected = true }; }
    }
}
