using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test: the host's scenes, an empty world and its own data folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "cardgame-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        EngineLoop.Reset();
        ForgetProgress();
        Scenes.Register();
    }

    // The progress store is a process-wide singleton; a restart reads it afresh from the prefs.
    protected static void ForgetProgress()
    {
        typeof(DataManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>Loads a scene as the host does, with inspector values set before it wakes.</summary>
    protected void Open(string scene, params (string field, string value)[] fields)
    {
        EngineLoop.SceneBuilt = name =>
        {
            EngineLoop.SceneBuilt = null;
            foreach (var f in fields) Program.SetField(f.field, f.value);
        };
        Assert.True(EngineLoop.LoadNow(scene));
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        ForgetProgress();
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
    }
}
