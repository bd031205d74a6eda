/*
 * Shows the EZN API end to end. It hosts on port 100 when started and subscribes a print handler
 * to every EZN event while enabled. Space broadcasts the integer 100, and quitting stops the
 * network. Unity runs OnEnable before Start, so the handlers are attached before Host and the
 * connection attempt is already printed.
 */
using UnityEngine;

public class SimpleExample : MonoBehaviour
{

    void Start()
    {
        // Host makes this instance the server on the loopback address; a second instance would use
        // Join with the same port.
        EasyNetwork.EZN.Host(100);
    }
    #region EventRegistration
    void OnEnable()
    {
        EasyNetwork.EZN.OnAttemptToConnect += AttemptToConnect;
        EasyNetwork.EZN.OnConnected += Connected;
        EasyNetwork.EZN.OnDisconnected += Disconnected;
        EasyNetwork.EZN.OnError += Error;
        EasyNetwork.EZN.OnFailedToConnect += FailedToConnect;
        EasyNetwork.EZN.OnMessageReceived += MessageReceived;
        EasyNetwork.EZN.OnNetworkStop += NetworkStop;
        EasyNetwork.EZN.OnPropertyChange += PropertyChange;
        EasyNetwork.EZN.OnServerPropertyChange += ServerPropertyChange;
        EasyNetwork.EZN.OnUserJoined += UserJoined;
        EasyNetwork.EZN.OnUserLeft += UserLeft;
    }
    void OnDisable()
    {
        // Removing the same method groups detaches exactly what OnEnable attached, so a disabled
        // object prints nothing.
        EasyNetwork.EZN.OnAttemptToConnect -= AttemptToConnect;
        EasyNetwork.EZN.OnConnected -= Connected;
        EasyNetwork.EZN.OnDisconnected -= Disconnected;
        EasyNetwork.EZN.OnError -= Error;
        EasyNetwork.EZN.OnFailedToConnect -= FailedToConnect;
        EasyNetwork.EZN.OnMessageReceived -= MessageReceived;
        EasyNetwork.EZN.OnNetworkStop -= NetworkStop;
        EasyNetwork.EZN.OnPropertyChange -= PropertyChange;
        EasyNetwork.EZN.OnServerPropertyChange -= ServerPropertyChange;
        EasyNetwork.EZN.OnUserJoined -= UserJoined;
        EasyNetwork.EZN.OnUserLeft -= UserLeft;
    }
    #endregion
    void AttemptToConnect()
    {
        print("Attempting to connect.");
    }

    void Connected()
    {
        print("Connected. Press spacebar to send an integer(100).");
    }

    void Disconnected()
    {
        print("Disconnected.");
    }

    void Error(string e)
    {
        print("Error: " + e);
    }

    void FailedToConnect()
    {
        print("Failed to connect.");
    }

    void NetworkStop()
    {
        print("Network stopped.");
    }

    void PropertyChange(int connectionId, string key, object value)
    {
        // value prints through its own ToString.
        print("Property " + key + " from " + connectionId + " changed to " + value + ".");
    }

    void ServerPropertyChange(string key, object value)
    {
        print("Server property " + key + " changed to " + value + ".");
    }

    void UserJoined(int connectionId)
    {
        print("User " + connectionId + " joined.");
    }

    void UserLeft(int connectionId)
    {
        print("User " + connectionId + " left.");
    }

    void MessageReceived(object obj, int connId)
    {
        // With BROADCAST_ALL this also prints the host's own messages.
        print("Received " + obj + " from " + connId + ".");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The second argument is the protocol overload (uint), not a connection id; BROADCAST_ALL
            // sends to every connection, this one included.
            EasyNetwork.EZN.Send(100, EasyNetwork.Constants.EZProtocols.BROADCAST_ALL);
        }
    }

    void OnApplicationQuit()
    {
        // Stop also detaches EZN's forwarders, so a later Host in the same session attaches them
        // again.
        EasyNetwork.EZN.Stop();
    }
}
