/*
 * Plays the board through the simulated gestures that Program.Command sends by object name (drag,
 * click, doubleclick, longpress, rightclick). After each step it checks the game state and the
 * name of the top input mode. Each test opens a game against the AI or a pass-and-play game, then
 * waits until the local player's turn is idle. Cards a test needs are made with the same
 * CreateCardMove the board console uses. The tests expect a Scout in the opening hand and five
 * cards per hand, which rests on the fixed Random seed the base class sets.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A person playing on the board through the device's gestures: the input modes host the
/// InputHandler family, whose gestures end in the moves the AI uses.
/// </summary>
public class HumanPlayTests : EngineTest
{
    private static GameState Game { get { return Board.game; } }
    private static GamePlayer Me { get { return Board.LocalPlayer; } }

    /// <summary>
    /// The name of the input mode on top of the stack. Each prompt is its own handler, so this
    /// tells which gesture the board now waits for.
    /// </summary>
    private static string Input { get { return Board.cardSystem.InputManager.PeekName(); } }

    private static bool MyTurnReady()
    {
        return Board != null && Game != null && Game.CurrentPlayer == Me && Input == "StandardInput" && !Board.IsAnimating;
    }

    // Clicks the IMGUI button whose caption has the text.
    private static void ClickButton(string text)
    {
        // GUI.Drawn lists each drawn IMGUI element as text, and Substring(7) drops the 7-character
        // "button " prefix. The first caption containing the text wins, so "2: " picks the choice
        // numbered 2; First throws when nothing matches.
        Program.Command("click " + GUI.Drawn.Where(d => d.StartsWith("button ")).Select(d => d.Substring(7)).First(d => d.Contains(text)));
    }

    private static string Name(GameCard gc)
    {
        return gc.gameObject.name;
    }

    // A card for the local player, made the way the board console makes one.
    private static GameCard Give(string card, CardLoc loc)
    {
        Board.gameController.ExecuteMove(new CreateCardMove(card, Me.PlayerId, loc));
        EngineLoop.Run(2f);
        // The Run(2f) above lets the new card settle. Last takes the newest copy, since the
        // location may already hold a card of that name, such as a Scout in hand.
        return Me.GetCards(loc).Last(c => c.def.name == card);
    }

    private void StartVsAi()
    {
        Open("gameboard2", ("defaultLevel", "vsai"));
        Assert.True(RunUntil(MyTurnReady, 600));
    }

    private void StartPassAndPlay()
    {
        Scenes.Globals();
        // Set before the scene opens, so the board starts a pass-and-play game for two local
        // players with the core set only.
        AppUi.SetStartup(new BattleboardPassAndPlayHandler("Ann", "Bob", new SelectedExpansions { CoreSet = true }, SaveGameManager.PassPlay));
        Open("gameboard2");
        Assert.True(RunUntil(MyTurnReady, 60));
    }

    // Each hand card dragged up, an affordable trade-row card double-clicked, the opponent
    // double-clicked, then the end-turn button and its prompt.
    private static void FullTurn()
    {
        GamePlayer me = Me;
        int turn = Game.Tracker.Turn;
        // ToList copies the hand first, since each drag moves a card out of it while the loop
        // runs.
        foreach (GameCard gc in me.hand.ToList()) Program.Command("drag " + Name(gc) + " 0 100");
        Assert.Empty(me.hand);
        Assert.True(me.played.Count >= 5);
        // The first card the player can pay for, looking at the trade row before the explorer row.
        // Buying it by double-click puts it in the player's discard pile.
        GameCard buy = Game.CenterRowCardList.Concat(Game.explorerRow).First(c => Game.GetAcquireCost(c) <= me.trade);
        Program.Command("doubleclick " + Name(buy));
        Assert.Equal(me, buy.owner);
        Assert.Contains(buy, me.discard);
        // Read before the attack. Double-clicking the opponent spends all combat, so 3 combat
        // against 50 authority must leave 47.
        int combat = me.combat, authority = Game.GetOppPlayer(me).authority;
        Program.Command("doubleclick OppPlayer");
        Assert.Equal(authority - combat, Game.GetOppPlayer(me).authority);
        Program.Command("click EndTurn");
        // The end-turn button may raise a confirmation drawn as an OK button; it is clicked only
        // when present.
        if (GUI.Drawn.Contains("button OK")) Program.Command("click OK");
        Assert.True(Game.Tracker.Turn > turn);
    }

    [Fact]
    public void AFullTurnByHand()
    {
        StartVsAi();
        FullTurn();
        Assert.True(RunUntil(MyTurnReady, 600));
        Assert.Equal(5, Me.hand.Count);
    }

    [Fact]
    public void ABaseAbilityThroughItsMenuAndAChoicePrompt()
    {
        StartVsAi();
        GameCard world = Give("Barter World", CardLoc.Base);
        int trade = Me.trade;
        Program.Command("click " + Name(world));
        Assert.Equal("PromptCardChoiceInputHandler", Input);
        Assert.NotNull(GameObject.Find(Name(world) + " Scrap"));
        Program.Command("click " + Name(world) + " Action");
        // The base's action opens a numbered choice, and the caption starting "2: " must add 2
        // trade.
        Assert.Equal("PromptChoiceInputHandler", Input);
        ClickButton("2: ");
        Assert.Equal(trade + 2, Me.trade);
        Assert.Equal("StandardInput", Input);
        Assert.Contains(world, Me.mPermanents);
    }

    [Fact]
    public void ChoosingTheTargetOfAPlayedCard()
    {
        StartVsAi();
        GameCard bot = Give("Missile Bot", CardLoc.Hand);
        GameCard scout = Me.hand.First(c => c.def.name == "Scout");
        Program.Command("drag " + Name(bot) + " 0 100");
        // A card that needs a target stays in hand while the select handler waits. It moves to
        // played only once a target is confirmed.
        Assert.Equal("SelectCardInputHandler2", Input);
        Assert.Contains(bot, Me.hand);
        Program.Command("click " + Name(scout));
        // Picking takes two steps: click the target card, then its named button. The target is
        // then left with no location, and combat reads 2.
        ClickButton(">Scout<");
        Assert.Contains(bot, Me.played);
        Assert.Equal(CardLoc.Null, scout.loc);
        Assert.Equal(2, Me.combat);
        Assert.Equal("StandardInput", Input);
    }

    [Fact]
    public void CancellingATargetLeavesTheCardInHand()
    {
        StartVsAi();
        GameCard bot = Give("Missile Bot", CardLoc.Hand);
        Program.Command("drag " + Name(bot) + " 0 100");
        Program.Command("click Cancel");
        Assert.Contains(bot, Me.hand);
        Assert.Equal("StandardInput", Input);
    }

    [Fact]
    public void AForcedDiscardIsResolvedByHand()
    {
        StartVsAi();
        // The forced discard is set on the local player, so it is met when their next turn starts,
        // after the AI's turn.
        Board.gameController.ExecuteMove(new SetPlayerVarMove(Me.PlayerId, PlayerVar.DiscardAtStart, 1));
        Program.Command("click EndTurn");
        Program.Command("click OK");
        Assert.True(RunUntil(() => Game.CurrentPlayer == Me && Input == "DiscardCardInputHandler" && !Board.IsAnimating, 600));
        GameCard gc = Me.hand[0];
        Program.Command("click " + Name(gc));
        ClickButton(">" + gc.def.name + "<");
        Assert.Contains(gc, Me.discard);
        // Five dealt cards less the one discarded. The pending discard effect is used up, so
        // abilityEffects is empty.
        Assert.Equal(4, Me.hand.Count);
        Assert.Empty(Me.abilityEffects);
        Assert.Equal("StandardInput", Input);
    }

    [Fact]
    public void DoubleClickingAnOpponentBaseAttacksIt()
    {
        StartVsAi();
        GamePlayer opp = Game.GetOppPlayer(Me);
        Board.gameController.ExecuteMove(new CreateCardMove("Blob Wheel", opp.PlayerId, CardLoc.Base));
        // With 6 combat set beforehand, destroying the base leaves 1 in the pool.
        Board.gameController.ExecuteMove(new SetPlayerVarMove(Me.PlayerId, PlayerVar.Combat, 6));
        EngineLoop.Run(2f);
        Program.Command("drag " + Name(Me.hand.First(c => c.def.name == "Scout")) + " 0 100");
        GameCard wheel = opp.mPermanents.Last();
        Program.Command("doubleclick " + Name(wheel));
        Assert.DoesNotContain(wheel, opp.mPermanents);
        Assert.Equal(1, Me.combat);
    }

    [Fact]
    public void RefusedGesturesChangeNothing()
    {
        StartVsAi();
        GamePlayer opp = Game.GetOppPlayer(Me);
        Board.gameController.ExecuteMove(new CreateCardMove("Mech World", opp.PlayerId, CardLoc.Base));
        Board.gameController.ExecuteMove(new SetPlayerVarMove(Me.PlayerId, PlayerVar.Combat, 3));
        EngineLoop.Run(2f);
        // The serialized game is taken after setup and must match after all four gestures, so each
        // one was refused without a trace.
        string before = GameStateDebug.Serialize(Game);
        GameCard dear = Game.CenterRowCardList.Concat(Game.explorerRow).First(c => Game.GetAcquireCost(c) > Me.trade);
        Program.Command("doubleclick " + Name(dear));
        Program.Command("drag " + Name(dear) + " 0 -100");
        Program.Command("doubleclick OppPlayer");
        Program.Command("doubleclick " + Name(opp.mPermanents.Last()));
        Assert.Equal(before, GameStateDebug.Serialize(Game));
        Assert.Equal("StandardInput", Input);
    }

    [Fact]
    public void PassAndPlayBothPlayersPlayByHand()
    {
        StartPassAndPlay();
        // Turns alternate between two local players, so the local player's name tells whose turn
        // it is.
        string first = Me.name;
        FullTurn();
        Assert.True(RunUntil(() => MyTurnReady() && Me.name != first, 60));
        GameCard world = Give("Barter World", CardLoc.Base);
        Program.Command("click " + Name(world));
        Program.Command("click " + Name(world) + " Action");
        ClickButton("2: ");
        Assert.Equal(2, Me.trade);
        FullTurn();
        Assert.True(RunUntil(() => MyTurnReady() && Me.name == first, 60));
        Assert.Equal(5, Me.hand.Count);
    }

    [Fact]
    public void PlayAllPlaysTheHandAndZoomsShowCards()
    {
        StartVsAi();
        Program.Command("longpress " + Name(Game.CenterRowCardList[0]));
        Assert.Contains("- ZoomCard [ZoomCardScript2, Renderer, BoxCollider] zoomed " + Name(Game.CenterRowCardList[0]), Program.Look());
        Program.Command("click ZoomCard");
        Program.Command("click " + Name(Me.deck[0]));
        Assert.True(Board.IsZoomed);
        Program.Command("click ZoomCard");
        Program.Command("rightclick " + Name(Game.remotePlayer.hand[0]));
        Assert.False(Board.IsZoomed);
        Program.Command("click PlayAll");
        Assert.Empty(Me.hand);
        Assert.Equal(5, Me.played.Count);
    }
}
