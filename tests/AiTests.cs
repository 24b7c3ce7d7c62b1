/*
 * Checks the scripted AI one decision at a time. Each test starts a seeded core-set game through
 * GameStateInitializer and gets an AI script either from the ai resources or from inline XML. It
 * then runs a single step of the script and asserts on the move that comes back.
 */
using System.Collections.Generic;
using System.Linq;
using starrealms.ai;
using UnityEngine;
using Xunit;

public class AiTests
{
    private static GameState NewGame(int seed, params InitGamePlayerInfo[] players)
    {
        var game = new GameState();
        GameStateInitializer.StartGame(game, GameMode.AiVsAi, players, new SelectedExpansions { CoreSet = true }, seed);
        game.StartGameEvents();
        return game;
    }

    // As GameAiScript loads a player's script.
    private static ScriptedAi2 LoadAi(string aiType)
    {
        var ai = new ScriptedAi2();
        ai.LoadFromXml((Resources.Load("ai/" + aiType + "_ai") as TextAsset).text);
        return ai;
    }

    private static GameMove Step(ScriptedAi2 ai, GameState game)
    {
        // RunOnce may return null; this is turned into an EndTurnMove. When a script finds nothing
        // to do, the type assertions then fail on a real move instead of on a null.
        return ai.RunOnce(new AiRunContext(ai: ai, player: game.CurrentPlayer, gameState: game, random: null)) ?? new EndTurnMove();
    }

    [Theory]
    [InlineData("easy")]
    [InlineData("hard")]
    public void AnAiResolvesItsPendingEffect(string aiType)
    {
        var game = NewGame(5, new InitGamePlayerInfo("You", "Fleet HQ"), new InitGamePlayerInfo("AI1", "Scout", aiType));
        var ai = game.players[1];
        // The discard is set on the AI's player, and the other player's turn is ended. The AI's
        // turn therefore opens with exactly one pending ForcedDiscardAbility, which Single
        // enforces.
        ai.discardAtStart = 1;
        new EndTurnMove().Execute(game);
        Assert.IsType<ForcedDiscardAbility>(ai.abilityEffects.Single().Effect);

        var move = Step(LoadAi(aiType), game);
        Assert.IsType<ResolveEffectMove>(move);
        move.Execute(game);
        Assert.Empty(ai.abilityEffects);
        Assert.Equal(0, ai.discardAtStart);
        Assert.Equal(4, ai.hand.Count);
    }

    [Fact]
    public void ALuaTermValuesTheCards()
    {
        var game = NewGame(5, new InitGamePlayerInfo("AI1", "Scout", "easy"), new InitGamePlayerInfo("AI2", "Scout", "easy"));
        var ai = new ScriptedAi2();
        // Each card is scored as its trade cost times the AI's authority. The same multiplier
        // applies to every card, so the top score goes to the highest-cost card. The assertion
        // compares costs rather than ids, so ties between equally priced cards still pass.
        ai.LoadFromXml("<AiScript><PlayLoop><Acquire><Evaluator><Lua>return card.def.tradeCost * ctx.Ai.authority</Lua></Evaluator></Acquire></PlayLoop></AiScript>");
        // Twenty trade is set so that the purchase is not limited by what the player can afford.
        game.CurrentPlayer.trade = 20;

        var move = Assert.IsType<AcquireCardMove>(Step(ai, game));
        var row = game.CenterRowCardList.Concat(game.ExplorerRow);
        Assert.Equal(row.Max(c => c.def.tradeCost), row.Single(c => c.CardId == move.CardId).def.tradeCost);
    }
}
