using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Utils;

namespace EasyNetwork.Processors
{
    public static class EZServerPOSTProcessor
    {
        public static void Process(EZNetworkMessage msg, int connectionId)
        {
            switch (msg.command)
            {
                case ProtocolCommand.GET_USER_PROPERTY_CHANGED:
                {
                    EZConnection.ApplyPropertyChange(msg.Data, connectionId);
                    EZServerProcessor.execute_BROADCAST_ALL(msg);
                    break;
                }
                case ProtocolCommand.GET_SERVER_PROPERTY_CHANGED:
                {
                    EZNetwork.ApplyServerPropertyChange(msg.Data);
                    EZServerProcessor.execute_BROADCAST_ALL(msg);
                    break;
                }
                case ProtocolCommand.GET_USERS_PROPERTIES:
                {
                    EZConnection.ApplyPropertyChange(msg.Data, connectionId);
                    EZServerProcessor.execute_BROADCAST_ALL_EXCEPT_SELF(msg);
                    break;
                }
                case ProtocolCommand.GET_SEVER_PROPERTIES:
                {
                    EZNetwork.ApplyServerPropertyChange(msg.Data);
                    EZServerProcessor.execute_BROADCAST_ALL_EXCEPT_SELF(msg);
                    break;
                }
                default:
                    throw new System.NotImplementedException();
            }
        }
    }
}
