/*
 * Each frame, keeps model hovering half a unit above this object; while the joystick is pushed, it
 * shows model facing the stick direction and drains the shared PlayerMove.speedValue toward zero,
 * and when the stick is released it hides model.
 */
using UnityEngine;

public class Att_NiuQi : MonoBehaviour {
    public GameObject model;

    public ETCJoystick _joyStick;

    public GameObject look;

    public GameObject _audio;
	// Use this for initialization
	void Start () {
        // Because model now sits under "Other" rather than under this object, Update has to place
        // it by hand every frame.
        model.transform.SetParent(GameObject.Find("Other").transform);
    }
	
	// Update is called once per frame
	void Update () {
        model.transform.position = transform.position + new Vector3(0, 0.5f, 0);
        if (_joyStick.axisX.axisValue != 0 || _joyStick.axisY.axisValue != 0)
        {
            if (_joyStick.axisX.axisValue != 0 || _joyStick.axisY.axisValue != 0)
            {
                model.SetActive(true);
                model.transform.LookAt(model.transform.position + new Vector3(_joyStick.axisX.axisValue, 0, _joyStick.axisY.axisValue));
                // Speed falls by 0.2 per second of held stick, so 1.0 reaches 0 after 5 seconds
                // and is then held at 0.
                PlayerMove.speedValue -= Time.deltaTime / 5;
                if (PlayerMove.speedValue <= 0)
                {
                    PlayerMove.speedValue = 0;
                }
            }
        }
        else
        {
            model.SetActive(false);
        }
    }

    public void TouchUp()
    {
    }
}
