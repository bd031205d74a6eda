/*
 * Runs this process as both server and client. Initialize listens on EZNetwork.Port and, only if
 * that works, connects a local client and stores it in EZNetwork.Client. Stop and Disconnect shut
 * the server down, clear its handlers, stop it listening and drop that client. Send hands a
 * message for this process's own id straight to the local receive path and sends any other through
 * NetworkServer, reporting exceptions through FireOnError. Incoming messages go to
 * EZServerProcessor.
 */
using UnityEngine;
using UnityEngine.Networking;
using EasyNetwork.Framework;
using EasyNetwork.Utils;
using EasyNetwork.Processors;

namespace EasyNetwork
{
    public class EZServer : EZNetworkListener
    {
		public override void Initialize()
		{
			if(Listen(EZNetwork.Port))
			    EZNetwork.Client = ConnectToSelf();
		}

		private bool Listen(int port)
		{
            // Stop sets dontListen to true, so it is cleared here so that a restarted server
            // accepts remote connections again.
            NetworkServer.dontListen = false;
            if(NetworkServer.Listen(port))
			{
				RegisterEvents ();
				return true;
			}
			// Stop only does anything while NetworkServer.active is true.
			Stop ();
			return false;
		}

		private NetworkClient ConnectToSelf()
		{
			FireAttemptToConnectEvent ();
			return ClientScene.ConnectLocalServer ();
		}

        public override void Stop()
        {
            if (NetworkServer.active)
            {
                NetworkServer.Shutdown();
                NetworkServer.ClearHandlers();
                NetworkServer.dontListen = true;
                EZNetwork.Client = null;
            }
        }

        public override void Disconnect()
        {
            Stop();
        }

        public override void Send (EZNetworkMessage netMsg, int connectionId, short messageType)
		{
            EZConnection connection = EZNetwork.RetrieveConnection(connectionId);
            // A message is dropped without notice when not connected or when EZNetwork knows no
            // connection with this id.
            if (EZNetwork.Connected && connection != null)
            {
				if (connectionId == EZNetwork.CurrentId) {
					EZNetwork.myNetwork.SimpleOnMessageReceived (netMsg, connection, messageType);
				} else {
						try{
							NetworkServer.SendToClient (connectionId, messageType, netMsg);
						} catch (System.Exception e) {
							FireOnError (e.ToString());
						}
				}
	
            }
        }

        public override void ProcessMessage(EZNetworkMessage msg, int connectionId)
        {
            EZServerProcessor.ProcessMessage(msg, connectionId);
        }
    }
}
