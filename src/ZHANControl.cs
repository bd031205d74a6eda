/*
 * Handles the account-security panel. Check sends a "[账号安全]" request for the current account, and
 * ChangeUI toggles the panel. BD validates both input fields and sends a bind request before
 * toggling the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZHANControl : MonoBehaviour
{
    /// <summary>
    /// 账号安全
    /// </summary>
    public GameObject zhanUI;
    /// <summary>
    /// 超密输入框
    /// </summary>
    public InputField chaomiInput;
    /// <summary>
    /// Q输入框
    /// </summary>
    public InputField qqInput;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Check()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[账号安全]" + OnTimePlayer.zhanghao);
    }

    /// <summary>
    /// 改变界面开关
    /// </summary>
    public void ChangeUI()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);
        zhanUI.SetActive(!zhanUI.activeSelf);
        
    }

    /// <summary>
    /// 绑定
    /// </summary>
    public void BD()
    {
        if (chaomiInput.text.Trim() == string.Empty)
        {
            TiShi.msg = "超级密码不能为空！";
            return;
        }

        // '|', '[' and ']' are rejected because the message is framed as "[绑定超密]" followed by
        // fields joined with '|'. An input containing one of these characters would shift or split
        // the fields.
        if (chaomiInput.text.Trim().Contains("|") || chaomiInput.text.Trim().Contains("[") || chaomiInput.text.Trim().Contains("]"))
        {
            TiShi.msg = "不能输入特殊字符！";
            return;
        }

        if (qqInput.text.Trim() == string.Empty)
        {
            TiShi.msg = "QQ不能为空！";
            return;
        }

        if (qqInput.text.Trim().Contains("|") || qqInput.text.Trim().Contains("[") || qqInput.text.Trim().Contains("]"))
        {
            TiShi.msg = "不能输入特殊字符！";
            return;
        }

        // Only the trimmed texts are sent. For account a, input p and input q, the message reads
        // "[绑定超密]a|p|q".
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[绑定超密]" + OnTimePlayer.zhanghao + "|" + chaomiInput.text.Trim() + "|" + qqInput.text.Trim());
        // ChangeUI toggles the panel rather than closing it, and it also spawns the "AN" prefab.
        ChangeUI();
    }
}
