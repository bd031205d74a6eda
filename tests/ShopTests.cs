/*
 * Drives the shop, reward, gift-code, chat, title, notice and codex scripts, either against a
 * server Peer copy or by feeding lines straight into ClientControl. The constructor resets the
 * static player state and builds ScriptsControl with ClientControl and User disabled. Online
 * enables the client only just before it joins, optionally after another peer has taken id 1.
 * Answer addresses the client by its current id, Sends waits until each exact line reached the
 * server, and Recv calls the private MessageReceived with sender 0 for tests without a network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using EasyNetwork;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Shop, rewards, gift code, check-in, chat, title, notice, intro, codex; the game's server is a peer played by the test.
public class ShopTests : SceneTest
{
    /// <summary>
    /// This player JSON is used in the answers. Its gold "77" lets tests see that an answer
    /// replaced _player.
    /// </summary>
    const string P = "{\"nicheng\":\"n\",\"dengji\":\"2\",\"jingyan\":\"0\",\"jinbi\":\"77\",\"lingshi\":\"3\"}";
    readonly ClientControl cc;
    Peer server, own, other;

    public ShopTests()
    {
        ClientControl.serverIP = "127.0.0.1";
        OnTimePlayer.zhanghao = "acc";
        OnTimePlayer._player = new PlayerInfo { nicheng = "n", dengji = "1", jingyan = "0", jinbi = "0", lingshi = "0" };
        OnTimePlayer._yaoling = new List<YaoLing>();
        OnTimePlayer.chenghao = null;
        OnTimePlayer.juntuan = null;
        OnTimePlayer.yidenglu = false;
        Talk.showTSUI = false;
        var s = new GameObject("ScriptsControl");
        // The object stays inactive while its components are added and is activated only at the
        // end.
        s.SetActive(false);
        cc = s.AddComponent<ClientControl>();
        // The client stays disabled unless Online enables it right before joining.
        cc.enabled = false;
        s.AddComponent<User>().enabled = false;
        s.AddComponent<GameGift>();
        s.SetActive(true);
    }

    public override void Dispose()
    {
        // Unlike the game-screen tests, this runs even when Online never ran.
        ReleaseHandedOnHandlers();
        // Peers are disposed in reverse order of creation, and null ones are skipped.
        foreach (var p in new[] { other, own, server }) p?.Dispose();
        base.Dispose();
    }

    // The server hosts; the client (this test's scene) joins after the other peer, if any.
    void Online(int port, Peer first = null)
    {
        (server = new Peer()).Host(port);
        own = Peer.Own();
        // When another peer joins first it takes id 1, so the client gets id 2. This is why Answer
        // uses EZN.CurrentId rather than a fixed id.
        if (first != null) { (other = first).Join(port); Assert.True(Peer.Until(() => first.CurrentId == 1, server, first)); }
        cc.enabled = true;
        EZN.Join(port, "127.0.0.1");
        Assert.True(Peer.Until(() => EZN.CurrentId != 0, server, own));
    }

    void Answer(string line, Func<bool> done) { server.Send(line, EZN.CurrentId); Assert.True(Peer.Until(done, server, own)); }
    /// <summary>
    /// Each line must match a received message exactly, compared as a string.
    /// </summary>
    void Sends(params string[] lines) => Assert.True(Peer.Until(() => lines.All(l => server.Received.Any(r => (string)r.msg == l)), server, own));

    // The scene's object for a script: each unset UI field gets its own child, named as the field (panels shown).
    static T On<T>(string name) where T : MonoBehaviour => On<T>(name, true, n => n == "talkUI" ? "TalkUI" : n);

    /// <summary>
    /// This calls the handler directly with sender 0, with no network involved.
    /// </summary>
    void Recv(string line) { typeof(ClientControl).GetMethod("MessageReceived", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cc, new object[] { line, 0 }); }

    [Fact]
    public void ShopListLaysOutCardsAndBuys()
    {
        Online(6101);
        var lm = On<LoadMessage>("GameControl");
        lm.ChangeyaolingShopObj();
        // On shows panels, so this first toggle hides the shop panel.
        Assert.False(lm.yaolingShopObj.activeSelf);
        lm.GetYLShop();
        Sends("[获取妖灵商店]");
        // The shop answer is a JSON list of entries with name, currency and price. Two entries
        // give two cards.
        Answer("[获取妖灵商店][{\"_name\":\"玉兔\",\"_type\":\"金币\",\"_price\":\"500\"},{\"_name\":\"百虚\",\"_type\":\"钻石\",\"_price\":\"20\"}]", () => lm.ylShopBG.childCount == 2);
        EngineLoop.Step();
        Assert.True(lm.yaolingShopObj.activeSelf);
        Transform a = lm.ylShopBG.GetChild(0), b = lm.ylShopBG.GetChild(1);
        Assert.Equal("500", a.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("玉兔", a.GetChild(1).GetChild(1).GetComponent<Text>().text);
        Assert.NotNull(a.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite);
        // The gold entry hides child 2 of its price area. The diamond entry hides child 1 and
        // shows child 2.
        Assert.False(a.GetChild(0).GetChild(2).gameObject.activeSelf);
        Assert.False(b.GetChild(0).GetChild(1).gameObject.activeSelf);
        Assert.True(b.GetChild(0).GetChild(2).gameObject.activeSelf);
        b.GetComponent<YLShopGuid>().Buy();
        // The purchase request is the account, then "|", then the chosen entry's JSON.
        Sends("[购买妖灵]acc|" + JsonMapper.ToJson(new YLShopMsg { _name = "百虚", _type = "钻石", _price = "20" }));
        // The success answer is player JSON, creature list and name, joined by "|". Gold then
        // reads 77 from P.
        Answer("[购买妖灵成功]" + P + "|[{\"id\":\"1\",\"xing\":\"100\",\"zhongzu\":\"百虚\",\"yisu\":\"5\"}]|百虚", () => TiShi.msg == "成功购买 百虚！");
        Assert.Equal("77", OnTimePlayer._player.jinbi);
        Assert.Equal("妖灵：1/12", lm.yaolingSize.text);
        Assert.Equal("百虚", lm.yaolingBG.GetChild(0).GetComponent<YLUI>().yaoling.zhongzu);
        Answer("[购买妖灵失败]金币不足！", () => TiShi.msg == "金币不足！");
    }

    [Fact]
    public void LuckyBoxHidesOnOpenTogglesAndBuys()
    {
        Online(6102);
        var sc = On<ShopControl>("Shop");
        // The lucky-box panel is hidden even though On showed all panels.
        Assert.False(sc.choujiang.activeSelf);
        sc.ChangeChoujiang();
        Assert.True(sc.choujiang.activeSelf);
        sc.gameObject.SetActive(false);
        // Re-enabling the shop is expected to hide the lucky box again.
        sc.gameObject.SetActive(true);
        Assert.False(sc.choujiang.activeSelf);
        sc.Buy();
        // The box request always carries this fixed entry: 猪蹄子 for 50 钻石.
        Sends("[猪蹄子小宝箱]acc|" + JsonMapper.ToJson(new YLShopMsg { _name = "猪蹄子", _type = "钻石", _price = "50" }));
        Answer("[猪蹄子获取成功]" + P + "|[]|猪蹄子|5星", () => TiShi.msg == "恭喜获得 猪蹄子(5星)！");
        Assert.Equal("77", OnTimePlayer._player.jinbi);
    }

    [Fact]
    public void CreatureRewardAskedForAndGoldRewardTipped()
    {
        Online(6103);
        cc.GetYL("玉兔", 2);
        // A count of 2 sends the same request twice.
        Assert.True(Peer.Until(() => server.Received.Count(r => (string)r.msg == "[获取妖灵]acc|玉兔") == 2, server, own));
        Answer("[获得金币]50|" + P, () => TiShi.msg == "恭喜获得金币 x 50");
        Assert.Equal("77", OnTimePlayer._player.jinbi);
    }

    [Theory]
    [InlineData("[获得钻石]4|" + P, "恭喜获得钻石 x 4")]
    [InlineData("[妖灵增加成功][]|玉兔", "获得 玉兔")]
    [InlineData("[妖灵增加失败]妖灵已满！", "妖灵已满！")]
    [InlineData("[恭喜通关]通关！", "通关！")]
    [InlineData("[兑换失败]激活码无效！", "激活码无效！")]
    [InlineData("[签到失败]今日已签到！", "今日已签到！")]
    public void AnswersTip(string line, string tip)
    {
        // A LoadMessage object must be present for these tips.
        On<LoadMessage>("GameControl");
        Recv(line);
        Assert.Equal(tip, TiShi.msg);
    }

    [Fact]
    public void ClearedDungeonTipsOnlyInGameScreen()
    {
        cc.GetComponent<User>().zhuce = new GameObject("zhuce");
        // With User's zhuce set, the clear message gives no tip.
        Recv("[恭喜通关]通关！");
        Assert.Equal("", TiShi.msg);
    }

    [Fact]
    public void GiftCodeAndCheckInSendAndFollowUp()
    {
        Online(6104);
        var lb = On<LiBao>("GameControl");
        lb.libaoObj.SetActive(false);
        lb.ChangeLB();
        Assert.True(lb.libaoObj.activeSelf);
        // Surrounding spaces are expected to be trimmed, so the request carries "CODE".
        lb.cdkInput.text = " CODE ";
        lb.DuiHuan();
        Sends("[获取礼包]CODE");
        server.Send("[兑换成功][获取钻石]|100", EZN.CurrentId);
        server.Send("[兑换成功][获取猪蹄子]|猪蹄子|5星", EZN.CurrentId);
        // Each follow-up command after "[兑换成功]" is sent back with the account inserted before its
        // first "|". For example, "[获取钻石]|100" becomes "[获取钻石]acc|100".
        Sends("[获取钻石]acc|100", "[获取猪蹄子]acc|猪蹄子|5星");
        On<QD>("GameControl").QianDao();
        Sends("[签到]acc");
    }

    [Theory]
    [InlineData(" ", 0, "请输入激活码！")]
    [InlineData("CODE", 12, "您已经拥有12只妖灵，请清理一下多余妖灵再兑换！")]
    public void GiftCodeRefusals(string code, int have, string tip)
    {
        var lb = On<LiBao>("GameControl");
        // Twelve creatures is the cap shown elsewhere as "/12".
        for (int i = 0; i < have; i++) OnTimePlayer._yaoling.Add(new YaoLing());
        lb.cdkInput.text = code;
        lb.DuiHuan();
        Assert.Equal(tip, TiShi.msg);
    }

    [Fact]
    public void ChatReachesTheOtherClient()
    {
        var b = new Peer();
        // b joins first, so this client is id 2.
        Online(6105, b);
        var t = On<Talk>("GameControl");
        t.talkUI.SetActive(false);
        OnTimePlayer.chenghao = "侠";
        OnTimePlayer.juntuan = new JunTuanInfo { juntuanName = "L" };
        OnTimePlayer.guanyuan = "团长";
        var pi = Activator.CreateInstance(b.Type("PlayerInfo"));
        pi.GetType().GetField("nicheng").SetValue(pi, "b");
        // b's copy has its own statics, so its player must be set there through reflection.
        b.Type("OnTimePlayer").GetField("_player").SetValue(null, pi);
        // The nonpublic constructor is allowed. The text's newline is expected to be dropped on
        // display, and its bracketed tag stays plain text.
        b.Type("ClientControl").GetMethod("TalkSend").Invoke(Activator.CreateInstance(b.Type("ClientControl"), true), new object[] { "你好[称号授予]\n" });
        Assert.True(Peer.Until(() => t.msg.text == "[b]：<color=#2F4F4F>你好[称号授予]</color>", server, b, own));
        Assert.Equal("侠", OnTimePlayer.chenghao); // a tag inside chat text is only text
        // An incoming message shows tsUI while talkUI is hidden.
        Assert.True(t.tsUI.activeSelf);
        t.ChangeUIState();
        EngineLoop.Step();
        Assert.True(t.talkUI.activeSelf);
        Assert.False(t.tsUI.activeSelf);
        t.talkInput.text = "嗨";
        t.Send();
        Assert.Equal("", t.talkInput.text);
        // The outgoing line is nickname, colored title and colored legion·post, then "|" and the
        // colored text.
        string line = "[Talk]n<color=#FF4500>【侠】</color><color=#FF1493>【L·团长】</color>|<color=#2F4F4F>嗨</color>";
        Assert.True(Peer.Until(() => b.Received.Any(r => (string)r.msg == line) && t.msg.text.EndsWith("】</color>]：<color=#2F4F4F>嗨</color>"), server, b, own));
        // With talk open, the message that comes back leaves tsUI hidden.
        Assert.False(t.tsUI.activeSelf);
    }

    [Theory]
    [InlineData("", false, "")]
    [InlineData("a|b", false, "请勿输入特殊符号！")]
    [InlineData("<b>", false, "请勿输入特殊符号！")]
    [InlineData("好", true, "喊话间隔时间5秒！")]
    public void ChatRefusals(string line, bool twice, string tip)
    {
        var t = On<Talk>("GameControl");
        EngineLoop.Step();
        // A second message 4.9 s after the first is refused with the 5-second tip.
        if (twice) { t.talkInput.text = "第一句"; t.Send(); EngineLoop.Advance(4.9f); }
        t.talkInput.text = line;
        t.Send();
        Assert.Equal(tip, TiShi.msg);
        // Refused input stays in the box.
        Assert.Equal(line, t.talkInput.text);
    }

    [Fact]
    public void TitleAskedHalfASecondAfterScreenOpens()
    {
        Online(6106);
        On<LoadMessage>("GameControl");
        // Opening the game screen sends the title request without any click.
        Sends("[称号获取]acc");
        Answer("[称号授予]武林盟主", () => TiShi.msg == "欢迎回来，尊敬的 武林盟主！");
        Assert.Equal("武林盟主", OnTimePlayer.chenghao);
    }

    // Port 8080 is fixed by the code: the test serves the notice's image there, and no intro for "none".
    [Fact]
    public void NoticeLoadsAndIntroWithoutImageTips()
    {
        own = Peer.Own();
        // The one-byte image answers only the notice path. Every other path gets 404.
        using var http = Http("http://127.0.0.1:8080/", path => path == "/notice/GFXM.jpg" ? new byte[] { 1 } : null);
        var gg = On<GongGao>("GameControl");
        gg.ggObj.SetActive(false);
        gg.ChangeGG();
        Assert.True(gg.ggObj.activeSelf);
        // The sprite appears a few frames later, so this steps the own loop until it is set.
        Assert.True(Peer.Until(() => gg.msg.sprite != null, own));

        var js = On<YLJS>("GameControl");
        js.yljsObj.SetActive(false);
        js.YL("none");
        Assert.True(Peer.Until(() => TiShi.msg == "此妖灵暂无介绍信息！", own));
        Assert.False(js.yljsObj.activeSelf);
        js.yljsObj.SetActive(true);
        js.CloseJS();
        Assert.False(js.yljsObj.activeSelf);
    }

    [Fact]
    public void CodexFillsFromFirstCardAndCardClicks()
    {
        var tc = On<TuJianControl>("GameControl");
        tc.tjUI.SetActive(false);
        // Card a has no shop URL and card b has one. Their sibling order under tjUI makes a the
        // first card.
        TuJian a = Card(tc, "呆比熊", ""), b = Card(tc, "变异独角牛", "http://127.0.0.1/shop");
        tc.OpenUI();
        Assert.Equal("呆比熊", tc.title.text);
        Assert.Equal(0.625f, tc.s1.value);
        Assert.Equal(0.02f, tc.s6.value);
        Assert.False(tc.shangchengBtn.activeSelf);
        // The two cards are expected to show white and red.
        Assert.Equal(Color.white, a.GetComponent<Image>().color);
        Assert.Equal(Color.red, b.GetComponent<Image>().color);
        b.SetMsg();
        Assert.Equal("变异独角牛", tc.title.text);
        Assert.Equal(0.525f, tc.s2.value);
        // The shop button is shown only for a card with a URL.
        Assert.True(tc.shangchengBtn.activeSelf);
        tc.TiShiTJ();
        Assert.Equal("变异独角牛介绍", TiShi.msg);
        var was = Console.Out;
        var w = new System.IO.StringWriter();
        // Console output is captured so the URL written by Buy can be checked. The finally block
        // restores the old writer.
        Console.SetOut(w);
        try { tc.Buy(); } finally { Console.SetOut(was); }
        Assert.Contains("http://127.0.0.1/shop", w.ToString());
        tc.CloseUI();
        Assert.False(tc.tjUI.activeSelf);
    }

    static TuJian Card(TuJianControl tc, string name, string url)
    {
        // The card is placed under tjUI, where OpenUI reads the first card. Its title and head
        // objects have no parent.
        var go = new GameObject(name);
        go.transform.SetParent(tc.tjUI.transform, false);
        go.AddComponent<Image>();
        var t = go.AddComponent<TuJian>();
        t.title = new GameObject("title").AddComponent<Text>();
        t.head = new GameObject("head").AddComponent<Image>();
        t._name = name; t.jieshao = name + "介绍"; t.shangpinURL = url;
        return t;
    }
}
