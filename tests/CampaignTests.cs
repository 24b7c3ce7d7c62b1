/*
 * Starts campaign missions and the first tutorial the way the menus do, either by a defaultLevel
 * on gameboard2 or from the mission screen. Each test plays on through board commands and checks
 * what follows: level completion, stars, gambit rewards, save files, the screen the player returns
 * to, and the tutorial labels that GUI.Drawn records.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Campaign missions and the tutorial on the board, started as the menus start them.
/// </summary>
public class CampaignTests : EngineTest
{
    [Fact]
    public void SurvivingLevel3WinsItsStarsAndItsRewardOnce()
    {
        Open("gameboard2", ("defaultLevel", "level3"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        Assert.IsType<Level3CampaignSetter>(Board.game.Campaign);
        // The loop only ends turns. It clicks OK when the discard prompt appears and fails if the
        // game goes past turn 20 without ending.
        while (!Board.game.IsEnded)
        {
            Assert.True(Board.game.Tracker.Turn <= 20);
            Program.Command("click EndTurn");
            if (GUI.Drawn.Contains("button OK")) Program.Command("click OK");
            Assert.True(RunUntil(() => Board.game.IsEnded || LocalTurnReady(), 600));
        }
        // Winning removes the campaign save.
        Assert.False(File.Exists(SaveGameManager.Campaign.Filename));
        Assert.True(LevelManager.IsLevelComplete("levels/level3"));
        Assert.True(AchievementData.star1(DataManager.Instance.GetData("levels/level3_achievement", 0)));
        Assert.Equal(1, LevelManager.Instance.GetOwnedGambitCount("Stealth Needle"));
        Assert.True(UnityEngine.Object.FindObjectOfType<AchievementPanel>().IsShowing);
        // A second MarkComplete on a level that is already done returns null and must not grant
        // another Stealth Needle, so the count stays at 1.
        Assert.Null(LevelManager.Instance.MarkComplete("levels/level3"));
        Assert.Equal(1, LevelManager.Instance.GetOwnedGambitCount("Stealth Needle"));
    }

    [Fact]
    public void ArmsRaceGivesTwoCombatEachTurnFromTheFirst()
    {
        Open("gameboard2", ("defaultLevel", "cw2-mission3"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        Assert.Equal(2, Board.LocalPlayer.combat);
        Program.Command("click EndTurn");
        if (GUI.Drawn.Contains("button OK")) Program.Command("click OK");
        // Turn 3 is the local player's next turn. The 2 combat must be there again at the start of
        // that turn, not only on the first.
        Assert.True(RunUntil(() => Board.game.Tracker.Turn == 3 && LocalTurnReady(), 600));
        Assert.Equal(2, Board.LocalPlayer.combat);
    }

    [Fact]
    public void AMissionFromTheMissionScreenReturnsToIt()
    {
        Open("ScreenHelper");
        EngineLoop.Run(1f);
        Program.Command("click MissionIntroScreenUI");
        Program.Command("click acceptButton");
        Assert.True(RunUntil(LocalTurnReady, 600));
        Assert.Equal("levels/level1", Board.game.LevelStr);
        Program.Command("click ConcedeButton");
        Program.Command("click OK");
        Assert.True(Board.lostScreen.activeSelf);
        Assert.False(LevelManager.IsLevelComplete("levels/level1"));
        Board.BackToMainMenu();
        EngineLoop.Run(1f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MissionIntroScreenUI>());
    }

    [Fact]
    public void AResumedMissionReplaysItsMoves()
    {
        Open("gameboard2", ("defaultLevel", "level3"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        // Dragging a card up by 100 plays it. Every card is played before the opponent is
        // attacked.
        foreach (GameCard card in Board.LocalPlayer.hand.ToList())
            Program.Command("drag " + card.gameObject.name + " 0 100");
        int combat = Board.LocalPlayer.combat;
        Program.Command("doubleclick OppPlayer");
        // Double-clicking the opponent spends all combat on them. The expected value takes the
        // opponent's authority at 60 minus the combat the local player had.
        Assert.Equal(60 - combat, Board.RemotePlayer.authority);
        string before = GameStateDebug.Serialize(Board.game);

        Open("gameboard2", ("defaultLevel", "load"));
        Assert.True(RunUntil(LocalTurnReady, 600));
        Assert.Equal("levels/level3", Board.game.LevelStr);
        Assert.Equal(before, GameStateDebug.Serialize(Board.game));
    }

    /// <summary>
    /// Matches only drawn label entries, and the text includes any markup, such as the colour tag
    /// used further down.
    /// </summary>
    private static bool Shows(string text)
    {
        return GUI.Drawn.Any(d => d.StartsWith("label ") && d.Contains(text));
    }

    [Fact]
    public void TheFirstTutorialAdvancesOnThePlayersAnswers()
    {
        Open("gameboard2", ("defaultLevel", "tutorial1"));
        EngineLoop.Run(3f);
        Assert.IsType<TutorialOneCampaignSetter>(Board.game.Campaign);
        Assert.True(Shows("Welcome"));
        Program.Command("click OK");
        Assert.True(Shows("Authority"));
        for (int i = 0; i < 4; i++) Program.Command("click OK");
        Assert.True(Shows("left-most card"));
        GameCard viper = Board.LocalPlayer.hand[0];
        Assert.Equal("Viper", viper.def.name);
        // Before the tutorial asks for it, dragging the Viper must not play it; the card stays in
        // hand.
        Program.Command("drag " + viper.gameObject.name + " 0 100");
        Assert.Contains(viper, Board.LocalPlayer.hand);
        // A long press zooms the card. The tutorial is answered with OK, and clicking ZoomCard
        // closes the zoom before the prompt to play the Viper appears.
        Program.Command("longpress " + viper.gameObject.name);
        Assert.True(Board.IsZoomed);
        Program.Command("click OK");
        Program.Command("click ZoomCard");
        Assert.False(Board.IsZoomed);
        Assert.True(Shows("play the Viper"));
        Program.Command("drag " + viper.gameObject.name + " 0 100");
        Assert.Contains(viper, Board.LocalPlayer.played);
        Assert.True(Shows("Combat</color> increased"));
        Program.Command("click OK");
        // The double-click attacks the opponent. The test expects 49 authority afterwards and a
        // label saying that bringing it to zero wins.
        Program.Command("doubleclick OppPlayer");
        Assert.Equal(49, Board.RemotePlayer.authority);
        Assert.True(Shows("to zero, you win"));
    }
}
