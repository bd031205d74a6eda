/*
 * Handles the gift dialog. OpenZengYu stores the 妖灵 and clears the recipient field. Send checks
 * the recipient and then sends the 妖灵 as JSON in a "[发送邮件]" message through ClientControl.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ZengYuControl : MonoBehaviour
{
    /// <summary>
    /// UI
    /// </summary>
    public GameObject zengyuUI;

    /// <summary>
    /// 妖灵
    /// </summary>
    private YaoLing _yaoling;

    /// <summary>
    /// 输入
    /// </summary>
    public InputField jieshouzhe;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

    /// <summary>
    /// 打开界面
    /// </summary>
    public void OpenZengYu(YaoLing yaoling)
    {
        _yaoling = yaoling;
        jieshouzhe.text = string.Empty;
        zengyuUI.SetActive(true);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseUI()
    {
        zengyuUI.SetActive(false);
    }

    /// <summary>
    /// 赠与
    /// </summary>
    public void Send()
    {
        if (jieshouzhe.text.Trim() == string.Empty)
        {
            TiShi.msg = "输入不能为空！";
            return;
        }

        // These characters frame the outgoing message, so a recipient containing them would break
        // its '|'-separated fields.
        if (jieshouzhe.text.Trim().Contains("|") || jieshouzhe.text.Trim().Contains("[") || jieshouzhe.text.Trim().Contains("]"))
        {
            TiShi.msg = "不能输入特殊字符！";
            return;
        }

        // The recipient is compared after trimming, so a name typed with surrounding spaces still
        // counts as the sender's own account.
        if (jieshouzhe.text.Trim() == OnTimePlayer.zhanghao)
        {
            TiShi.msg = "不能向自己发送邮件！";
            return;
        }

        // This counts the player's whole collection, not just the 妖灵 being sent. With exactly one
        // 妖灵 the gift is refused.
        if (OnTimePlayer._yaoling.Count <= 1)
        {
            TiShi.msg = "至少要留一只妖灵用作战斗！";
            return;
        }

        // The fields are sender, trimmed recipient and the JSON of the stored 妖灵, joined by '|'.
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[发送邮件]" + OnTimePlayer.zhanghao + "|" + jieshouzhe.text.Trim() + "|" + JsonMapper.ToJson(_yaoling));
        CloseUI();
    }
}
