using UnityEngine;

/// <summary>
/// Drives the "Run" animator bool from joystick input: true for any non-zero axis.
/// </summary>
public class Att_XZAnimator : MonoBehaviour {

    public ETCJoystick joy;

    private Animator ani;

	// Use this for initialization
	void Start () {
        ani = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        if (joy.axisX.axisValue != 0 || joy.axisY.axisValue != 0) {
            ani.SetBool("Run", true);
        }
        else {
            ani.SetBool("Run", false);
        }
	}
}
