/*
 * Switches between cameras kept as children of this object and publishes this instance through a
 * static field set in Start.
 */
using UnityEngine;
using EasyNetwork.Framework;
using EasyNetwork.Utils;

public class CameraController : MonoBehaviour {
	public static CameraController Instance;


	void Start(){
		Instance = this;
	}

	public void SetCamera(int index){
		// Only the child whose sibling index equals index is activated; an out-of-range index
		// leaves every child inactive.
		foreach (Transform child in this.transform) {
			var camIndex = child.GetSiblingIndex ();
			if (camIndex == index) {
				child.gameObject.SetActive (true);
			} else {
				child.gameObject.SetActive (false);
			}
		}
	}
}
