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
        // The engine seeds Random anew at each start; the tests play a fixed deal.
        UnityEngine.Random.InitState(0);
    }

    // The progress store and the purchases are process-wide singletons; a restart reads them afresh from the prefs.
    protected static void ForgetProgress()
    {
        typeof(DataManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        typeof(Registration).GetField("mInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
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

    // ---- the board ----

    protected static AppUi Board { get { return AppUi.Instance; } }

    /// <summary>Runs the simulated clock half a second at a time until done, at most the seconds given.</summary>
    protected static bool RunUntil(Func<bool> done, float seconds = 30)
    {
        for (float t = 0; t < seconds && !done(); t += 0.5f) EngineLoop.Run(0.5f);
        return done();
    }

    /// <summary>The local player's turn, the board at rest and waiting for them.</summary>
    protected static bool LocalTurnReady()
    {
        return Board != null && Board.game != null && Board.game.CurrentPlayer == Board.LocalPlayer
            && Board.cardSystem.InputManager.PeekName() == "StandardInput" && !Board.IsAnimating;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        ForgetProgress();
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
    }
}
