/*
 * Drives the game-screen scripts against a server played in-process by a second Peer copy. The
 * constructor resets the shared static player state. Online hosts that copy and joins this copy's
 * EZN to it as connection 1. Answer pushes one server line to that connection and steps both loops
 * until a UI condition holds. YL and Creatures build creature lists from "id rating species"
 * strings, and Game assembles a GameControl whose script fields are filled with child objects
 * before it is activated. Dispose releases the listener's handed-on handlers before the peers
 * stop, but only if Online ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using EasyNetwork;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameScreenTests : SceneTest
{
    /// <summary>
    /// The static player fields outlive each test, so every run starts from this fixed player
    /// (level "3", 50 experience, 100 gold, 7 lingshi) with no sacrifice selection. Later
    /// assertions such as "50/900" and "100" rely on these values.
    /// </summary>
    public GameScreenTests()
    {
        ClientControl.serverIP = "127.0.0.1";
        OnTimePlayer._player = new PlayerInfo { nicheng = "阿狸", dengji = "3", jingyan = "50", jinbi = "100", lingshi = "7" };
        OnTimePlayer.shouyi = "0";
        YLXJ.zhu = YLXJ.fu = null;
        YLXJ.canShowXJ = false;
        OnTimePlayer.zhanghao = "tester";
        OnTimePlayer.yidenglu = false;
    }

    Peer server, me;
    public override void Dispose()
    {
        // This runs before me.Dispose so that the Stop issued there reaches no script handler.
        if (me != null) ReleaseHandedOnHandlers();
        me?.Dispose();
        server?.Dispose();
        base.Dispose();
    }

    // The server's side played by a second copy; ScriptsControl (kept from the first scene) joins it on the test's port.
    void Online(int port)
    {
        server = new Peer();
        // Own records this copy's own EZN events without loading a second copy, and it is stepped
        // alongside the server.
        me = Peer.Own();
        server.Host(port);
        // This builds the client side the scene would hold: a ClientControl and a GameGift on one
        // "ScriptsControl" object.
        new GameObject("ScriptsControl").AddComponent<ClientControl>().gameObject.AddComponent<GameGift>();
        EZN.Join(port, ClientControl.serverIP);
        // Answer sends to connection 1, so this wait pins the client's id before any test sends.
        Assert.True(Peer.Until(() => EZN.CurrentId == 1, me, server));
    }

    void Answer(string msg, Func<bool> done)
    {
        // Id 1 is the id Online waited for, so the line goes to this copy's client.
        server.Send(msg, 1);
        Assert.True(Peer.Until(done, me, server));
    }

    /// <summary>
    /// Each argument splits on spaces into id, xing and zhongzu, and gongji is "2" followed by the
    /// id. For example, "2 1020 变异狐妖" gives id "2", xing "1020" and gongji "22". Other stats are
    /// fixed, and an argument with fewer than three parts throws.
    /// </summary>
    static string YL(params string[] c) =>
        "[" + string.Join(",", c.Select(s => s.Split(' ')).Select(p => $"{{\"id\":\"{p[0]}\",\"xing\":\"{p[1]}\",\"zhongzu\":\"{p[2]}\",\"shengming\":\"100\",\"gongji\":\"2{p[0]}\",\"fangyu\":\"5\",\"baoji\":\"3\",\"baoshang\":\"150\",\"yisu\":\"5\"}}")) + "]";

    static List<YaoLing> Creatures(params string[] c) => JsonMapper.ToObject<List<YaoLing>>(YL(c));

    // GameControl as scene "Game" holds it: the scripts, each UI field a scene object (panels inactive).
    static GameObject Game(params Type[] scripts)
    {
        var gc = new GameObject("GameControl");
        gc.SetActive(false);
        foreach (var t in scripts) FillFields((MonoBehaviour)gc.AddComponent(t));
        var xj = gc.GetComponent<YLXJ>();
        // This only happens when YLXJ is among the scripts. Each slot gets a "头像/图标" Image and a
        // "名称" Text, which Txt(xj.zhuUI, "名称") reads later, and starts hidden.
        if (xj != null) foreach (var slot in new[] { xj.zhuUI, xj.fuUI })
            {
                Make<Image>("图标", Make<RectTransform>("头像", slot.gameObject).gameObject);
                Make<Text>("名称", slot.gameObject);
                slot.gameObject.SetActive(false);
            }
        gc.SetActive(true);
        return gc;
    }

    /// <summary>
    /// Only direct children active in the hierarchy are returned, in sibling order, so inactive
    /// children are not counted as cards.
    /// </summary>
    static Transform[] Cards(Transform bg) => bg.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).ToArray();
    static string Txt(Transform t, string path) => t.Find(path).GetComponent<Text>().text;

    [Fact]
    public void CreatureListShowsPlayerAndCardsSortedByRating()
    {
        OnTimePlayer._yaoling = new List<YaoLing>();
        Online(5101);
        var lm = Game(typeof(LoadMessage)).GetComponent<LoadMessage>();
        // This first refresh carries two creatures, so the count reads 2 of 12.
        Answer("[刷新妖灵]" + YL("1 250 狼", "2 1020 变异狐妖"), () => Cards(lm.yaolingBG).Length == 2);
        Assert.Equal("妖灵：2/12", lm.yaolingSize.text);
        Answer("[刷新妖灵]" + YL("1 250 狼", "2 1020 变异狐妖", "3 510 猪蹄子"), () => Cards(lm.yaolingBG).Length == 3);
        Answer("[收益]12", () => lm.shouyiTxt.text == "12");
        // The two "1" fields are expected to mirror gold and lingshi. Experience shows as "50/900"
        // at level 3.
        Assert.Equal(new[] { "阿狸", "3", "50/900", "100", "7", "100", "7", "妖灵：3/12" },
            new[] { lm.nichengUI, lm.dengjiUI, lm.jingyanUI, lm.jinbiUI, lm.lingshiUI, lm.jinbiUI1, lm.lingshiUI1, lm.yaolingSize }.Select(t => t.text));
        var cards = Cards(lm.yaolingBG);
        // Cards are expected in descending rating: 1020, 510, 250.
        Assert.Equal(new[] { "1020", "510", "250" }, cards.Select(c => c.GetComponent<YLUI>().yaoling.xing));
        // Card 0 is id 2, so its attack reads 22 from YL's "2"+"2".
        Assert.Equal(new[] { "星级：10星(1020)", "种族：变异狐妖", "生命：100", "攻击：22", "防御：5", "暴击：3", "暴伤：150", "移速：25", "1" },
            Enumerable.Range(1, 9).Select(i => cards[0].GetChild(0).GetChild(i).GetComponent<Text>().text));
        Assert.Equal("2", Txt(cards[1], "卡片/编号"));
        // Only the 猪蹄子 card (rating 510, second after sorting) shows its marker child.
        Assert.Equal(new[] { false, true, false }, cards.Select(c => c.Find("卡片/猪蹄子").gameObject.activeSelf));
        Assert.Equal(new Color(0.95f, 0, 1), cards[0].GetChild(0).GetComponent<Image>().color);
        Assert.Equal(Color.white, cards[1].GetChild(0).GetComponent<Image>().color);
        cards[1].GetComponent<YLUI>().ZTZTiShi();
        Assert.Contains("猪蹄子体质极弱", TiShi.msg);

        // A "[刷新]" line carries the player JSON, a "|", then the new creature list. Level 4 is
        // then expected to show experience as "0/1600".
        Answer("[刷新]{\"nicheng\":\"阿狸\",\"dengji\":\"4\",\"jingyan\":\"0\",\"jinbi\":\"9\",\"lingshi\":\"1\"}|" + YL("3 510 猪蹄子"), () => Cards(lm.yaolingBG).Length == 1);
        // The asserted text fields are read after one more frame.
        EngineLoop.Step();
        Assert.Equal(new[] { "0/1600", "9", "妖灵：1/12" }, new[] { lm.jingyanUI.text, lm.jinbiUI.text, lm.yaolingSize.text });

        lm.gameObject.AddComponent<FB>().LoadTest2();
        Assert.Equal("AttTest2", SceneManager.lastLoaded);
        // gongJi 23 comes from YL's "2"+"3" for the only remaining creature, id 3.
        Assert.Equal(new object[] { "猪蹄子", 23 }, new object[] { ClientControl.playerInfo.zhongzu, ClientControl.playerInfo.gongJi });
    }

    [Fact]
    public void SacrificePicksMainThenSecondWithTheirReasons()
    {
        // The cards sort to ratings 1000 (id 1), 900 (id 3, 狼), 400 (id 2) and 200 (id 4). The
        // indexes used below follow this order.
        OnTimePlayer._yaoling = Creatures("1 1000 狐妖", "2 400 狐妖", "3 900 狼", "4 200 狐妖");
        Online(5102);
        var gc = Game(typeof(LoadMessage), typeof(YLXJ));
        var xj = gc.GetComponent<YLXJ>();
        EngineLoop.Step();
        var cards = Cards(gc.GetComponent<LoadMessage>().yaolingBG);

        xj.OpenYL();
        xj.AddZhu();
        EngineLoop.Step();
        // After AddZhu and a frame, child 1 of every card is expected to be active.
        Assert.All(cards, c => Assert.True(c.GetChild(1).gameObject.activeSelf));
        cards[0].GetComponent<YLUI>().Add();
        Assert.Equal("狐妖\n10星(1000)", Txt(xj.zhuUI, "名称"));
        Assert.True(xj.zhuUI.gameObject.activeSelf);
        EngineLoop.Step();
        // Once a main is chosen, child 1 is hidden on every card again.
        Assert.All(cards, c => Assert.False(c.GetChild(1).gameObject.activeSelf));

        xj.AddFu();
        EngineLoop.Step();
        // With main id 1 (1000, 狐妖), each card shows a reason: id 1 is already placed, 狼 differs
        // in species, and 200 is too low. Only id 2 (400, 狐妖) is eligible.
        Assert.Equal(new[] { "妖灵已放入！", "种族不同！", null, "评分不足！" },
            cards.Select(c => c.GetChild(2).gameObject.activeSelf ? Txt(c, "原因/原因文字") : null));
        Assert.Equal(new[] { false, false, true, false }, cards.Select(c => c.GetChild(1).gameObject.activeSelf));
        cards[2].GetComponent<YLUI>().Add();
        Assert.Equal("狐妖\n4星(400)", Txt(xj.fuUI, "名称"));
        Assert.Same(OnTimePlayer._yaoling[2], YLXJ.fu);
        xj.XJ();
        Assert.True(Peer.Until(() => server.Received.Any(r => r.msg.ToString().StartsWith("[献祭")), me, server));
        // The sacrifice request is the account, then the main's JSON, then the second's JSON,
        // joined by "|".
        Assert.Equal((object)("[献祭妖灵]tester|" + JsonMapper.ToJson(OnTimePlayer._yaoling[0]) + "|" + JsonMapper.ToJson(OnTimePlayer._yaoling[2])),
            server.Received.Single(r => r.msg.ToString().StartsWith("[献祭")).msg);
        // The success line is a tip, then "|", then the new list. Both slots are expected to be
        // hidden afterwards.
        Answer("[献祭成功]献祭成功！|" + YL("1 1100 狐妖", "3 900 狼"), () => Cards(gc.GetComponent<LoadMessage>().yaolingBG).Length == 2);
        Assert.Equal("献祭成功！", TiShi.msg);
        Assert.False(xj.zhuUI.gameObject.activeSelf || xj.fuUI.gameObject.activeSelf);
        gc.GetComponent<LoadMessage>().YuanXiao();
        Assert.Contains("糖心儿", TiShi.msg);
    }

    [Theory]
    [InlineData("狐妖", "狼", "900", "种族不同！")]
    [InlineData("狐妖", "狐妖", "299", "评分不足！")]
    [InlineData("狐妖", "猪蹄子", "100", "评分不足！")]
    [InlineData("狐妖", "狐妖", "300", null)]
    [InlineData("狐妖", "变异狐妖", "300", null)]
    [InlineData("变异狐妖", "狐妖", "300", null)]
    [InlineData("狐妖", "猪蹄子", "300", null)]
    public void SacrificeCardReasons(string main, string species, string rating, string reason)
    {
        // The single card is id 2, so it never matches the main set below with id "1".
        OnTimePlayer._yaoling = Creatures("2 " + rating + " " + species);
        var lm = Game(typeof(LoadMessage)).GetComponent<LoadMessage>();
        YLXJ.zhu = new YaoLing { id = "1", xing = "1000", zhongzu = main };
        // Setting canShowXJ directly puts the cards into choosing mode without going through
        // AddZhu.
        YLXJ.canShowXJ = true;
        EngineLoop.Step();
        var card = Cards(lm.yaolingBG)[0];
        // Child 1 is active exactly when no reason is shown. With a 1000 main, a rating of 300
        // passes and 299 fails.
        Assert.Equal(reason == null, card.GetChild(1).gameObject.activeSelf);
        Assert.Equal(reason, card.GetChild(2).gameObject.activeSelf ? Txt(card, "原因/原因文字") : null);
    }

    [Fact]
    public void SacrificeNeedsMainAndSecond()
    {
        var xj = Game(typeof(YLXJ)).GetComponent<YLXJ>();
        // With no main chosen, AddFu is expected to only tip and leave canShowXJ false.
        xj.AddFu();
        Assert.Equal("请先选择主妖灵！", TiShi.msg);
        Assert.False(YLXJ.canShowXJ);
        YLXJ.zhu = new YaoLing();
        // With a main but no second, XJ tips and keeps the main selected.
        xj.XJ();
        Assert.Equal("请选择主副妖灵！", TiShi.msg);
        Assert.NotNull(YLXJ.zhu);
    }

    /// <summary>
    /// These are two dungeons whose reward odds are shown divided by ten: 30 becomes "3%", 5
    /// becomes "0.5%" and 125 becomes "12.5%". The 40 gold reward shows as 200 gold for clearing.
    /// </summary>
    const string Dungeons = "[{\"_name\":\"青丘\",\"monster\":{\"zhongzu\":\"狼\",\"hp\":50},\"boss\":{\"zhongzu\":\"熊\",\"hp\":500},\"jiangli\":\"20\",\"yincangjiangli\":\"狐妖\",\"jianglibaolv\":\"50\",\"yincangjianglibaolv\":\"125\"}," +
        "{\"_name\":\"昆仑\",\"monster\":{\"zhongzu\":\"虎\",\"hp\":80},\"boss\":{\"zhongzu\":\"龙\",\"hp\":900},\"jiangli\":\"40\",\"yincangjiangli\":\"变异狐妖\",\"jianglibaolv\":\"30\",\"yincangjianglibaolv\":\"5\"}]";

    [Fact]
    public void DungeonListToFight()
    {
        OnTimePlayer._yaoling = Creatures("1 250 狼", "2 980 狐妖");
        ClientControl.playerInfo = new GamePlayerInfo();
        ClientControl.fbmsg = new FBMsg();
        var lm = Game(typeof(LoadMessage)).GetComponent<LoadMessage>();
        lm.ChangeshangchangObj();
        lm.ChangefubenObj();
        // Each Change call toggles its panel, so both are shown here and the second ChangefubenObj
        // hides the dungeon panel again.
        Assert.True(lm.shangchangObj.activeSelf && lm.fubenObj.activeSelf);
        lm.ChangefubenObj();
        string asked = null;
        // The loopback server answers every path with the dungeon JSON and records the unescaped
        // path it was asked for.
        using (Http("http://127.0.0.1:8090/", path => { asked = path; return Encoding.UTF8.GetBytes(Dungeons); }))
        {
            lm.ChangeFBUI();
            // The list arrives asynchronously, so this polls up to 500 times at 10 ms, stepping a
            // frame each time, until fubenBG has a child.
            for (int i = 0; i < 500 && lm.fubenBG.childCount == 0; i++) { Thread.Sleep(10); EngineLoop.Step(); }
        }
        EngineLoop.Step();
        Assert.Equal("/副本.txt", asked);
        Assert.True(lm.fubenObj.activeSelf);
        Assert.False(lm.shangchangObj.activeSelf);
        var cards = Cards(lm.fubenBG);
        Assert.Equal(2, cards.Length);
        Assert.Equal(new[] { "昆仑", "击杀小怪3%几率获得40金币", "击杀小怪0.5%几率获得变异狐妖", "通关副本获得200金币" },
            Enumerable.Range(1, 4).Select(i => cards[1].GetChild(i).GetComponent<Text>().text));
        Assert.Equal("击杀小怪12.5%几率获得狐妖", cards[0].GetChild(3).GetComponent<Text>().text);

        // This picks 昆仑 (card 1). The mode becomes "0" and fbmsg holds that dungeon's monster and
        // boss.
        cards[1].GetComponent<FBGuid>().LoadGame0();
        Assert.Equal(new[] { "0", "昆仑", "虎", "900" }, new[] { ClientControl.gameType, ClientControl.fbmsg._name, ClientControl.fbmsg.monster.zhongzu, ClientControl.fbmsg.boss.hp + "" });
        Assert.True(lm.shangchangObj.activeSelf);
        EngineLoop.Step();
        var cz = Cards(lm.chuzhengBG);
        // The creature list for the fight starts with the top-rated creature, 980 (9星).
        Assert.Equal(new[] { "9星(980)", "狐妖" }, new[] { Txt(cz[0], "星级"), Txt(cz[0], "种族") });
        cz[0].GetComponent<CZGuid>().Load();
        Assert.Equal("Att", SceneManager.lastLoaded);
        Assert.Equal("狐妖 9星(980)", ClientControl.yaolingStar);
        var p = ClientControl.playerInfo;
        // The fight stats come from that creature's fields: attack 22 for id 2 and speed 5.
        Assert.Equal(new object[] { "狐妖", 100, 22, 5, 3, 150, 5 }, new object[] { p.zhongzu, p.hp, p.gongJi, p.fangYu, p.baoJi, p.baoShang, p.yiSu });
    }

    [Theory]
    [InlineData("1", "军团长", "您开启了远古巨龙！", null)]
    [InlineData("1", "军团成员", "远古巨龙未开启，请联系军团长！", null)]
    [InlineData("0", "军团成员", "", "JL")]
    public void LegionDragon(string jushou, string post, string tip, string scene)
    {
        OnTimePlayer._yaoling = Creatures("1 250 狼");
        OnTimePlayer.juntuan = new JunTuanInfo { juntuanjushou = jushou };
        OnTimePlayer.guanyuan = post;
        ClientControl.playerInfo = new GamePlayerInfo();
        var lm = Game(typeof(LoadMessage)).GetComponent<LoadMessage>();
        // The JSON is fed straight in, so no HTTP server is needed.
        lm.LoadFUList(Dungeons);
        EngineLoop.Step();
        Cards(lm.fubenBG)[0].GetComponent<FBGuid>().LoadJL();
        EngineLoop.Step();
        Assert.Equal(tip, TiShi.msg);
        // The creature panel opens only in the "0" case. Both "1" cases end with just a tip.
        Assert.Equal(scene != null, lm.shangchangObj.activeSelf);
        if (scene == null) return;
        Cards(lm.chuzhengBG)[0].GetComponent<CZGuid>().Load();
        // In the "0" case the dragon fight loads scene "JL" with mode "2".
        Assert.Equal(new[] { "2", scene }, new[] { ClientControl.gameType, SceneManager.lastLoaded });
    }
}
