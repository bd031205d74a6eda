/*
 * Runs a button-triggered skill with a cooldown. Update counts the cooldown down and keeps attBtn
 * non-interactable while it is positive. TouchUp spawns a copy of model at model's own position
 * and rotation, named "JuFeng" and destroyed after 2 seconds, plus a sound destroyed after 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class Att_HaiChaoGuXing : MonoBehaviour {

    public float CD;
    float _cdTime;
    public Text _cdTimeTxt;
    public GameObject model;
    public Button attBtn;
    public GameObject _audio;
	void Start () {
	
	}
	
	void Update () {
        if (_cdTime > 0)
        {
            _cdTimeTxt.gameObject.SetActive(true);
            _cdTimeTxt.GetComponent<Text>().text = _cdTime .ToString("0.0");
            attBtn.interactable = false;
            _cdTime -= Time.deltaTime;
        }//冷却时间大于0  
        else
        {
            _cdTimeTxt.gameObject.SetActive(false);
            attBtn.interactable = true;
            _cdTime = 0;
        }//冷却时间小于0
    }

    public void TouchUp()
    {

        // Accepted only once Update has reset the countdown to exactly 0.
        if (_cdTime != 0)
        {
            return;
        }
        
        _cdTime = CD;

        //调用特效预制体
        GameObject effect = Instantiate(model, model.transform.position, model.transform.rotation);//特效位置
        effect.SetActive(true);
        effect.name = "JuFeng";
        Destroy(effect, 2.0f);

        GameObject audio = Instantiate(_audio);
        audio.SetActive(true);

        Destroy(audio, 3);
    }

}
