/*
 * Runs the legion UI. It validates create/join names and notice text, sends tagged requests
 * through ClientControl, and renders the member and application lists from OnTimePlayer.juntuan.
 * LoadUI writes the viewer's rank to OnTimePlayer.guanyuan before creating JTCYGuid rows, whose
 * Start reads it. The rank therefore has to be set before those rows start. GetJT asks the server
 * for fresh data, and YCLoad does so 0.05 seconds after a panel closes. Most handlers spawn the
 * "AN" prefab and destroy it after 3 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JunTuanControl : MonoBehaviour {

    public GameObject juntuanUI;
    public GameObject shenqingUI;
    public GameObject juntuanUINull;
    public GameObject jtggUI;


    public Transform bg;
    public Transform shenqingBg;

    public Text juntuanName;
    public Text juntuanSize;
    public Text juntuanScore;
    public Text juntuanJinBi;
    public Text juntuanGongGao;
    public Image julongBtn;


    public InputField chuangjianmingcheng;
    public InputField jiarumingcheng;
    public InputField ggInput;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Y))
        {

        }
	}

    /// <summary>
    /// Checks run in a fixed order: empty, reserved characters, longer than 15, shorter than 2. The
    /// first failure sets TiShi.msg and stops. Length is counted after Trim, so "  ab " passes with
    /// length 2.
    /// </summary>
    public void Join()
    {
        if (jiarumingcheng.text.Trim()== string.Empty)
        {
            TiShi.msg = "军团名字不能为空！";
            return;
        }
        // "[", "]" and "|" are refused because messages use a "[tag]" prefix and "|" between
        // fields. A name containing them would add or break fields.
        if (jiarumingcheng.text.Trim().Contains("|") || jiarumingcheng.text.Trim().Contains("[") || jiarumingcheng.text.Trim().Contains("]"))
        {
            TiShi.msg = "军团名字不能包含特殊字符！";
            return;
        }
        if (jiarumingcheng.text.Trim().Length>15)
        {
            TiShi.msg = "军团名字长度不能超过15个字符！";
            return;
        }
        if (jiarumingcheng.text.Trim().Length < 2)
        {
            TiShi.msg = "军团名字长度不能小于2个字符！";
            return;
        }
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[申请加入军团]" + OnTimePlayer.zhanghao + "|" + jiarumingcheng.text.Trim());
    }
    /// <summary>
    /// Uses the same four checks as Join and differs only in the "[创建军团]" tag.
    /// </summary>
    public void Creat()
    {
        if (chuangjianmingcheng.text.Trim() == string.Empty)
        {
            TiShi.msg = "军团名字不能为空！";
            return;
        }
        if (chuangjianmingcheng.text.Trim().Contains("|") || chuangjianmingcheng.text.Trim().Contains("[") || chuangjianmingcheng.text.Trim().Contains("]"))
        {
            TiShi.msg = "军团名字不能包含特殊字符！";
            return;
        }
        if (chuangjianmingcheng.text.Trim().Length > 15)
        {
            TiShi.msg = "军团名字长度不能超过15个字符！";
            return;
        }
        if (chuangjianmingcheng.text.Trim().Length < 2)
        {
            TiShi.msg = "军团名字长度不能小于2个字符！";
            return;
        }
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[创建军团]" + OnTimePlayer.zhanghao + "|" + chuangjianmingcheng.text.Trim());
    }

    /// <summary>
    /// Only the reserved characters are checked here. An empty notice or one of any length is sent.
    /// The error text is the name-check message.
    /// </summary>
    public void SendGG()
    {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        if (ggInput.text.Trim().Contains("|") || ggInput.text.Trim().Contains("[") || ggInput.text.Trim().Contains("]"))
        {
            TiShi.msg = "军团名字不能包含特殊字符！";
            return;
        }
        // Fields after the tag: account, legion name, notice text.
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[修改军团公告]" + OnTimePlayer.zhanghao + "|" + OnTimePlayer.juntuan.juntuanName + "|" + ggInput.text.Trim());
    }

    public void GetJT()
    {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[获取军团]"+OnTimePlayer.zhanghao);
    }

    /// <summary>
    /// Permission uses the rank last computed by LoadUI. Only "军团长" opens the editor, prefilled
    /// with the current notice.
    /// </summary>
    public void OpenGG()
    {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        if (OnTimePlayer.guanyuan!="军团长")
        {
            TiShi.msg = "阁下不是军团长，没有权限修改公告！";
            return;
        }
        ggInput.text = OnTimePlayer.juntuan.gonggao;
        jtggUI.SetActive(true);
    }
    /// <summary>
    /// Hides the editor, then re-requests legion data 0.05 seconds later through YCLoad.
    /// </summary>
    public void CloseGG()
    {
        jtggUI.SetActive(false);
        StartCoroutine(YCLoad()); 
    }

    public void CloseJT()
    {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        juntuanUI.SetActive(false);
    }
    public void CloseJTShenQing()
    {
        StartCoroutine(YCLoad());
        shenqingUI.SetActive(false);
    }
    public void CloseJTNull()
    {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        juntuanUINull.SetActive(false);
    }
    /// <summary>
    /// Rebuilds the member panel from OnTimePlayer.juntuan and sets the viewer's rank as a side
    /// effect.
    /// </summary>
    public void LoadUI()
    {
        // Hides the application panel so only the member panel is shown.
        shenqingUI.SetActive(false);
        foreach (Transform child in bg)
        {
            Destroy(child.gameObject);
        }
        // The account is compared with tuanzhang, futuan01 and futuan02 in that order. Both deputy
        // slots give "副团长", and everyone else is "团员".
        if (OnTimePlayer.juntuan.tuanzhang == OnTimePlayer.zhanghao)
        {
            OnTimePlayer.guanyuan = "军团长";
        }
        else if (OnTimePlayer.juntuan.futuan01 == OnTimePlayer.zhanghao)
        {
            OnTimePlayer.guanyuan = "副团长";
        }
        else if (OnTimePlayer.juntuan.futuan02 == OnTimePlayer.zhanghao)
        {
            OnTimePlayer.guanyuan = "副团长";
        }
        else
        {
            OnTimePlayer.guanyuan = "团员";
        }

        // Each row gets name, rank and contribution text. The rank test order matches the one
        // above, so a name in both tuanzhang and a futuan slot shows as "军团长".
        for (int i = 0; i < OnTimePlayer.juntuan.chengyuan.Count; i++)
        {
            GameObject row = Instantiate(Resources.Load("JTCYGuid")) as GameObject;
            row.transform.SetParent(bg);
            row.transform.localScale = Vector3.one;
            // Rows step 50 units downward, so row 3 sits at y -150.
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * 50);

            row.transform.GetChild(0).GetComponent<Text>().text = OnTimePlayer.juntuan.chengyuan[i].name;
            row.GetComponent<JTCYGuid>()._name = OnTimePlayer.juntuan.chengyuan[i].name;
            if (OnTimePlayer.juntuan.tuanzhang == OnTimePlayer.juntuan.chengyuan[i].name)
            {
                row.transform.GetChild(1).GetComponent<Text>().text = "军团长";
                row.GetComponent<JTCYGuid>().guanyuan = "军团长";
            }
            else if (OnTimePlayer.juntuan.futuan01 == OnTimePlayer.juntuan.chengyuan[i].name)
            {
                row.transform.GetChild(1).GetComponent<Text>().text = "副团长";
                row.GetComponent<JTCYGuid>().guanyuan = "副团长";
            }
            else if (OnTimePlayer.juntuan.futuan02 == OnTimePlayer.juntuan.chengyuan[i].name)
            {
                row.transform.GetChild(1).GetComponent<Text>().text = "副团长";
                row.GetComponent<JTCYGuid>().guanyuan = "副团长";
            }
            else
            {
                row.transform.GetChild(1).GetComponent<Text>().text = "团员";
                row.GetComponent<JTCYGuid>().guanyuan = "团员";
            }
            row.transform.GetChild(2).GetComponent<Text>().text = "贡献:"+OnTimePlayer.juntuan.chengyuan[i].score.ToString();
        }
        // Content height is 50 per member, for example 12 members give 600.
        bg.GetComponent<RectTransform>().sizeDelta = new Vector2(bg.GetComponent<RectTransform>().sizeDelta.x,50*OnTimePlayer.juntuan.chengyuan.Count);
        juntuanName.text = OnTimePlayer.juntuan.juntuanName;
        juntuanSize.text = "人数：" + OnTimePlayer.juntuan.chengyuan.Count.ToString();
        juntuanScore.text = OnTimePlayer.juntuan.score.ToString();
        juntuanJinBi.text = OnTimePlayer.juntuan.juntuanZiJuin.ToString();
        juntuanGongGao.text = OnTimePlayer.juntuan.gonggao;
        // A juntuanjushou of "0" turns julongBtn black, and any other value turns it white. Only
        // the color changes, and JuLong always shows the same message.
        if (OnTimePlayer.juntuan.juntuanjushou=="0")
        {
            julongBtn.color = Color.black;
        }
        else
        {
            julongBtn.color = Color.white;
        }
        juntuanUI.SetActive(true);
    }

    /// <summary>
    /// 加载申请列表
    /// </summary>
    public void LoadShenQing()
    {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        if (OnTimePlayer.juntuan.tuanzhang != OnTimePlayer.zhanghao && OnTimePlayer.juntuan.futuan01 != OnTimePlayer.zhanghao && OnTimePlayer.juntuan.futuan02 != OnTimePlayer.zhanghao)
        {
            TiShi.msg = "你不是军团官员，无权查看申请列表！";
            return;
        }
        foreach (Transform child in shenqingBg)
        {
            Destroy(child.gameObject);
        }
        // Rows step 50 units down, and the content height below is 50 per applicant.
        for (int i = 0; i < OnTimePlayer.juntuan.shenqing.Count; i++)
        {
            GameObject row = Instantiate(Resources.Load("JTSQGuid")) as GameObject;
            row.transform.SetParent(shenqingBg);
            row.transform.localScale = Vector3.one;
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * 50);

            row.transform.GetChild(0).GetComponent<Text>().text = OnTimePlayer.juntuan.shenqing[i];
            row.GetComponent<JTSQGuid>()._name = OnTimePlayer.juntuan.shenqing[i];
        }
        shenqingBg.GetComponent<RectTransform>().sizeDelta = new Vector2(shenqingBg.GetComponent<RectTransform>().sizeDelta.x, 50 * OnTimePlayer.juntuan.shenqing.Count);

        shenqingUI.SetActive(true);
    }

    /// <summary>
    /// The 0.05-second delay makes GetJT run after the panel is hidden, in a later frame.
    /// </summary>
    IEnumerator YCLoad()
    {
        yield return new WaitForSeconds(0.05f);
        GetJT();
    }

    public void JuLong()
    {
        TiShi.msg="远古巨龙即将到来，请耐心等待！";
    }


}

/// <summary>
/// Holds one legion's data as read by this controller. Only shuchu has an initializer. chengyuan
/// and shenqing stay null until assigned, and LoadUI and LoadShenQing read their Count.
/// </summary>
public class JunTuanInfo
{
    public string juntuanName;
    public string tuanzhang;
    public string futuan01;
    public string futuan02;
    public List<playerScore> chengyuan;
    public List<playerScore> shuchu=new List<playerScore>();
    public List<string> shenqing;
    public int juntuanZiJuin;
    public int score;
    public string gonggao;
    public string juntuanjushou;
    public int jushouHP;
}

/// <summary>
/// A member's name and contribution score, shown as "贡献:" in LoadUI.
/// </summary>
public class playerScore
{
    public string name;
    public int score;
}
