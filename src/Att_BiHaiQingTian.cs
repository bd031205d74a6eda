/*
 * Toggles between two attack objects for a timed skill. When the cooldown t is spent, TouchDown
 * shows a skill label on the canvas, plays a sound, sets t to CD, hides ptgj and shows hxgj.
 * Update counts t down and swaps them back once t falls to chixuSJ or below.
 */
using UnityEngine;
using UnityEngine.UI;
public class Att_BiHaiQingTian : MonoBehaviour {

    public string jinengTxt;
    public Color jinengcolor;

    public float CD;
    public float chixuSJ;
    float t;
    public Text _cdTimeTxt;
    public GameObject ptgj;
    public GameObject hxgj;
    public Button anniu;
    public GameObject cavnasUI;
    public GameObject _audio;

	void Start () {
        ptgj.SetActive(true);
        hxgj.SetActive(false);
	}
	
	void Update () {
        // With CD 10 and chixuSJ 4, hxgj stays active for about the first 6 seconds of the
        // cooldown; if CD is not above chixuSJ, it reverts on the next frame.
        if (t<=chixuSJ)
        {
            ptgj.SetActive(true);
            hxgj.SetActive(false);
        }
        if (t<=0)
        {
            t = 0;
            anniu.interactable = true;
            _cdTimeTxt.text = string.Empty;
        }
        else
        {
            t -= Time.deltaTime;
            anniu.interactable = false;
            _cdTimeTxt.GetComponent<Text>().text = t.ToString("0.0");
        } //CD时间
	}

    public void TouchDown()
    {

        if (t<=0)
        {
            GameObject skillText = Instantiate(Resources.Load("技能Txt")) as GameObject;
            skillText.GetComponent<Text>().text = jinengTxt;
            skillText.GetComponent<Text>().color = jinengcolor;
            skillText.transform.SetParent(cavnasUI.transform);

            GameObject audio = Instantiate(_audio);
            audio.SetActive(true);
            Destroy(audio, 5);

            skillText.transform.localScale = new Vector3(0, 0, 0);
            Destroy(skillText, 5.0f);

            t = CD;

            ptgj.SetActive(false);
            hxgj.SetActive(true);
        }


    }
}
