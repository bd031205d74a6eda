/*
 * Runs the client side of the network. It creates a UNET NetworkClient, registers the shared
 * message handlers on it and starts connecting. It then sends outgoing EZNetworkMessages through
 * that client and passes complete incoming ones to EZClientProcess. Initialize must run before
 * Send or Stop, since each of them goes through EZNetwork.Client.
 */
using System;
using EasyNetwork.Constants;
using EasyNetwork.Factory;
using EasyNetwork.Framework;
using EasyNetwork.Processors;
using UnityEngine.Networking;

namespace EasyNetwork
{
    public class EZClient : EZNetworkListener
    {
        public EZClient() : base()
        {

        }

        public override void Initialize()
        {
            // Handlers are registered on the new client before Connect is called, so the connect
            // message is picked up by SimpleOnConnected.
            EZNetwork.Client = new NetworkClient();
            RegisterEvents();
            ConnectToServer();
        }

        void ConnectToServer()
        {
            // Sets EZNetwork.AttemptingToConnect, which lets a later disconnect be reported as a
            // failed connection attempt.
            FireAttemptToConnectEvent();
            EZNetwork.Client.Connect(EZNetwork.IpAddress, EZNetwork.Port);
        }

        public override void Stop()
        {
            EZNetwork.Client.Disconnect();
            EZNetwork.Client.Shutdown();
        }

        public override void Disconnect()
        {
            Stop();
        }

        public override void Send(EZNetworkMessage netMsg, int connectionId, short messageType)
        {
            // The connectionId argument is not used; every message from the client carries the
            // local CurrentId.
            netMsg.connectionId = (uint)EZNetwork.CurrentId;
            if (EZNetwork.Connected)
            {
                try {
                    // A false return from the client's Send becomes an exception that is caught
                    // just below, so callers learn of it only through the OnError event and not as
                    // a throw.
                    if (!EZNetwork.Client.Send(messageType, netMsg))
                    {
                        throw new Exception("Channel is overloaded with data. You are attempting to send a large amount of data at one time. Please consider sending the data in a longer time frame. Split up your data and send it in smaller packet sizes.");
                    }
                }
                catch(Exception e)
                {
                    FireOnError(e.ToString());
                }
            }
            else
            {
                // When not connected, the client is shut down first, and this exception is not
                // caught here, so it reaches the caller.
                if (EZNetwork.Client != null)
                {
                    Stop();
                }
                throw new Exception("Not connected to the server.");
            }
        }

        public override void ProcessMessage(EZNetworkMessage msg, int connectionId)
        {
            EZClientProcess.ProcessMessage(msg, connectionId);
        }
    }
}
