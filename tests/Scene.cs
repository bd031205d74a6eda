using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: starts each test on an empty scene, and builds objects as a scene would hold them.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        EngineLoop.Reset();
        PlayerPrefs.path = Path.GetTempFileName();
        TiShi.msg = string.Empty;
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        File.Delete(PlayerPrefs.path);
    }

    /// <summary>A scene object holding a component, under an optional parent.</summary>
    protected static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
}
