/*
 * In-game screen: enabling it opens character customization and subscribes to network events. A
 * disconnect or a network stop returns to the main menu. IncrementBT raises a server-wide
 * "Counter" property, and OnServerPropertyChange shows its value whenever it changes.
 */
using UnityEngine;
using UnityEngine.UI;

using EasyNetwork;
using EasyNetwork.Events;
using EasyNetwork.Framework;
using EasyNetwork.Utils;

public class GameScreenController : MonoBehaviour {

	public Transform mainMenuWindow;
	public Transform characterCustomizeWindow;

	public Text counterL;

	public void DisconnectBT(){
		NetworkController.StopNetwork ();
	}

	public void IncrementBT(){
		int counter = 0;
		try{
			// The cast throws if the property is missing or not an int. The catch then seeds it
			// with 0 and counting continues from 0, so the first press stores 1.
			counter = ((int)EZNetwork.GetServerProperty ("Counter"));
		}
		catch{
			EZNetwork.SetServerProperty ("Counter", 0);
		}
		counter++;
		EZNetwork.SetServerProperty ("Counter", counter);
	}

	void OnEnable(){
		// This runs on every enable, so each return to this screen asks for a username again.
		characterCustomizeWindow.gameObject.SetActive (true);
		EZNetworkListener.OnNetworkStop += OnNetworkStop;
		EZNetworkListener.OnError += OnError;
		EZNetworkListener.OnDisconnected += OnDisconnected;
		EZNetworkListener.OnServerPropertyChange += OnServerPropertyChange;
	}

	void OnDisable(){
		EZNetworkListener.OnNetworkStop -= OnNetworkStop;
		EZNetworkListener.OnError -= OnError;
		EZNetworkListener.OnDisconnected -= OnDisconnected;
		EZNetworkListener.OnServerPropertyChange -= OnServerPropertyChange;
	}

	void OnServerPropertyChange (string key, object value)
	{
		if (key == "Counter") {
			// The value is read back from the server property rather than taken from the value
			// argument.
			counterL.text = "Counter: " + EZNetwork.GetServerProperty ("Counter");
		}
	}

	void OnDisconnected ()
	{
		mainMenuWindow.gameObject.SetActive (true);
		gameObject.SetActive (false);
	}

	void OnError (string e)
	{
		NetworkController.Instance.DisplayMessage (e);
	}

	void OnNetworkStop ()
	{
		mainMenuWindow.gameObject.SetActive (true);
		gameObject.SetActive (false);
	}
}
