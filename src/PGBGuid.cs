/*
 * Fills three ranking rows from the first three entries of paihang whenever the object is enabled;
 * each row is a child whose children 1–3 show name, yaoling and time.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PGBGuid : MonoBehaviour {

    //个人排行信息
    public List<FBPH> paihang = new List<FBPH>();

    void Start()
    {
    }

    void Update () {
	
	}

    void OnEnable()
    {
        // With a null list or fewer than three entries, the rows keep their previous text. Filling
        // happens only in OnEnable, so paihang must be set before the object becomes enabled.
        if (paihang == null || paihang.Count < 3)
        {
            return;
        }

        transform.GetChild(0).GetChild(1).GetComponent<Text>().text = paihang[0]._name;
        transform.GetChild(0).GetChild(2).GetComponent<Text>().text = paihang[0]._yaoling;
        transform.GetChild(0).GetChild(3).GetComponent<Text>().text = paihang[0]._time + "秒";
        // A time of exactly "10000" is shown as 0 seconds instead.
        if (paihang[0]._time == "10000")
        {
            transform.GetChild(0).GetChild(3).GetComponent<Text>().text = "0秒";
        }

        transform.GetChild(1).GetChild(1).GetComponent<Text>().text = paihang[1]._name;
        transform.GetChild(1).GetChild(2).GetComponent<Text>().text = paihang[1]._yaoling;
        transform.GetChild(1).GetChild(3).GetComponent<Text>().text = paihang[1]._time + "秒";
        if (paihang[1]._time == "10000")
        {
            transform.GetChild(1).GetChild(3).GetComponent<Text>().text = "0秒";
        }

        transform.GetChild(2).GetChild(1).GetComponent<Text>().text = paihang[2]._name;
        transform.GetChild(2).GetChild(2).GetComponent<Text>().text = paihang[2]._yaoling;
        transform.GetChild(2).GetChild(3).GetComponent<Text>().text = paihang[2]._time + "秒";
        if (paihang[2]._time == "10000")
        {
            transform.GetChild(2).GetChild(3).GetComponent<Text>().text = "0秒";
        }
    }
}
