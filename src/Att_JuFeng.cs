/*
 * Runs a joystick-aimed skill. Update counts a cooldown down, disabling the joystick and showing
 * the seconds left while it is positive, and turns the arrow toward the stick direction on the
 * ground plane. TouchUp restarts the cooldown from CD and spawns the model at this object facing
 * the arrow, plus a sound destroyed after 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Att_JuFeng : MonoBehaviour {

    public float CD;
    float _cdTime;
    public Text _cdTimeTxt;
    public GameObject model;

    public ETCJoystick _joyStick;
    public GameObject look;
    public GameObject _audio;
	
	void Start () {
	
	}
	
	void Update () {
        if (_cdTime > 0)
        {
            _cdTimeTxt.gameObject.SetActive(true);
            _cdTimeTxt.GetComponent<Text>().text = _cdTime .ToString("0.0");
            _joyStick.activated = false;
            _cdTime -= Time.deltaTime;
        }//冷却时间大于0  
        else
        {
            _cdTimeTxt.gameObject.SetActive(false);
            _joyStick.activated = true;
            _cdTime = 0;
        }//冷却时间小于0

        if (_joyStick.axisX.axisValue != 0 || _joyStick.axisY.axisValue != 0)
        {
            if (_joyStick.axisX.axisValue != 0 || _joyStick.axisY.axisValue != 0)
            {
                // Stick X maps to world X and stick Y to world Z; only the direction matters, not
                // how far the stick is pushed.
                look.transform.LookAt(transform.position + new Vector3(_joyStick.axisX.axisValue, 0, _joyStick.axisY.axisValue));//控制方向
            }
            look.SetActive(true);//显示箭头 
        }
        else
        {
            look.SetActive(false);//不显示箭头  
        }
    }

    public void TouchUp()
    {
        _cdTime = CD;

        //调用特效预制体
        GameObject bullet = Instantiate(model, transform.position, look.transform.rotation);//特效位置
        bullet.SetActive(true);

        GameObject audio = Instantiate(_audio);
        audio.SetActive(true);
        Destroy(audio, 3);



    }
}
