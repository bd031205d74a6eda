/*
 * Base class shared by client and server that wires UNET messages to the library's static events.
 * RegisterEvents installs handlers for connect, disconnect, error and the four data message types.
 * It routes them to the NetworkClient or to NetworkServer according to EZNetwork.Protocol.
 * Incoming data goes from SimpleOnMessageReceived to the sender's EZConnection for reassembly,
 * then to the subclass's ProcessMessage. The Fire methods raise the events, several of them only
 * while EZNetwork.Connected is true. Because the events are static, subscribers stay attached when
 * a new listener is created.
 */
using UnityEngine;
using UnityEngine.Networking;
using EasyNetwork.Constants;
using EasyNetwork.Factory;
using EasyNetwork.Framework;
using EasyNetwork.Processors;
using EasyNetwork.Utils;
using EasyNetwork.Events;

namespace EasyNetwork
{
    public abstract class EZNetworkListener
    {

        #region events
        public static event OnMessageReceivedAction OnMessageReceived;
        public static event OnDetailMessageReceivedAction OnDetailedMessageReceived;
        public static event OnConnectedAction OnConnected;
        public static event OnDisconnectedAction OnDisconnected;
        public static event OnUserJoinedAction OnUserJoined;
        public static event OnUserLeftAction OnUserLeft;
        public static event OnFailedToConnectAction OnFailedToConnect;
        public static event OnAttempToConnectAction OnAttemptToConnect;
        public static event OnNetworkStopAction OnNetworkStop;
        public static event OnPropertyChangeAction OnPropertyChange;
        public static event OnServerPropertyChangeAction OnServerPropertyChange;
        public static event OnErrorAction OnError;
        #endregion

        /// <summary>
        /// Message types used by EZNetwork.Send. MESSAGE carries a whole payload, while a split
        /// payload goes as one HEADER holding the total length, one or more PACKET chunks and a
        /// final EXECUTOR chunk.
        /// </summary>
        public const short MESSAGE = 200;
        public const short MESSAGE_HEADER = 201;
        public const short MESSAGE_PACKET = 202;
        public const short MESSAGE_EXECUTOR = 203;

        /// <summary>
        /// Set through EZNetwork.Client; on the client side it holds the NetworkClient created in
        /// Initialize.
        /// </summary>
        public NetworkClient Client { get; internal set; }

        #region abstracts
        public abstract void Initialize();
        public abstract void Stop();
        public abstract void Disconnect();

        public abstract void Send(EZNetworkMessage netMsg, int connectionId , short messageType);

        public abstract void ProcessMessage(EZNetworkMessage netMsg, int connectionId);
        #endregion
        #region handlers
        public void RegisterHandler(short msg, NetworkMessageDelegate handler)
        {
            // Any protocol other than Client registers on the static NetworkServer.
            switch (EZNetwork.Protocol)
            {
                case EZNetworkProtocol.Client:
                    EZNetwork.Client.RegisterHandler(msg, handler);
                    break;
                default:
                    NetworkServer.RegisterHandler(msg, handler);
                    break;
            };
        }

        public void UnregisterHandler(short msg)
        {
            switch (EZNetwork.Protocol)
            {
                case EZNetworkProtocol.Client:
                    EZNetwork.Client.UnregisterHandler(msg);
                    break;
                default:
                    NetworkServer.UnregisterHandler(msg);
                    break;
            };
        }

        public void ClearHandlers()
        {
            switch (EZNetwork.Protocol)
            {
                case EZNetworkProtocol.Client:
                    // On the client, the handlers dictionary is emptied in place.
                    EZNetwork.Client.handlers.Clear();
                    break;
                default:
                    NetworkServer.ClearHandlers();
                    break;
            };
        }
        #endregion

        public void RegisterEvents()
        {
            RegisterHandler(MsgType.Connect, SimpleOnConnected);
            RegisterHandler(MsgType.Disconnect, SimpleOnDisconnected);
            RegisterHandler(MsgType.Error, SimpleOnError);
            // All four data types share one handler; the message type it receives decides how the
            // connection's buffer treats the message.
            RegisterHandler(MESSAGE, SimpleOnMessageReceived);
            RegisterHandler(MESSAGE_EXECUTOR, SimpleOnMessageReceived);
            RegisterHandler(MESSAGE_HEADER, SimpleOnMessageReceived);
            RegisterHandler(MESSAGE_PACKET, SimpleOnMessageReceived);
        }

        void SimpleOnError(NetworkMessage netMsg)
        {
            // The error message's payload is read as a string and passed to OnError.
            FireOnError(netMsg.reader.ReadString());
        }

        #region network_events
        internal void SimpleOnConnected(NetworkMessage netMsg)
        {
            // Clearing the flag here stops a later disconnect from being reported as a failed
            // connection attempt.
            EZNetwork.AttemptingToConnect = false;
            // Adds the peer to Connections unless its id is already there.
            EZNetwork.AddClient(netMsg.conn);
            if (EZNetwork.Protocol == EZNetworkProtocol.Server)
            {
                
                // On the server, four GET requests for the new connection (connections,
                // properties, id, server properties) are run directly through EZServerProcessor,
                // as if the client had sent them. BroadcastConnected is then called with the new
                // connection's id.
                var data = NetworkFactory.CreateNetworkMessage(null, EZProtocols.GET, EZCommands.GET_CONNECTIONS, netMsg.conn.connectionId);
                EZServerProcessor.ProcessMessage(data, netMsg.conn.connectionId);
                data = NetworkFactory.CreateNetworkMessage(null, EZProtocols.GET, EZCommands.GET_PROPERTIES, netMsg.conn.connectionId);
                EZServerProcessor.ProcessMessage(data, netMsg.conn.connectionId);
                data = NetworkFactory.CreateNetworkMessage(null, EZProtocols.GET, EZCommands.GET_ID, netMsg.conn.connectionId);
                EZServerProcessor.ProcessMessage(data, netMsg.conn.connectionId);
                data = NetworkFactory.CreateNetworkMessage(null, EZProtocols.GET, EZCommands.GET_SERVER_PROPERTIES, netMsg.conn.connectionId);
                EZServerProcessor.ProcessMessage(data, netMsg.conn.connectionId);
                EZServerProcessor.BroadcastConnected(netMsg.conn.connectionId);
            }

            // On the server this handler runs for every connection, so OnConnected fires only for
            // the connection whose id equals CurrentId; a client fires it for its one connection.
            if (EZNetwork.IsServer && EZNetwork.CurrentId == netMsg.conn.connectionId && OnConnected != null)
            {
                OnConnected();
            }
            else if (!EZNetwork.IsServer && OnConnected != null)
            {
                OnConnected();
            }
            if (EZNetwork.IsServer)
            {
                // FireUserJoinedEvent skips CurrentId, so the server's own connection is not
                // reported as a joined user.
                FireUserJoinedEvent(netMsg.conn.connectionId);
            }
        }
        internal void SimpleOnDisconnected(NetworkMessage netMsg)
        {
            if (EZNetwork.IsServer)
            {
                // The left event is raised before the id is removed from Connections.
                FireUserLeftEvent(netMsg.conn.connectionId);
            }
            EZNetwork.RemoveClient(netMsg.conn.connectionId);

            // While an attempt is pending, a disconnect means the connection failed, and the
            // failure event is raised instead of the disconnect event.
            if (EZNetwork.AttemptingToConnect && OnFailedToConnect != null)
            {
                EZNetwork.AttemptingToConnect = false;
                OnFailedToConnect();
            }
            else if (EZNetwork.IsServer && EZNetwork.CurrentId == netMsg.conn.connectionId && OnDisconnected != null)
            {
                OnDisconnected();
            }
            else if(!EZNetwork.IsServer && OnDisconnected != null)
            {
                OnDisconnected();
            }
            // BroadcastDisconnected runs only after the local bookkeeping and events.
            if (EZNetwork.Protocol == EZNetworkProtocol.Server)
            {
                EZServerProcessor.BroadcastDisconnected(netMsg.conn.connectionId);
            }
        }
        internal void SimpleOnMessageReceived(NetworkMessage netMsg)
        {
            int connectionId = netMsg.conn.connectionId;

            EZNetworkMessage netMsgReceived = netMsg.ReadMessage<EZNetworkMessage>();
            // The server knows the sender from the transport connection. A client has only its
            // server connection, so it uses the id carried in the message.
            connectionId = EZNetwork.IsServer ? connectionId : (int)netMsgReceived.connectionId;
            EZConnection connection = EZNetwork.RetrieveConnection(connectionId);

            // A sender not yet known gets an entry, so that its chunks have a buffer to go into.
            if (connection == null)
            {
                connection = EZNetwork.AddClient(connectionId);
            }
            SimpleOnMessageReceived(netMsgReceived, connection, netMsg.msgType);
        }
        internal void SimpleOnMessageReceived(EZNetworkMessage netMsg, EZConnection connection, short messageType)
        {
            if (connection != null)
            {
                var msg = connection.ProcessNetworkMessage(netMsg, messageType);
                // Header and packet chunks come back as null, so only complete messages reach
                // ProcessMessage.
                if (msg != null && msg.Data != null)
                {
                    EZNetwork.myNetwork.ProcessMessage(msg, connection.connectionId);
                }
            }
        }
        #endregion

        #region message_functions
        public void FireOnMessageReceived (EZNetworkMessage msg, int connectionId)
        {
            // Only user messages raise these events; other commands are ignored here.
            if (msg.command == EZCommands.MESSAGE)
            {
                if (OnMessageReceived != null && msg != null)
                {
                    // OnMessageReceived gets the payload deserialized to an object, and
                    // OnDetailedMessageReceived gets the raw message with its protocol, command
                    // and bytes.
                    OnMessageReceived(IO.ByteArrayToObject(msg.Data), connectionId);
                }
                if (OnDetailedMessageReceived != null && msg != null)
                {
                    OnDetailedMessageReceived(msg, connectionId);
                }
            }
        }

        public void FireOnError(string e)
        {
            if (OnError != null)
            {
                OnError(e);
            }
        }

        /// <summary>
        /// The id argument is not used, since OnDisconnected takes no arguments.
        /// </summary>
        public void FireDisconnectedEvent(int ConnectionId)
        {
            if (OnDisconnected != null)
            {
                OnDisconnected();
            }
        }

        public void FireConnectedEvent (int connectionId)
        {
            if (OnConnected != null && EZNetwork.Connected)
            {
                OnConnected();
            }
        }

        public void FireOnPropertyChangeEvent(int connectionId, string key, object value)
        {
            if (OnPropertyChange != null && EZNetwork.Connected)
            {
                OnPropertyChange(connectionId, key, value);
            }
        }

        public void FireOnServerPropertyChangeEvent(string key, object value)
        {
            if (OnServerPropertyChange != null && EZNetwork.Connected)
            {
                OnServerPropertyChange(key, value);
            }
        }

        public void FireUserJoinedEvent(int connectionId)
        {
            if(OnUserJoined != null && EZNetwork.Connected)
            {
                // The local peer's own id is not reported as a joined user.
                if (connectionId != EZNetwork.CurrentId)
                {
                    OnUserJoined(connectionId);
                }
            }
        }

        public void FireUserLeftEvent(int connectionId)
        {
            if (OnUserLeft != null && EZNetwork.Connected)
            {
                // The local peer's own id is not reported as a departed user.
                if (connectionId != EZNetwork.CurrentId)
                {
                    OnUserLeft(connectionId);
                }
            }
        }

        public void FireAttemptToConnectEvent()
        {
            // The flag is set even with no subscribers, because SimpleOnDisconnected reads it to
            // detect a failed attempt.
            EZNetwork.AttemptingToConnect = true;
            if (OnAttemptToConnect != null)
            {
                OnAttemptToConnect();
            }
        }

        public void FireOnNetworkStopEvent()
        {
            if (OnNetworkStop != null)
            {
                OnNetworkStop();
            }
        }
        #endregion
    }
}
