/*
 * Opens a consignment panel for a chosen YaoLing and sends it with the entered price through the
 * persistent ClientControl. The server replies with the [寄售成功] or [寄售失败] message.
 */
using UnityEngine;
using UnityEngine.UI;

public class JishowControl : MonoBehaviour {

    public GameObject jishouUI;
    public InputField price;
    public YaoLing yaoling;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void OpenJS(YaoLing yl) {
        yaoling = yl;
        jishouUI.SetActive(true);
        price.text = "0";
    }

    public void JiShow() {
        if (price.text == string.Empty) {
            TiShi.msg = "请输入价格！";
            return;
        }

        // Only a whole number above zero passes, so "0", "-5" and "1.5" show the error. The text
        // as typed, not the parsed int, goes into _jiage.
        if (!int.TryParse(price.text, out int jiage) || jiage <= 0) {
            TiShi.msg = "价格有误！";
            return;
        }

        PMHInfo lot = new PMHInfo();
        lot._name = OnTimePlayer.zhanghao;
        lot._jiage = price.text;
        lot._yaoling = yaoling;
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[寄售]" + LitJson.JsonMapper.ToJson(lot));
        jishouUI.SetActive(false);
    }

    public void Close() {
        jishouUI.SetActive(false);
    }
}
