/*
 * Static entry point of the library and holder of its global state: the active listener, protocol,
 * address, port, chunk size, known connections and server properties. Connect resets that state
 * and builds a client or server listener through NetworkFactory. Disconnect tears it down so that
 * Connect can run again. Every send overload ends in one Send method, which wraps targeted
 * payloads with their recipient ids. That method also splits large payloads into header, packet
 * and executor messages sized by ReceiveBufferSize. Property helpers read and write the local
 * copies and post changes with Post.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EasyNetwork.Factory;
using EasyNetwork.Constants;
using System;
using UnityEngine;
using UnityEngine.Networking;
using EasyNetwork.Utils;
using System.ComponentModel;

namespace EasyNetwork.Framework
{
    public static class EZNetwork
    {
        /// <summary>
        /// Null before Connect and after Disconnect; Client, Connected and CurrentId all read
        /// through it.
        /// </summary>
        internal static EZNetworkListener myNetwork;

        private static Dictionary<string, object> _serverProperties = null;

        #region INFORMATIONAL_PROPERTIES
        public static Dictionary<string, object> ServerProperties
        {
            get
            {
                // Returns a copy, or an empty dictionary before the first Connect.
                return _serverProperties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(_serverProperties);
            }
        }

        private static EZNetworkProtocol _protocol = new EZNetworkProtocol();
        public static EZNetworkProtocol Protocol { get {
                return _protocol;
            } 
        }

        public static bool Connected
        {
            // False while no listener or client exists, which covers the time before Connect and
            // after Disconnect.
            get { return Client == null ? false : Client.isConnected; }
        }

        public static bool AttemptingToConnect { get; internal set; }

        private static int _port;
        private static string _ipAddress;
        private static int _currentId = 0;

        public static Dictionary<int, EZConnection> Connections { get; private set; }

        public static int[] ConnectionKeys
        {
            get
            {
                if (Connections != null)
                {
                    return Connections.Keys.ToArray();
                }
                return new int[0];
            }
        }

        public static NetworkClient Client
        {
            get
            {
                return myNetwork != null ? myNetwork.Client : null;
            }
            internal set
            {
                // Requires myNetwork to be set; Initialize assigns it before the listener creates
                // its client.
                myNetwork.Client = value;
            }
        }

        public static int Port
        {
            get
            {
                return _port;
            }
        }

        public static string IpAddress
        {
            get
            {
                return _ipAddress;
            }
        }

        public static int ReceiveBufferSize { get; internal set; }

        public static bool IsServer { get { return Protocol == EZNetworkProtocol.Server; } }

        public static int CurrentId
        {
            get
            {
                // On the server, the id comes from the server's own NetworkClient connection and
                // falls back to 0 when any link in that chain is null; a client returns the stored
                // id.
                return IsServer ? (myNetwork == null ? 0 : (myNetwork.Client == null ? 0 : (myNetwork.Client.connection == null ? 0 : myNetwork.Client.connection.connectionId))) : _currentId;
            }
            internal set
            {
                // Writes are ignored on the server, whose id is always derived.
                if (!IsServer)
                {
                    _currentId = value;
                }
            }
        }
        #endregion

        internal static void Initialize()
        {
            myNetwork = NetworkFactory.CreateEZNetwork();
            myNetwork.Initialize();
        }

        public static void Connect(int port, string ipAddress = "127.0.0.1", EZNetworkProtocol protocol = EZNetworkProtocol.Client, int receiveBufferSize = 1024)
        {
            // A second call while connected or still connecting does nothing.
            if (Connected || AttemptingToConnect)
            {
                return;
            }
            _currentId = 0;
            _port = port;
            _ipAddress = ipAddress;
            _protocol = protocol;
            // The connection table and server properties are replaced before the listener starts,
            // since the incoming handlers write into them.
            Connections = new Dictionary<int, EZConnection>();
            _serverProperties = new Dictionary<string, object>();
            ReceiveBufferSize = receiveBufferSize;
            Initialize();
        }

        #region connection_handler
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static EZConnection AddClient(int connectionId)
        {
            var added = NetworkFactory.CreateEZConnection(connectionId);
            AddClient(added);
            return added;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static EZConnection AddClient(NetworkConnection connection)
        {
            return AddClient(NetworkFactory.CreateEZConnection(connection));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static EZConnection AddClient(EZConnection connection)
        {
            var current = RetrieveConnection(connection.connectionId);
            if (current == null)
            {
                Connections[connection.connectionId] = connection;
            }

            // Returns the stored connection, so callers get the instance held in Connections even
            // if a different one was passed in.
            return current == null ? connection : current;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static void RemoveClient(int connectionId)
        {
            try
            {
                // Exceptions are swallowed, so a call before Connect, when Connections is null,
                // does nothing.
                Connections.Remove(connectionId);
            }
            catch { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static void RemoveClient(EZConnection connection)
        {
            RemoveClient(connection.connectionId);
        }

        public static EZConnection RetrieveConnection(int id)
        {
            if (Connections != null)
            {
                EZConnection conn;
                if (Connections.TryGetValue(id, out conn))
                {
                    return conn;
                }
                return null;
            }
            return null;
        }
        #endregion

        public static void Stop()
        {
            Disconnect();
        }

        public static void Disconnect()
        {
            if (myNetwork != null)
            {
                // OnDisconnected is raised only if a connection was up when Disconnect was called.
                if (Connected)
                {
                    myNetwork.FireDisconnectedEvent(CurrentId);
                }
                // The shutdown and stop event run while myNetwork is still set. It is cleared
                // afterwards, which makes Connected false and lets Connect run again.
                myNetwork.Disconnect();
                myNetwork.Stop();
                myNetwork.FireOnNetworkStopEvent();
                myNetwork = null;
                if(Connections != null)
                Connections.Clear();
                // Cleared so that the guard in Connect does not block a reconnect after an aborted
                // attempt.
                AttemptingToConnect = false;
            }
        }

        public static void Send(byte[] data, int[] connectionsIds, uint protocol, uint command, uint connectionId)
        {
            if (Connected)
            {
                // A server sending to more than one id uses its own id as the target; otherwise
                // the first listed id is used, and an empty array throws IndexOutOfRangeException
                // here.
                int first = IsServer && connectionsIds.Length > 1 ? CurrentId : connectionsIds[0];

                if (protocol == EZProtocols.SPECIFIED_USERS)
                {
                    // For targeted sends, the payload and the recipient ids are serialized
                    // together as one ArrayList, and that combined array is what gets split.
                    ArrayList dataAndIds = new ArrayList();

                    dataAndIds.Add(data);
                    dataAndIds.Add(connectionsIds);
                    data = IO.ObjectToByteArray(dataAndIds);
                }

                // Example with ReceiveBufferSize 1024 and 2500 bytes: if SplitArray yields chunks
                // of 1024, 1024 and 452 bytes, the receiver gets a header holding 2500, two PACKET
                // messages and one EXECUTOR.
                byte[][] buf = ArrayHelper.SplitArray(data, ReceiveBufferSize);
                var netMsg = NetworkFactory.CreateNetworkMessage(data, protocol, command, connectionId);

                if (buf.Length > 1)
                {
                    // The header's payload is the serialized total length, which the receiving
                    // EZConnection uses to size its buffer.
                    netMsg.Data = IO.ObjectToByteArray(data.Length);
                    myNetwork.Send(netMsg, first, EZNetworkListener.MESSAGE_HEADER);
                    for (int i = 0; i < buf.Length; i++)
                    {

                        netMsg = NetworkFactory.CreateNetworkMessage(buf[i], protocol, command, connectionId); //Re-initialize the netMsg to make sure it's not overridden.
                        if (i == (buf.Length - 1))
                        {
                            myNetwork.Send(netMsg, first, EZNetworkListener.MESSAGE_EXECUTOR);
                        }
                        else
                        {
                            myNetwork.Send(netMsg, first, EZNetworkListener.MESSAGE_PACKET);
                        }
                    }
                }
                else
                {
                    // A payload that fits in one chunk goes as a single MESSAGE carrying the full
                    // data.
                    myNetwork.Send(netMsg, first, EZNetworkListener.MESSAGE);
                }
            }
        }

        public static int[] GetConnectionList()
        {
            // Returns a fresh copy of the ids.
            return ConnectionKeys.ToArray();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static void SetConnectionList(int[] connectionIds)
        {
            // Only a client fills its table from a received list; AddClient skips ids that are
            // already present.
            if (Protocol == EZNetworkProtocol.Client)
            {
                foreach (int id in connectionIds)
                {
                    AddClient(id);
                }
            }
        }
        public static void Get(uint command, byte[] data = null)
        {
            if (Connected)
            {
                if (data == null)
                {
                    data = new byte[] { };
                }
                // GET requests carry the local id as both the target and the sender field.
                Send(data, new int[] { CurrentId }, EZProtocols.GET, command, (uint)CurrentId);
            }
        }

        public static void Post(uint command, byte[] data, int connectionId)
        {
            if (Connected)
            {
                if (data == null)
                {
                    data = new byte[] { };
                }
                // The target is the given connection, while the sender field is the local id.
                Send(data, new int[] { connectionId }, EZProtocols.POST, command, (uint)CurrentId);
            }
        }

        public static void Send(byte[] data)
        {
            if (Connected)
            {
                // Broadcasts to all; the id list holds only the local id.
                Send(data, new int[] { CurrentId }, EZProtocols.BROADCAST_ALL, EZCommands.MESSAGE, (uint)CurrentId);
            }
        }

        public static void Send(byte[] data, uint protocol)
        {
            if (Connected)
            {
                Send(data, new int[] { CurrentId }, protocol, EZCommands.MESSAGE, (uint)CurrentId);
            }
        }

        public static void Send(byte[] data, int connectionId)
        {
            if (Connected)
            {
                // Targeted sends use SPECIFIED_USERS, so the recipient list travels inside the
                // payload.
                uint protocol = EZProtocols.SPECIFIED_USERS;
                uint command = EZCommands.MESSAGE;
                Send(data, new int[] { connectionId }, protocol, command, (uint)CurrentId);
            }
        }

        public static void Send(byte[] data, int[] connectionIds)
        {
            if (Connected)
            {
                uint protocol = EZProtocols.SPECIFIED_USERS;
                uint command = EZCommands.MESSAGE;
                Send(data, connectionIds, protocol, command, (uint)CurrentId);
            }
        }

        public static void Send(object obj, int[] connectionIds)
        {
            if (Connected)
            {
                uint protocol = EZProtocols.SPECIFIED_USERS;
                uint command = EZCommands.MESSAGE;
                Send(IO.ObjectToByteArray(obj), connectionIds, protocol, command, (uint)CurrentId);
            }
        }

        public static void Send(object obj, int connectionId)
        {
            if (Connected)
            {
                uint protocol = EZProtocols.SPECIFIED_USERS;
                uint command = EZCommands.MESSAGE;
                Send(IO.ObjectToByteArray(obj), new int[] { connectionId }, protocol, command, (uint)CurrentId);
            }
        }

        /// <summary>
        /// Without an explicit protocol, the object is broadcast to all.
        /// </summary>
        public static void Send(object obj, uint protocol = EZProtocols.BROADCAST_ALL)
        {
            if (Connected)
            {
                uint command = EZCommands.MESSAGE;
                Send(IO.ObjectToByteArray(obj), new int[] { CurrentId }, protocol, command, (uint)CurrentId);
            }
        }

        #region PROPERTY_HANDLERS
        public static void SetProperty(string key, object value)
        {
            if (Connected)
            {
                // The local peer's properties live on its own entry in Connections, found by
                // CurrentId.
                var conn = RetrieveConnection(CurrentId);
                if (conn != null)
                {
                    conn.SetProperty(key, value);
                }
                else
                {
                    Debug.Log("Cant find property");
                }
            }
            else
            {
                Debug.Log("You can only work with properties once you are connected.");
            }
        }

        public static void ForceProperty(string key, object value)
        {
            if (Connected)
            {
                var conn = RetrieveConnection(CurrentId);
                if (conn != null)
                {

                    conn.ForceProperty(key, value);
                }
                else
                {
                    Debug.Log("Cant find property");
                }
            }
        }

        public static object GetProperty(string key)
        {
            // Returns null when not connected or when the local entry is missing, as well as for
            // unknown keys.
            if (Connected)
            {
                var conn = RetrieveConnection(CurrentId);
                if (conn != null)
                {
                    return conn.GetProperty(key);
                }
                return null;
            }
            return null;
        }

        public static void AddServerProperty(string name, object obj, bool force = false)
        {
            uint command = EZCommands.SERVER_PROPERTY_CHANGE;
            // Works like EZConnection.AddProperty: only serializable values are sent, and only the
            // forced variant writes the local copy at once.
            if (obj.GetType().IsSerializable)
            {
                if (force)
                {
                    _serverProperties[name] = obj;
                    command = EZCommands.SERVER_PROPERTY_CHANGE_FORCED;
                }
                ArrayList keyAndValue = new ArrayList();
                keyAndValue.Add(name);
                keyAndValue.Add(obj);
                Post(command, IO.ObjectToByteArray(keyAndValue), CurrentId);
            }
            else
            {
                throw new FormatException("Please make sure your object is serializable before adding it as a property.");
            }
        }

        public static void SetServerProperty(string name, object obj)
        {
            if (Connected)
            {
                AddServerProperty(name, obj, false);
            }
            else
            {
                Debug.Log("You can only work with properties once you are connected.");
            }
        }

        public static void ForceServerProperty(string name, object obj)
        {
            if (Connected)
            {
                AddServerProperty(name, obj, true);
            }
        }

        public static object GetServerProperty(string name)
        {
            object obj = null;
            // Before Connect the dictionary is null and null is returned; after Connect, a missing
            // name is stored with a null value.
            if (_serverProperties != null && !_serverProperties.TryGetValue(name, out obj))
            {
                _serverProperties[name] = null;
            }
            return obj;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void ApplyServerProperty(string name, object obj)
        {
            // Does nothing until the first Connect has created the dictionary.
            if (_serverProperties != null)
            {
                _serverProperties[name] = obj;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static void ApplyServerPropertyChange(byte[] data)
        {
            // The data must be a serialized ArrayList holding the name and then the value, as
            // AddServerProperty builds it.
            ArrayList keyAndValue = (ArrayList)(IO.ByteArrayToObject(data));
            var key = (string)keyAndValue[0];
            var value = keyAndValue[1];
            ApplyServerProperty(key, value);
            myNetwork.FireOnServerPropertyChangeEvent(key, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static byte[] GetAllServerProperties()
        {
            if (_serverProperties != null)
            {
                return IO.ObjectToByteArray(_serverProperties);
            }
            // Null before the first Connect.
            return null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static void SetAllServerProperties(byte[] data)
        {
            // The received dictionary replaces the current one whole, but only once Connect has
            // created it.
            if (_serverProperties != null)
            {
                _serverProperties = (Dictionary<string, object>)IO.ByteArrayToObject(data);
            }
        }
        #endregion
    }
}
