using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: starts each test on an empty scene, and builds objects as a scene would hold them.</summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>Exceptions the engine logged during the test.</summary>
    protected string errors = "";
    void Log(string line) { if (line.StartsWith("Exception")) errors += line; }

    protected SceneTest()
    {
        Debug.logged += Log;
        EngineLoop.Reset();
        PlayerPrefs.path = Path.GetTempFileName();
        TiShi.msg = string.Empty;
    }

    public virtual void Dispose()
    {
        Debug.logged -= Log;
        EngineLoop.Reset();
        File.Delete(PlayerPrefs.path);
    }

    /// <summary>EZN's listener passes its events on to EZN's handlers (ClientControl's): take them back so Stop reaches no script.</summary>
    protected static void ReleaseHandedOnHandlers()
    {
        foreach (var e in typeof(EasyNetwork.EZNetworkListener).GetEvents())
            typeof(EasyNetwork.EZNetworkListener).GetField(e.Name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>As the scene holds a script: each unset GameObject, Transform or component field a child object named as
    /// the field (named by rename where given); GameObject fields (panels) start hidden unless panelsShown.</summary>
    protected static void FillFields(MonoBehaviour s, bool panelsShown = false, Func<string, string> rename = null)
    {
        foreach (var f in s.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
        {
            var t = f.FieldType == typeof(Transform) ? typeof(RectTransform) : f.FieldType;
            if (f.GetValue(s) != null || (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))) continue;
            var go = new GameObject(rename == null ? f.Name : rename(f.Name));
            go.transform.SetParent(s.transform, false);
            if (t == typeof(GameObject)) go.SetActive(panelsShown);
            f.SetValue(s, t == typeof(GameObject) ? go : (object)go.AddComponent(t));
        }
    }

    /// <summary>The scene's object for a script (found by name, or made): each unset UI field gets its own child, as in FillFields.</summary>
    protected static T On<T>(string name, bool panelsShown = false, Func<string, string> rename = null) where T : MonoBehaviour
    {
        var go = GameObject.Find(name) ?? new GameObject(name);
        bool was = go.activeSelf;
        go.SetActive(false);
        var s = go.AddComponent<T>();
        FillFields(s, panelsShown, rename);
        go.SetActive(was);
        return s;
    }

    /// <summary>A loopback HTTP server until disposed: each request gets body(its unescaped path), or 404 where that is null.</summary>
    protected static System.Net.HttpListener Http(string prefix, Func<string, byte[]> body)
    {
        var http = new System.Net.HttpListener();
        http.Prefixes.Add(prefix);
        http.Start();
        void Serve() => http.GetContextAsync().ContinueWith(c =>
        {
            var r = c.Result.Response;
            byte[] b = body(Uri.UnescapeDataString(c.Result.Request.Url.AbsolutePath));
            if (b != null) r.OutputStream.Write(b, 0, b.Length); else r.StatusCode = 404;
            r.Close();
            Serve();
        });
        Serve();
        return http;
    }

    /// <summary>A scene object holding a component, under an optional parent.</summary>
    protected static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
}
