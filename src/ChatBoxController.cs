/*
 * Chat input: pressing Return or the send button converts the field's text to bytes and sends it
 * through EZNetwork. Received string messages are shown in the shared console, prefixed with the
 * sender's username. The join and leave handlers are subscribed but do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyNetwork;
using EasyNetwork.Events;
using EasyNetwork.Framework;
using EasyNetwork.Utils;
using System.Linq;
using System.Collections.Generic;

public class ChatBoxController : MonoBehaviour {

	public InputField MessageIF;
	private List<char> blockingCharacters = new List<char> { '\n', '\r', ' ', '\t' };

	void Update(){
		if (Input.GetKeyDown (KeyCode.Return)) {
			SendBT ();
		}
	}

	public void SendBT(){
		// Only text longer than one character whose first character is not a newline, return,
		// space or tab is sent. For example, "hi" goes out, while " hi" and "a" are dropped. The
		// field is cleared and refocused either way.
		if (MessageIF.text.Length > 1 && !blockingCharacters.Contains(MessageIF.text[0])) {
			EZNetwork.Send (StringHelper.ToBytes (MessageIF.text));
		}
		MessageIF.text = string.Empty;
		MessageIF.Select ();
		MessageIF.ActivateInputField ();
	}

	void OnEnable(){
		EZNetworkListener.OnMessageReceived += OnMessageReceived;
		EZNetworkListener.OnUserJoined += OnUserJoined;
		EZNetworkListener.OnUserLeft += OnUserLeft;
	}

	void OnDisable(){
		EZNetworkListener.OnMessageReceived -= OnMessageReceived;
		EZNetworkListener.OnUserJoined -= OnUserJoined;
		EZNetworkListener.OnUserLeft -= OnUserLeft;
	}

	void OnUserLeft (int connectionId)
	{
		
	}

	void OnUserJoined (int connectionId)
	{
		
	}

	void OnMessageReceived (object obj, int connectionId)
	{
		// The type check is exact, so payloads that are not strings are ignored.
		if (obj.GetType () == typeof(string)) {
			string username = NetworkController.RetrieveUsername (connectionId);
			string message = (string)obj;
			NetworkController.Instance.DisplayMessage (username + " said: " + message);
		}
	}
}
