/*
 * Builds the server's reply to a client's GET. Data is set on a clone of the request: the
 * connection list, the caller's id, or all client or server properties.
 * EZServerProcessor.execute_GET sends the clone back to the requester. Join and leave notices only
 * raise server events, and the clone is returned as is. Any other command throws
 * NotImplementedException.
 */
using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Constants;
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
                case EZCommands.GET_CONNECTIONS:
                {
                    newMsg.Data = IO.ObjectToByteArray(EZNetwork.GetConnectionList());
                    break;
                }
                case EZCommands.GET_DISCONNECTED:
                {
                    EZNetwork.myNetwork.FireDisconnectedEvent((int)IO.ByteArrayToObject(msg.Data));
                    break;
                }
                case EZCommands.GET_CONNECTED:
                {
                    EZNetwork.myNetwork.FireConnectedEvent((int)IO.ByteArrayToObject(msg.Data));
                    break;
                }
                case EZCommands.GET_ID:
                {
                    // The requester learns its own id here. For example, a request from connection
                    // 3 gets back the serialized int 3.
                    newMsg.Data = IO.ObjectToByteArray(connectionId);
                    break;
                }
                case EZCommands.GET_PROPERTIES:
                {
                    newMsg.Data = EZConnection.GetAllProperties();
                    break;
                }
                case EZCommands.GET_SERVER_PROPERTIES:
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
