using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Utils;
using System.Collections;


namespace EasyNetwork.Processors
{
    public static class EZClientProcess
    {
        public static void ProcessMessage(EZNetworkMessage msg, int connectionId)
        {
			msg = ProcessCommand (msg, connectionId);
			if (msg.command == ProtocolCommand.GET)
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
				case ProtocolCommand.GET:
					break;
				case ProtocolCommand.GET_CONNECTIONSLIST:
				{
					EZNetwork.Connections.Clear();
					EZNetwork.SetConnectionList((int[])IO.ByteArrayToObject(msg.Data));
					
					break;
				}
				case ProtocolCommand.GET_USER_DISCONNECTED:
				{
					EZNetwork.RemoveClient((int)IO.ByteArrayToObject(msg.Data));
					EZNetwork.myNetwork.FireUserLeftEvent((int)IO.ByteArrayToObject(msg.Data));
					break;
				}
				case ProtocolCommand.GET_USER_CONNECTED:
				{
					EZNetwork.AddClient((int)IO.ByteArrayToObject(msg.Data));
					EZNetwork.myNetwork.FireUserJoinedEvent((int)IO.ByteArrayToObject(msg.Data));
					break;
				}
				case ProtocolCommand.GETID:
				{
					int id = (int)IO.ByteArrayToObject(msg.Data);
					if (id != EZNetwork.CurrentId)
					{
						EZNetwork.CurrentId = id;
					}
					break;
				}
				case ProtocolCommand.GET_USER_PROPERTY_CHANGED:
				{
					EZConnection.ApplyPropertyChange(msg.Data, connectionId);
					break;
				}
				case ProtocolCommand.GET_ALL_USER_PROPERTIES:
				{
					EZConnection.SetAllProperties(msg.Data);
					break;
				}
				case ProtocolCommand.GET_SERVER_PROPERTY_CHANGED:
				{
					EZNetwork.ApplyServerPropertyChange(msg.Data);
					break;
				}
				case ProtocolCommand.GET_ALL_SERVER_PROPERTIES:
				{
					EZNetwork.SetAllServerProperties(msg.Data);
					break;
				}
				case ProtocolCommand.GET_USERS_PROPERTIES:
				{
					EZConnection.ApplyPropertyChange(msg.Data, connectionId);
					break;
				}
				case ProtocolCommand.GET_SEVER_PROPERTIES:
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
				case ProtocolData.POST:
					break;
				case ProtocolData.GET:
					break;
				case ProtocolData.SPECIFIED_USER:
					byte[] dataS = msg.Data;
					ArrayList list = (ArrayList)IO.ByteArrayToObject (dataS);
					int[] indicesS = (int[])list[1];
					byte[] datasS = (byte[])list[0];
					msg.Data = datasS;
					EZNetwork.myNetwork.FireOnMessageReceived (msg, connectionId);
					break;
				default:
					EZNetwork.myNetwork.FireOnMessageReceived(msg, connectionId);
					break;
			}
			return msg;
		}
    }
}
