/*
 * Start menu: the host and join buttons pass the port and IP text to NetworkController. When the
 * network reports a connection attempt, the menu hides and the attempting window shows. Errors go
 * to the shared console.
 */
using UnityEngine;
using UnityEngine.UI;

using EasyNetwork;
using EasyNetwork.Events;

public class MainMenuController : MonoBehaviour {

	public InputField IpAddressTF;
	public InputField PortTF;

	public Transform attemptingWindow;

	public void HostBT(){
		// NetworkController parses the port text with int.Parse, so empty or non-numeric text
		// throws there.
		NetworkController.Instance.HostServer (PortTF.text);
	}

	public void JoinBT(){
		NetworkController.Instance.JoinServer (PortTF.text, IpAddressTF.text);
	}

	void OnEnable(){
		EZNetworkListener.OnAttemptToConnect += OnAttemptToConnect;
		EZNetworkListener.OnError += OnError;
	}

	void OnDisable(){
		EZNetworkListener.OnAttemptToConnect -= OnAttemptToConnect;
		EZNetworkListener.OnError -= OnError;
	}

	void OnError (string e)
	{
		NetworkController.Instance.DisplayMessage (e);
	}

	void OnAttemptToConnect ()
	{
		attemptingWindow.gameObject.SetActive (true);
		gameObject.SetActive (false);
	}
}
