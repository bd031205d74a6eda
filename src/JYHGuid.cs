/*
 * Shows one auction listing. JYHControl assigns info right after instantiation. Start, running
 * later, fills three text children and marks the viewer's own listings green with the button label
 * "取回". GM sends the listing as JSON with "[取回]" for the viewer's own item, or "[购买]" for anyone
 * else's.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class JYHGuid : MonoBehaviour {

    public PMHInfo info;

    // Use this for initialization
    void Start () {
        if (info==null)
        {
            return;
        }
        // The star count is xing divided by 100 in integer math, so "350" shows "3星(350)".
        // int.Parse throws if xing is not an integer string.
        transform.GetChild(0).GetComponent<Text>().text = info._yaoling.zhongzu + " " + int.Parse(info._yaoling.xing) / 100 + "星(" + info._yaoling.xing + ")";
        transform.GetChild(1).GetComponent<Text>().text = "卖家:"+info._name;
        transform.GetChild(2).GetComponent<Text>().text = info._jiage;
        if (info._name==OnTimePlayer.zhanghao)
        {
            transform.GetChild(0).GetComponent<Text>().color = Color.green;
            transform.GetChild(1).GetComponent<Text>().color = Color.green;
            transform.GetChild(2).GetComponent<Text>().color = Color.green;
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "取回";
        }
    }

    // Update is called once per frame
    void Update () {

    }

    public void GM()
    {
        if (info._name==OnTimePlayer.zhanghao)
        {
            GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[取回]" + JsonMapper.ToJson(info)+"|"+OnTimePlayer.zhanghao);
        }
        else
        {
            GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[购买]" + JsonMapper.ToJson(info) + "|" + OnTimePlayer.zhanghao);
        }
    }
}
