/*
 * Places an area skill. TouchDown spawns the model at this object, tilted -90 degrees on X, and
 * keeps it in look. While the stick is deflected, Update moves it around this object, and TouchUp
 * starts the cooldown and calls StartAtt on its LYControl. TouchDown must run before TouchUp so
 * that look holds the spawned instance.
 */
using UnityEngine;
using UnityEngine.UI;
public class Att_LieYan : MonoBehaviour
{
    public float CD;
    float _cdTime;
    public Text _cdTimeTxt;
    public GameObject model;

    public ETCJoystick _joyStick;
    public GameObject look;
    public GameObject _audio;
    void Start()
    {

    }

    void Update()
    {
        if (_cdTime > 0)
        {
            _cdTimeTxt.gameObject.SetActive(true);
            _cdTimeTxt.GetComponent<Text>().text = _cdTime.ToString("0.0");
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
                // Full deflection puts it 7 units away and 0.5 up; e.g. stick (1, 0) places it 7
                // units along world X.
                if(look !=null)
                look.transform.position = transform.position + new Vector3(_joyStick.axisX.axisValue * 7, 0.5f, _joyStick.axisY.axisValue * 7);
            }

        }
    }

    public void TouchDown()
    {
        //调用特效预制体
        look = Instantiate(model, transform.position, transform.rotation);//特效位置
        look.transform.localEulerAngles = new Vector3(-90, 0, 0);

        look.SetActive(true);

       
    }

    public void TouchUp()
    {
        _cdTime = CD;
        look.GetComponent<LYControl>().StartAtt();
    }
}
