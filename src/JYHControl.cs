/*
 * Runs the auction panel. OpenJYH shows it and sends a "[拍卖信息]" request. LoadPMHURL downloads a
 * JSON listing file from the server on port 8090, parses it into the static pmMsg and redraws the
 * list. FindMsgUI filters pmMsg into tempPmMsg by race text. LoadJYH and LoadTempJYH rebuild the
 * JYHGuid rows under bg from the full or filtered list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class JYHControl : MonoBehaviour {

    public GameObject jyhObj;
    public Transform bg;
    public InputField findMsg;
    /// <summary>
    /// Holds only the filtered listings. It is cleared and refilled on every non-blank search.
    /// </summary>
    private List<PMHInfo> tempPmMsg = new List<PMHInfo>();
    /// <summary>
    /// Static, so all JYHControl instances share it. It is replaced as a whole on each download.
    /// </summary>
    public static List<PMHInfo> pmMsg = new List<PMHInfo>();

    // Use this for initialization
    void Start () {
        tempPmMsg = new List<PMHInfo>();
	}
	
	// Update is called once per frame
	void Update () {

    }

    /// <summary>
    /// 打开交易会
    /// </summary>
    public void OpenJYH()
    {
        jyhObj.SetActive(true);
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[拍卖信息]" + OnTimePlayer.zhanghao);
    }

    IEnumerator LoadPMHURL()
    {
        // The address is built from ClientControl.serverIP with a fixed port 8090 and file name.
        WWW _www = new WWW("http://" + ClientControl.serverIP + ":8090/拍卖行.txt");
        yield return _www;
        // Clears the search box so it matches the unfiltered list about to be drawn.
        findMsg.text = string.Empty;
        pmMsg = JsonMapper.ToObject<List<PMHInfo>>(_www.text);
        // Redraws through the JYHControl found on "GameControl", which need not be this instance.
        GameObject.Find("GameControl").GetComponent<JYHControl>().LoadJYH();
    }

    /// <summary>
    /// 从服务器加载交易会信息
    /// </summary>
    public void LoadJYH()
    {
        jyhObj.SetActive(true);
        // Destroy takes effect at the end of the frame, so old rows briefly coexist with the new
        // ones. Placement uses anchoredPosition and does not depend on child order.
        foreach (Transform child in bg)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < pmMsg.Count; i++)
        {
            GameObject row = Instantiate(Resources.Load("JYHGuid")) as GameObject;
            row.transform.SetParent(bg);
            row.transform.localScale = Vector3.one;
            // Rows step 100 units downward: row 0 at y 0, row 2 at y -200.
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, i * -100);
            row.GetComponent<JYHGuid>().info = pmMsg[i];
        }
        // Content height is 100 per listing, for example 5 listings give 500, so the scroll area
        // fits the list. Width is kept.
        bg.GetComponent<RectTransform>().sizeDelta = new Vector2(bg.GetComponent<RectTransform>().sizeDelta.x, 100 * pmMsg.Count);
    }

    public void FindMsgUI()
    {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        // Blank or whitespace-only input shows the full list. Otherwise the trimmed text must be a
        // case-sensitive substring of zhongzu.
        if (findMsg.text.Trim()!=string.Empty)
        {
            tempPmMsg.Clear();
            for (int i = 0; i < pmMsg.Count; i++)
            {
                if (pmMsg[i]._yaoling.zhongzu.Contains(findMsg.text.Trim()))
                {
                    tempPmMsg.Add(pmMsg[i]);
                }
            }
            LoadTempJYH();
        }
        else
        {
            LoadJYH();      
        }
    }

    /// <summary>
    /// 加载查找列表
    /// </summary>
    public void LoadTempJYH()
    {
        jyhObj.SetActive(true);
        foreach (Transform child in bg)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < tempPmMsg.Count; i++)
        {
            GameObject row = Instantiate(Resources.Load("JYHGuid")) as GameObject;
            row.transform.SetParent(bg);
            row.transform.localScale = Vector3.one;
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, i * -100);
            row.GetComponent<JYHGuid>().info = tempPmMsg[i];
        }
        bg.GetComponent<RectTransform>().sizeDelta = new Vector2(bg.GetComponent<RectTransform>().sizeDelta.x, 100 * tempPmMsg.Count);
    }
    public void Close()
    {
        jyhObj.SetActive(false);
    }

    /// <summary>
    /// 提取拍卖行收益
    /// </summary>
    public void TiQuShouYi()
    {
        // Only the exact string "0" counts as no earnings. Any other value sends the "[提取收益]"
        // request.
        if (OnTimePlayer.shouyi == "0")
        {
            TiShi.msg = "阁下暂无收益可提取！";
            return;
        }
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[提取收益]" + OnTimePlayer.zhanghao);
    }



}
