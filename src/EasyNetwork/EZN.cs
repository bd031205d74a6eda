/*
 * Gives game code one static entry point to the networking layer. Host and Join first attach
 * forwarders to EZNetworkListener's events, then connect through EZNetwork, as server on the
 * loopback address or as client. Each forwarder re-raises the listener event on EZN's own event of
 * the same name, so scripts subscribe to EZN rather than to the listener. Stop and Disconnect
 * detach the forwarders after shutting the connection, and EventsAreRegistered keeps attach and
 * detach paired across repeated calls. Sends, properties and getters pass straight through to
 * EZNetwork.
 */
using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Constants;
using EasyNetwork.Events;
using System.Collections.Generic;

namespace EasyNetwork {
    public static class EZN {
        /// <summary>
        /// Guards RegisterEvents so that calling Host or Join twice does not add each forwarder
        /// twice, which would make every EZN event fire twice per listener event.
        /// </summary>
        private static bool EventsAreRegistered = false;
        #region Methods
        /// <summary>
        /// Registration comes before Connect so that events raised while connecting already reach
        /// EZN subscribers.
        /// </summary>
        public static void Host(int port) {
            RegisterEvents();
            EZNetwork.Connect(port, "127.0.0.1", EZNetworkProtocol.Server, 1024);
        }
        /// <summary>
        /// With no address given, the client connects to the loopback address, i.e. to a host on
        /// the same machine.
        /// </summary>
        public static void Join(int port, string ipAddress = "127.0.0.1") {
            RegisterEvents();
            EZNetwork.Connect(port, ipAddress, EZNetworkProtocol.Client, 1024);
        }

        /// <summary>
        /// Overload resolution picks the target by argument type: Send(obj, 5) with an int literal
        /// lands here as a connection id, while a uint such as EZProtocols.BROADCAST_ALL selects
        /// the protocol overload below.
        /// </summary>
        public static void Send(object obj, int connectionId) {
            EZNetwork.Send(obj, connectionId);
        }

        /// <summary>
        /// Sends the same object to every id in the array.
        /// </summary>
        public static void Send(object obj, int[] connectionIds) {
            EZNetwork.Send(obj, connectionIds);
        }

        /// <summary>
        /// Leaving out the second argument broadcasts to all.
        /// </summary>
        public static void Send(object obj, uint protocol = EZProtocols.BROADCAST_ALL) {
            EZNetwork.Send(obj, protocol);
        }

        public static void SetCurrentProperty(string key, object value) {
            EZNetwork.SetProperty(key, value);
        }

        public static void ForceCurrentProperty(string key, object value) {
            EZNetwork.ForceProperty(key, value);
        }

        public static object GetCurrentProperty(string key) {
            return EZNetwork.GetProperty(key);
        }

        public static void SetServerProperty(string key, object value) {
            EZNetwork.SetServerProperty(key, value);
        }

        public static void ForceServerProperty(string key, object value) {
            EZNetwork.ForceServerProperty(key, value);
        }

        public static object GetServerProperty(string key) {
            return EZNetwork.GetServerProperty(key);
        }

        /// <summary>
        /// Looks up the connection on every call, so the dictionary belongs to whichever connection
        /// currently has that id.
        /// </summary>
        public static Dictionary<string, object> GetConnectionProperties(int connectionId) {
            return EZNetwork.RetrieveConnection(connectionId).ConnectionProperties;
        }
        #endregion

        #region EventHandling
        private static void RegisterEvents() {
            if (!EventsAreRegistered) {
                EZNetworkListener.OnAttemptToConnect += ForwardAttemptToConnect;
                EZNetworkListener.OnConnected += ForwardConnected;
                EZNetworkListener.OnDisconnected += ForwardDisconnected;
                EZNetworkListener.OnError += ForwardError;
                EZNetworkListener.OnFailedToConnect += ForwardFailedToConnect;
                EZNetworkListener.OnMessageReceived += ForwardMessageReceived;
                EZNetworkListener.OnNetworkStop += ForwardNetworkStop;
                EZNetworkListener.OnPropertyChange += ForwardPropertyChange;
                EZNetworkListener.OnServerPropertyChange += ForwardServerPropertyChange;
                EZNetworkListener.OnUserJoined += ForwardUserJoined;
                EZNetworkListener.OnUserLeft += ForwardUserLeft;
                EventsAreRegistered = true;
            }
        }

        /// <summary>
        /// Only the listener-to-EZN links are removed; handlers that scripts attached to EZN's
        /// events stay attached and fire again after the next Host or Join.
        /// </summary>
        private static void UnRegisterEvents() {
            if (EventsAreRegistered) {
                EZNetworkListener.OnAttemptToConnect -= ForwardAttemptToConnect;
                EZNetworkListener.OnConnected -= ForwardConnected;
                EZNetworkListener.OnDisconnected -= ForwardDisconnected;
                EZNetworkListener.OnError -= ForwardError;
                EZNetworkListener.OnFailedToConnect -= ForwardFailedToConnect;
                EZNetworkListener.OnMessageReceived -= ForwardMessageReceived;
                EZNetworkListener.OnNetworkStop -= ForwardNetworkStop;
                EZNetworkListener.OnPropertyChange -= ForwardPropertyChange;
                EZNetworkListener.OnServerPropertyChange -= ForwardServerPropertyChange;
                EZNetworkListener.OnUserJoined -= ForwardUserJoined;
                EZNetworkListener.OnUserLeft -= ForwardUserLeft;
                EventsAreRegistered = false;
            }
        }

        /// <summary>
        /// The listener calls these, and each calls whoever is subscribed to EZN's event at that moment.
        /// </summary>
        private static void ForwardAttemptToConnect() { if (OnAttemptToConnect != null) OnAttemptToConnect(); }
        /// <summary>
        /// Each forwarder checks for null because an event with no subscribers holds no delegate,
        /// and invoking it would throw.
        /// </summary>
        private static void ForwardConnected() { if (OnConnected != null) OnConnected(); }
        private static void ForwardDisconnected() { if (OnDisconnected != null) OnDisconnected(); }
        private static void ForwardError(string e) { if (OnError != null) OnError(e); }
        private static void ForwardFailedToConnect() { if (OnFailedToConnect != null) OnFailedToConnect(); }
        private static void ForwardMessageReceived(object obj, int connectionId) { if (OnMessageReceived != null) OnMessageReceived(obj, connectionId); }
        private static void ForwardNetworkStop() { if (OnNetworkStop != null) OnNetworkStop(); }
        private static void ForwardPropertyChange(int connectionId, string key, object value) { if (OnPropertyChange != null) OnPropertyChange(connectionId, key, value); }
        private static void ForwardServerPropertyChange(string key, object value) { if (OnServerPropertyChange != null) OnServerPropertyChange(key, value); }
        private static void ForwardUserJoined(int connectionId) { if (OnUserJoined != null) OnUserJoined(connectionId); }
        private static void ForwardUserLeft(int connectionId) { if (OnUserLeft != null) OnUserLeft(connectionId); }
        #endregion

        #region EventDefinition
        /// <summary>
        /// These events belong to the static class, so subscribers stay attached until they
        /// unsubscribe themselves; nothing here clears them.
        /// </summary>
        public static event OnMessageReceivedAction OnMessageReceived;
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

        #region Getters
        public static bool Connected {
            get { return EZNetwork.Connected; }
        }

        public static bool IsServer {
            get { return EZNetwork.IsServer; }
        }

        /// <summary>
        /// Returns whatever EZNetwork.ConnectionKeys yields for the current connection set.
        /// </summary>
        public static int[] Connections {
            get { return EZNetwork.ConnectionKeys; }
        }

        public static int Port {
            get { return EZNetwork.Port; }
        }

        public static string IpAddress {
            get { return EZNetwork.IpAddress; }
        }

        public static int CurrentId {
            get { return EZNetwork.CurrentId; }
        }

        public static Dictionary<string, object> ServerProperties {
            get { return EZNetwork.ServerProperties; }
        }

        /// <summary>
        /// Recomputed on each read from CurrentId, so it follows the id the local side holds at
        /// that moment.
        /// </summary>
        public static Dictionary<string, object> CurrentProperties {
            get { return GetConnectionProperties(CurrentId); }
        }
        #endregion

        #region Utils
        /// <summary>
        /// EZNetwork stops before the forwarders are detached, so any listener event raised inside
        /// Stop itself can still reach EZN subscribers.
        /// </summary>
        public static void Stop() {
            EZNetwork.Stop();
            UnRegisterEvents();
        }

        public static void Disconnect() {
            // Same order as Stop: disconnect first, then detach.
            EZNetwork.Disconnect();
            UnRegisterEvents();
        }
        #endregion
    }
}
