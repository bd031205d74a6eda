/*
 * Drives the waiting screen shown during a connection attempt. An error, a failure to connect or a
 * network stop returns to the main menu, and a successful connection switches to the game screen
 * after one second. Handlers are added in OnEnable and removed in OnDisable, so only an active
 * screen reacts.
 */
using UnityEngine;
using EasyNetwork;
using EasyNetwork.Events;

public class AttemptingMenuController : MonoBehaviour {

	public Transform mainMenuWindow;
	public Transform gameScreenWindow;

	public void CancelBT(){
		NetworkController.StopNetwork ();
	}

	void OnEnable(){
		EZNetworkListener.OnConnected += OnConnected;
		EZNetworkListener.OnFailedToConnect += OnFailedToConnect;
		EZNetworkListener.OnNetworkStop += OnNetworkStop;
		EZNetworkListener.OnError += OnError;
	}

	void OnDisable(){
		EZNetworkListener.OnConnected -= OnConnected;
		EZNetworkListener.OnFailedToConnect -= OnFailedToConnect;
		EZNetworkListener.OnNetworkStop -= OnNetworkStop;
		EZNetworkListener.OnError -= OnError;
	}

	void OnError (string e)
	{
		NetworkController.Instance.DisplayMessage (e);
		mainMenuWindow.gameObject.SetActive (true);
		gameObject.SetActive (false);
	}

	void OnNetworkStop ()
	{
		// A stop during the one-second delay cancels the pending switch, so the game screen can't
		// open after the menu has returned.
		CancelInvoke ("SetGameScreenOn");
		mainMenuWindow.gameObject.SetActive (true);
		gameObject.SetActive (false);
	}

	void OnFailedToConnect ()
	{
		NetworkController.Instance.DisplayMessage ("Failed to connect.");
		mainMenuWindow.gameObject.SetActive (true);
		gameObject.SetActive (false);
	}

	void OnConnected ()
	{
		// Invoke works by method name, so renaming SetGameScreenOn breaks both this call and the
		// CancelInvoke in OnNetworkStop.
		Invoke ("SetGameScreenOn", 1);
	}

	private void SetGameScreenOn(){
		gameObject.SetActive (false);
		gameScreenWindow.gameObject.SetActive (true);
	}
}
