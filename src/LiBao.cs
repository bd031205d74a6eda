/*
 * ChangeLB toggles the gift-code panel with the "AN" prefab. DuiHuan sends the trimmed code with
 * "[获取礼包]" after two checks: the code must not be blank, and the player must hold fewer than 12
 * _yaoling.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiBao : MonoBehaviour {

    public GameObject libaoObj;

    public InputField cdkInput;


	// Use this for initialization
	void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// 打开礼包兑换领取
    /// </summary>
    public void ChangeLB()
    {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        libaoObj.SetActive(!libaoObj.activeSelf);
    }

    /// <summary>
    /// 礼包兑换
    /// </summary>
    public void DuiHuan()
    {
        if (cdkInput.text.Trim() == string.Empty)
        {
            TiShi.msg = "请输入激活码！";
            return;
        }
        // A count of 12 or more blocks the request. A player with 11 can still send a code.
        if (OnTimePlayer._yaoling.Count >= 12)
        {
            TiShi.msg = "您已经拥有12只妖灵，请清理一下多余妖灵再兑换！";
            return;
        }
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[获取礼包]" + cdkInput.text.Trim());
    }
}
