/*
 * Checks fights, skills and rewards by their visible effects, with time run by hand through
 * EngineLoop. Each test first calls Fight to fill the static ClientControl state and build the
 * player, UI, exit and camera objects. It then spawns or builds enemies and sends Unity messages
 * such as OnTriggerEnter directly, passing colliders named after skills. Tests that expect rewards
 * host a Peer on their own local port, join it through EasyNetwork.EZN, and then compare the
 * strings the host received. Dispose fails any test that leaves text in errors.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FightTests : SceneTest
{
    /// <summary>
    /// The object Fight builds as "Player", with PlayerMove, a Rigidbody and a CapsuleCollider; hp
    /// and the player's collider are read from it.
    /// </summary>
    GameObject player;
    /// <summary>
    /// The player's MonsterControl; the kill tests read glCount and tongGuanMonsterCount from it
    /// and hand it the tishi and Boss objects.
    /// </summary>
    MonsterControl mc;
    /// <summary>
    /// errors is checked after the base teardown, so anything recorded up to and during teardown
    /// fails the test.
    /// </summary>
    public override void Dispose() { base.Dispose(); Assert.Equal("", errors); }

    // What a fight scene holds: Player, GameUI, ChuKou, Other and the main camera.
    void Fight(string gameType, int gongJi = 50, int monsterHp = 100)
    {
        // The static client state is filled before any fight object exists, so the components made
        // below find it from their first frame.
        ClientControl.serverIP = "127.0.0.1";
        ClientControl.gameType = gameType;
        // Player defence 5 sets the numbers checked below: a monster shell of 20 takes 20 - 5 =
        // 15, leaving 85 of 100.
        ClientControl.playerInfo = new GamePlayerInfo { hp = 100, gongJi = gongJi, fangYu = 5 };
        // The enemy stats are checked later. Monster and Boss defence 10 means a PTGJ hit from
        // attack 50 does 40. The reward chances are strings compared against a roll.
        ClientControl.fbmsg = new FBMsg
        {
            monster = new GamePlayerInfo { hp = monsterHp, gongJi = 20, fangYu = 10 },
            boss = new GamePlayerInfo { hp = 200, gongJi = 25, fangYu = 10 },
            jiangli = "300", yincangjiangli = "狐", jianglibaolv = "1000", yincangjianglibaolv = "1000"
        };
        // MonsterControl's object is the player itself, so its counters live on the object the
        // monsters chase.
        mc = Make<MonsterControl>("Player");
        player = mc.gameObject;
        player.AddComponent<PlayerMove>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        new GameObject("GameUI");
        // Raid monsters out of reach head here, which gives the expected destination x 40.
        new GameObject("ChuKou").transform.position = new Vector3(40, 0, 0);
        new GameObject("Other");
        // The MainCamera tag lets Camera.main resolve in this scene.
        Make<Camera>("Camera").tag = "MainCamera";
        // speedValue is static and the dragon's roars lower it, so every fight starts again from
        // 1.
        PlayerMove.speedValue = 1;
    }

    /// <summary>
    /// Instantiates a Resources prefab at (x, 0, 0), then runs one step so its start-up has
    /// happened before the caller inspects it.
    /// </summary>
    static GameObject Spawn(string name, float x)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(name), new Vector3(x, 0, 0), Quaternion.identity);
        EngineLoop.Step();
        return go;
    }

    /// <summary>
    /// Each call makes a new SphereCollider on an object named after the skill; the receivers tell
    /// the skill apart by that name.
    /// </summary>
    static void Hit(GameObject target, string message, string skill) { target.SendMessage(message, Make<SphereCollider>(skill)); }

    /// <summary>
    /// Steps dt at a time and checks done after each step, never before the first. For example, 1.6
    /// s at 0.02 gives about 80 steps. It returns false on timeout so the caller can assert.
    /// </summary>
    static bool Until(Func<bool> done, float seconds, float dt = 0.02f)
    {
        for (float t = 0; t < seconds; t += dt) { EngineLoop.Step(dt); if (done()) return true; }
        return false;
    }

    /// <summary>
    /// The object is deactivated right after creation, so components added later stay idle until
    /// the test activates it. Parenting with worldPositionStays false keeps it at the parent's
    /// origin.
    /// </summary>
    static GameObject Inactive(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void MonsterChasesShootsTakesHitsAndComesBackInDungeon()
    {
        // Game type "0" is the dungeon case.
        Fight("0");
        var go = Spawn("Monster", 8);
        var m = go.GetComponent<Monster>();
        Assert.Equal("Monster", go.name);
        // Right after spawning, the monster already has the player as its destination and is
        // running.
        Assert.Equal(player.transform.position, m.nav.destination);
        Assert.True(m.ani.GetBool("Run"));
        Assert.False(m.ui.activeSelf);
        // Waits for the monster's shell; its gongji equals the monster's attack of 20.
        Assert.True(Until(() => GameObject.Find("PaoDan"), 1.6f));
        Assert.Equal(20, GameObject.Find("PaoDan").GetComponent<PaoDan>().gongji);
        player.SendMessage("OnTriggerEnter", GameObject.Find("PaoDan").GetComponent<Collider>());
        Assert.Equal(100 - (20 - 5), player.GetComponent<PlayerMove>().hp);

        // The monster gets OnBecameVisible first. After a PTGJ hit, its UI shows 60 of 100 hp and
        // the damage text "40" (50 - 10).
        go.SendMessage("OnBecameVisible");
        Hit(go, "OnTriggerStay", "PTGJ");
        EngineLoop.Step();
        Assert.True(m.ui.activeSelf);
        Assert.Equal(60, m.ui.transform.GetChild(1).GetComponent<Slider>().value);
        Assert.Equal("40", m.ui.GetComponentInChildren<Text>().text);

        // PTGJXZ deals its damage twice, 2 × 40 = 80, which is more than the 60 left. The kill
        // counts once in glCount and starts the Die animation.
        Hit(go, "OnTriggerEnter", "PTGJXZ");
        EngineLoop.Step();
        Assert.Equal(1, mc.glCount);
        Assert.True(m.ani.GetBool("Die"));
        // After 2.1 s the dead monster is destroyed and a new "Monster" exists with full hp,
        // already moving, left of x 8.
        EngineLoop.Advance(2.1f);
        Assert.False(go);
        var back = GameObject.Find("Monster");
        Assert.Equal(100, back.GetComponent<Monster>().hp);
        Assert.True(back.GetComponent<NavMeshAgent>().speed > 0 && back.transform.position.x < 8);
    }

    // Out of reach (15, or 150 while the Boss is out) a dungeon monster walks home, a raid monster to ChuKou.
    [Theory]
    [InlineData("0", false, 20)]
    [InlineData("1", false, 40)]
    [InlineData("1", true, 0)]
    public void MonsterOutOfReachGoesHomeOrToTheExit(string gameType, bool bossOut, float x)
    {
        Fight(gameType);
        // An object that is merely named "Boss" is enough for the monster to treat the Boss as
        // out.
        if (bossOut) new GameObject("Boss");
        var m = Spawn("Monster", 20).GetComponent<Monster>();
        // The monster is moved after spawning, so home stays at 20. At 25 from the player it is
        // beyond 15 but within 150. In dungeon mode it goes home, in a raid it goes to ChuKou at
        // 40, and with the Boss out it chases the player at 0.
        m.transform.position = new Vector3(25, 0, 0);
        EngineLoop.Step();
        Assert.Equal(new Vector3(x, 0, 0), m.nav.destination);
    }

    // The roll is 0..1000: at most the hidden chance gives the creature, else at most both chances the gold.
    [Theory]
    [InlineData(8101, "1000", "1000", "[获取妖灵]acc|狐")]
    [InlineData(8102, "-1", "1001", "[获取金币]acc|300")]
    [InlineData(8103, "-1", "0", null)]
    public void ThirtyKillsInRaidSendTheRewardsTheChancesSayAndBringTheBoss(int port, string hidden, string gold, string reward)
    {
        // Each case uses its own port so the hosts don't clash.
        using var server = new Peer();
        using var me = Peer.Own();
        server.Host(port);
        EasyNetwork.EZN.Join(port, "127.0.0.1");
        Assert.True(Peer.Until(() => me.CurrentId == 1, server, me));
        // ClientControl is disabled before its object is activated, so it exists as a component
        // without running its own updates.
        var scripts = Inactive("ScriptsControl");
        scripts.AddComponent<ClientControl>().enabled = false;
        scripts.SetActive(true);
        // Monster hp 1 makes every hit a kill.
        Fight("1", 50, 1);
        OnTimePlayer.zhanghao = "acc";
        // Hidden "1000" always gives the creature. Hidden "-1" with gold "1001" always gives gold.
        // The last case expects nothing sent.
        ClientControl.fbmsg.yincangjianglibaolv = hidden;
        ClientControl.fbmsg.jianglibaolv = gold;
        // Both start inactive so their activation can be observed.
        mc.tishi = Inactive("tishi");
        mc.Boss = Inactive("Boss");
        for (int i = 0; i < 30; i++)
        {
            // Checked before each kill, so the Boss stays hidden through the first 29 kills.
            Assert.False(mc.Boss.activeSelf);
            Hit(Spawn("Monster", 20), "OnTriggerEnter", "PTGJXZ");
        }
        EngineLoop.Step();
        Assert.Equal(30, mc.glCount);
        Assert.True(mc.Boss.activeSelf && mc.tishi.activeSelf);
        // After waiting for the expected 30 messages, the short Wait catches any extras, so the
        // comparison checks the exact count.
        if (reward != null) Assert.True(Peer.Until(() => server.Received.Count >= 30, server, me));
        Peer.Wait(0.2, server, me);
        Assert.Equal(Enumerable.Repeat(reward, reward == null ? 0 : 30), server.Received.Select(r => (string)r.msg));

        var last = Spawn("Monster", 30);
        // A collider named ChuKou makes the monster count as having reached the exit and removes
        // it.
        Hit(last, "OnTriggerEnter", "ChuKou");
        EngineLoop.Step();
        Assert.Equal(1, mc.tongGuanMonsterCount);
        Assert.False(last);
    }

    /// <summary>
    /// The Boss is built inactive so nav, animator and skill objects are all set before it starts.
    /// It is then activated at x 10 and stepped once.
    /// </summary>
    GameObject MakeBoss(out Boss boss)
    {
        var go = new GameObject("Boss");
        go.SetActive(false);
        go.AddComponent<GamePlayerInfo>();
        boss = go.AddComponent<Boss>();
        boss.nav = go.AddComponent<NavMeshAgent>();
        boss.ani = go.AddComponent<Animator>();
        boss.att1TX = Inactive("att1TX", go);
        boss.Att2Obj = Inactive("Att2", go);
        boss.Att2Obj.AddComponent<ParticleSystem>();
        boss.Att2Obj.AddComponent<BossAtt2>();
        go.transform.position = new Vector3(10, 0, 0);
        go.SetActive(true);
        EngineLoop.Step();
        return go;
    }

    [Fact]
    public void BossChasesCastsBothSkillsAndItsDeathShowsTheWinPanel()
    {
        Fight("0");
        var pm = player.GetComponent<PlayerMove>();
        pm.win = Inactive("win");
        var go = MakeBoss(out Boss boss);
        Assert.Equal(player.transform.position, boss.nav.destination);
        Assert.True(boss.ani.GetBool("Walk"));

        // The first skill shows att1TX within 12 s and leaves att1Obj set; jinengTime turns true
        // within a further 2.1 s.
        Assert.True(Until(() => boss.att1TX.activeSelf, 12));
        Assert.NotNull(boss.att1Obj);
        Assert.True(Until(() => boss.jinengTime, 2.1f));
        // The Boss's trigger costs 100 - (25 - 5) × 3 = 40 remaining hp.
        go.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal(100 - (25 - 5) * 3, pm.hp);

        Assert.True(Until(() => boss.Att2Obj.activeSelf, 20));
        // The second skill's particles take 30 - 5 = 25 more, leaving 15.
        boss.Att2Obj.SendMessage("OnParticleCollision", player);
        Assert.Equal(40 - (30 - 5), pm.hp);

        // Three PTGJXZ hits do 3 × 2 × 40 = 240, more than the Boss's 200 hp. The win panel shows
        // and time stops.
        for (int i = 0; i < 3; i++) Hit(go, "OnTriggerEnter", "PTGJXZ");
        EngineLoop.Step();
        Assert.True(pm.win.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    // The win panel's button: back to scene "Game", whose LoadMessage sends the clear reward (jiangli × 5) and the legion's tenth.
    [Fact]
    public void BossDeathThenBackSendsTheClearRewardFromTheMainScreen()
    {
        using var server = new Peer();
        using var me = Peer.Own();
        // Port 8104 keeps this host apart from the reward theory's ports.
        server.Host(8104);
        EasyNetwork.EZN.Join(8104, "127.0.0.1");
        Assert.True(Peer.Until(() => me.CurrentId == 1, server, me));
        var scripts = Inactive("ScriptsControl");
        scripts.AddComponent<ClientControl>().enabled = false;
        scripts.AddComponent<GameGift>();
        scripts.SetActive(true);
        Fight("0");
        OnTimePlayer.zhanghao = "acc";
        // Legion, level and creature list are filled for the main scene's use after the return.
        OnTimePlayer.juntuan = new JunTuanInfo { juntuanName = "L" };
        OnTimePlayer._player = new PlayerInfo { dengji = "1" };
        OnTimePlayer._yaoling = new System.Collections.Generic.List<YaoLing>();
        // The expected messages are jiangli 250 × 5 = 1250 gold and a tenth of that, 125, as
        // legion contribution.
        ClientControl.fbmsg.jiangli = "250";
        var pm = player.GetComponent<PlayerMove>();
        pm.win = Inactive("win");
        var go = MakeBoss(out _);
        for (int i = 0; i < 3; i++) Hit(go, "OnTriggerEnter", "PTGJXZ");
        EngineLoop.Step();
        pm.BackGame();
        Assert.Equal("Game", SceneManager.lastLoaded);
        EngineLoop.Step(); // the fight scene goes
        // LoadMessage is attached as the main scene's controller; the 2.1 s advance lets its sends
        // happen.
        On<LoadMessage>("GameControl");
        EngineLoop.Advance(2.1f);
        // The count must equal 2, so each of the two messages must arrive exactly once.
        Assert.True(Peer.Until(() => server.Received.Count(r => (string)r.msg == "[获取金币]acc|1250" || (string)r.msg == "[增加军团贡献]acc|L|125") == 2, server, me));
    }

    [Fact]
    public void DragonThrowsRocksRoarsSlowAndCountsDamageDealt()
    {
        Fight("0");
        // jushouHP is given a value before the dragon starts.
        OnTimePlayer.juntuan = new JunTuanInfo { jushouHP = 1000 };
        var go = new GameObject("JuLong");
        go.SetActive(false);
        go.AddComponent<GamePlayerInfo>().gongJi = 30;
        go.GetComponent<GamePlayerInfo>().fangYu = 10;
        var d = go.AddComponent<JuLong>();
        d.nav = go.AddComponent<NavMeshAgent>();
        // The dragon needs a spawned BossUI prefab as its UI.
        d.ui = Spawn("BossUI", 0);
        d.longYunShi = Inactive("rock");
        d.longYunShi.AddComponent<LongYun>();
        d.longYunShi.AddComponent<SphereCollider>();
        go.SetActive(true);
        // The first rock appears within 0.2 s with gongji 45, which is 1.5 × the dragon's attack
        // of 30.
        Assert.True(Until(() => GameObject.Find("LongYun"), 0.2f));
        Assert.Equal(45, GameObject.Find("LongYun").GetComponent<LongYun>().gongji);
        var rock = GameObject.Find("LongYun").GetComponent<Collider>();
        // The first hit costs 45 - 5 = 40. Raising defence to 50 makes the second hit's damage
        // negative, so it costs the minimum of 1, leaving 59.
        player.SendMessage("OnTriggerEnter", rock);
        ClientControl.playerInfo.fangYu = 50;
        player.SendMessage("OnTriggerEnter", rock);
        Assert.Equal(100 - (45 - 5) - 1, player.GetComponent<PlayerMove>().hp);

        // PTGJ deals 50 - 10 = 40, which MonsterControl.shuchu records as damage dealt.
        Hit(go, "OnTriggerStay", "PTGJ");
        EngineLoop.Step();
        Assert.Equal(40, MonsterControl.shuchu);

        // Each roar's message starts with "远古巨龙" and takes the speed from 1 to 0.2, then to 0.04.
        // Clearing msg each round lets the next roar be detected.
        foreach (float speed in new[] { 0.2f, 0.04f })
        {
            TiShi.msg = "";
            Assert.True(Until(() => TiShi.msg.StartsWith("远古巨龙"), 15, 0.05f));
            Assert.Equal(speed, PlayerMove.speedValue, 4);
        }
    }

    [Fact]
    public void JuFengAimsWhileHeldCastsOnReleaseAndLocksTheStickWhileCooling()
    {
        Fight("0");
        var s = player.AddComponent<Att_JuFeng>();
        s.CD = 5;
        s._joyStick = Make<ETCJoystick>("stick");
        s.look = Inactive("look", player);
        s.model = Inactive("model");
        s.model.AddComponent<JuFeng>();
        s._audio = Inactive("audio");
        s._cdTimeTxt = Make<Text>("cd");

        // Holding the stick right shows the aiming marker turned to yaw 90.
        s._joyStick.axisX.axisValue = 1;
        EngineLoop.Step();
        Assert.True(s.look.activeSelf);
        Assert.Equal(90, s.look.transform.eulerAngles.y, 1);

        s._joyStick.axisX.axisValue = 0;
        // Releasing with the stick centred casts: the whirlwind and a sound clone appear, the
        // stick locks, and the CD text reads "5.0".
        s.TouchUp();
        EngineLoop.Step();
        Assert.False(s.look.activeSelf);
        Assert.NotNull(GameObject.Find("JuFeng"));
        Assert.NotNull(GameObject.Find("audio(Clone)"));
        Assert.False(s._joyStick.activated);
        Assert.Equal("5.0", s._cdTimeTxt.text);
        // The stick unlocks within the 5 s CD, and the CD text is then hidden.
        Assert.True(Until(() => s._joyStick.activated, 5.1f));
        Assert.False(s._cdTimeTxt.gameObject.activeSelf);
    }

    [Fact]
    public void YouMingJuFengReleaseEndsTheWhirlwindAndLocksTheStickWhileCooling()
    {
        Fight("0");
        var s = player.AddComponent<Att_YouMingJuFeng>();
        s.CD = 5;
        s._joyStick = Make<ETCJoystick>("stick");
        s.model = Inactive("model");
        s._cdTimeTxt = Make<Text>("cd");
        EngineLoop.Step();
        // The whirlwind exists only between press and release; release also locks the stick for
        // the 5 s CD.
        s.TouchDown();
        Assert.NotNull(GameObject.Find("JuFeng"));
        s.TouchUp();
        EngineLoop.Step();
        Assert.Null(GameObject.Find("JuFeng"));
        Assert.False(s._joyStick.activated);
        Assert.Equal("5.0", s._cdTimeTxt.text);
        Assert.True(Until(() => s._joyStick.activated, 5.1f));
    }

    // The whirlwind holds a monster (its agent off) while it stays inside; out of it, the monster moves again.
    [Fact]
    public void WhirlwindHoldsAMonsterWhileItStaysInside()
    {
        Fight("0");
        var go = Spawn("Monster", 8);
        var jf = Make<SphereCollider>("JuFeng");
        // While the JuFeng collider stays, the monster's agent is off; OnTriggerExit turns it back
        // on.
        go.SendMessage("OnTriggerStay", jf);
        EngineLoop.Step();
        Assert.False(go.GetComponent<Monster>().nav.enabled);
        go.SendMessage("OnTriggerExit", jf);
        EngineLoop.Step();
        Assert.True(go.GetComponent<Monster>().nav.enabled);
    }

    [Fact]
    public void BiHaiQingTianShowsItsTextAndSwapsToLifeStealForCDMinusDuration()
    {
        Fight("0");
        var s = player.AddComponent<Att_BiHaiQingTian>();
        s.CD = 3;
        s.chixuSJ = 2;
        s.jinengTxt = "碧海";
        s.ptgj = new GameObject("ptgj");
        s.hxgj = new GameObject("hxgj");
        s.anniu = Make<Button>("btn");
        s.cavnasUI = new GameObject("Canvas");
        s._audio = Inactive("audio");
        s._cdTimeTxt = Make<Text>("cd");
        EngineLoop.Step();
        // The press shows jinengTxt on the canvas, swaps ptgj for hxgj and disables the button.
        s.TouchDown();
        EngineLoop.Step();
        Assert.Equal("碧海", s.cavnasUI.GetComponentInChildren<Text>().text);
        Assert.True(s.hxgj.activeSelf && !s.ptgj.activeSelf && !s.anniu.interactable);
        // After CD minus duration (3 - 2 = 1 s), normal attack is back but the button is still
        // disabled; by 3.1 s it works again.
        EngineLoop.Advance(1.1f);
        Assert.True(s.ptgj.activeSelf && !s.hxgj.activeSelf && !s.anniu.interactable);
        EngineLoop.Advance(2);
        Assert.True(s.anniu.interactable);
    }

    [Fact]
    public void TianMiGJSpendsItsChargesThenRefusesUntilOneReturnsFourSecondsLater()
    {
        Fight("0");
        var s = player.AddComponent<Att_TianMiGJ>();
        s.jinengTuBiao = Make<Image>("icon");
        s.sps = new[] { new Sprite(), new Sprite() };
        s.model = Inactive("m0");
        s.model1 = Inactive("m1");
        s.jnText = Make<Text>("jn");
        s.n1 = new GameObject(); s.n2 = new GameObject(); s.n3 = new GameObject();
        s.n4 = new GameObject(); s.n5 = new GameObject(); s.n6 = new GameObject();
        EngineLoop.Step();
        var body = player.GetComponent<Rigidbody>();
        int uses = 0;
        // Calls TouchUp until the body's z velocity stops changing, which counts the uses that had
        // an effect.
        for (float v = 0; ; uses++)
        {
            s.TouchUp();
            if (body.velocity.z == v) break;
            v = body.velocity.z;
        }
        // Five uses empty the charges. The next charge returns between 3.9 and 4.1 s, and only n1
        // lights up.
        Assert.Equal(5, uses);
        Assert.Equal(0, s.sfCount);
        Assert.NotNull(GameObject.Find("TangXin1"));
        EngineLoop.Advance(3.9f);
        Assert.Equal(0, s.sfCount);
        EngineLoop.Advance(0.2f);
        Assert.Equal(1, s.sfCount);
        Assert.True(s.n1.activeSelf && !s.n2.activeSelf);
    }

    [Theory]
    [InlineData(50, 50, 54)]
    [InlineData(12, 50, 51)]
    [InlineData(50, 98, 100)]
    public void HealingOrbFromLifeStealDriftsToThePlayerAndHealsAtLeastOneUpToFull(int gongJi, int hp, int healed)
    {
        Fight("0", gongJi);
        var m = Spawn("Monster", 8);
        var pm = player.GetComponent<PlayerMove>();
        pm.hp = hp;
        // The life-steal hit drops a huixue orb, which must reach 0.5 above the player within 1 s.
        Hit(m, "OnTriggerStay", "PTGJHX");
        EngineLoop.Step();
        var orb = GameObject.Find("huixue(Clone)");
        Assert.True(Until(() => orb.transform.position == player.transform.position + new Vector3(0, 0.5f, 0), 1));
        orb.SendMessage("OnTriggerStay", player.GetComponent<Collider>());
        EngineLoop.Step();
        Assert.Equal(healed, pm.hp);
        // Touching the player heals and destroys the orb.
        Assert.False(orb);
    }

    [Fact]
    public void LieYanMarkerFollowsTheStickAndReleaseSendsAHundredXMQ()
    {
        Fight("0");
        var s = player.AddComponent<Att_LieYan>();
        s.CD = 5;
        s._joyStick = Make<ETCJoystick>("stick");
        s._cdTimeTxt = Make<Text>("cd");
        s.model = Inactive("ly");
        s.model.AddComponent<LYControl>();
        // Six inactive children tagged "ly" are given to the LieYan model.
        for (int i = 0; i < 6; i++) Inactive("c" + i, s.model).tag = "ly";
        EngineLoop.Step();
        s.TouchDown();
        // Pushing the stick forward puts the marker at z 7.
        s._joyStick.axisY.axisValue = 1;
        EngineLoop.Step();
        Assert.Equal(new Vector3(0, 0.5f, 7), s.look.transform.position);
        s.TouchUp();
        var seen = new System.Collections.Generic.HashSet<GameObject>();
        // Gathers every active "ly"-tagged object at each step until the marker is destroyed; 100
        // distinct ones, all named XMQ, must have appeared.
        Until(() => { seen.UnionWith(GameObject.FindGameObjectsWithTag("ly")); return !s.look; }, 6);
        Assert.Equal(100, seen.Count);
        Assert.All(seen, g => Assert.Equal("XMQ", g.name));
    }

    [Fact]
    public void FireballIgnoresItsCasterAndTriggersThenPushesBodiesRoundItAndExplodes()
    {
        Fight("0");
        var ball = Make<SphereCollider>("ball");
        var f = ball.gameObject.AddComponent<Fireball>();
        f.Owner = player;
        f.explotion = new GameObject("boom");
        var near = Make<Rigidbody>("near");
        near.transform.position = new Vector3(1, 0, 0);
        var hit = near.gameObject.AddComponent<BoxCollider>();
        EngineLoop.Step();
        // The caster's own collider and a trigger are both ignored, so the ball survives both.
        ball.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        hit.isTrigger = true;
        ball.SendMessage("OnTriggerEnter", hit);
        EngineLoop.Step();
        Assert.True(ball);
        hit.isTrigger = false;
        // A solid collider destroys the ball, pushes the body at x 1 away along +x and clones the
        // explosion.
        ball.SendMessage("OnTriggerEnter", hit);
        EngineLoop.Step();
        Assert.False(ball);
        Assert.True(near.velocity.x > 0);
        Assert.NotNull(GameObject.Find("boom(Clone)"));
    }

    [Fact]
    public void LoadPlayerBringsTheCreatureThreeSecondsIn()
    {
        Fight("0");
        // zhongzu picks the prefab "狐_Player", which appears between 2.9 and 3.1 s; the loader
        // then removes itself.
        ClientControl.playerInfo.zhongzu = "狐";
        Make<LoadPlayer>("load");
        EngineLoop.Advance(2.9f);
        Assert.Null(GameObject.Find("狐_Player(Clone)"));
        EngineLoop.Advance(0.2f);
        Assert.NotNull(GameObject.Find("狐_Player(Clone)"));
        Assert.Null(GameObject.Find("load"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void XYLTalksOnATouchNotOverTheUI(bool overUI)
    {
        var x = Make<XYLMsg>("xyl");
        // Finger 3 counts as over the UI only in the true case; the touch then must not produce a
        // TiShi message.
        if (overUI) UnityEngine.EventSystems.EventSystem.pointersOverUI.Add(3);
        Input.AddTouch(new Touch { fingerId = 3 });
        // Posting runs OnMouseDown inside the loop's step, while the touch is present.
        EngineLoop.Post(() => x.SendMessage("OnMouseDown"));
        EngineLoop.Step();
        // pointersOverUI is static, so it is cleared for later tests.
        UnityEngine.EventSystems.EventSystem.pointersOverUI.Clear();
        Assert.Equal(overUI, TiShi.msg == "");
    }

    // Each skill's damage: attack (times its factor) minus defence 10, at least 1; PTGJXZ takes it twice.
    [Theory]
    [InlineData("Monster", "PTGJ", 50, 40)]
    [InlineData("Monster", "PTGJ", 8, 1)]
    [InlineData("Monster", "PTGJXZ", 8, 2)]
    [InlineData("Monster", "PTGJXZ", 50, 80)]
    [InlineData("Monster", "XMQ", 8, 6)]
    [InlineData("Monster", "TangXin1", 4, 1)]
    [InlineData("Monster", "TangXin2", 4, 6)]
    [InlineData("Monster", "JuFeng", 50, 40)]
    [InlineData("Monster", "NQ", 2, 1)]
    [InlineData("Boss", "PTGJ", 8, 1)]
    [InlineData("Boss", "TangXin2", 50, 190)]
    [InlineData("Boss", "NQ", 50, 40)]
    public void SkillDamageIsAttackMinusDefenceAtLeastOne(string target, string skill, int gongJi, int loss)
    {
        // Game type "1" is the raid mode.
        Fight("1", gongJi);
        Boss boss = null;
        var go = target == "Boss" ? MakeBoss(out boss) : Spawn("Monster", 20);
        Func<int> hp = () => boss != null ? boss.hp : go.GetComponent<Monster>().hp;
        int before = hp();
        // PTGJXZ and XMQ are sent as entries; every other skill is sent as stays.
        string message = skill == "PTGJXZ" || skill == "XMQ" ? "OnTriggerEnter" : "OnTriggerStay";
        var col = Make<SphereCollider>(skill);
        // JuFeng and NQ get 16 stepped stays, yet the expected loss at 50 is 40, the damage of one
        // hit.
        for (int i = skill == "JuFeng" || skill == "NQ" ? 16 : 1; i > 0; i--) { EngineLoop.Step(); go.SendMessage(message, col); }
        Assert.Equal(loss, before - hp());
    }
}
