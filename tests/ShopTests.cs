using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests : SceneTest
{
    const string P = "{\"nicheng\":\"n\",\"dengji\":\"2\",\"jingyan\":\"0\",\"jinbi\":\"77\",\"lingshi\":\"3\"}";
    ClientControl cc;

    public ShopTests()
    {
        ClientControl.serverIP = "127.0.0.1";
        OnTimePlayer.zhanghao = "acc";
        OnTimePlayer._player = new PlayerInfo { nicheng = "n", dengji = "1", jingyan = "0", jinbi = "0", lingshi = "0" };
        OnTimePlayer._yaoling = new List<YaoLing>();
        OnTimePlayer.chenghao = null;
        OnTimePlayer.juntuan = null;
        GameGift.fbGift = string.Empty;
        Talk.showTSUI = false;
        var s = new GameObject("ScriptsControl");
        s.SetActive(false);
        cc = s.AddComponent<ClientControl>();
        cc.enabled = false;
        s.AddComponent<User>().enabled = false;
        s.SetActive(true);
    }

    // The scene's object for a script: each unset UI field gets its own child, named as the field.
    static T On<T>(string name) where T : MonoBehaviour
    {
        var go = GameObject.Find(name) ?? new GameObject(name);
        bool was = go.activeSelf;
        go.SetActive(false);
        var s = go.AddComponent<T>();
        foreach (var f in typeof(T).GetFields())
            if (f.GetValue(s) == null && typeof(Object).IsAssignableFrom(f.FieldType))
            {
                var c = new GameObject(f.Name == "talkUI" ? "TalkUI" : f.Name);
                c.transform.SetParent(go.transform, false);
                f.SetValue(s, f.FieldType == typeof(GameObject) ? c : (object)c.AddComponent(f.FieldType == typeof(Transform) ? typeof(RectTransform) : f.FieldType));
            }
        go.SetActive(was);
        return s;
    }

    void Recv(string line) { typeof(ClientControl).GetMethod("MessageReceived", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cc, new object[] { line, 0 }); }

    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++) { EngineLoop.Step(); Thread.Sleep(10); }
    }

    [Fact]
    public void ShopListLaysOutCardsAndAnswersUpdate()
    {
        var lm = On<LoadMessage>("GameControl");
        lm.ChangeyaolingShopObj();
        Assert.False(lm.yaolingShopObj.activeSelf);
        Recv("[获取妖灵商店][{\"_name\":\"玉兔\",\"_type\":\"金币\",\"_price\":\"500\"},{\"_name\":\"百虚\",\"_type\":\"钻石\",\"_price\":\"20\"}]");
        EngineLoop.Step();
        Assert.True(lm.yaolingShopObj.activeSelf);
        Assert.Equal(2, lm.ylShopBG.childCount);
        Transform a = lm.ylShopBG.GetChild(0), b = lm.ylShopBG.GetChild(1);
        Assert.Equal("500", a.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("玉兔", a.GetChild(1).GetChild(1).GetComponent<Text>().text);
        Assert.NotNull(a.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite);
        Assert.False(a.GetChild(0).GetChild(2).gameObject.activeSelf);
        Assert.False(b.GetChild(0).GetChild(1).gameObject.activeSelf);
        Assert.True(b.GetChild(0).GetChild(2).gameObject.activeSelf);

        Recv("[购买妖灵成功]" + P + "|[]|玉兔");
        Assert.Equal("77", OnTimePlayer._player.jinbi);
        Assert.Equal("成功购买 玉兔！", TiShi.msg);
        Recv("[购买妖灵失败]金币不足！");
        Assert.Equal("金币不足！", TiShi.msg);
    }

    [Fact]
    public void LuckyBoxPanelHidesOnOpenTogglesAndTipsPrize()
    {
        var sc = On<ShopControl>("Shop");
        Assert.False(sc.choujiang.activeSelf);
        sc.ChangeChoujiang();
        Assert.True(sc.choujiang.activeSelf);
        sc.gameObject.SetActive(false);
        sc.gameObject.SetActive(true);
        Assert.False(sc.choujiang.activeSelf);
        Recv("[猪蹄子获取成功]" + P + "|[]|猪蹄子|5星");
        Assert.Equal("77", OnTimePlayer._player.jinbi);
        Assert.Equal("恭喜获得 猪蹄子(5星)！", TiShi.msg);
    }

    [Theory]
    [InlineData("[获得金币]30|" + P, "恭喜获得金币 x 30")]
    [InlineData("[获得钻石]4|" + P, "恭喜获得钻石 x 4")]
    [InlineData("[妖灵增加成功][]|玉兔", "获得 玉兔")]
    [InlineData("[妖灵增加失败]妖灵已满！", "妖灵已满！")]
    [InlineData("[恭喜通关]通关！", "通关！")]
    public void FightRewardAnswersTip(string line, string tip)
    {
        On<LoadMessage>("GameControl");
        Recv(line);
        Assert.Equal(tip, TiShi.msg);
    }

    [Fact]
    public void ClearedDungeonTipsOnlyInGameScreen()
    {
        cc.GetComponent<User>().zhuce = new GameObject("zhuce");
        Recv("[恭喜通关]通关！");
        Assert.Equal("", TiShi.msg);
    }

    [Fact]
    public void FightGiftIsClearedAfterTwoSeconds()
    {
        GameGift.fbGift = "[获取钻石]acc|5";
        On<LoadMessage>("GameControl");
        EngineLoop.Advance(1.9f);
        Assert.NotEqual("", GameGift.fbGift);
        EngineLoop.Advance(0.2f);
        Assert.Equal("", GameGift.fbGift);
    }

    [Theory]
    [InlineData(" ", 0, "请输入激活码！")]
    [InlineData("CODE", 12, "您已经拥有12只妖灵，请清理一下多余妖灵再兑换！")]
    public void GiftCodeRefusals(string code, int have, string tip)
    {
        var lb = On<LiBao>("GameControl");
        for (int i = 0; i < have; i++) OnTimePlayer._yaoling.Add(new YaoLing());
        lb.cdkInput.text = code;
        lb.DuiHuan();
        Assert.Equal(tip, TiShi.msg);
    }

    [Theory]
    [InlineData("[兑换失败]激活码无效！", "激活码无效！")]
    [InlineData("[签到失败]今日已签到！", "今日已签到！")]
    public void RefusedAnswersTip(string line, string tip)
    {
        Recv(line);
        Assert.Equal(tip, TiShi.msg);
    }

    [Fact]
    public void ChatLineShowsInTalkWithNoticeWhenClosed()
    {
        var t = On<Talk>("GameControl");
        t.talkUI.SetActive(false);
        EngineLoop.Step();
        Recv("[Talk]小明|你好");
        EngineLoop.Step();
        Assert.Equal("[小明]：你好", t.msg.text);
        Assert.True(t.tsUI.activeSelf);
        t.ChangeUIState();
        EngineLoop.Step();
        Assert.True(t.talkUI.activeSelf);
        Assert.False(t.tsUI.activeSelf);
        Recv("[Talk]小红|嗨");
        EngineLoop.Step();
        Assert.Equal("[小明]：你好\n[小红]：嗨", t.msg.text);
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
        if (twice) { t.talkInput.text = "第一句"; t.Send(); EngineLoop.Advance(4.9f); }
        t.talkInput.text = line;
        t.Send();
        Assert.Equal(tip, TiShi.msg);
        Assert.Equal(line, t.talkInput.text);
    }

    [Fact]
    public void TitleAnswerSetsTitleAndWelcomes()
    {
        Recv("[称号授予]武林盟主");
        Assert.Equal("武林盟主", OnTimePlayer.chenghao);
        Assert.Equal("欢迎回来，尊敬的 武林盟主！", TiShi.msg);
    }

    [Fact]
    public void NoticeAndIntroImagesFromServer()
    {
        using var web = new HttpListener();
        web.Prefixes.Add("http://127.0.0.1:8080/");
        web.Start();
        new Thread(() =>
        {
            try
            {
                for (; ; )
                {
                    var c = web.GetContext();
                    c.Response.StatusCode = c.Request.RawUrl.Contains("none") ? 404 : 200;
                    c.Response.OutputStream.Write(new byte[] { 1, 2, 3 });
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        var gg = On<GongGao>("GameControl");
        gg.ggObj.SetActive(false);
        gg.ChangeGG();
        Assert.True(gg.ggObj.activeSelf);
        Until(() => gg.msg.sprite != null);
        Assert.Equal(3, gg.msg.sprite.texture.data.Length);

        var js = On<YLJS>("GameControl");
        js.yljsObj.SetActive(false);
        js.YL("none");
        Until(() => TiShi.msg != "");
        Assert.Equal("此妖灵暂无介绍信息！", TiShi.msg);
        Assert.False(js.yljsObj.activeSelf);
        js.YL("玉兔");
        Until(() => js.yljsObj.activeSelf);
        Assert.Equal("玉兔", js.jieshaoTxt.text);
        Assert.NotNull(js.jieshaoUI.sprite);
        js.CloseJS();
        Assert.False(js.yljsObj.activeSelf);
    }

    [Fact]
    public void CodexFillsFromFirstCardAndCardClicks()
    {
        var tc = On<TuJianControl>("GameControl");
        tc.tjUI.SetActive(false);
        TuJian a = Card(tc, "呆比熊", ""), b = Card(tc, "变异独角牛", "http://127.0.0.1/shop");
        tc.OpenUI();
        Assert.Equal("呆比熊", tc.title.text);
        Assert.Equal(0.625f, tc.s1.value);
        Assert.Equal(0.02f, tc.s6.value);
        Assert.False(tc.shangchengBtn.activeSelf);
        Assert.Equal(Color.white, a.GetComponent<Image>().color);
        Assert.Equal(Color.red, b.GetComponent<Image>().color);
        b.SetMsg();
        Assert.Equal("变异独角牛", tc.title.text);
        Assert.Equal(0.525f, tc.s2.value);
        Assert.True(tc.shangchengBtn.activeSelf);
        tc.TiShiTJ();
        Assert.Equal("变异独角牛介绍", TiShi.msg);
        tc.CloseUI();
        Assert.False(tc.tjUI.activeSelf);
    }

    static TuJian Card(TuJianControl tc, string name, string url)
    {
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
