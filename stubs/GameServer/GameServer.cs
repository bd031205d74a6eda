// Plain stand-in of the game's server, not the real one: an EasyNetwork host on 7382 (the game's own EasyNetwork) that prints
// every message and answers only [注册] and [登录] from accounts kept in memory, a typed line "<connectionId> <text>" sends
// the text to that connection; and an HTTP server on 127.0.0.1:8080 and :8090 serving the folder www/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using EasyNetwork;
using LitJson;
using UnityEngine;

public static class GameServer
{
    static readonly Dictionary<string, string> accounts = new Dictionary<string, string>();

    public static void Main()
    {
        EZN.OnMessageReceived += Received;
        EZN.Host(7382);
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:8080/");
        http.Prefixes.Add("http://127.0.0.1:8090/");
        http.Start();
        new Thread(() => Serve(http)) { IsBackground = true }.Start();
        new Thread(ReadLines) { IsBackground = true }.Start();
        Console.WriteLine("game server stand-in: EasyNetwork host on 7382, HTTP on 127.0.0.1:8080 and :8090");
        EngineLoop.Run();
    }

    static void Received(object obj, int connectionId)
    {
        Console.WriteLine(connectionId + " " + obj);
        string s = obj as string ?? "";
        string[] p = s.Substring(s.IndexOf(']') + 1).Split('|');
        string pw;
        if (s.StartsWith("[注册]"))
            EZN.Send(accounts.TryAdd(p[0], p[1]) ? "[注册成功]注册成功！" : "[注册失败]账号已存在！", connectionId);
        if (s.StartsWith("[登录]"))
            EZN.Send(accounts.TryGetValue(p[0], out pw) && pw == p[1]
                ? "[登录成功]" + JsonMapper.ToJson(new PlayerInfo { nicheng = p[0], touxiang = "0", dengji = "1", jingyan = "0", jinbi = "0", lingshi = "0" }) + "|[]"
                : "[登录失败]账号或密码错误！", connectionId);
    }

    static void ReadLines()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            int id, space = line.IndexOf(' ');
            string text = space > 0 ? line.Substring(space + 1) : null;
            if (space > 0 && int.TryParse(line.Substring(0, space), out id)) EngineLoop.Post(() => EZN.Send(text, id));
            else Console.WriteLine("usage: <connectionId> <text>");
        }
    }

    static void Serve(HttpListener http)
    {
        string www = Path.Combine(AppContext.BaseDirectory, "www");
        while (true)
        {
            HttpListenerContext c = http.GetContext();
            string file = Path.Combine(www, Uri.UnescapeDataString(c.Request.Url.AbsolutePath).TrimStart('/'));
            Console.WriteLine("GET " + c.Request.Url);
            if (File.Exists(file)) { byte[] b = File.ReadAllBytes(file); c.Response.OutputStream.Write(b, 0, b.Length); }
            else c.Response.StatusCode = 404;
            c.Response.Close();
        }
    }
}
