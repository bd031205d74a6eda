/*
 * Applies a client's POST to state held on the server, then forwards it. Changes to a connection's
 * properties are stored against the sender's id, and server-wide changes go through EZNetwork. The
 * unforced kinds go to every connection, including the sender. The _FORCED kinds go to every
 * connection except the sender. Any other command throws NotImplementedException.
 */
using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Constants;
using EasyNetwork.Utils;

namespace EasyNetwork.Processors
{
    public static class EZServerPOSTProcessor
    {
        public static void Process(EZNetworkMessage msg, int connectionId)
        {
            switch (msg.command)
            {
                case EZCommands.PROPERTY_CHANGE:
                {
                    EZConnection.ApplyPropertyChange(msg.Data, connectionId);
                    // The broadcast includes the host: if its id is in Connections, the message is
                    // raised locally instead of sent.
                    EZServerProcessor.execute_BROADCAST_ALL(msg);
                    break;
                }
                case EZCommands.SERVER_PROPERTY_CHANGE:
                {
                    EZNetwork.ApplyServerPropertyChange(msg.Data);
                    EZServerProcessor.execute_BROADCAST_ALL(msg);
                    break;
                }
                case EZCommands.PROPERTY_CHANGE_FORCED:
                {
                    EZConnection.ApplyPropertyChange(msg.Data, connectionId);
                    EZServerProcessor.execute_BROADCAST_ALL_EXCEPT_SELF(msg);
                    break;
                }
                case EZCommands.SERVER_PROPERTY_CHANGE_FORCED:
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
