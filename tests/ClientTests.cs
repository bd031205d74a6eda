/*
 * Drives the client's login scene, rebuilt for each test by ClientStart.Build, through the User
 * component's form fields and buttons, against a server peer that a test hosts on port 7382. Fill
 * writes InputField texts by reflection, Connect starts the client's own peer, hosts the server
 * and waits until the client is connected, and Answer reads the next message the server receives
 * from that client and can reply to it. Answer needs Connect first, since it reads server and the
 * client's EZN.CurrentId. Tests that never connect check only the tips and panels that User sets
 * itself.
 */
using System.Linq;
using EasyNetwork;
using LitJson;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The client's login scene as the start builds it (ClientControl and User on ScriptsControl); the server's side is
/// an EasyNetwork host in another copy, on the port the client joins (7382, fixed by the code).</summary>
public class ClientTests : SceneTest
{
    /// <summary>
    /// Both stay null unless Connect runs; Connect assigns client before server, so Dispose can
    /// test server alone before disposing both.
    /// </summary>
    Peer server, client;
    readonly GameObject scripts;
    readonly User user;

    public ClientTests()
    {
        // xUnit builds a new instance for each test, so these static fields are set again and the
        // scene rebuilt before every test; the fields are set before ClientStart.Build runs.
        ClientControl.serverIP = "127.0.0.1";
        OnTimePlayer.yidenglu = false;
        scripts = ClientStart.Build();
        user = scripts.GetComponent<User>();
    }

    public override void Dispose()
    {
        if (server != null) { server.Dispose(); client.Dispose(); Peer.Wait(0.1, client); }
        base.Dispose();
    }

    void Fill(string fields)
    {
        // Each space-separated "field=value" pair names a public InputField field of User. For
        // example "zhucemima=pw zhucemimachongfu=" sets zhucemima to "pw" and zhucemimachongfu to
        // "", so a value may be empty but may hold no space or "=".
        foreach (string[] f in fields.Split(' ').Select(f => f.Split('=')))
            ((InputField)typeof(User).GetField(f[0]).GetValue(user)).text = f[1];
    }

    void Connect()
    {
        client = Peer.Own();
        server = new Peer();
        server.Host(7382);
        // A nonzero EZN.CurrentId is required along with the tip, because Answer later matches
        // messages by that id.
        Assert.True(Peer.Until(() => TiShi.msg == "服务器连接成功！" && EZN.CurrentId != 0, server, client));
    }

    // The server's side: the next message from this client (not from other programs on the port), answered with the given text.
    string Answer(string answer)
    {
        // n counts what the server had already received, so Skip(n) matches only messages that
        // arrive after this call; a message sent before Answer was called is never returned.
        int n = server.Received.Count;
        Assert.True(Peer.Until(() => server.Received.Skip(n).Any(r => r.senderId == EZN.CurrentId), server, client));
        var (msg, id) = server.Received.Skip(n).First(r => r.senderId == EZN.CurrentId);
        // A null answer leaves the message unanswered; either way the received message is returned
        // as a string for the caller to compare.
        if (answer != null) server.Send(answer, id);
        return (string)msg;
    }

    [Fact]
    public void ConnectsTriesAgainUntilTheServerIsBackAndLogsInAgain()
    {
        Connect();
        // With yidenglu set and zhanghao and mima stored, the client is expected to log in again
        // by itself once it reconnects.
        OnTimePlayer.yidenglu = true;
        OnTimePlayer.zhanghao = "ann";
        OnTimePlayer.mima = "pw";
        server.Ezn("Stop");
        // After the server stops, the client must report FailedToConnect at least twice, which
        // shows it keeps retrying; the tip stays on the connecting text meanwhile.
        Assert.True(Peer.Until(() => client.Events.Count(e => e == "FailedToConnect") > 1, client));
        Assert.Contains("Disconnected", client.Events);
        Assert.Equal("正在连接服务器...", TiShi.msg);
        // Hosting again on the same port lets a retry succeed, and the first message afterwards
        // must be the login built from the stored values, "[登录]ann|pw".
        server.Host(7382);
        Assert.True(Peer.Until(() => TiShi.msg == "服务器连接成功！", server, client));
        Assert.Equal("[登录]ann|pw", Answer(null));
    }

    [Fact]
    public void RegisterSendsAccountAndPasswordAndTipsTheAnswer()
    {
        Connect();
        Fill("zhucezhanghao=ann zhucemima=pw zhucemimachongfu=pw");
        user.ZhuCe();
        Assert.Equal("正在注册", TiShi.msg);
        Assert.Equal("", user.zhucemima.text);
        // The failure reply carries its tip after the "[注册失败]" prefix: "[注册失败]账号已存在！" must end as
        // the tip "账号已存在！".
        Assert.Equal("[注册]ann|pw", Answer("[注册失败]账号已存在！"));
        Assert.True(Peer.Until(() => TiShi.msg == "账号已存在！", server, client));
    }

    [Theory]
    [InlineData(true, "ann")]
    [InlineData(false, "")]
    public void LoginEntersGameAndKeepsTheAccountWhenAsked(bool save, string kept)
    {
        // The prefs set here must show up in the login fields once connected. After the successful
        // login, save true leaves "user" as "ann" and "psd" as "pw", while save false leaves both
        // as "".
        PlayerPrefs.SetString("user", "old");
        PlayerPrefs.SetString("psd", "secret");
        Connect();
        Assert.Equal("old", user.dengluzhanghao.text);
        Assert.Equal("secret", user.denglumima.text);
        user.saveUser.isOn = save;
        Fill("dengluzhanghao=ann denglumima=bad");
        user.DengLu();
        Assert.Equal("正在登录", TiShi.msg);
        Assert.Equal("[登录]ann|bad", Answer("[登录失败]密码错误！"));
        Assert.True(Peer.Until(() => TiShi.msg == "密码错误！", server, client));
        Fill("dengluzhanghao=ann denglumima=pw");
        user.DengLu();
        // The success reply is "[登录成功]", the PlayerInfo as JSON, "|" and a second part; "[]" here
        // must leave OnTimePlayer._yaoling empty, while dengji "1" must reach
        // OnTimePlayer._player.
        Answer("[登录成功]" + JsonMapper.ToJson(new PlayerInfo { nicheng = "ann", dengji = "1" }) + "|[]");
        Assert.True(Peer.Until(() => SceneManager.lastLoaded == "Game", server, client));
        // One more client frame runs after the Game scene loads, before the player data is
        // checked.
        client.Step();
        Assert.Equal("1", OnTimePlayer._player.dengji);
        Assert.Empty(OnTimePlayer._yaoling);
        Assert.True(user.zhuce == null && scripts != null);
        Assert.Equal(kept, PlayerPrefs.GetString("user"));
        Assert.Equal(save ? "pw" : "", PlayerPrefs.GetString("psd"));
        // Then 2.1 seconds of 0.02-second frames must pass with nothing in errors.
        On<LoadMessage>("GameControl");
        EngineLoop.Advance(2.1f);
        Assert.Equal("", errors);
    }

    [Fact]
    public void PasswordResetSendsAccountSuperPasswordAndNew()
    {
        Connect();
        Fill("zhaohuizhanghao=ann chaojimima=super xinmima=new");
        user.ZhaoHuiMiMa();
        Assert.Equal("正在提交", TiShi.msg);
        Assert.Equal("[修改密码]ann|super|new", Answer(null));
    }

    [Fact]
    public void ButtonsSwitchThePanels()
    {
        // Lists, in this fixed order, the panel fields of User whose GameObject is activeSelf; at
        // the start that gives "denglu gonggao".
        string Shown() => string.Join(" ", "zhuce denglu zhaohui gonggao".Split(' ').Where(p => ((GameObject)typeof(User).GetField(p).GetValue(user)).activeSelf));
        Assert.Equal("denglu gonggao", Shown());
        user.ToZhuce();
        user.ChangeGG();
        Assert.Equal("zhuce", Shown());
        user.ToZhaohui();
        Assert.Equal("zhaohui", Shown());
        user.ChangeGG();
        user.ToDenglu();
        Assert.Equal("denglu gonggao", Shown());
    }

    [Theory]
    [InlineData("ZhuCe", "zhucezhanghao=a zhucemima=p zhucemimachongfu=", "账号或密码不能为空！")]
    [InlineData("ZhuCe", "zhucezhanghao=a<b zhucemima=p zhucemimachongfu=p", "请勿输入特殊符号！")]
    [InlineData("ZhuCe", "zhucezhanghao=a zhucemima=p] zhucemimachongfu=p]", "请勿输入特殊符号！")]
    [InlineData("ZhuCe", "zhucezhanghao=a zhucemima=p zhucemimachongfu=p<", "请勿输入特殊符号！")]
    [InlineData("ZhuCe", "zhucezhanghao=a zhucemima=p zhucemimachongfu=q", "两次密码输入不一致！")]
    [InlineData("DengLu", "dengluzhanghao= denglumima=p", "账号或密码不能为空！")]
    [InlineData("DengLu", "dengluzhanghao=a| denglumima=p", "请勿输入特殊符号！")]
    [InlineData("DengLu", "dengluzhanghao=a denglumima=[p", "请勿输入特殊符号！")]
    [InlineData("ZhaoHuiMiMa", "zhaohuizhanghao=a chaojimima= xinmima=n", "输入不能为空！")]
    [InlineData("ZhaoHuiMiMa", "zhaohuizhanghao=a] chaojimima=s xinmima=n", "请勿输入特殊符号！")]
    [InlineData("ZhaoHuiMiMa", "zhaohuizhanghao=a chaojimima=s| xinmima=n", "请勿输入特殊符号！")]
    [InlineData("ZhaoHuiMiMa", "zhaohuizhanghao=a chaojimima=s xinmima=n[", "请勿输入特殊符号！")]
    public void FormChecksStopWithATip(string button, string fields, string tip)
    {
        Fill(fields);
        // No server is connected here, so only the tip that User sets is compared.
        typeof(User).GetMethod(button).Invoke(user, null);
        Assert.Equal(tip, TiShi.msg);
    }
}
