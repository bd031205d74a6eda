/*
 * Handles messages on the client side. ProcessMessage first applies the command to local state:
 * the connection list, join and leave notices, this client's id, and per-connection or server
 * properties. Only MESSAGE commands go on to ProcessProtocol, which raises the message-received
 * event. Any command without a case throws NotImplementedException before protocol handling is
 * reached.
 */
using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Constants;
using EasyNetwork.Utils;
using System.Collections;


namespace EasyNetwork.Processors
{
    public static class EZClientProcess
    {
        public static void ProcessMessage(EZNetworkMessage msg, int connectionId)
        {
			msg = ProcessCommand (msg, connectionId);
			if (msg.command == EZCommands.MESSAGE)
				msg = ProcessProtocol (msg, connectionId);
		}
		/// <summary>
		/// Processes the command.
		/// </summary>
		/// <returns>The command.</returns>
		/// <param name="msg">Message.</param>
		/// <param name="connectionId">Connection identifier.</param>
		/// <exception cref="System.NotImplementedException"></exception>
		public static EZNetworkMessage ProcessCommand(EZNetworkMessage msg, int connectionId)
		{
			switch (msg.command)
			{
				case EZCommands.MESSAGE:
					break;
				case EZCommands.GET_CONNECTIONS:
				{
					// The payload is a serialized int[] of connection ids, and the local table is
					// emptied before it is applied.
					EZNetwork.Connections.Clear();
					EZNetwork.SetConnectionList((int[])IO.ByteArrayToObject(msg.Data));
					
					break;
				}
				case EZCommands.GET_DISCONNECTED:
				{
					// The payload is a single serialized int, the id of the connection that left.
					// It is deserialized separately for each call.
					EZNetwork.RemoveClient((int)IO.ByteArrayToObject(msg.Data));
					EZNetwork.myNetwork.FireUserLeftEvent((int)IO.ByteArrayToObject(msg.Data));
					break;
				}
				case EZCommands.GET_CONNECTED:
				{
					EZNetwork.AddClient((int)IO.ByteArrayToObject(msg.Data));
					EZNetwork.myNetwork.FireUserJoinedEvent((int)IO.ByteArrayToObject(msg.Data));
					break;
				}
				case EZCommands.GET_ID:
				{
					int id = (int)IO.ByteArrayToObject(msg.Data);
					// The id comes from the server's GET_ID reply, which holds the requester's own
					// connection id.
					if (id != EZNetwork.CurrentId)
					{
						EZNetwork.CurrentId = id;
					}
					break;
				}
				case EZCommands.PROPERTY_CHANGE:
				{
					EZConnection.ApplyPropertyChange(msg.Data, connectionId);
					break;
				}
				case EZCommands.GET_PROPERTIES:
				{
					EZConnection.SetAllProperties(msg.Data);
					break;
				}
				case EZCommands.SERVER_PROPERTY_CHANGE:
				{
					EZNetwork.ApplyServerPropertyChange(msg.Data);
					break;
				}
				case EZCommands.GET_SERVER_PROPERTIES:
				{
					EZNetwork.SetAllServerProperties(msg.Data);
					break;
				}
				// On the client a forced change is applied in the same way as an unforced one. The
				// forced and unforced kinds differ only in whom the server forwards them to.
				case EZCommands.PROPERTY_CHANGE_FORCED:
				{
					EZConnection.ApplyPropertyChange(msg.Data, connectionId);
					break;
				}
				case EZCommands.SERVER_PROPERTY_CHANGE_FORCED:
				{
					EZNetwork.ApplyServerPropertyChange(msg.Data);
					break;
				}
				default:
					throw new System.NotImplementedException();

			}
			return msg;
        }
		/// <summary>
		/// Processors the procotol.
		/// </summary>
		/// <returns>The procotol.</returns>
		/// <param name="msg">Message.</param>
		/// <param name="connectionId">Connection identifier.</param>
		public static EZNetworkMessage ProcessProtocol(EZNetworkMessage msg, int connectionId)
		{
			switch(msg.protocol)
			{
				// POST and GET messages raise no event on the client.
				case EZProtocols.POST:
					break;
				case EZProtocols.GET:
					break;
				case EZProtocols.SPECIFIED_USERS:
					// The payload is an ArrayList holding the inner body at index 0 and the
					// recipient ids at index 1. Data is replaced with the body before the event is
					// raised.
					ArrayList list = (ArrayList)IO.ByteArrayToObject (msg.Data);
					int[] connectionIds = (int[])list[1];
					msg.Data = (byte[])list[0];
					EZNetwork.myNetwork.FireOnMessageReceived (msg, connectionId);
					break;
				// Broadcast and send-to-self messages reach the event unchanged.
				default:
					EZNetwork.myNetwork.FireOnMessageReceived(msg, connectionId);
					break;
			}
			return msg;
		}
    }
}
