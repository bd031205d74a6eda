/*
 * Builds EasyNetwork's chat/counter and MMO demo scenes in code and plays them through EngineLoop,
 * with this process's own peer hosting and, where a test needs a second player, another peer whose
 * copy of the scene lives in a collectible AssemblyLoadContext. ChatRoom and MmoRoom create their
 * objects under an inactive root, assign the controllers' references, activate the root and run
 * one Step so that Start has run before they return. Second loads Tests again in a Copy context
 * and calls the same static builder there by name, so the remote scene holds that context's types
 * and is read through dynamic. Most MMO tests begin with Enter, which hosts as alice and waits
 * until her player is initialized; each test that opens a room passes its own port number.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>EasyNetwork's chat/counter room and MMO room, their scenes built as the scenes hold them.</summary>
public class DemoTests : SceneTest
{
    /// <summary>
    /// This process's own peer, disposed before the base teardown; second peers are disposed by
    /// their using declarations when each test ends, before Dispose runs.
    /// </summary>
    readonly Peer own = Peer.Own();

    public override void Dispose()
    {
        own.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// These fields must stay public: the second peer's copy is read through dynamic, which binds
    /// only to members accessible from here.
    /// </summary>
    public class Chat { public NetworkController Net; public MainMenuController Menu; public AttemptingMenuController Attempt; public GameScreenController Game; public CharacterCustomizeController Custom; public ChatBoxController Box; }
    public class Mmo { public NetworkController Net; public LoginController Login; public HeroCustomizeController Hero; public HeroCustomizeArmorController[] Gear; public MMOController Game; public EnvironmentController Env; public SelectorController Selector; public CameraController Cams; public ChatBoxController Box;
        /// <summary>
        /// Sorts the child names and joins them with commas, so two players give "alice,bob"
        /// whatever order they spawned in, and no children give "".
        /// </summary>
        public string Names(Transform t) { return string.Join(",", t.Cast<Transform>().Select(c => c.name).OrderBy(n => n)); } }

    class Copy : AssemblyLoadContext
    {
        /// <summary>
        /// Only these assemblies are loaded afresh from the output folder into the copy. Load
        /// returning null for any other name lets it resolve from the default context, so this copy
        /// shares it with the first peer.
        /// </summary>
        static readonly string[] names = { "Game", "UnityEngine", "ETCJoystick", "LitJson", "Tests", "System.Runtime.Serialization.Formatters" };
        /// <summary>
        /// true makes the context collectible.
        /// </summary>
        public Copy() : base(true) { }
        protected override Assembly Load(AssemblyName n) { return names.Contains(n.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, n.Name + ".dll")) : null; }
    }

    /// <summary>A second peer whose copy also holds this assembly, to build the same scene there, and its own serializer, so what it receives is of its own types.</summary>
    protected static Peer Second(string room, out dynamic scene, params object[] args)
    {
        var copy = new Copy();
        // The Peer is created around the copy through its non-public constructor, taking the first
        // one that reflection returns.
        var peer = (Peer)typeof(Peer).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0].Invoke(new object[] { copy });
        // Contextual reflection makes loads by name during the builder's call resolve in the copy;
        // the builder found here is the copy's own DemoTests.ChatRoom or MmoRoom, and args pass
        // through unchanged.
        using (copy.EnterContextualReflection())
            scene = copy.LoadFromAssemblyName(new AssemblyName("Tests")).GetType("DemoTests").GetMethod(room).Invoke(null, args);
        return peer;
    }

    /// <summary>
    /// Makes a named child of parent with the given active flag and adds T to it; with T =
    /// Transform it yields a plain named holder, as used for Players, Npcs and the armour pieces.
    /// </summary>
    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    static NetworkController Net(GameObject root)
    {
        var n = Add<NetworkController>("Network", root);
        n.console = Add<Text>("Console", root); n.usersL = Add<Text>("Users", root); n.statusL = Add<Text>("Status", root);
        return n;
    }

    static ChatBoxController Box(GameObject parent)
    {
        var b = Add<ChatBoxController>("ChatBox", parent);
        b.MessageIF = Add<InputField>("Message", b.gameObject);
        return b;
    }

    /// <summary>The chat/counter room: menu, attempting window, game screen with its chat box, customize window.</summary>
    public static Chat ChatRoom(string port)
    {
        // The root stays inactive while every reference below is assigned and is activated only at
        // the end.
        var root = new GameObject("Canvas"); root.SetActive(false);
        var c = new Chat { Net = Net(root) };
        c.Menu = Add<MainMenuController>("MainMenu", root);
        c.Menu.PortTF = Add<InputField>("Port", c.Menu.gameObject); c.Menu.PortTF.text = port;
        c.Menu.IpAddressTF = Add<InputField>("Ip", c.Menu.gameObject); c.Menu.IpAddressTF.text = "127.0.0.1";
        // The attempting window, game screen and customize window start inactive, so the main menu
        // is the one shown first.
        c.Attempt = Add<AttemptingMenuController>("Attempting", root, false);
        c.Game = Add<GameScreenController>("GameScreen", root, false);
        c.Custom = Add<CharacterCustomizeController>("Customize", root, false);
        c.Custom.UsernameTF = Add<InputField>("Username", c.Custom.gameObject);
        c.Box = Box(c.Game.gameObject);
        c.Game.counterL = Add<Text>("Counter", c.Game.gameObject);
        // The windows point at each other's transforms: the menu at the attempting window, the
        // attempting window and game screen back at the menu, and onward to the game screen and
        // customize window.
        c.Menu.attemptingWindow = c.Attempt.transform;
        c.Attempt.mainMenuWindow = c.Game.mainMenuWindow = c.Menu.transform;
        c.Attempt.gameScreenWindow = c.Game.transform;
        c.Game.characterCustomizeWindow = c.Custom.transform;
        root.SetActive(true);
        // EngineLoop.Step calls Start on every awoken, active and enabled script before Update, so
        // Start has run once this returns.
        EngineLoop.Step();
        return c;
    }

    static T Organic<T>(string name, GameObject parent) where T : OrganicObjectAdapter
    {
        var o = Add<T>(name, parent);
        Add<CapsuleCollider>("Body", o.gameObject);
        var anim = Add<Animation>("Render", o.gameObject);
        // Three named clips; after InflictDamage a test expects the Animation to be playing
        // "Wave".
        foreach (var clip in new[] { "Idle", "Walk", "Wave" }) anim.AddClip(new AnimationClip(), clip);
        // RenderObject is the child holding the Animation, and the AnimationController sits on
        // that same child.
        o.RenderObject = anim.transform;
        o.animationController = anim.gameObject.AddComponent<AnimationController>();
        o.animationController.characterAnimation = anim;
        return o;
    }

    static Transform[] Pieces(GameObject prefabs, string slot)
    {
        // Two pieces per slot, named slot + "0" and slot + "1"; equipping head piece 1 is
        // therefore expected to put a "Head1(Clone)" under the head slot.
        return new[] { Add<Transform>(slot + "0", prefabs), Add<Transform>(slot + "1", prefabs) };
    }

    /// <summary>
    /// The order matches the equipment slots, so Gear[3] is the HeadId controller that drives
    /// p.equipment[3].
    /// </summary>
    static readonly string[] gear = { "HandsId", "FeetId", "ChestId", "HeadId", "ShouldersId", "CapeId", "LeftHandId", "RightHandId" };

    /// <summary>The MMO room: environment, factories with their prefabs (under an inactive holder), cameras, login, hero customize, selector, chat.</summary>
    public static Mmo MmoRoom(string port, string user)
    {
        var root = new GameObject("Scene"); root.SetActive(false);
        var m = new Mmo { Net = Net(root) };
        var env = m.Env = Add<EnvironmentController>("Environment", root);
        env.players = Add<Transform>("Players", env.gameObject); env.npcs = Add<Transform>("Npcs", env.gameObject);
        env.objects = Add<Transform>("Objects", env.gameObject); env.temp = Add<Transform>("Temp", env.gameObject);
        env.LoginTransform = Add<Transform>("LoginView", env.gameObject);

        // The prefabs live under an inactive holder, so they are not activeInHierarchy and never
        // run. Scene.Clone copies each object's own active flag, so a copy placed under an active
        // parent is active.
        var pf = Add<Transform>("Prefabs", root, false).gameObject;
        var f = Add<NetworkTransformFactory>("Scripts", root);
        var human = Organic<PlayerController>("Human", pf);
        // Eight equipment slots under the render object, one per entry in gear.
        human.equipment = Enumerable.Range(0, 8).Select(i => Add<Transform>("Slot" + i, human.RenderObject.gameObject)).ToArray();
        f.humanPrefab = human.transform;
        var npc = Organic<NPCController>("Chicken", pf);
        npc.DefaultHP = 5;
        // _name is private, so it is set by reflection; "Chicken" is what the selector's details
        // text and the console's summon line are expected to show.
        typeof(NPCController).GetField("_name", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(npc, "Chicken");
        f.npcPrefabs = new[] { npc.transform };
        var bomb = Add<RadialDamageController>("Bomb", pf);
        // -1 has every bit set, so the mask takes in all layers; the mouse controller below gets
        // the same.
        bomb.layerMask = -1;
        f.networkObjectPrefabs = new[] { bomb.transform };
        var go = f.gameObject;
        var a = go.AddComponent<ArmorFactory>();
        a.Hands = Pieces(pf, "Hand"); a.Feets = Pieces(pf, "Feet"); a.Chests = Pieces(pf, "Chest"); a.Heads = Pieces(pf, "Head");
        a.Shoulders = Pieces(pf, "Shoulders"); a.Capes = Pieces(pf, "Cape"); a.LeftHands = Pieces(pf, "Left"); a.RightHands = Pieces(pf, "Right");
        var damage = Add<Transform>("DamageIcon", pf);
        Add<TextMesh>("Amount", damage.gameObject);
        // The message prefabs are the InfoIcon and the DamageIcon, whose first child holds the
        // TextMesh that a test reads as "100".
        go.AddComponent<MessageFactory>().Prefabs = new[] { Add<Transform>("InfoIcon", pf), damage };
        go.AddComponent<DamageController>();
        m.Game = go.AddComponent<MMOController>();
        go.AddComponent<KeyboardController>();
        go.AddComponent<MainPlayerController>();
        go.AddComponent<MouseController>().worldLayerMask = -1;

        m.Cams = Add<CameraController>("Cameras", root);
        // Cameras gets two children in this order: the inactive Main rig (child 0), with the
        // MainCamera-tagged eye under it, and the active Customize camera (child 1), which Cam
        // reads by index.
        var eye = Add<Camera>("Eye", Add<MainCameraController>("Main", m.Cams.gameObject, false).gameObject);
        eye.tag = "MainCamera";
        eye.transform.localPosition = new Vector3(0, 10, 0);
        Add<Camera>("Customize", m.Cams.gameObject);

        m.Login = Add<LoginController>("Login", root);
        m.Login.UsernameTF = Add<InputField>("Username", m.Login.gameObject); m.Login.UsernameTF.text = user;
        m.Login.PortTF = Add<InputField>("Port", m.Login.gameObject); m.Login.PortTF.text = port;
        m.Login.IpAddressTF = Add<InputField>("Ip", m.Login.gameObject); m.Login.IpAddressTF.text = "127.0.0.1";
        m.Hero = Add<HeroCustomizeController>("Hero", root, false);
        m.Login.attemptingWindow = m.Hero.transform;
        // Each armour controller's PropertyName is its slot's name from gear.
        m.Gear = gear.Select(n => { var g = Add<HeroCustomizeArmorController>(n, m.Hero.gameObject); g.PropertyName = n; return g; }).ToArray();
        m.Selector = Add<SelectorController>("Selector", root);
        m.Selector.detailsTextL = Add<Text>("Details", m.Selector.gameObject);
        m.Box = Box(root);
        root.SetActive(true);
        EngineLoop.Step();
        return m;
    }

    [Theory]
    [InlineData("42", NetworkMembers.Player)]
    [InlineData("NPC_0_1", NetworkMembers.NPC)]
    [InlineData("OBJ_0_3", NetworkMembers.Object)]
    [InlineData("Chicken", NetworkMembers.Generic)]
    public void IdKinds(string id, NetworkMembers kind)
    {
        Assert.Equal(kind, NetworkHelper.RetrieveIdType(id));
    }

    [Fact]
    public void NpcIdsCarryPrefabAndSpawnIndex()
    {
        // "NPC_2_15" carries prefab index 2 and spawn index 15.
        Assert.Equal(2, NetworkNPCFactory.RetrieveNPCIndex("NPC_2_15"));
        Assert.Equal(15, NetworkNPCFactory.RetrieveNPCSpawnIndex("NPC_2_15"));
    }

    [Theory]
    [InlineData(2, "L", 1)]
    [InlineData(2, "LR", 0)]
    [InlineData(3, "RRR", 0)]
    [InlineData(3, "RL", 0)]
    public void ArmourWrapsWithinMaxEquipment(int max, string presses, int expected)
    {
        var g = new GameObject("Hands").AddComponent<HeroCustomizeArmorController>();
        g.MaxEquipment = max;
        // L steps down and R steps up, wrapping within MaxEquipment: with max 3, "RRR" goes 0, 1,
        // 2, 0; with max 2, "L" wraps from 0 to 1.
        foreach (char p in presses) if (p == 'L') g.Left(); else g.Right();
        Assert.Equal(expected, g.PropertyValue);
    }

    [Fact]
    public void ConsoleShowsTheLastTenLinesNewestFirst()
    {
        var net = ChatRoom("9100").Net;
        for (int i = 1; i <= 12; i++) net.DisplayMessage("line " + i);
        var lines = net.console.text.Split('\n');
        Assert.Equal(10, lines.Length);
        Assert.Equal("line 12", lines[0]);
        Assert.Equal("line 3", lines[9]);
    }

    static bool Active(Component c) { return c.gameObject.activeSelf; }

    [Fact]
    public void ChatRoomCountsChatsAndNamesAcrossTwoPeers()
    {
        var c = ChatRoom("9110");
        dynamic d;
        // The second peer builds its own chat room on the same port, and d is that copy's Chat.
        using var b = Second("ChatRoom", out d, "9110");
        c.Menu.HostBT();
        Assert.True(Active(c.Attempt) && !Active(c.Menu));
        // HostBT shows the attempting window at once; after the connect it still shows 0.9 s later
        // and has given way to the game screen and customize window by 1.1 s.
        Assert.True(Peer.Until(() => own.Events.Contains("Connected"), own));
        EngineLoop.Advance(0.9f);
        Assert.True(Active(c.Attempt));
        EngineLoop.Advance(0.2f);
        Assert.True(Active(c.Game) && Active(c.Custom) && !Active(c.Attempt));
        d.Menu.JoinBT();
        Assert.True(Peer.Until(() => d.Game.gameObject.activeSelf, own, b));
        c.Game.IncrementBT();
        // Three increments, two from the host and one from the joiner, must give "Counter: 3" on
        // both sides.
        Peer.Wait(0.2, own, b);
        d.Game.IncrementBT();
        Peer.Wait(0.2, own, b);
        c.Game.IncrementBT();
        Assert.True(Peer.Until(() => c.Game.counterL.text == "Counter: 3" && d.Game.counterL.text == "Counter: 3", own, b));
        d.Custom.UsernameTF.text = "bob";
        d.Custom.OkBT();
        Assert.True(Peer.Until(() => !d.Custom.gameObject.activeSelf, own, b));
        d.Box.MessageIF.text = "hello";
        d.Box.SendBT();
        Assert.True(Peer.Until(() => c.Net.console.text == "bob said: hello", own, b));
        Assert.Equal("", d.Box.MessageIF.text);
        // The host keeps CurrentId 0 and the default username NA, while the joiner is 1 and took
        // bob from its customize window.
        Assert.Equal("CurrentId: 0, Username: NA", c.Net.statusL.text);
        Assert.Equal("CurrentId: 1, Username: bob", d.Net.statusL.text);
        Assert.Equal("Players\nNA\nbob\n", c.Net.usersL.text);
        // The host confirms with its Username field never filled, and EZN still reports NA.
        c.Custom.OkBT();
        Assert.True(Peer.Until(() => !Active(c.Custom), own, b));
        Assert.Equal("NA", EasyNetwork.EZN.GetCurrentProperty("Username"));
        // The host's DisconnectBT returns it to the menu at once, and the joiner must fall back to
        // its menu as well.
        c.Game.DisconnectBT();
        Assert.True(Active(c.Menu) && !Active(c.Game));
        Assert.True(Peer.Until(() => d.Menu.gameObject.activeSelf && !d.Game.gameObject.activeSelf, b));
    }

    [Fact]
    public void AttemptingReturnsToTheMenuOnFailureAndCancelEvenJustAfterConnecting()
    {
        var c = ChatRoom("9111");
        // Nothing is hosted on 9111 yet, so the join fails, the menu returns and the console holds
        // only "Failed to connect.".
        c.Menu.JoinBT();
        Assert.True(Active(c.Attempt) && !Active(c.Menu));
        Assert.True(Peer.Until(() => Active(c.Menu), own));
        Assert.Equal("Failed to connect.", c.Net.console.text);
        Assert.False(Active(c.Attempt));
        c.Menu.HostBT();
        // Cancelling right after HostBT returns to the menu at once.
        c.Attempt.CancelBT();
        Assert.True(Active(c.Menu) && !Active(c.Attempt));
        c.Menu.HostBT();
        Assert.True(Peer.Until(() => own.Events.Contains("Connected"), own));
        EngineLoop.Advance(0.3f);
        // Cancelling 0.3 s after the connect and then running 2 s more, well past the 1 s point
        // where the game screen opened in the two-peer test, must keep the menu and never open the
        // game screen or customize window.
        c.Attempt.CancelBT();
        EngineLoop.Advance(2);
        Assert.True(Active(c.Menu) && !Active(c.Game) && !Active(c.Custom));
    }

    [Theory]
    [InlineData("hi", true)]
    [InlineData("h", false)]
    [InlineData(" hi", false)]
    [InlineData("\thi", false)]
    [InlineData("\nhi", false)]
    public void ChatSendsTwoCharactersOrMoreNotStartingBlank(string text, bool sent)
    {
        var c = ChatRoom("9112");
        c.Menu.HostBT();
        Assert.True(Peer.Until(() => c.Box.isActiveAndEnabled, own));
        c.Box.MessageIF.text = text;
        // Return sends the field: "hi" is sent, while a single character or text starting with a
        // space, tab or newline is not; the field is emptied either way.
        Input.PressKey(KeyCode.Return);
        Peer.Wait(0.1, own);
        Assert.Equal(sent ? "NA said: " + text : "", c.Net.console.text);
        Assert.Equal("", c.Box.MessageIF.text);
    }

    /// <summary>
    /// True when child i of Cameras is active and the other child is not; 0 is the Main rig and 1
    /// the Customize camera.
    /// </summary>
    static bool Cam(Mmo m, int i) { return m.Cams.transform.GetChild(i).gameObject.activeSelf && !m.Cams.transform.GetChild(1 - i).gameObject.activeSelf; }

    /// <summary>Hosts the MMO room as alice and enters the world.</summary>
    Mmo Enter(string port, out PlayerController p)
    {
        var m = MmoRoom(port, "alice");
        // Hosting spawns alice's player under Players, and ContinueBT leaves the hero window; the
        // wait ends once her player is initialized.
        m.Login.HostBT();
        Assert.True(Peer.Until(() => m.Env.players.childCount == 1, own));
        var player = p = m.Env.players.GetChild(0).GetComponent<PlayerController>();
        m.Hero.ContinueBT();
        Assert.True(Peer.Until(() => player.Initialized, own));
        return m;
    }

    [Fact]
    public void HeroCustomizeDressesAndContinueEntersTheWorld()
    {
        var m = MmoRoom("9120", "alice");
        m.Login.HostBT();
        // HostBT switches to the hero window, hides the LoginView and shows the Customize camera.
        Assert.True(Active(m.Hero) && !Active(m.Login) && !m.Env.LoginTransform.gameObject.activeSelf && Cam(m, 1));
        Assert.Equal("alice", LoginController.Username);
        Assert.True(Peer.Until(() => m.Env.players.childCount == 1, own));
        var p = m.Env.players.GetChild(0).GetComponent<PlayerController>();
        Assert.Equal("alice", p.name);
        Assert.Contains("alice Logged in...", m.Net.console.text);
        // Gear[3] is HeadId; Left from 0 wraps to 1 among two pieces, so "Head1(Clone)" must
        // appear under slot 3.
        m.Gear[3].Left();
        Assert.True(Peer.Until(() => p.equipment[3].childCount == 1 && p.equipment[3].GetChild(0).name == "Head1(Clone)", own));
        m.Hero.ContinueBT();
        // ContinueBT switches to the Main camera and hides the hero window.
        Assert.True(Cam(m, 0) && !Active(m.Hero));
        Assert.True(Peer.Until(() => p.Initialized, own));
        Input.PressKey(KeyCode.W);
        Input.PressKey(KeyCode.D);
        Assert.True(Peer.Until(() => p.transform.position.z > 1, own));
        Assert.Equal(new Vector3(1000, 0, 1000), p.OrganicObjectInfoAggregate.TargetPosition);
        Input.ReleaseKey(KeyCode.W);
        Input.ReleaseKey(KeyCode.D);
        Peer.Wait(0.1, own);
        // After the keys are released and 0.1 s more, the Main rig sits exactly at the player's
        // position.
        Assert.Equal(p.transform.position, m.Cams.transform.GetChild(0).position);
        m.Box.MessageIF.text = "hi";
        m.Box.SendBT();
        // A chat line sent from the MMO box puts a copy of the InfoIcon under the player.
        Assert.True(Peer.Until(() => p.transform.Find("InfoIcon(Clone)") != null, own));
    }

    [Fact]
    public void SelectingTargetsAnNpcThatInflictDamageHits()
    {
        var m = Enter("9121", out var p);
        m.Game.AddChickenBT();
        Assert.True(Peer.Until(() => m.Env.npcs.childCount == 1, own));
        var npc = m.Env.npcs.GetChild(0).GetComponent<NPCController>();
        Assert.Equal("NPC_0_1", npc.name);
        Assert.Contains("Chicken has been summoned!", m.Net.console.text);
        // Waits for the NPC's ServerPropertyChange event carrying "_state: 3" and for the NPC to
        // stand more than 0.8 from the player before the click aims at it.
        Assert.True(Peer.Until(() => own.Events.Any(e => e.StartsWith("ServerPropertyChange NPC_0_1") && e.Contains("_state: 3"))
            && Vector3.Distance(npc.transform.position, p.transform.position) > 0.8f, own));
        // Clicking the NPC must select it: the details show its _name and the target id is set
        // both on the player and in EZN's current property.
        Input.Click(npc.transform.position);
        Assert.True(Peer.Until(() => m.Selector.detailsTextL.text == "Chicken", own));
        Assert.Equal("NPC_0_1", p.OrganicObjectInfoAggregate.TargetId);
        Assert.Equal("NPC_0_1", ((OrganicObjectInfo)EasyNetwork.EZN.GetCurrentProperty("OrganicObjectInfo")).TargetId);
        // InflictDamage must play the Wave clip, turn the NPC's target to "0" and leave a
        // DamageIcon copy in Temp whose first child reads "100".
        p.InflictDamage();
        Assert.True(Peer.Until(() => p.animationController.playing, own));
        Assert.Equal("Wave", p.RenderObject.GetComponent<Animation>().playing);
        Assert.True(Peer.Until(() => npc.OrganicObjectInfoAggregate.TargetId == "0", own));
        Assert.Equal("100", m.Env.temp.Find("DamageIcon(Clone)").GetChild(0).GetComponent<TextMesh>().text);
        // A click at (50, 0, 50) must clear the target and hide the details text.
        Input.Click(new Vector3(50, 0, 50));
        Assert.True(Peer.Until(() => p.OrganicObjectInfoAggregate.TargetId == "", own));
        Assert.False(Active(m.Selector.detailsTextL));
    }

    [Fact]
    public void AnNpcOnHighGroundRoamsAtItsHeight()
    {
        var m = Enter("9126", out var p);
        // The player is raised to height 10, and the NPC following it must aim at y 10.
        p.transform.position = new Vector3(0, 10, 0);
        m.Game.AddChickenBT();
        Assert.True(Peer.Until(() => m.Env.npcs.childCount == 1, own));
        var npc = m.Env.npcs.GetChild(0).GetComponent<NPCController>();
        Assert.True(Peer.Until(() => npc.State == NPCController.NPCState.FollowingTarget, own));
        Assert.Equal(10f, npc.OrganicObjectInfoAggregate.TargetPosition.y);
    }

    [Fact]
    public void DisconnectClearsTheEnvironmentAndFactories()
    {
        var m = Enter("9122", out var p);
        m.Game.AddChickenBT();
        m.Game.AddChickenBT();
        Assert.True(Peer.Until(() => m.Names(m.Env.npcs) == "NPC_0_1,NPC_0_2", own));
        // With a delay of 0, RunInvokes picks the call up on the next Step, since its time is
        // already due there, after Update and the posted actions.
        m.Game.Invoke("DisconnectBT", 0); // within a frame, as a click
        Peer.Wait(0.1, own);
        // Names gives "" for each empty holder, so the joined string is "" only when Players, Npcs
        // and Temp are all empty.
        Assert.Equal("", m.Names(m.Env.players) + m.Names(m.Env.npcs) + m.Names(m.Env.temp));
        // Neither factory may still know the NPC or player 0 after the disconnect.
        Assert.False(NetworkNPCFactory.ValidateNPC("NPC_0_1") || NetworkPlayerFactory.ValidatePlayer(0));
        Assert.True(Cam(m, 1));
        Assert.Contains("alice Logged out...", m.Net.console.text);
    }

    [Fact]
    public void MmoRoomAcrossTwoPeers()
    {
        var m = Enter("9123", out var p);
        m.Game.AddChickenBT();
        m.Env.npcs.GetChild(0).GetComponent<NPCController>().Speed = 0; // roams once, never arrives: shares no more changes
        Peer.Wait(0.1, own);
        dynamic d;
        // The second peer builds the MMO room as bob on the same port and joins the host below.
        using var b = Second("MmoRoom", out d, "9123", "bob");
        d.Login.JoinBT();
        Assert.True(Peer.Until(() => d.Names(d.Env.players) == "alice,bob", own, b));
        // The chicken summoned before bob joined must already appear on his side.
        Assert.Equal("NPC_0_1", d.Names(d.Env.npcs));
        d.Hero.ContinueBT();
        // Only after bob continues past the hero window does the host see him.
        Assert.True(Peer.Until(() => m.Names(m.Env.players) == "alice,bob", own, b));
        Input.PressKey(KeyCode.W);
        Assert.True(Peer.Until(() => d.Env.players.Find("alice").position.z > 1f && d.Env.temp.Find("Render").position.z > 0.5f, own, b));
        Input.ReleaseKey(KeyCode.W);
        d.Game.AddChickenBT();
        Assert.True(Peer.Until(() => m.Names(m.Env.npcs) == "NPC_0_1,NPC_0_2" && d.Names(d.Env.npcs) == "NPC_0_1,NPC_0_2", own, b));
        Assert.Contains("Chicken has been summoned!", (string)d.Net.console.text);
        Input.PressKey(KeyCode.T);
        // T on the host must bring the joiner a message naming NPC_0_2 and put a DamageIcon copy
        // in its Temp.
        Assert.True(Peer.Until(() => b.Received.Any(r => r.msg.ToString().Contains("NPC_0_2")) && d.Env.temp.Find("DamageIcon(Clone)") != null, own, b));
        Assert.Equal("0", NetworkPlayerFactory.RetrieveController(1).OrganicObjectInfoAggregate.TargetId);
        // The joiner disconnects: the host must drop back to one player and log bob out, and the
        // joiner's players must be emptied.
        b.Ezn("Disconnect");
        Assert.True(Peer.Until(() => m.Env.players.childCount == 1 && d.Env.players.childCount == 0, own, b));
        Assert.Contains("bob Logged out...", m.Net.console.text);
    }

    [Fact]
    public void FollowingAPlayerWhoLeavesRaisesNoError()
    {
        var m = Enter("9125", out var p);
        dynamic d;
        using var b = Second("MmoRoom", out d, "9125", "bob");
        d.Login.JoinBT();
        Input.PressKey(KeyCode.W);
        Assert.True(Peer.Until(() => m.Names(m.Env.players) == "alice,bob" && p.transform.position.z > 1, own, b));
        Input.ReleaseKey(KeyCode.W);
        // Clicking bob's position targets him by his id "1".
        Input.Click(m.Env.players.Find("bob").position);
        Assert.True(Peer.Until(() => p.OrganicObjectInfoAggregate.TargetId == "1", own, b));
        // bob leaves while alice is targeting him, and 0.1 s after his player is gone errors must
        // still be empty.
        b.Ezn("Disconnect");
        Assert.True(Peer.Until(() => m.Env.players.childCount == 1, own, b));
        Peer.Wait(0.1, own);
        Assert.Equal("", errors);
    }

    [Fact]
    public void HostLeavingClearsTheClientsWorldForGood()
    {
        var m = Enter("9124", out _);
        m.Game.AddChickenBT();
        Assert.True(Peer.Until(() => m.Env.npcs.childCount == 1, own));
        dynamic d;
        using var b = Second("MmoRoom", out d, "9124", "bob");
        d.Login.JoinBT();
        Assert.True(Peer.Until(() => d.Names(d.Env.npcs) == "NPC_0_1", own, b));
        Input.PressKey(KeyCode.T);
        Assert.True(Peer.Until(() => b.Received.Any(r => r.msg.ToString().Contains("NPC_0_1")), own, b));
        // Stopping the host's EasyNetwork must empty the joiner's players and NPCs, and the check
        // after 0.3 s more requires them to stay empty.
        EasyNetwork.EZN.Stop();
        Assert.True(Peer.Until(() => d.Env.players.childCount + d.Env.npcs.childCount == 0, b));
        Peer.Wait(0.3, b);
        Assert.Equal(0, d.Env.players.childCount + d.Env.npcs.childCount);
    }
}
