/*
 * Runs a press, drag and release aiming skill with a cooldown. TouchDown spawns a single copy of
 * model as look. While the stick is held, Update glides look toward a point up to 5 units from
 * this object in the stick direction. TouchUp destroys look and starts a cooldown of CD seconds,
 * during which the joystick is disabled and the remaining time is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Att_YouMingJuFeng : MonoBehaviour {

    public float CD;
    private float _cdTime;
    public Text _cdTimeTxt;

    public GameObject model;

    public ETCJoystick _joyStick;

    public GameObject look;

    public GameObject _audio;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (_cdTime > 0)
        {
            _cdTimeTxt.gameObject.SetActive(true);
            _cdTimeTxt.GetComponent<Text>().text = (_cdTime).ToString("0.0");
            // Disabling the joystick during cooldown stops new aiming input until the timer runs
            // out.
            _joyStick.activated = false;
            _cdTime -= Time.deltaTime;
        }
        else {
            _cdTimeTxt.gameObject.SetActive(false);
            _joyStick.activated = true;
            // Clears any negative leftover from the last subtraction.
            _cdTime = 0;
        }
        if (_joyStick.axisX.axisValue != 0 || _joyStick.axisY.axisValue != 0) {
            if (_joyStick.axisX.axisValue != 0 || _joyStick.axisY.axisValue != 0)
            {
                if (look != null)
                {
                    // Moves at 10 units per second; a stick at (1,0) targets a point 5 units
                    // sideways at height 0.5.
                    look.transform.position = Vector3.MoveTowards(
                        look.transform.position, 
                        transform.position + new Vector3(_joyStick.axisX.axisValue * 5, 0.5f, _joyStick.axisY.axisValue * 5), Time.deltaTime * 10);
                }
            }
        }

        // A look that ends up more than 6 units away, e.g. because this object moved, is
        // destroyed, and TouchDown can then spawn a new one.
        if (look != null && Vector3.Distance(transform.position, look.transform.position) > 6)
        {
            Destroy(look);
        }
    }

    public void TouchDown()
    {
        // Only one look exists at a time.
        if (look != null)
        {
            return;
        }
        look = Instantiate(model, transform.position, transform.rotation);
        look.transform.localEulerAngles = new Vector3(0, 0, 0);
        look.name = "JuFeng";
        look.SetActive(true);
    }

    public void TouchUp() {
        Destroy(look);
        _cdTime = CD;
    }
}
