/*
 * Username entry panel: OkBT sends the typed name as the "Username" property. The panel hides
 * itself once the network reports a property change for the local connection. Errors go to the
 * shared console.
 */
using UnityEngine;
using UnityEngine.UI;

using EasyNetwork;
using EasyNetwork.Events;
using EasyNetwork.Framework;

public class CharacterCustomizeController : MonoBehaviour {

	public InputField UsernameTF;

	public void OkBT(){
		// Empty input is sent as "NA", the same placeholder NetworkController shows when a
		// username is missing.
		EZNetwork.SetProperty ("Username", UsernameTF.text == string.Empty ? "NA" : UsernameTF.text);
	}

	void OnEnable(){
		EZNetworkListener.OnPropertyChange += OnPropertyChange;
		EZNetworkListener.OnError += OnError;
	}

	void OnDisable(){
		EZNetworkListener.OnPropertyChange -= OnPropertyChange;
		EZNetworkListener.OnError -= OnError;
	}

	void OnError (string e)
	{
		NetworkController.Instance.DisplayMessage (e);
	}

	void OnPropertyChange (int connectionId, string key, object value)
	{
		// Any property change on the local connection closes the panel, not only a change to
		// Username.
		if (connectionId == EZNetwork.CurrentId) {
			gameObject.SetActive (false);
		}
	}
}
