/*
 * Moves this camera rig to the main player's position on each physics step. It does so only once
 * the local "Initialized" property is non-null.
 */
using UnityEngine;
using EasyNetwork.Framework;

public class MainCameraController : MonoBehaviour {
	public static MainCameraController Instance;

	void Start(){
		Instance = this;
	}
	void FixedUpdate () {
		var playerCharacter = MainPlayerController.MainPlayerControllerComponent;
		if (EZNetwork.GetProperty ("Initialized") != null) {
			transform.position = playerCharacter.transform.position;
		}
	}
}
