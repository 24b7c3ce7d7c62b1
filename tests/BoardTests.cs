/*
 * Drives the gameboard2 scene through the EngineTest helpers and Program.Command, which sends
 * clicks, drags, keys and typed text. Each test waits on the simulated clock with RunUntil or
 * EngineLoop.Run, then checks the game state, the top input mode, the drawn GUI and the save
 * files. Several tests first reach the local turn through LocalTurnReady, act, and then reopen the
 * board to compare GameStateDebug.Serialize output from before and after a reload.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The board ("gameboard2") as the host builds it, driven through the device and the board's
/// own entry points.
/// </summary>
public class BoardTests : EngineTest
{
    // End turn with the board's button: the discard prompt, then OK.
    private static void EndTurnByHand()
    {
        // Ending the turn from the board brings up a discard prompt, which is drawn as "button
        // OK". The assertion makes a missing prompt fail here rather than at the click on OK.
        Program.Command("click EndTurn");
        Assert.Contains("button OK", GUI.Drawn);
        Program.Command("click OK");
    }

    [Theory]
    [InlineData("aivsai")]
    [InlineData("aivsaimed")]
    [InlineData("aivsaihard")]
    public void AiVsAiPlaysToTheEndAndStartsAgain(string level)
    {
        Open("gameboard2", ("defaultLevel", level));
        // The wait holds until the game has ended and no animation is still running, so the input
        // manager has settled on its final mode.
        Assert.True(RunUntil(() => Board.game != null && Board.game.IsEnded && !Board.IsAnimating, 6000));
        GameState first = Board.game;
        Assert.Contains(Board.cardSystem.InputManager.PeekName(), new[] { "WinInput", "LossInput" });
        // Four more simulated seconds let the board start a new game. The new game must be a new
        // GameState object that has not ended.
        EngineLoop.Run(4f);
        Assert.NotSame(first, Board.game);
        Assert.False(Board.game.IsEnded);
    }

    [Fact]
    public void AMissingAiFileIsReported()
    {
        var log = new System.Collections.Generic.List<string>();
        Application.LogCallback record = (text, trace, type) => log.Add(text);
        // The callback is removed again in finally so that later tests do not keep adding to this
        // list.
        Application.logMessageReceived += record;
        try
        {
            Scenes.Globals();
            // The unknown AI type is chosen before the board opens, so the board's AI load looks
            // for ai/nosuch_ai and logs the failure.
            AppUi.StartAiVsAi("nosuch", new SelectedExpansions { CoreSet = true });
            Open("gameboard2");
            EngineLoop.Run(5f);
        }
        finally
        {
            Application.logMessageReceived -= record;
        }
        Assert.Contains(log, l => l.Contains("Unable to load ai/nosuch_ai"));
    }

    [Fact]
    public void AGameAgainstTheComputerIsSavedAndResumed()
    {
        Open("gameboard2", ("defaultLevel", "vsai"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        EndTurnByHand();
        // Turn 3 is reached with the local player to move only after the AI has played its whole
        // turn, by which point the vs-AI save file has been written.
        Assert.True(RunUntil(() => Board.game.Tracker.Turn >= 3 && LocalTurnReady(), 600));
        string[] lines = File.ReadAllLines(SaveGameManager.VsAi.Filename);
        Assert.True(lines.Length > 3);
        string before = GameStateDebug.Serialize(Board.game);

        Open("gameboard2", ("defaultLevel", "loadvsai"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        Assert.Equal(before, GameStateDebug.Serialize(Board.game));
        // The hand scroller on the board must list the card objects in the same order as the
        // restored hand. This shows that the visuals were rebuilt from the save, not only the
        // state.
        Assert.Equal(Board.game.CurrentPlayer.hand.Select(c => c.gameObject.name), Board.ScrollerInfo
            .First(s => s.Loc == CardLoc.Hand && s.Player == SrScrollerPlayer.Me).Scroller.elements.Select(e => e.name));
    }

    [Fact]
    public void PassAndPlaySwapsThePlayersAndResumes()
    {
        Scenes.Globals();
        AppUi.SetStartup(new BattleboardPassAndPlayHandler("Ann", "Bob", new SelectedExpansions { CoreSet = true }, SaveGameManager.PassPlay));
        Open("gameboard2");
        Assert.True(RunUntil(LocalTurnReady, 60));
        string first = Board.LocalPlayer.name;
        EndTurnByHand();
        Assert.True(RunUntil(() => LocalTurnReady() && Board.LocalPlayer.name != first, 60));
        string before = GameStateDebug.Serialize(Board.game);

        AppUi.LoadPassPlay();
        Open("gameboard2");
        Assert.True(RunUntil(LocalTurnReady, 60));
        Assert.Equal(before, GameStateDebug.Serialize(Board.game));
    }

    [Fact]
    public void ConcedingAsksThenLoses()
    {
        Open("gameboard2", ("defaultLevel", "vsai"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        // Cancel on the concede prompt must leave the game running. OK then ends it, shows the
        // lost screen and deletes the vs-AI save.
        Program.Command("click ConcedeButton");
        Program.Command("click Cancel");
        Assert.False(Board.game.IsEnded);
        Program.Command("click ConcedeButton");
        Program.Command("click OK");
        Assert.True(Board.game.IsEnded);
        Assert.True(Board.lostScreen.activeSelf);
        Assert.False(File.Exists(SaveGameManager.VsAi.Filename));
    }

    [Fact]
    public void TheBoardConsoleWorksOnlyInADevBuild()
    {
        bool dev = PlatformSpecificObject.IsDevBuild;
        try
        {
            Open("gameboard2", ("defaultLevel", "vsai"));
            Assert.True(RunUntil(LocalTurnReady, 600));
            // Non-dev is tested first. If a Junkyard were made in the dev pass, it would still be
            // in play when the non-dev pass checked for its absence.
            foreach (bool devBuild in new[] { false, true })
            {
                PlatformSpecificObject.IsDevBuild = devBuild;
                Program.Command("key BackQuote");
                Program.Command("type textfield1 createbase Junkyard");
                Program.Command("click Enter");
                Assert.Equal(devBuild, Board.game.CurrentPlayer.mPermanents.Any(c => c.def.name == "Junkyard"));
                Assert.Equal(devBuild, GameObject.Find("MeBase").GetComponent<QualeniaBaseScroller>().elements.Any(e => e.name.StartsWith("Junkyard")));
            }

            // A camera shake ends where it began.
            Transform camera = UnityEngine.Object.FindObjectOfType<CameraScript>().transform;
            // At this point IsDevBuild is still true from the last pass of the loop, so the shake
            // command is accepted. Quaternion == here allows small float drift.
            Quaternion rotation = camera.rotation;
            Program.Command("key BackQuote");
            Program.Command("type textfield1 shake");
            Program.Command("click Enter");
            EngineLoop.Run(2);
            Assert.Equal(rotation, camera.rotation);
        }
        finally
        {
            // IsDevBuild is static, so it is restored here to keep it from leaking into other
            // tests.
            PlatformSpecificObject.IsDevBuild = dev;
        }
    }

    [Fact]
    public void APromptOpenedWhileTheBoardAnimatesStays()
    {
        Open("gameboard2", ("defaultLevel", "vsai"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        Program.Command("click PlayAll");
        // PlayAll starts an animation. The concede prompt is opened while that animation is still
        // running.
        Assert.True(Board.IsAnimating);
        Program.Command("click ConcedeButton");
        Assert.True(RunUntil(() => !Board.IsAnimating));
        Assert.Equal("MessageBoxInputMode", Board.cardSystem.InputManager.PeekName());
        Program.Command("click Cancel");
        // Cancel must pop the prompt and return the input to StandardInput.
        Assert.Equal("StandardInput", Board.cardSystem.InputManager.PeekName());
    }

    [Fact]
    public void TheTurnButtonsAreOnlyThereOnTheLocalTurn()
    {
        Open("gameboard2", ("defaultLevel", "vsai"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        EndTurnByHand();
        // The EndTurn object disappears once the turn has passed to the other player. On that turn
        // PlayAll must be absent too, and EndTurn must come back when the local turn returns.
        Assert.True(RunUntil(() => GameObject.Find("EndTurn") == null));
        Assert.NotEqual(Board.LocalPlayer, Board.game.CurrentPlayer);
        Assert.Null(GameObject.Find("PlayAll"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        Assert.NotNull(GameObject.Find("EndTurn"));
    }
}
