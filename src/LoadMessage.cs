/*
 * Drives the main screen. Each frame it copies the shared OnTimePlayer state into the header
 * texts. On demand it rebuilds four lists (owned yaoling, fuben, shop items, chuzheng picks): it
 * destroys the old children of a parent transform, creates one prefab per entry and resizes the
 * parent to fit. Fuben data comes from an HTTP text file, shop data arrives as a JSON string
 * passed to LoadYLShop, and the yaoling list is the static OnTimePlayer._yaoling, which LoadYL
 * sorts in place. Awake also queues two delayed messages through the ClientControl on the
 * ScriptsControl object.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class LoadMessage : MonoBehaviour {

    public Text nichengUI;//昵称

    public Text dengjiUI;//等级
    public Text jingyanUI;//经验
    public Text jinbiUI;//金币
    public Text lingshiUI;//灵石

    public Text jinbiUI1;//金币
    public Text lingshiUI1;//灵石

    public Text shouyiTxt;//收益

    public Transform yaolingBG;//妖灵parent
    public Text yaolingSize;//妖灵数量

    public List<FBMsg> fuben = new List<FBMsg>();//副本信息

    public Transform fubenBG;//副本parent

    public Transform chuzhengBG;//出征parent

    public GameObject fubenObj;//副本objs

    public GameObject shangchangObj;//出征objs

    public List<YLShopMsg> ylShops = new List<YLShopMsg>();//商店道具信息

    public Transform ylShopBG;//商店Parent

    public GameObject yaolingShopObj;//商店Obj

    /// <summary>
    /// Waits half a second after Awake, then sends the tagged request carrying the account name.
    /// </summary>
    IEnumerator LoadCH()
    {
        yield return new WaitForSeconds(0.5f);

        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[称号获取]" + OnTimePlayer.zhanghao);
    }

    public void ChangefubenObj()//副本开关
    {
        // Spawns the AN prefab as a short-lived object that is destroyed after 3 seconds; most
        // button handlers in these files start this way.
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        fubenObj.SetActive(!fubenObj.activeSelf);
    }

    public void ChangeshangchangObj()//出征开关
    {
        shangchangObj.SetActive(!shangchangObj.activeSelf);
    }

    public void ChangeyaolingShopObj()
    {
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        yaolingShopObj.SetActive(!yaolingShopObj.activeSelf);
    }

    void Awake()
    {
        // WaitForSeconds in the coroutines below runs on scaled time, so resetting the scale lets
        // their 0.5 and 2 second delays run at normal speed.
        Time.timeScale = 1;

        LoadYL();

        StartCoroutine(LoadGift());
        StartCoroutine(LoadCH());
    }

    void Update()
    {
        nichengUI.text = OnTimePlayer._player.nicheng;

        dengjiUI.text = OnTimePlayer._player.dengji;
        // Required experience is dengji*10*dengji*10, worked left to right. For example, dengji
        // "3" gives 900 and shows as jingyan/900. dengji must parse as an integer, or this throws
        // every frame.
        jingyanUI.text = OnTimePlayer._player.jingyan + "/" + int.Parse(OnTimePlayer._player.dengji) * 10 * int.Parse(OnTimePlayer._player.dengji)*10;
        jinbiUI.text = OnTimePlayer._player.jinbi;
        lingshiUI.text = OnTimePlayer._player.lingshi;

        jinbiUI1.text = OnTimePlayer._player.jinbi;
        lingshiUI1.text = OnTimePlayer._player.lingshi;

        shouyiTxt.text = OnTimePlayer.shouyi;
    }

    /// <summary>
    /// Bubble-sorts the shared OnTimePlayer._yaoling in place by xing, highest first, then builds
    /// one card per entry in that order. The new order is seen by every reader of the list,
    /// including LoadChuZhengList and AddPlayerInfo through the first card.
    /// </summary>
    public void LoadYL()
    {
        //排序
        for (int i = 0; i < OnTimePlayer._yaoling.Count - 1; ++i)
        {
            for (int j = 0; j < OnTimePlayer._yaoling.Count - 1 - i; ++j)
            {
                // Swaps only on strictly smaller, so entries with equal xing keep their relative
                // order; xing must parse as an integer.
                if (int.Parse(OnTimePlayer._yaoling[j].xing) < int.Parse(OnTimePlayer._yaoling[j + 1].xing))
                {
                    YaoLing temp = OnTimePlayer._yaoling[j];
                    OnTimePlayer._yaoling[j] = OnTimePlayer._yaoling[j + 1];
                    OnTimePlayer._yaoling[j + 1] = temp;
                }
            }
        }

        // Destroy takes effect at the end of the frame, so the old cards stay under yaolingBG
        // until then and the new ones are appended after them.
        foreach (Transform ch in yaolingBG)
        {
            Destroy(ch.gameObject);
        }

        for (int i = 0; i < OnTimePlayer._yaoling.Count; ++i)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("妖灵UI"));

            obj.transform.SetParent(yaolingBG);

            obj.transform.localScale = Vector3.one;

            // Cards are 332 wide with 20-unit gaps: i=0 sits at x=20, i=1 at 372, i=2 at 724.
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2((i + 1) * 20 + i * 332, 0);

            obj.GetComponent<YLUI>().yaoling = OnTimePlayer._yaoling[i];

            obj.GetComponent<YLUI>().count = i;
        }

        // Width covers every card plus the trailing gap; for example, 3 cards give 3*352+20 =
        // 1076.
        yaolingBG.GetComponent<RectTransform>().sizeDelta = new Vector2(OnTimePlayer._yaoling.Count * 352 + 20, yaolingBG.GetComponent<RectTransform>().sizeDelta.y);

        // The 12 is a fixed cap shown beside the count; nothing here enforces it.
        yaolingSize.text = "妖灵：" + OnTimePlayer._yaoling.Count + "/12";

    }

    /// <summary>
    /// After a 2-second delay, forwards any pending reward string in GameGift.fbGift to the server.
    /// </summary>
    IEnumerator LoadGift()
    {
        Debug.Log(GameGift.fbGift);

        yield return new WaitForSeconds(2);

        if (GameGift.fbGift != string.Empty)
        {

            if (GameGift.fbGift.Contains("[获取金币]"))
            {
                string[] parts = GameGift.fbGift.Split('|');

                // The second '|' field is the gold amount. A tenth of it, truncated by integer
                // division, becomes the contribution; for example, "…|250" gives 25. A missing
                // field or a non-integer value throws.
                int exGX = int.Parse(parts[1]) / 10;

                // The contribution message is sent only when the player has a juntuan.
                if (OnTimePlayer.juntuan != null)
                {
                    GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[增加军团贡献]" + OnTimePlayer.zhanghao + "|" + OnTimePlayer.juntuan.juntuanName + "|" + exGX);
                }

                GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg(GameGift.fbGift);
            }

            // The tag checks are independent, so a string holding more than one tag is sent once
            // per matching tag.
            if (GameGift.fbGift.Contains("[获取妖灵]"))
            {
                GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg(GameGift.fbGift);
            }

            if (GameGift.fbGift.Contains("[获取钻石]"))
            {
                GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg(GameGift.fbGift);
            }

            // Clearing it means a later run of this coroutine finds nothing to resend.
            GameGift.fbGift = string.Empty;
        }
    }

    /// <summary>
    /// Copies combat stats from the yaoling on the first card under yaolingBG into the static
    /// ClientControl.playerInfo. After LoadYL's rebuild has settled, that card holds the
    /// highest-xing yaoling. This throws if there are no cards or a stat is not an integer.
    /// </summary>
    public void AddPlayerInfo()
    {
        ClientControl.playerInfo.zhongzu = yaolingBG.GetChild(0).GetComponent<YLUI>().yaoling.zhongzu;

        ClientControl.playerInfo.hp = int.Parse(yaolingBG.GetChild(0).GetComponent<YLUI>().yaoling.shengming);
        ClientControl.playerInfo.gongJi = int.Parse(yaolingBG.GetChild(0).GetComponent<YLUI>().yaoling.gongji);
        ClientControl.playerInfo.fangYu = int.Parse(yaolingBG.GetChild(0).GetComponent<YLUI>().yaoling.fangyu);
        ClientControl.playerInfo.baoJi = int.Parse(yaolingBG.GetChild(0).GetComponent<YLUI>().yaoling.baoji);
        ClientControl.playerInfo.baoShang = int.Parse(yaolingBG.GetChild(0).GetComponent<YLUI>().yaoling.baoshang);
        ClientControl.playerInfo.yiSu = int.Parse(yaolingBG.GetChild(0).GetComponent<YLUI>().yaoling.yisu);

    }

    public void ChangeFBUI()
    {
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        StartCoroutine(LoadFBURL());
    }

    IEnumerator LoadFBURL()
    {
        // Fetches the list over HTTP from port 8090 of ClientControl.serverIP; on any error
        // nothing is changed.
        WWW loadTxt = new WWW("http://" + ClientControl.serverIP + ":8090/副本.txt");

        yield return loadTxt;

        if (loadTxt.error == null)
        {
            // The text goes to the LoadMessage on the GameControl object, which need not be this
            // instance.
            GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadFUList(loadTxt.text);
        }
    }

    public void GetYLShop()
    {
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        // Only sends the request; nothing is built here, since LoadYLShop builds the list from a
        // JSON string.
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[获取妖灵商店]");
    }

    public void LoadFUList(string msg)
    {
        foreach (Transform ch in fubenBG)
        {
            Destroy(ch.gameObject);
        }

        // The JSON must be an array of FBMsg objects; the parsed list replaces fuben.
        fuben = JsonMapper.ToObject<List<FBMsg>>(msg);

        for (int i = 0; i < fuben.Count; ++i)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("FBGuid"));

            obj.transform.SetParent(fubenBG);

            obj.transform.localScale = Vector3.one;

            obj.transform.GetChild(1).GetComponent<Text>().text = fuben[i]._name;
            // The rate value divided by 10 is shown as a percent, because *100/1000 equals /10;
            // for example, "25" shows as 2.5%.
            obj.transform.GetChild(2).GetComponent<Text>().text = "击杀小怪" + (float.Parse(fuben[i].jianglibaolv) * 100) / 1000f + "%几率获得" + fuben[i].jiangli + "金币";
            obj.transform.GetChild(3).GetComponent<Text>().text = "击杀小怪" + (float.Parse(fuben[i].yincangjianglibaolv) * 100) / 1000f + "%几率获得" + fuben[i].yincangjiangli;
            // Clear reward is five times jiangli; for example, "100" shows 500.
            obj.transform.GetChild(4).GetComponent<Text>().text = "通关副本获得" +  (int.Parse(fuben[i].jiangli) * 5) + "金币";

            // The card gets a fresh FBMsg holding copied field values rather than the list entry
            // itself.
            obj.GetComponent<FBGuid>().fb = new FBMsg();

            obj.GetComponent<FBGuid>().fb._name = fuben[i]._name;
            obj.GetComponent<FBGuid>().fb.monster = fuben[i].monster;
            obj.GetComponent<FBGuid>().fb.boss = fuben[i].boss;
            obj.GetComponent<FBGuid>().fb.jiangli = fuben[i].jiangli;
            obj.GetComponent<FBGuid>().fb.yincangjiangli = fuben[i].yincangjiangli;
            obj.GetComponent<FBGuid>().fb.jianglibaolv = fuben[i].jianglibaolv;
            obj.GetComponent<FBGuid>().fb.yincangjianglibaolv = fuben[i].yincangjianglibaolv;

            // Cards step 300 apart with no gap, matching the parent width of 300*count.
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(300 * i, 0);
        }

        fubenBG.GetComponent<RectTransform>().sizeDelta = new Vector2(300 * fuben.Count, fubenBG.GetComponent<RectTransform>().sizeDelta.y);

        // Showing the fuben panel hides the shangchang panel, so only one of the two is open.
        fubenObj.SetActive(true);
        shangchangObj.SetActive(false);
    }

    public void LoadYLShop(string msg)
    {
        foreach (Transform ch in ylShopBG)
        {
            Destroy(ch.gameObject);
        }

        ylShops = JsonMapper.ToObject<List<YLShopMsg>>(msg);

        for (int i = 0; i < ylShops.Count; ++i)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("ShopGuid"));

            obj.transform.SetParent(ylShopBG);

            obj.transform.localScale = Vector3.one;

            // Unlike the other lists, no position is set here; each card only receives its entry.
            obj.GetComponent<YLShopGuid>().msg = ylShops[i];
        }

        yaolingShopObj.SetActive(true);
    }

    /// <summary>
    /// Builds one chuzheng card per yaoling in the list's current order, which is LoadYL's sort if
    /// that has run. Cards step 270 (250 plus a 20 gap), and the parent width is count*270+20.
    /// </summary>
    public void LoadChuZhengList()
    {
        foreach (Transform ch in chuzhengBG)
        {
            Destroy(ch.gameObject);
        }

        for (int i = 0; i < OnTimePlayer._yaoling.Count; ++i)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("chuzhengGuid"));

            obj.transform.SetParent(chuzhengBG);

            obj.transform.localScale = Vector3.one;

            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2((i + 1) * 20 + i * 250, 0);

            obj.GetComponent<CZGuid>().yaoling = OnTimePlayer._yaoling[i];
        }

        chuzhengBG.GetComponent<RectTransform>().sizeDelta = new Vector2(OnTimePlayer._yaoling.Count * 270 + 20, chuzhengBG.GetComponent<RectTransform>().sizeDelta.y);

        shangchangObj.SetActive(true);
    }

    public void YuanXiao()
    {
        // Only sets the shared TiShi.msg text.
        TiShi.msg = "情人节期间，每次献祭均有几率获得绝版妖灵<color=#EE7600>糖心儿</color>！";
    }
}
