/*
 * Delegate signatures for network callbacks. Errors carry a string, and property changes carry a
 * key and an object value, with a connection id only for per-connection changes. Messages carry
 * the payload or an EZNetworkMessage plus a connection id, join and leave carry only the id, and
 * the remaining lifecycle events take no arguments.
 */
namespace EasyNetwork.Events
{
    public delegate void OnErrorAction(string e);
    public delegate void OnPropertyChangeAction(int connectionId, string key, object value);
    public delegate void OnServerPropertyChangeAction(string key, object value);
    public delegate void OnMessageReceivedAction(object obj, int connectionId);
    public delegate void OnDetailMessageReceivedAction(EZNetworkMessage msg, int connectionId);
    public delegate void OnUserJoinedAction(int connectionId);
    public delegate void OnUserLeftAction(int connectionId);
    public delegate void OnDisconnectedAction();
    public delegate void OnAttempToConnectAction();
    public delegate void OnFailedToConnectAction();
    public delegate void OnConnectedAction();
    public delegate void OnNetworkStopAction();
}
