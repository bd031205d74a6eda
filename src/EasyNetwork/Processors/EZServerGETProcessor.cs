using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Utils;

namespace EasyNetwork.Processors
{
    public static class EZServerGETProcessor
    {
        public static EZNetworkMessage Process(EZNetworkMessage msg, int connectionId)
        {
            EZNetworkMessage newMsg = msg.Clone();
            switch (msg.command)
            {
                case ProtocolCommand.GET_CONNECTIONSLIST:
                {
                    newMsg.Data = IO.ObjectToByteArray(EZNetwork.GetConnectionList());
                    break;
                }
                case ProtocolCommand.GET_USER_DISCONNECTED:
                {
                    EZNetwork.myNetwork.FireDisconnectedEvent((int)IO.ByteArrayToObject(msg.Data));
                    break;
                }
                case ProtocolCommand.GET_USER_CONNECTED:
                {
                    EZNetwork.myNetwork.FireDisconnectedEvent((int)IO.ByteArrayToObject(msg.Data));
                    break;
                }
                case ProtocolCommand.GETID:
                {
                    newMsg.Data = IO.ObjectToByteArray(connectionId);
                    break;
                }
                case ProtocolCommand.GET_ALL_USER_PROPERTIES:
                {
                    newMsg.Data = EZConnection.GetAllProperties();
                    break;
                }
                case ProtocolCommand.GET_ALL_SERVER_PROPERTIES:
                {
                    newMsg.Data = EZNetwork.GetAllServerProperties();
                    break;
                }
                default:
                    throw new System.NotImplementedException();
            }
            return newMsg;
        }
    }
}
