/*
 * Creates the library's objects: the listener that matches EZNetwork.Protocol, connection wrappers
 * built from a transport connection or from an id, and network messages. Messages made here never
 * have a null payload.
 */
using EasyNetwork;
using EasyNetwork.Framework;
using UnityEngine.Networking;

namespace EasyNetwork.Factory
{
    public static class NetworkFactory
    {
        public static EZNetworkListener CreateEZNetwork()
        {
            EZNetworkListener ezNetwork;
            switch (EZNetwork.Protocol)
            {
                case Constants.EZNetworkProtocol.Client:
                    ezNetwork = new EZClient();
                    break;
                // Every protocol other than Client gets a server listener.
                default:
                    ezNetwork = new EZServer();
                    break;
            }

            return ezNetwork;
        }

        public static EZConnection CreateEZConnection(NetworkConnection networkConnection)
        {
            return new EZConnection(networkConnection);
        }

        public static EZConnection CreateEZConnection(int connectionId)
        {
            return new EZConnection(connectionId);
        }

        public static EZNetworkMessage CreateNetworkMessage(byte[] data, uint protocol, uint command, uint connectionId)
        {
            // A null payload becomes an empty array, so Serialize always has bytes to write.
            return new EZNetworkMessage
            {
                Data = data == null ? new byte[] { } : data,
                protocol = protocol,
                command = command,
                connectionId = connectionId
            };
        }

        /// <summary>
        /// Same as the overload above, for callers holding an int id, which is cast to uint.
        /// </summary>
        public static EZNetworkMessage CreateNetworkMessage(byte[] data, uint protocol, uint command, int connectionId)
        {
            return new EZNetworkMessage
            {
                Data = data == null ? new byte[] { } : data,
                protocol = protocol,
                command = command,
                connectionId = (uint)connectionId
            };
        }

    }
}
