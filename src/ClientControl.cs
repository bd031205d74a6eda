/*
 * Runs the one persistent network client that talks to the server through EZN, and holds static
 * state that other scripts read: rankings, battle stats, the chosen dungeon and the battle type.
 * Awake creates that state and keeps the object across scene loads. Start joins the server, and
 * the lost-connection handlers call Start again to rejoin. MessageReceived routes incoming strings
 * by a bracketed tag prefix. It updates OnTimePlayer, sets the TiShi prompt and refreshes
 * components on the "GameControl" object. The public send methods build outgoing requests in the
 * same tag plus '|'-separated format.
 */
using EasyNetwork;
using EasyNetwork.Constants;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 客户端脚本
/// </summary>
public class ClientControl : MonoBehaviour {

    /// <summary>
    /// 排行榜
    /// </summary>
    public static Dictionary<string, List<FBPH>> paihang = new Dictionary<string, List<FBPH>>();
    /// <summary>
    /// 玩家信息
    /// </summary>
    public static GamePlayerInfo playerInfo;
    /// <summary>
    /// 妖灵星级
    /// </summary>
    public static string yaolingStar;
    /// <summary>
    /// 副本信息
    /// </summary>
    public static FBMsg fbmsg;
    /// <summary>
    /// 战斗类型
    /// </summary>
    public static string gameType;
    /// <summary>
    /// 服务器地址
    /// </summary>
    public static string serverIP = "203.0.113.10";

    // Use this for initialization
    void Awake() {
        // Resets chat text and creates fresh playerInfo and fbmsg objects before any scene script
        // reads them.
        Talk.talkMsg = string.Empty;
        playerInfo = new GamePlayerInfo();
        fbmsg = new FBMsg();
        // Channel 0 is reliable and sequenced and channel 1 is unreliable. The config is
        // registered with NetworkServer for at most 5000 connections.
        ConnectionConfig connectionConfig = new ConnectionConfig();
        connectionConfig.AddChannel(QosType.ReliableSequenced);
        connectionConfig.AddChannel(QosType.Unreliable);
        NetworkServer.Configure(connectionConfig, 5000);
        Screen.SetResolution(1920, 1080, false);
        // The name "ScriptsControl" is how other scripts, such as JishowControl, find this
        // component with GameObject.Find.
        this.name = "ScriptsControl";
        // Removes any "ScriptsControlStart" object, so this renamed object is the one kept by
        // DontDestroyOnLoad.
        if (GameObject.Find("ScriptsControlStart")) {
            Destroy(GameObject.Find("ScriptsControlStart"));
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void Start() {
        // Joins on port 7382. Disconnected, FailedToConnect and NetworkStop all call Start again,
        // so a lost or failed connection leads straight to a new join.
        EZN.Join(7382, serverIP);
    }

    private void OnEnable() {
        // Handlers are added here and removed in OnDisable in matching pairs, so a disabled or
        // destroyed object gets no EZN callbacks.
        EZN.OnAttemptToConnect += AttemptToConnect;
        EZN.OnConnected += Connected;
        EZN.OnDisconnected += Disconnected;
        EZN.OnError += Error;
        EZN.OnFailedToConnect += FailedToConnect;
        EZN.OnMessageReceived += MessageReceived;
        EZN.OnNetworkStop += NetworkStop;
        EZN.OnPropertyChange += PropertyChange;
        EZN.OnServerPropertyChange += ServerPropertyChange;
        EZN.OnUserJoined += UserJoined;
        EZN.OnUserLeft += UserLeft;
    }

    private void OnDisable() {
        EZN.OnAttemptToConnect -= AttemptToConnect;
        EZN.OnConnected -= Connected;
        EZN.OnDisconnected -= Disconnected;
        EZN.OnError -= Error;
        EZN.OnFailedToConnect -= FailedToConnect;
        EZN.OnMessageReceived -= MessageReceived;
        EZN.OnNetworkStop -= NetworkStop;
        EZN.OnPropertyChange -= PropertyChange;
        EZN.OnServerPropertyChange -= ServerPropertyChange;
        EZN.OnUserJoined -= UserJoined;
        EZN.OnUserLeft -= UserLeft;
    }

    private void AttemptToConnect() {
        TiShi.msg = "正在连接服务器...";
    }

    private void Connected() {
        TiShi.msg = "服务器连接成功！";
        // A reconnect logs back in by itself only after a first login has set yidenglu.
        if (OnTimePlayer.yidenglu) {
            StartCoroutine(LoadDL());
        }
    }

    private IEnumerator LoadDL() {
        // Waits a random 2 to 5 seconds. If EZN.CurrentId is still 0, networking is stopped;
        // otherwise the stored account and password are sent again.
        yield return new WaitForSeconds(UnityEngine.Random.RandomRange(2f, 5f));
        if (EZN.CurrentId == 0) {
            EZN.Stop();
        } else {
            DengLu(OnTimePlayer.zhanghao, OnTimePlayer.mima);
        }
    }

    private void Disconnected() {
        TiShi.msg = "服务器连接失败！";
        Start();
    }

    private void Error(string e) {
        print("Error: " + e);
    }

    private void FailedToConnect() {
        TiShi.msg = "服务器连接失败！";
        Start();
    }

    private void NetworkStop() {
        TiShi.msg = "网络中断！";
        Start();
    }

    private void PropertyChange(int connectionId, string key, object value) {
        print("Property " + key + " from " + connectionId + " changed to " + value + ".");
    }

    private void ServerPropertyChange(string key, object value) {
        print("Server property " + key + " changed to " + value + ".");
    }

    private void UserJoined(int connectionId) {
        print("User " + connectionId + " joined.");
    }

    private void UserLeft(int connectionId) {
        print("User " + connectionId + " left.");
    }

    /// <summary>
    /// Every tag check below is a separate if, so each message is tested against all tags. Replace
    /// strips every occurrence of the tag text, not just the leading one.
    /// </summary>
    private void MessageReceived(object obj, int connId) {
        print("Received " + obj + " from " + connId + ".");
        // Only logged when null.
        if (obj == null)
            return;
        if (obj.ToString().StartsWith("[登录失败]")) {
            TiShi.msg = obj.ToString().Replace("[登录失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[注册失败]")) {
            TiShi.msg = obj.ToString().Replace("[注册失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[登录成功]")) {
            // The payload is player JSON, '|', then YaoLing list JSON. Split breaks on every '|',
            // so s[0] and s[1] are correct only when neither JSON part contains one.
            string[] s = obj.ToString().Replace("[登录成功]", string.Empty).Split('|');
            OnTimePlayer._player = JsonMapper.ToObject<PlayerInfo>(s[0]);
            OnTimePlayer._yaoling = JsonMapper.ToObject<List<YaoLing>>(s[1]);
            // The scene change and credential saving happen only on the first login. An automatic
            // re-login from LoadDL only refreshes _player and _yaoling.
            if (!OnTimePlayer.yidenglu) {
                OnTimePlayer.yidenglu = true;
                SceneManager.LoadScene("Game");
                // The saveUser toggle on User decides whether the account and password are written
                // to PlayerPrefs or both are set to empty strings.
                if (GetComponent<User>().saveUser.isOn) {
                    PlayerPrefs.SetString("user", OnTimePlayer.zhanghao);
                    PlayerPrefs.SetString("psd", OnTimePlayer.mima);
                } else {
                    PlayerPrefs.SetString("user", string.Empty);
                    PlayerPrefs.SetString("psd", string.Empty);
                }
            }
        }
        if (obj.ToString().StartsWith("[注册成功]")) {
            TiShi.msg = obj.ToString().Replace("[注册成功]", string.Empty);
        }
        // The payload is the YaoLing list JSON, then the name shown in the prompt.
        if (obj.ToString().StartsWith("[妖灵增加成功]")) {
            string[] s = obj.ToString().Replace("[妖灵增加成功]", string.Empty).Split('|');
            OnTimePlayer._yaoling = JsonMapper.ToObject<List<YaoLing>>(s[0]);
            // The UI reload is skipped when the current scene has no "GameControl" object.
            if (GameObject.Find("GameControl")) {
                GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadYL();
            }
            TiShi.msg = "获得 " + s[1];
        }
        if (obj.ToString().StartsWith("[妖灵增加失败]")) {
            TiShi.msg = obj.ToString().Replace("[妖灵增加失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[献祭成功]")) {
            // Here the prompt text comes first and the list JSON second, the reverse of the other
            // tags. After the reload, the zhuUI and fuUI panels of YLXJ are hidden.
            string[] s = obj.ToString().Replace("[献祭成功]", string.Empty).Split('|');
            OnTimePlayer._yaoling = JsonMapper.ToObject<List<YaoLing>>(s[1]);
            TiShi.msg = s[0];

            if (GameObject.Find("GameControl")) {
                GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadYL();
                GameObject.Find("GameControl").GetComponent<YLXJ>().zhuUI.gameObject.SetActive(false);
                GameObject.Find("GameControl").GetComponent<YLXJ>().fuUI.gameObject.SetActive(false);
            }
        }
        if (obj.ToString().StartsWith("[Talk]")) {
            // A split limit of 2 keeps later '|' inside the chat text, so "A|B|C" shows sender "A"
            // with text "B|C". Chat is shown only while User.zhuce is null.
            string[] s = obj.ToString().Replace("[Talk]", string.Empty).Split(new[] { '|' }, 2);
            if (GetComponent<User>().zhuce == null) {
                Talk.SetMsg(s[0], s[1]);
            }
        }
        if (obj.ToString().StartsWith("[获取妖灵商店]")) {
            if (GameObject.Find("GameControl")) {
                GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadYLShop(obj.ToString().Replace("[获取妖灵商店]", string.Empty));
            }
        }
        if (obj.ToString().StartsWith("[获得金币]")) {
            string[] s = obj.ToString().Replace("[获得金币]", string.Empty).Split('|');
            TiShi.msg = "恭喜获得金币 x " + s[0];
            OnTimePlayer._player = JsonMapper.ToObject<PlayerInfo>(s[1]);
        }
        if (obj.ToString().StartsWith("[获得钻石]")) {
            string[] s = obj.ToString().Replace("[获得钻石]", string.Empty).Split('|');
            TiShi.msg = "恭喜获得钻石 x " + s[0];
            OnTimePlayer._player = JsonMapper.ToObject<PlayerInfo>(s[1]);
        }
        if (obj.ToString().StartsWith("[购买妖灵成功]")) {
            string[] s = obj.ToString().Replace("[购买妖灵成功]", string.Empty).Split('|');
            OnTimePlayer._player = JsonMapper.ToObject<PlayerInfo>(s[0]);
            OnTimePlayer._yaoling = JsonMapper.ToObject<List<YaoLing>>(s[1]);
            if (GameObject.Find("GameControl")) {
                GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadYL();
            }
            TiShi.msg = "成功购买 " + s[2] + "！";
        }
        // Four fields: player JSON, list JSON, then two strings shown as "name(detail)" in the
        // prompt.
        if (obj.ToString().StartsWith("[猪蹄子获取成功]")) {
            string[] s = obj.ToString().Replace("[猪蹄子获取成功]", string.Empty).Split('|');
            OnTimePlayer._player = JsonMapper.ToObject<PlayerInfo>(s[0]);
            OnTimePlayer._yaoling = JsonMapper.ToObject<List<YaoLing>>(s[1]);
            if (GameObject.Find("GameControl")) {
                GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadYL();
            }
            TiShi.msg = "恭喜获得 " + s[2] + "(" + s[3] + ")！";
        }
        if (obj.ToString().StartsWith("[取回妖灵成功]")) {
            string[] s = obj.ToString().Replace("[取回妖灵成功]", string.Empty).Split('|');
            OnTimePlayer._player = JsonMapper.ToObject<PlayerInfo>(s[0]);
            OnTimePlayer._yaoling = JsonMapper.ToObject<List<YaoLing>>(s[1]);
            if (GameObject.Find("GameControl")) {
                GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadYL();
            }
            TiShi.msg = "成功取回 " + s[2] + "！";
        }
        if (obj.ToString().StartsWith("[购买妖灵失败]")) {
            TiShi.msg = obj.ToString().Replace("[购买妖灵失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[恭喜通关]")) {
            if (GetComponent<User>().zhuce == null) {
                TiShi.msg = obj.ToString().Replace("[恭喜通关]", string.Empty);
            }
        }
        if (obj.ToString().StartsWith("[签到失败]")) {
            TiShi.msg = obj.ToString().Replace("[签到失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[兑换失败]")) {
            TiShi.msg = obj.ToString().Replace("[兑换失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[兑换成功]")) {
            string[] s = obj.ToString().Replace("[兑换成功]", string.Empty).Split('|');
            // The reply is sent back with the account inserted after s[0]. The [获取猪蹄子] variant
            // forwards three fields and the others forward two, so "X|Y" is sent as X + zhanghao +
            // "|Y".
            if(obj.ToString().Contains("[获取猪蹄子]")) {
                SendMsg(s[0] + OnTimePlayer.zhanghao + "|" + s[1] + "|" + s[2]);
            } else {
                SendMsg(s[0] + OnTimePlayer.zhanghao + "|" + s[1]);
            }
        }
        if (obj.ToString().StartsWith("[排行榜]")) {
            // Replaces the whole paihang dictionary. A "GameControl" with PHBControl must exist in
            // the current scene.
            paihang = JsonMapper.ToObject<Dictionary<string, List<FBPH>>>(obj.ToString().Replace("[排行榜]", string.Empty));
            GameObject.Find("GameControl").GetComponent<PHBControl>().LoadUI();
        }

        if (obj.ToString().StartsWith("[拍卖信息]")) {
            // The payload is a URL; LoadPMH downloads the auction list from it, and pmMsg is
            // created first so readers see an empty list meanwhile.
            if (JYHControl.pmMsg == null) {
                JYHControl.pmMsg = new List<PMHInfo>();
            }
            StartCoroutine(LoadPMH(obj.ToString().Replace("[拍卖信息]", string.Empty)));
        }

        if (obj.ToString().StartsWith("[寄售成功]")) {
            TiShi.msg = obj.ToString().Replace("[寄售成功]", string.Empty);
        }
        if (obj.ToString().StartsWith("[寄售失败]")) {
            TiShi.msg = obj.ToString().Replace("[寄售失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[刷新]")) {
            // Same two-part payload as login. This branch and the ones that follow it call
            // GameControl components directly, so "GameControl" and those components must be
            // present.
            string[] s = obj.ToString().Replace("[刷新]", string.Empty).Split('|');
            OnTimePlayer._player = JsonMapper.ToObject<PlayerInfo>(s[0]);
            OnTimePlayer._yaoling = JsonMapper.ToObject<List<YaoLing>>(s[1]);
            GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadYL();
        }
        if (obj.ToString().StartsWith("[刷新妖灵]")) {
            OnTimePlayer._yaoling = JsonMapper.ToObject<List<YaoLing>>(obj.ToString().Replace("[刷新妖灵]", string.Empty));
            GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadYL();
        }
        if (obj.ToString().StartsWith("[收益]")) {
            OnTimePlayer.shouyi = string.Empty;
            OnTimePlayer.shouyi = obj.ToString().Replace("[收益]", string.Empty);
        }
        if (obj.ToString().StartsWith("[创建军团成功]")) {
            // The payload here is the player's new jinbi value, stored as a string.
            OnTimePlayer._player.jinbi = obj.ToString().Replace("[创建军团成功]", string.Empty);
            GameObject.Find("GameControl").GetComponent<JunTuanControl>().juntuanUINull.SetActive(false);
            TiShi.msg = "创建军团成功！";
        }
        if (obj.ToString().StartsWith("[创建军团失败]")) {
            TiShi.msg = obj.ToString().Replace("[创建军团失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[自身军团]")) {
            OnTimePlayer.juntuan = JsonMapper.ToObject<JunTuanInfo>(obj.ToString().Replace("[自身军团]", string.Empty));
            GameObject.Find("GameControl").GetComponent<JunTuanControl>().LoadUI();
        }
        // Shows the panel used when the player has no juntuan.
        if (obj.ToString().StartsWith("[无军团]")) {
            GameObject.Find("GameControl").GetComponent<JunTuanControl>().juntuanUINull.SetActive(true);
        }

        if (obj.ToString().StartsWith("[申请加入军团提示]")) {
            TiShi.msg = obj.ToString().Replace("[申请加入军团提示]", string.Empty);
        }
        if (obj.ToString().StartsWith("[申请加入军团成功]")) {
            TiShi.msg = obj.ToString().Replace("[申请加入军团成功]", string.Empty);
            GameObject.Find("GameControl").GetComponent<JunTuanControl>().jiarumingcheng.text = string.Empty;
        }
        if (obj.ToString().StartsWith("[通过军团成功]")) {
            TiShi.msg = obj.ToString().Replace("[通过军团成功]", string.Empty);
        }
        if (obj.ToString().StartsWith("[通过军团失败]")) {
            TiShi.msg = obj.ToString().Replace("[通过军团失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[任命成功]")) {
            TiShi.msg = obj.ToString().Replace("[任命成功]", string.Empty);
        }
        if (obj.ToString().StartsWith("[任命失败]")) {
            TiShi.msg = obj.ToString().Replace("[任命失败]", string.Empty);
        }
        if (obj.ToString().StartsWith("[操作成功]")) {
            TiShi.msg = obj.ToString().Replace("[操作成功]", string.Empty);
        }
        if (obj.ToString().StartsWith("[操作提示]")) {
            TiShi.msg = obj.ToString().Replace("[操作提示]", string.Empty);
        }

        if (obj.ToString().StartsWith("[超密已绑]")) {
            TiShi.msg = obj.ToString().Replace("[超密已绑]", string.Empty);
        }
        // Opens the ZHANControl panel so a binding can be made.
        if (obj.ToString().StartsWith("[超密未绑]")) {
            GameObject.Find("GameControl").GetComponent<ZHANControl>().zhanUI.SetActive(true);
        }
        if (obj.ToString().StartsWith("[绑定成功]")) {
            TiShi.msg = obj.ToString().Replace("[绑定成功]", string.Empty);
        }


        if (obj.ToString().StartsWith("[称号授予]")) {
            // The same stripped text is shown in the greeting and kept in OnTimePlayer.chenghao,
            // which TalkSend adds to chat names.
            TiShi.msg = "欢迎回来，尊敬的 " + obj.ToString().Replace("[称号授予]", string.Empty) + "！";
            OnTimePlayer.chenghao = obj.ToString().Replace("[称号授予]", string.Empty);
        }

        if (obj.ToString().StartsWith("[邮件列表]")) {
            YouJianControl.infos = JsonMapper.ToObject<List<YouJianInfo>>(obj.ToString().Replace("[邮件列表]", string.Empty));
            GameObject.Find("GameControl").GetComponent<YouJianControl>().OpenUI();
        }
    }

    void Update() {
    }

    IEnumerator LoadPMH(string pmUrl) {
        // Waits for the download, then replaces pmMsg with the parsed list, frees the request and
        // asks JYHControl to redraw.
        WWW www = new WWW(pmUrl);
        yield return www;
        JYHControl.pmMsg = JsonMapper.ToObject<List<PMHInfo>>(www.text);
        www.Dispose();
        GameObject.Find("GameControl").GetComponent<JYHControl>().LoadJYH();
    }

    public void BuyYL(YLShopMsg shopMsg) {
        // Requests are sent with target 0. Only TalkSend and SendMsgAll use
        // EZProtocols.BROADCAST_ALL. The shop entry goes as JSON after the account.
        EZN.Send("[购买妖灵]" + OnTimePlayer.zhanghao + "|" + JsonMapper.ToJson(shopMsg), 0);
    }
    public void BuyZTZ2_3(YLShopMsg shopMsg) {
        EZN.Send("[猪蹄子小宝箱]" + OnTimePlayer.zhanghao + "|" + JsonMapper.ToJson(shopMsg), 0);
    }
    public void GetYL(string ylName, int size) {
        // Sends one identical request per unit of size, so 3 sends three and 0 or less sends none.
        for (int i = 0; i < size; i++) {
            EZN.Send("[获取妖灵]" + OnTimePlayer.zhanghao + "|" + ylName, 0);
        }
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    public void SendMsg(string str) {
        EZN.Send(str, 0);
    }

    public void SendMsgAll(string str) {
        EZN.Send(str, EZProtocols.BROADCAST_ALL);
    }

    /// <summary>
    /// 程序退出
    /// </summary>
    void OnApplicationQuit() {
        EZN.Stop();
    }

    public void DengLu(string zhanghao, string mima) {
        // Kept in OnTimePlayer so LoadDL and the saveUser handling can reuse them when the reply
        // arrives.
        OnTimePlayer.zhanghao = zhanghao;
        OnTimePlayer.mima = mima;
        EZN.Send("[登录]" + zhanghao + "|" + mima, 0);
    }
    public void Zhuce(string zhanghao, string mima) {
        // Unlike DengLu, the account is not stored.
        EZN.Send("[注册]" + zhanghao + "|" + mima, 0);
    }
    public void XJYL(string zhuMsg, string fuMsg) {
        EZN.Send("[献祭妖灵]" + OnTimePlayer.zhanghao + "|" + zhuMsg + "|" + fuMsg, 0);
    }
    public void TalkSend(string msg) {
        // Adds the chenghao in brackets when it is non-empty, and the juntuan name with guanyuan
        // when the player has a juntuan, each in a rich-text color tag. Newlines are removed and
        // the ends trimmed, and the result is broadcast as "[Talk]name|text" for the [Talk]
        // branch.
        string _name = OnTimePlayer._player.nicheng;
        if (OnTimePlayer.chenghao != null && OnTimePlayer.chenghao != string.Empty) {
            _name = _name + "<color=#FF4500>【" + OnTimePlayer.chenghao + "】</color>";
        }
        if (OnTimePlayer.juntuan != null) {
            _name = _name + "<color=#FF1493>【" + OnTimePlayer.juntuan.juntuanName + "·" + OnTimePlayer.guanyuan + "】</color>";
        }
        EZN.Send("[Talk]" + _name + "|<color=#2F4F4F>" + msg.Replace("\n", string.Empty).Trim() + "</color>", EZProtocols.BROADCAST_ALL);
    }
}

/// <summary>
/// Data for one dungeon: its name, the normal monster and boss stats, and the reward and
/// reward-rate strings. FBGuid copies these into ClientControl.fbmsg.
/// </summary>
public class FBMsg {
    public string _name;
    public GamePlayerInfo monster;
    public GamePlayerInfo boss;
    public string jiangli;
    public string yincangjiangli;
    public string jianglibaolv;
    public string yincangjianglibaolv;
}
