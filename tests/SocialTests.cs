using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : SceneTest
{
    const string Legion = "{\"juntuanName\":\"龙腾\",\"tuanzhang\":\"boss\",\"futuan01\":\"dep\",\"futuan02\":\"\",\"chengyuan\":[{\"name\":\"boss\",\"score\":30},{\"name\":\"dep\",\"score\":20},{\"name\":\"mem\",\"score\":10}],\"shenqing\":[\"new\"],\"juntuanZiJuin\":500,\"score\":60,\"gonggao\":\"hi\",\"juntuanjushou\":\"0\",\"jushouHP\":0}";
    readonly ClientControl cc;
    readonly GameObject gc;

    public SocialTests()
    {
        ClientControl.serverIP = "127.0.0.1";
        OnTimePlayer.zhanghao = "me";
        cc = Make<ClientControl>("ScriptsControl");
        cc.enabled = false;
        gc = new GameObject("GameControl");
        gc.SetActive(false);
    }

    // GameControl's script with the UI objects its fields name, as the scene holds them (panels start hidden).
    T Ui<T>() where T : MonoBehaviour
    {
        var s = gc.AddComponent<T>();
        foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var t = f.FieldType == typeof(Transform) ? typeof(RectTransform) : f.FieldType;
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) continue;
            var go = new GameObject(f.Name);
            go.transform.SetParent(gc.transform, false);
            if (t == typeof(GameObject)) go.SetActive(false);
            f.SetValue(s, t == typeof(GameObject) ? go : (object)go.AddComponent(t));
        }
        gc.SetActive(true);
        return s;
    }

    void Answer(string msg) { typeof(ClientControl).GetMethod("MessageReceived", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cc, new object[] { msg, 0 }); }
    static string Text(Transform t, params int[] path) { foreach (int i in path) t = t.GetChild(i); return t.GetComponent<Text>().text; }
    static string Bits(params GameObject[] g) { return string.Concat(g.Select(b => b.activeSelf ? '1' : '0')); }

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
        Assert.Equal("副团长 贡献:20", Text(jt.bg, 1, 1) + " " + Text(jt.bg, 1, 2));
        Assert.Equal("人数：3 500 hi", jt.juntuanSize.text + " " + jt.juntuanJinBi.text + " " + jt.juntuanGongGao.text);
        Assert.Equal(Color.black, jt.julongBtn.color);
        jt.OpenGG();
        Assert.Equal(rank == "军团长", jt.jtggUI.activeSelf);
        jt.LoadShenQing();
        Assert.Equal(rank != "团员", jt.shenqingUI.activeSelf);
        if (rank == "团员") Assert.Equal("你不是军团官员，无权查看申请列表！", TiShi.msg);
    }

    [Fact]
    public void LegionApplicantsListAndPassing()
    {
        OnTimePlayer.zhanghao = "dep";
        var jt = Ui<JunTuanControl>();
        Answer("[自身军团]" + Legion);
        jt.LoadShenQing();
        Assert.Equal("new", Text(jt.shenqingBg, 0, 0));
        jt.shenqingBg.GetChild(0).GetComponent<JTSQGuid>().OK();
        EngineLoop.Step();
        Assert.Equal(0, jt.shenqingBg.childCount);
        Assert.Empty(OnTimePlayer.juntuan.shenqing);
    }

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
    public void LegionCreatePanelOpensAndCloses()
    {
        var jt = Ui<JunTuanControl>();
        OnTimePlayer._player = new PlayerInfo { jinbi = "1000" };
        Answer("[无军团]");
        Assert.True(jt.juntuanUINull.activeSelf);
        Answer("[创建军团成功]900");
        Assert.False(jt.juntuanUINull.activeSelf);
        Assert.Equal("900 创建军团成功！", OnTimePlayer._player.jinbi + " " + TiShi.msg);
        jt.jiarumingcheng.text = "龙腾";
        Answer("[申请加入军团成功]已申请");
        Assert.Equal("已申请", TiShi.msg + jt.jiarumingcheng.text);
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
        Answer(tag + "好");
        Assert.Equal("好", TiShi.msg);
    }

    [Fact]
    public void AuctionListFromServerAddressAndSearch()
    {
        const string lots = "[{\"_name\":\"me\",\"_jiage\":\"100\",\"_yaoling\":{\"zhongzu\":\"火狐\",\"xing\":\"350\"}},{\"_name\":\"bob\",\"_jiage\":\"200\",\"_yaoling\":{\"zhongzu\":\"水龟\",\"xing\":\"120\"}}]";
        var jyh = Ui<JYHControl>();
        using var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:7100/");
        http.Start();
        http.GetContextAsync().ContinueWith(t => { var r = t.Result.Response; r.OutputStream.Write(Encoding.UTF8.GetBytes(lots)); r.Close(); });
        Answer("[拍卖信息]http://127.0.0.1:7100/拍卖行.txt");
        for (int i = 0; i < 300 && jyh.bg.childCount < 2; i++) { EngineLoop.Step(); Thread.Sleep(10); }
        EngineLoop.Step();

        Assert.True(jyh.jyhObj.activeSelf);
        Assert.Equal("火狐 3星(350) 卖家:me 100 取回", Text(jyh.bg, 0, 0) + " " + Text(jyh.bg, 0, 1) + " " + Text(jyh.bg, 0, 2) + " " + Text(jyh.bg, 0, 3, 0));
        Assert.Equal(Color.green, jyh.bg.GetChild(0).GetChild(2).GetComponent<Text>().color);
        Assert.NotEqual("取回", Text(jyh.bg, 1, 3, 0));
        jyh.findMsg.text = "水";
        jyh.FindMsgUI();
        EngineLoop.Step();
        Assert.Equal("卖家:bob", Assert.Single(jyh.bg.Cast<Transform>()).GetChild(1).GetComponent<Text>().text);
        jyh.findMsg.text = " ";
        jyh.FindMsgUI();
        EngineLoop.Step();
        Assert.Equal(2, jyh.bg.childCount);
    }

    [Fact]
    public void AuctionRefusals()
    {
        var jyh = Ui<JYHControl>();
        var js = Ui<JishowControl>();
        OnTimePlayer.shouyi = "0";
        jyh.TiQuShouYi();
        Assert.Equal("阁下暂无收益可提取！", TiShi.msg);
        js.OpenJS(new YaoLing());
        Assert.True(js.jishouUI.activeSelf);
        js.JiShow();
        Assert.Equal("价格有误！", TiShi.msg);
        js.price.text = "";
        js.JiShow();
        Assert.Equal("请输入价格！", TiShi.msg);
        Assert.True(js.jishouUI.activeSelf);
    }

    [Fact]
    public void LeaderboardCardPerDungeon()
    {
        var phb = Ui<PHBControl>();
        phb.paBG.SetParent(phb.phbObj.transform, false);
        string top = "[{\"_name\":\"a\",\"_time\":\"30\",\"_yaoling\":\"火狐\"},{\"_name\":\"b\",\"_time\":\"40\",\"_yaoling\":\"水龟\"},{\"_name\":\"c\",\"_time\":\"10000\",\"_yaoling\":\"\"}]";
        Answer("[排行榜]{\"一\":" + top + ",\"二\":" + top + "}");

        Assert.True(phb.phbObj.activeSelf);
        Assert.Equal(new[] { "一", "二" }, phb.paBG.Cast<Transform>().Select(t => Text(t, 3)));
        var card = phb.paBG.GetChild(1);
        Assert.Equal("a 火狐 30秒 b 0秒", Text(card, 0, 1) + " " + Text(card, 0, 2) + " " + Text(card, 0, 3) + " " + Text(card, 1, 1) + " " + Text(card, 2, 3));
        phb.ClosePHB();
        Assert.False(phb.phbObj.activeSelf);
    }

    [Fact]
    public void MailListOpens()
    {
        var yj = Ui<YouJianControl>();
        string mail = "{\"fasongzhe\":\"bob\",\"jieshouzhe\":\"me\",\"_time\":\"12:00\",\"_yaoling\":{\"zhongzu\":\"火狐\",\"xing\":\"350\"}}";
        Answer("[邮件列表][" + mail + "," + mail.Replace("bob", "amy") + "]");

        Assert.True(yj.youjianUI.activeSelf);
        var cards = yj.bg.Cast<Transform>().Select(t => t.GetComponent<YJGuid>()).ToList();
        Assert.Equal(new[] { "发件人:bob", "发件人:amy" }, cards.Select(c => c.fasongzhe.text));
        Assert.Equal("火狐 3星(350) 12:00", cards[0].yaolingTitle.text + " " + cards[0].xingji.text + " " + cards[0].fasongshijian.text);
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
