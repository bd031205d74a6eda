using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Constants;
using EasyNetwork.Utils;
using EasyNetwork.Factory;
using System.Collections;

namespace EasyNetwork.Processors
{
    public static class EZServerProcessor
    {
        /// <summary>
        /// Processes the message from the client
        /// </summary>
        /// <param name="msg">Message</param>
        /// <param name="connectionId">Connection identifier</param>
        public static void ProcessMessage(EZNetworkMessage msg, int connectionId)
        {
            // The sender id is stamped here, and every execute_ method uses msg.connectionId as
            // the originator or reply target.
            msg.connectionId = (uint)connectionId;
            switch (msg.protocol)
			{
				case EZProtocols.POST:
                    execute_POST(msg);
					break;
				case EZProtocols.GET:
                    execute_GET(msg);
					break;
				case EZProtocols.BROADCAST_ALL:
                    execute_BROADCAST_ALL(msg);
					break;
				case EZProtocols.BROADCAST_ALL_EXCEPT_SELF:
                    execute_BROADCAST_ALL_EXCEPT_SELF(msg);
					break;
				case EZProtocols.SEND_TO_SELF:
                    execute_SEND_TO_SELF(msg);
					break;
                case EZProtocols.SPECIFIED_USERS:
                    execute_SPECIFIED_USERS(msg);
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Create a message indicating a client was disconnected and broadcast it to all
        /// </summary>
        /// <param name="connectionId">Connection identifier</param>
        public static void BroadcastDisconnected(int connectionId)
        {
            // The payload is the serialized connection id, which the client casts back to int.
            execute_BROADCAST_ALL(NetworkFactory.CreateNetworkMessage(IO.ObjectToByteArray(connectionId), EZProtocols.BROADCAST_ALL, EZCommands.GET_DISCONNECTED, connectionId));
        }
        /// <summary>
        /// Create a message indicating a client was connected and broadcast it to all
        /// </summary>
        /// <param name="connectionId">Connection identifier.</param>
        public static void BroadcastConnected(int connectionId)
        {
            execute_BROADCAST_ALL(NetworkFactory.CreateNetworkMessage(IO.ObjectToByteArray(connectionId), EZProtocols.BROADCAST_ALL, EZCommands.GET_CONNECTED, connectionId));
        }
        /// <summary>
        /// Broadcasts the message to all available connections including self
        /// </summary>
        /// <param name="msg">Message.</param>
        public static void execute_BROADCAST_ALL(EZNetworkMessage msg)
        {
            // The host's own entry is delivered through the local event rather than over the
            // network. msg.connectionId is passed on, so receivers see the original sender.
            foreach (int id in EZNetwork.Connections.Keys)
            {
                if (id != EZNetwork.CurrentId)
                {
                    EZNetwork.Send(msg.Data, new System.Int32[] { id }, msg.protocol, msg.command, msg.connectionId);
                }
                else
                {
                    EZNetwork.myNetwork.FireOnMessageReceived(msg, (int)msg.connectionId);
                }
            }
        }
        /// <summary>
        /// Broadcasts the message to all available connections except self (sender)
        /// </summary>
        /// <param name="msg">Message.</param>
        public static void execute_BROADCAST_ALL_EXCEPT_SELF(EZNetworkMessage msg)
        {
			foreach (int id in EZNetwork.Connections.Keys) {

				// The originating connection is skipped, and the host still gets a local delivery
				// unless it was the sender.
				if (id != (int)msg.connectionId) {
					if (id != EZNetwork.CurrentId) {
						EZNetwork.Send (msg.Data, new []{ id}, msg.protocol, msg.command, msg.connectionId);
					}
					else {
						EZNetwork.myNetwork.FireOnMessageReceived (msg, (int)msg.connectionId);
					}
				}
			}
        }
        /// <summary>
        /// Sends the message to specified clients only
        /// </summary>
        /// <param name="msg">Message.</param>
        public static void execute_SPECIFIED_USERS(EZNetworkMessage msg)
        {
            // Data must be an ArrayList whose index 0 is byte[] and index 1 is int[], or the casts
            // throw InvalidCastException.
            ArrayList list = (ArrayList)IO.ByteArrayToObject(msg.Data);
            int[] connectionIds = (int[])list[1];
            msg.Data = (byte[])list[0];
			
            // A duplicated id in the list gets the message once per occurrence.
            foreach (int id in connectionIds)
            {
				if (id != EZNetwork.CurrentId)
                {
					EZNetwork.Send(msg.Data, new System.Int32[] {id}, msg.protocol, msg.command, msg.connectionId);
                }
                else
                {
					EZNetwork.myNetwork.FireOnMessageReceived(msg, (int)msg.connectionId);
                }
            }
        }
        /// <summary>
        /// Sends the message to itself
        /// </summary>
        /// <param name="msg">Message.</param>
        public static void execute_SEND_TO_SELF(EZNetworkMessage msg)
        {
            // The message goes back to the sender named by msg.connectionId. It is handled locally
            // only when the host itself sent it.
            if ((int)msg.connectionId != EZNetwork.CurrentId)
            {
                EZNetwork.Send(msg.Data, new System.Int32[] { (int)msg.connectionId }, msg.protocol, msg.command, msg.connectionId);
            }
            else
            {
                EZNetwork.myNetwork.FireOnMessageReceived(msg, (int)msg.connectionId);
            }
        }
		/// <summary>
		/// Executes the POST Event
		/// </summary>
		/// <param name="msg">Message.</param>
		public static void execute_POST(EZNetworkMessage msg)
		{
			EZServerPOSTProcessor.Process (msg, (int)msg.connectionId);
		}
        public static void execute_GET(EZNetworkMessage msg)
        {
            // The reply is routed by its connectionId, which must still name the requester after
            // GET processing.
            msg = EZServerGETProcessor.Process(msg, (int)msg.connectionId);
            execute_SEND_TO_SELF(msg);
        }
    }
}
