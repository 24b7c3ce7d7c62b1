/*
 * Boots the start scene with StartLevel set to QuitConfirmation, then checks the captured log and
 * remaining objects to show that Start ran and the scene was replaced.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void BootSceneLoadsStartLevel()
    {
        var log = new List<string>();
        Application.LogCallback record = (text, trace, type) => log.Add(text);
        Application.logMessageReceived += record;
        try
        {
            Open("StartGameScript", ("StartLevel", "QuitConfirmation"));
            EngineLoop.Run(0.5f);
        }
        finally
        {
            // The handler is removed in finally so later tests do not keep logging into this list.
            Application.logMessageReceived -= record;
        }
        Assert.Contains("StartGameScript Start", log);
        Assert.Equal("QuitConfirmation", EngineLoop.ActiveScene);
        Assert.NotNull(Object.FindObjectOfType<QuitConfirmation>());
        Assert.Null(Object.FindObjectOfType<StartGameScript>());
    }
}
