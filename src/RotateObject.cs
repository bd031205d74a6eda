using UnityEngine;

public class RotateObject : MonoBehaviour {
	public float Speed;
	public Vector3 Direction = Vector3.up;
	// Update is called once per frame
	void Update () {
		// The rotation is Speed degrees per second along Direction, independent of frame rate.
		// Speed 90 about up gives a quarter turn per second.
		transform.Rotate (Direction * Time.deltaTime * Speed);
	}
}
