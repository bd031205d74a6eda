/*
 * Exercises the client's social screens (legion, auction house, leaderboard, mail, gifting and
 * account security) by driving their controller scripts and feeding them server messages. A
 * message can reach ClientControl in two ways. Answer calls its private MessageReceived directly,
 * with no network. Serve starts a local host and joins it, so the client's outgoing messages
 * collect in server.Received, where Expect checks them in order, and Reply sends back from the
 * host. Tests share static state such as OnTimePlayer fields and TiShi.msg and set what they need
 * first; Serve must run before Expect or Reply, which use server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using EasyNetwork;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : SceneTest
{
    /// <summary>
    /// Leader boss, deputy dep in futuan01 (futuan02 empty), member mem, and two applicants; the
    /// legion tests rely on this layout and this member order.
    /// </summary>
    const string Legion = "{\"juntuanName\":\"龙腾\",\"tuanzhang\":\"boss\",\"futuan01\":\"dep\",\"futuan02\":\"\",\"chengyuan\":[{\"name\":\"boss\",\"score\":30},{\"name\":\"dep\",\"score\":20},{\"name\":\"mem\",\"score\":10}],\"shenqing\":[\"new\",\"new2\"],\"juntuanZiJuin\":500,\"score\":60,\"gonggao\":\"hi\",\"juntuanjushou\":\"0\",\"jushouHP\":0}";
    readonly ClientControl cc;
    readonly GameObject gc;
    Peer server, own;

    public SocialTests()
    {
        // The statics are set before ClientControl is created; "me" is the account that the
        // outgoing messages carry unless a test overrides it.
        ClientControl.serverIP = "127.0.0.1";
        OnTimePlayer.zhanghao = "me";
        cc = Make<ClientControl>("ScriptsControl");
        // Disabled, so Unity sends it no per-frame callbacks; the tests drive it only through
        // Answer and Deliver.
        cc.enabled = false;
        gc = new GameObject("GameControl");
        // Kept inactive so that scripts added in Ui get Awake and OnEnable only after FillFields
        // has set their fields.
        gc.SetActive(false);
    }

    public override void Dispose()
    {
        own?.Dispose();
        server?.Dispose();
        // The event is static, so without this a disposed fixture would keep receiving messages
        // meant for later tests.
        EZN.OnMessageReceived -= Deliver;
        base.Dispose();
    }

    // The server's side, played by the test: a host on the port that the client joins; its answers reach ClientControl.
    void Serve(int port)
    {
        server = new Peer();
        own = Peer.Own();
        server.Host(port);
        EZN.OnMessageReceived += Deliver;
        EZN.Join(port, "127.0.0.1");
        // The join counts as done once the client has been given a nonzero id.
        Assert.True(Peer.Until(() => EZN.CurrentId > 0, server, own));
    }

    /// <summary>
    /// Routes host messages into the same handler that Answer uses, so both paths reach
    /// ClientControl alike.
    /// </summary>
    void Deliver(object msg, int id) { Answer((string)msg); }
    /// <summary>
    /// Sends to the client's own id and fails the test unless the condition becomes true while both
    /// peers are pumped.
    /// </summary>
    void Reply(string msg, System.Func<bool> seen) { server.Send(msg, EZN.CurrentId); Assert.True(Peer.Until(seen, server, own)); }

    // What the server got, in order ("*" stands for any text).
    void Expect(params string[] msgs)
    {
        Peer.Until(() => server.Received.Count >= msgs.Length, server, own);
        // The short extra wait lets any surplus message arrive, so the count check below also
        // catches messages that should not have been sent.
        Peer.Wait(0.1, server, own);
        Assert.Equal(msgs.Length, server.Received.Count);
        // Regex.Escape turns "*" into "\*", and the Replace makes that ".*"; anchoring with ^ and
        // $ forces a whole-message match.
        for (int i = 0; i < msgs.Length; i++) Assert.Matches("^" + Regex.Escape(msgs[i]).Replace("\\*", ".*") + "$", (string)server.Received[i].msg);
        // Cleared so the next Expect sees only messages sent after this point.
        server.Received.Clear();
    }

    // GameControl's script with the UI objects its fields name, as the scene holds them (panels start hidden).
    T Ui<T>() where T : MonoBehaviour
    {
        // A previous Ui call left gc active; several scripts can share gc, so each call
        // deactivates and reactivates the earlier ones too.
        gc.SetActive(false);
        var s = gc.AddComponent<T>();
        FillFields(s);
        gc.SetActive(true);
        return s;
    }

    /// <summary>
    /// The id passed is 0.
    /// </summary>
    void Answer(string msg) { typeof(ClientControl).GetMethod("MessageReceived", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cc, new object[] { msg, 0 }); }
    /// <summary>
    /// Walks child indices in order, so Text(t, 1, 2) reads child 2 of child 1.
    /// </summary>
    static string Text(Transform t, params int[] path) { foreach (int i in path) t = t.GetChild(i); return t.GetComponent<Text>().text; }
    /// <summary>
    /// One character per object, '1' when active, so four active buttons give "1111".
    /// </summary>
    static string Bits(params GameObject[] g) { return string.Concat(g.Select(b => b.activeSelf ? '1' : '0')); }

    /// <summary>
    /// Each group is one member card (boss, dep, mem) as renming, jiechu, tuichu, tichu; for boss,
    /// dep's card shows jiechu and tichu (0101) and mem's shows renming and tichu (1001).
    /// </summary>
    [Theory]
    [InlineData("boss", "军团长", "0000 0101 1001")]
    [InlineData("dep", "副团长", "0000 0010 0001")]
    [InlineData("mem", "团员", "0000 0000 0010")]
    public void LegionShowsWhatEachRankMayDo(string me, string rank, string buttons)
    {
        OnTimePlayer.zhanghao = me;
        var jt = Ui<JunTuanControl>();
        Answer("[自身军团]" + Legion);
        EngineLoop.Step();

        Assert.Equal(rank, OnTimePlayer.guanyuan);
        Assert.True(jt.juntuanUI.activeSelf);
        Assert.Equal(buttons, string.Join(" ", jt.bg.Cast<Transform>().Select(t => t.GetComponent<JTCYGuid>()).Select(c => Bits(c.renming, c.jiechu, c.tuichu, c.tichu))));
        // Card 1 is dep, the futuan01 entry with score 20.
        Assert.Equal("副团长 贡献:20", Text(jt.bg, 1, 1) + " " + Text(jt.bg, 1, 2));
        Assert.Equal("人数：3 500 hi", jt.juntuanSize.text + " " + jt.juntuanJinBi.text + " " + jt.juntuanGongGao.text);
        Assert.Equal(Color.black, jt.julongBtn.color);
        jt.OpenGG();
        Assert.Equal(rank == "军团长", jt.jtggUI.activeSelf);
        jt.LoadShenQing();
        Assert.Equal(rank != "团员", jt.shenqingUI.activeSelf);
        if (rank == "团员") Assert.Equal("你不是军团官员，无权查看申请列表！", TiShi.msg);
    }

    /// <summary>
    /// The last case shows that length is measured after trimming: " 龙 " has three characters but
    /// is refused as too short.
    /// </summary>
    [Theory]
    [InlineData("", "军团名字不能为空！")]
    [InlineData("龙|腾", "军团名字不能包含特殊字符！")]
    [InlineData("0123456789abcdef", "军团名字长度不能超过15个字符！")]
    [InlineData(" 龙 ", "军团名字长度不能小于2个字符！")]
    public void LegionNameRefused(string name, string tip)
    {
        var jt = Ui<JunTuanControl>();
        jt.chuangjianmingcheng.text = jt.jiarumingcheng.text = name;
        jt.Creat();
        Assert.Equal(tip, TiShi.msg);
        TiShi.msg = "";
        jt.Join();
        Assert.Equal(tip, TiShi.msg);
    }

    [Fact]
    public void LegionJob()
    {
        OnTimePlayer.zhanghao = "boss";
        // The reply "[创建军团成功]900" must overwrite this 1000 with 900.
        OnTimePlayer._player = new PlayerInfo { jinbi = "1000" };
        var jt = Ui<JunTuanControl>();
        Serve(7101);
        jt.GetJT();
        Expect("[获取军团]boss");
        Reply("[无军团]", () => jt.juntuanUINull.activeSelf);
        jt.chuangjianmingcheng.text = jt.jiarumingcheng.text = " 龙腾 ";
        jt.Creat();
        jt.Join();
        // The name is sent trimmed, and both requests go out before any reply.
        Expect("[创建军团]boss|龙腾", "[申请加入军团]boss|龙腾");
        Reply("[创建军团成功]900", () => !jt.juntuanUINull.activeSelf);
        Assert.Equal("900 创建军团成功！", OnTimePlayer._player.jinbi + " " + TiShi.msg);
        Reply("[申请加入军团成功]已申请", () => TiShi.msg == "已申请");
        Assert.Equal("", jt.jiarumingcheng.text);

        Reply("[自身军团]" + Legion, () => jt.bg.childCount == 3);
        EngineLoop.Step();
        var cards = jt.bg.Cast<Transform>().Select(t => t.GetComponent<JTCYGuid>()).ToList();
        cards[1].JC();
        cards[2].RM();
        cards[2].TiC();
        // The three card actions are sent first and the three legion refreshes follow; a kick
        // (TiC) uses the same tag as leaving.
        Expect("[解除副团]dep|龙腾", "[任命副团]mem|龙腾", "[退出军团]mem|龙腾", "[获取军团]boss", "[获取军团]boss", "[获取军团]boss");
        jt.OpenGG();
        Assert.Equal("hi", jt.ggInput.text);
        jt.ggInput.text = "新";
        jt.SendGG();
        jt.CloseGG();
        Expect("[修改军团公告]boss|龙腾|新", "[获取军团]boss");
        jt.LoadShenQing();
        Assert.Equal("new new2", Text(jt.shenqingBg, 0, 0) + " " + Text(jt.shenqingBg, 1, 0));
        jt.shenqingBg.GetChild(0).GetComponent<JTSQGuid>().OK();
        EngineLoop.Step();
        // Approving removes that applicant's card, leaving only new2.
        Assert.Equal("new2", Text(Assert.Single(jt.shenqingBg.Cast<Transform>()), 0));
        jt.shenqingBg.GetChild(0).GetComponent<JTSQGuid>().No();
        jt.CloseJTShenQing();
        Expect("[通过军团]new|龙腾", "[忽略军团]new2|龙腾", "[获取军团]boss");
        // After one approval and one rejection, the shared applicant list is empty.
        Assert.Empty(OnTimePlayer.juntuan.shenqing);
        jt.JuLong();
        Assert.Equal("远古巨龙即将到来，请耐心等待！", TiShi.msg);
        jt.CloseJT();
        Assert.False(jt.juntuanUI.activeSelf);
    }

    [Theory]
    [InlineData("[创建军团失败]")]
    [InlineData("[申请加入军团提示]")]
    [InlineData("[通过军团成功]")]
    [InlineData("[通过军团失败]")]
    [InlineData("[任命成功]")]
    [InlineData("[任命失败]")]
    [InlineData("[操作成功]")]
    [InlineData("[操作提示]")]
    [InlineData("[寄售成功]")]
    [InlineData("[寄售失败]")]
    [InlineData("[超密已绑]")]
    [InlineData("[绑定成功]")]
    public void AnswerTips(string tag)
    {
        // For each of these tags, the text after the tag becomes the tip.
        Answer(tag + "好");
        Assert.Equal("好", TiShi.msg);
    }

    [Fact]
    public void AuctionJob()
    {
        const string lots = "[{\"_name\":\"me\",\"_jiage\":\"100\",\"_yaoling\":{\"zhongzu\":\"火狐\",\"xing\":\"350\"}},{\"_name\":\"bob\",\"_jiage\":\"200\",\"_yaoling\":{\"zhongzu\":\"水龟\",\"xing\":\"120\"}}]";
        OnTimePlayer._yaoling = new List<YaoLing>();
        OnTimePlayer._player = new PlayerInfo { dengji = "1" };
        Ui<LoadMessage>();
        var js = Ui<JishowControl>();
        var jyh = Ui<JYHControl>();
        // Serves the lot list for any path, so the URL in the reply below can be fetched.
        using var http = Http("http://127.0.0.1:7103/", path => Encoding.UTF8.GetBytes(lots));
        Serve(7102);
        jyh.OpenJYH();
        Expect("[拍卖信息]me");
        Reply("[拍卖信息]http://127.0.0.1:7103/拍卖行.txt", () => jyh.bg.childCount == 2);
        EngineLoop.Step();

        Assert.True(jyh.jyhObj.activeSelf);
        // Lot 0 is sold by the current account, so its button reads 取回 and its seller text is
        // green; xing 350 shows as "3星(350)".
        Assert.Equal("火狐 3星(350) 卖家:me 100 取回", Text(jyh.bg, 0, 0) + " " + Text(jyh.bg, 0, 1) + " " + Text(jyh.bg, 0, 2) + " " + Text(jyh.bg, 0, 3, 0));
        Assert.Equal(Color.green, jyh.bg.GetChild(0).GetChild(2).GetComponent<Text>().color);
        Assert.NotEqual("取回", Text(jyh.bg, 1, 3, 0));
        jyh.bg.GetChild(0).GetComponent<JYHGuid>().GM();
        jyh.bg.GetChild(1).GetComponent<JYHGuid>().GM();
        jyh.findMsg.text = "水";
        jyh.FindMsgUI();
        EngineLoop.Step();
        Assert.Equal("卖家:bob", Text(Assert.Single(jyh.bg.Cast<Transform>()), 1));
        jyh.findMsg.text = " ";
        jyh.FindMsgUI();
        EngineLoop.Step();
        Assert.Equal(2, jyh.bg.childCount);
        OnTimePlayer.shouyi = "30";
        jyh.TiQuShouYi();
        js.OpenJS(new YaoLing { zhongzu = "火狐" });
        js.price.text = "50";
        js.JiShow();
        Assert.False(js.jishouUI.activeSelf);
        // GM on the account's own lot asks to take it back, on bob's it buys; withdrawing uses
        // shouyi 30, and the listing carries the typed price 50.
        Expect("[取回]{\"_name\":\"me\"*}|me", "[购买]{*\"_name\":\"bob\"*}|me", "[提取收益]me", "[寄售]{\"_name\":\"me\",\"_jiage\":\"50\",\"_yaoling\":{*}}");
        // The player JSON in each reply replaces the stored player, so jinbi ends at 20 after the
        // second reply.
        Reply("[取回妖灵成功]{\"jinbi\":\"70\",\"dengji\":\"1\"}|[]|火狐", () => TiShi.msg == "成功取回 火狐！");
        Reply("[购买妖灵成功]{\"jinbi\":\"20\",\"dengji\":\"1\"}|[]|水龟", () => TiShi.msg == "成功购买 水龟！");
        Assert.Equal("20", OnTimePlayer._player.jinbi);
        jyh.Close();
        Assert.False(jyh.jyhObj.activeSelf);
    }

    [Fact]
    public void AuctionRefusals()
    {
        var jyh = Ui<JYHControl>();
        var js = Ui<JishowControl>();
        OnTimePlayer.shouyi = "0";
        // A shouyi of "0" counts as nothing to withdraw.
        jyh.TiQuShouYi();
        Assert.Equal("阁下暂无收益可提取！", TiShi.msg);
        js.OpenJS(new YaoLing());
        Assert.True(js.jishouUI.activeSelf);
        // A price field that has not been filled in is refused as a bad price, and an empty one as
        // missing; both leave the dialog open.
        js.JiShow();
        Assert.Equal("价格有误！", TiShi.msg);
        js.price.text = "";
        js.JiShow();
        Assert.Equal("请输入价格！", TiShi.msg);
        Assert.True(js.jishouUI.activeSelf);
    }

    [Fact]
    public void LeaderboardJob()
    {
        var phb = Ui<PHBControl>();
        phb.paBG.SetParent(phb.phbObj.transform, false);
        string top = "[{\"_name\":\"a\",\"_time\":\"30\",\"_yaoling\":\"火狐\"},{\"_name\":\"b\",\"_time\":\"40\",\"_yaoling\":\"水龟\"},{\"_name\":\"c\",\"_time\":\"10000\",\"_yaoling\":\"\"}]";
        Serve(7104);
        phb.OpenPHB();
        Expect("[获取排行]");
        Reply("[排行榜]{\"一\":" + top + ",\"二\":" + top + "}", () => phb.phbObj.activeSelf);

        Assert.True(phb.phbObj.activeSelf);
        // One card per key of the reply, in key order.
        Assert.Equal(new[] { "一", "二" }, phb.paBG.Cast<Transform>().Select(t => Text(t, 3)));
        var card = phb.paBG.GetChild(1);
        // Row 0 of card 1 is a and row 1 is b; c's _time of 10000 is shown as "0秒".
        Assert.Equal("a 火狐 30秒 b 0秒", Text(card, 0, 1) + " " + Text(card, 0, 2) + " " + Text(card, 0, 3) + " " + Text(card, 1, 1) + " " + Text(card, 2, 3));
        phb.ClosePHB();
        Assert.False(phb.phbObj.activeSelf);
    }

    [Fact]
    public void MailJob()
    {
        var zy = Ui<ZengYuControl>();
        var yj = Ui<YouJianControl>();
        string mail = "{\"fasongzhe\":\"bob\",\"jieshouzhe\":\"me\",\"_time\":\"12:00\",\"_yaoling\":{\"zhongzu\":\"火狐\",\"xing\":\"350\"}}";
        Serve(7105);
        yj.GetList();
        Expect("[获取邮件]me");
        Reply("[邮件列表][" + mail + "," + mail.Replace("bob", "amy") + "]", () => yj.youjianUI.activeSelf);

        Assert.True(yj.youjianUI.activeSelf);
        var cards = yj.bg.Cast<Transform>().Select(t => t.GetComponent<YJGuid>()).ToList();
        Assert.Equal(new[] { "发件人:bob", "发件人:amy" }, cards.Select(c => c.fasongzhe.text));
        Assert.Equal("火狐 3星(350) 12:00", cards[0].yaolingTitle.text + " " + cards[0].xingji.text + " " + cards[0].fasongshijian.text);
        cards[1].GetMsg();
        // Two owned spirits, because with only one the gift is refused (see GiftRefused).
        OnTimePlayer._yaoling = new List<YaoLing> { new YaoLing(), new YaoLing() };
        zy.OpenZengYu(new YaoLing { xing = "120" });
        zy.jieshouzhe.text = "bob";
        zy.Send();
        Assert.False(zy.zengyuUI.activeSelf);
        // Claiming sends the whole mail JSON, here amy's; the gift carries the given spirit's
        // fields.
        Expect("[获取邮件妖灵]me|{\"fasongzhe\":\"amy\"*}", "[发送邮件]me|bob|{*\"xing\":\"120\"*}");
        yj.Close();
        Assert.False(yj.youjianUI.activeSelf);
    }

    [Theory]
    [InlineData("", 2, "输入不能为空！")]
    [InlineData("b[o]b", 2, "不能输入特殊字符！")]
    [InlineData(" me ", 2, "不能向自己发送邮件！")]
    [InlineData("bob", 1, "至少要留一只妖灵用作战斗！")]
    public void GiftRefused(string to, int owned, string tip)
    {
        var zy = Ui<ZengYuControl>();
        OnTimePlayer._yaoling = Enumerable.Range(0, owned).Select(i => new YaoLing()).ToList();
        zy.OpenZengYu(new YaoLing());
        zy.jieshouzhe.text = to;
        zy.Send();
        Assert.Equal(tip, TiShi.msg);
        Assert.True(zy.zengyuUI.activeSelf);
    }

    [Fact]
    public void AccountSecurityJob()
    {
        var za = Ui<ZHANControl>();
        Serve(7106);
        za.Check();
        Expect("[账号安全]me");
        Reply("[超密未绑]", () => za.zhanUI.activeSelf);
        // The password is sent trimmed as "pw".
        za.chaomiInput.text = " pw ";
        za.qqInput.text = "123";
        za.BD();
        Assert.False(za.zhanUI.activeSelf);
        Expect("[绑定超密]me|pw|123");
    }

    [Theory]
    [InlineData("", "1", "超级密码不能为空！")]
    [InlineData("p|w", "1", "不能输入特殊字符！")]
    [InlineData("pw", " ", "QQ不能为空！")]
    [InlineData("pw", "1]", "不能输入特殊字符！")]
    public void SuperPasswordRefused(string pw, string qq, string tip)
    {
        var za = Ui<ZHANControl>();
        Answer("[超密未绑]");
        Assert.True(za.zhanUI.activeSelf);
        za.chaomiInput.text = pw;
        za.qqInput.text = qq;
        za.BD();
        Assert.Equal(tip, TiShi.msg);
        Assert.True(za.zhanUI.activeSelf);
    }
}
