/*
 * Each copy's events are wired by compiled expression delegates. For every public EZN event, the
 * constructor builds a handler with that event's signature that boxes its arguments and calls
 * Record with the event name minus its first two characters. All access to the copy goes through
 * reflection by type name (Type, Call, Get), and Step runs one 0.02 s EngineLoop frame inside this
 * copy's contextual reflection. Until steps the given peers in turn, every 2 ms, until the
 * condition holds. The Own case uses a null context, so it works on the test's already loaded
 * assemblies and never unloads them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;

/// <summary>Test helper: another EasyNetwork peer in this process, a second copy of the game's assemblies with its own
/// static state and frame loop (Peer.Own() drives and records the test's own copy instead). Events holds every EZN event
/// as "Name args", Received every (message, sender id) of EZN.OnMessageReceived.</summary>
public sealed class Peer : IDisposable
{
    /// <summary>
    /// Only these assemblies are loaded fresh from the test's base directory. Every other name
    /// returns null and falls back to the default context, so framework and test types stay shared.
    /// </summary>
    static readonly string[] copied = { "Game", "UnityEngine", "ETCJoystick", "LitJson" };
    readonly AssemblyLoadContext alc;
    readonly Assembly game, unity;
    readonly List<(EventInfo e, Delegate d)> hooks = new List<(EventInfo, Delegate)>();
    public readonly List<string> Events = new List<string>();
    public readonly List<(object msg, int senderId)> Received = new List<(object, int)>();

    class Copy : AssemblyLoadContext
    {
        /// <summary>
        /// A collectible context is required for Unload in Dispose.
        /// </summary>
        public Copy() : base(true) { }
        protected override Assembly Load(AssemblyName n) =>
            copied.Contains(n.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, n.Name + ".dll")) : null;
    }

    public Peer() : this(new Copy()) { }
    Peer(AssemblyLoadContext alc)
    {
        this.alc = alc;
        game = alc == null ? typeof(EasyNetwork.EZN).Assembly : alc.LoadFromAssemblyName(new AssemblyName("Game"));
        unity = alc == null ? typeof(UnityEngine.EngineLoop).Assembly : alc.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
        foreach (var e in Type("EasyNetwork.EZN").GetEvents())
        {
            // One typed parameter is built per argument of the event's Invoke, so the handler
            // matches any EZN event signature.
            var ps = e.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            var body = Expression.Call(Expression.Constant(this), typeof(Peer).GetMethod(nameof(Record), BindingFlags.Instance | BindingFlags.NonPublic),
                Expression.Constant(e.Name.Substring(2)), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            var d = Expression.Lambda(e.EventHandlerType, body, ps).Compile();
            // The events are static, so the handler is attached with a null target.
            e.AddEventHandler(null, d);
            // The event and delegate pairs are kept so Dispose can detach exactly these handlers.
            hooks.Add((e, d));
        }
    }

    public static Peer Own() => new Peer((AssemblyLoadContext)null);

    void Record(string name, object[] args)
    {
        Events.Add(string.Join(" ", new[] { name }.Concat(args.Select(a => "" + a))));
        // MessageReceived passes the message first and the sender id second.
        if (name == "MessageReceived") Received.Add((args[0], (int)args[1]));
    }

    /// <summary>
    /// The game assembly is searched first. The UnityEngine lookup throws if the type is missing
    /// there too.
    /// </summary>
    public Type Type(string name) => game.GetType(name) ?? unity.GetType(name, true);

    /// <summary>
    /// Only static members are reached, public or not, which matches EZN's static API.
    /// </summary>
    public object Call(string type, string method, params object[] args) =>
        Type(type).InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, null, args);

    public object Get(string type, string member) =>
        Type(type).InvokeMember(member, BindingFlags.GetField | BindingFlags.GetProperty | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, null, null);

    public object Ezn(string method, params object[] args) => Call("EasyNetwork.EZN", method, args);
    public void Host(int port) => Ezn("Host", port);
    public void Join(int port) => Ezn("Join", port, "127.0.0.1");
    public void Send(object obj, int connectionId) => Ezn("Send", obj, connectionId);
    public void Send(object obj, uint protocol) => Ezn("Send", obj, protocol);
    public int CurrentId => (int)Get("EasyNetwork.EZN", "CurrentId");

    /// <summary>One frame of this peer's loop (its handlers run here).</summary>
    public void Step()
    {
        // The contextual scope makes name-based type lookups during the frame resolve in this
        // peer's copy. Own uses the default context.
        using (( alc ?? AssemblyLoadContext.Default).EnterContextualReflection()) Call("UnityEngine.EngineLoop", "Step", 0.02f);
    }

    /// <summary>Steps the peers' loops until done() holds; false after the time runs out.</summary>
    public static bool Until(Func<bool> done, params Peer[] peers) => Until(done, 10, peers);
    /// <summary>
    /// The condition never holds, so this always steps the peers for the whole period.
    /// </summary>
    public static void Wait(double seconds, params Peer[] peers) => Until(() => false, seconds, peers);
    static bool Until(Func<bool> done, double seconds, Peer[] peers)
    {
        // The condition is checked before any stepping, so a condition that is already true
        // returns at once.
        for (var clock = Stopwatch.StartNew(); !done(); Thread.Sleep(2))
        {
            // After the time is used up the result is false and no more frames run. Until defaults
            // to 10 s.
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            foreach (var p in peers) p.Step();
        }
        return true;
    }

    /// <summary>Stops its network and lets its copy go.</summary>
    public void Dispose()
    {
        Ezn("Stop");
        foreach (var (e, d) in hooks) e.RemoveEventHandler(null, d);
        // Own has no context of its own, so nothing is unloaded for it.
        if (alc != null) alc.Unload();
    }
}
