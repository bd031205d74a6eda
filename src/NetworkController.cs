/*
 * Central network hub and status display. It wraps the host, join and stop calls to EZN and
 * exposes itself through a static Instance set in Start. Each frame it refreshes the status and
 * player-list labels. DisplayMessage is the shared console that the other controllers write errors
 * and chat to.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using EasyNetwork;
using EasyNetwork.Events;
using EasyNetwork.Framework;

using UnityEngine.UI;

public class NetworkController : MonoBehaviour {

	public static NetworkController Instance;
	public Text console;
	public Text usersL;
	public Text statusL;
	private List<string> consoleLines = new List<string>();

	void Start(){
		Instance = this;
	}

	public void HostServer(int port){
		EZN.Host (port);
	}

	public void JoinServer(int port, string ipAddress){
		EZN.Join (port, ipAddress);
	}

	public void HostServer(string port){
		// int.Parse throws a FormatException on empty or non-numeric text.
		EZN.Host (int.Parse(port));
	}

	public void JoinServer(string port, string ipAddress){
		EZN.Join (int.Parse(port), ipAddress);
	}

	void Update(){
		// A missing Username is shown as "NA".
		statusL.text = "CurrentId: " + EZN.CurrentId + ", Username: " + (EZN.GetCurrentProperty("Username") == null ? "NA" : 
				(string)EZN.GetCurrentProperty("Username"));
		DisplayUsers ();
	}

	/// <summary>
	/// The newest message goes first; the last ten are shown.
	/// </summary>
	public void DisplayMessage(string text){
		// Newest first, capped at ten lines: an eleventh message pushes the oldest one, now at
		// index 10, out of the list.
		consoleLines.Insert (0, text);
		if (consoleLines.Count > 10) {
			consoleLines.RemoveAt (10);
		}
		console.text = string.Join ("\n", consoleLines.Select(p => p.ToString()).ToArray());
		Debug.Log (text);
	}

	private void DisplayUsers(){
		usersL.text = getUsersList ();
	}

	private string getUsersList(){
		string users = "Players\n";
		// Adds one line per entry in EZN.Connections under a "Players" header; Update rebuilds the
		// list every frame.
		foreach(int connectionId in EZN.Connections){
			users += (NetworkController.RetrieveUsername (connectionId) + "\n");
		}

		return users;
	}

	public static string RetrieveUsername(int connectionId){
		EZConnection connection = EZNetwork.RetrieveConnection (connectionId);
		var playerUsername = connection.GetProperty ("Username");
		// An unset Username maps to "NA", matching the placeholder used elsewhere.
		return playerUsername == null ? "NA" : (string)playerUsername;
	}

	public static void StopNetwork(){
		EZN.Stop ();
	}
}
