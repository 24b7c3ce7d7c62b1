using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RulesTests
{
    private static GameState NewGame(int seed, CampaignSetter campaign = null)
    {
        var game = new GameState();
        game.mCampaignSetting = campaign;
        GameStateInitializer.StartGame(game, GameMode.PassAndPlay,
            new[] { new InitGamePlayerInfo("Ann", "Trade Wheel"), new InitGamePlayerInfo("Bob", "Brain World") },
            new SelectedExpansions { CoreSet = true }, seed);
        game.StartGameEvents();
        return game;
    }

    [Fact]
    public void AGamePlaysToItsEndThroughMoves()
    {
        var game = NewGame(7);
        var player = new TestPlayer(game);
        var actions = new List<ViewAction>();
        for (int turn = 0; turn < 200 && !game.IsEnded; turn++)
        {
            player.PlayTurn();
            actions.AddRange(game.RetrieveViewActions());
        }
        Assert.True(game.IsEnded);
        var end = actions.OfType<EndGameAction>().Single();
        Assert.Equal(EndGameReason.AuthorityWin, end.Reason);
        Assert.True(game.GetOppPlayer(end.Winner).authority <= 0);
        Assert.Contains(player.Moves, m => m is AcquireCardMove);
        Assert.Contains(player.Moves, m => m is UseAbilityMove);
        Assert.Contains(player.Moves, m => m is ResolveEffectMove);
        Assert.True(game.Tracker.Turn > 2);
    }

    [Fact]
    public void ASavedGameReplaysToTheSameState()
    {
        var game = NewGame(11);
        var player = new TestPlayer(game);
        for (int turn = 0; turn < 12 && !game.IsEnded; turn++) player.PlayTurn();
        var serializer = new GameMoveJsonSerializer();
        var lines = player.Moves.Select(m => serializer.Serialize(m)).ToList();

        var replay = NewGame(11);
        foreach (string line in lines) serializer.Deserialize(line).Execute(replay);
        Assert.Equal(GameStateDebug.Serialize(game), GameStateDebug.Serialize(replay));
    }

    [Fact]
    public void CampaignHooksChangeTheRules()
    {
        // Level 3 (its XML names the setter): the game ends at the survival turn, won by the human.
        var game = new GameState();
        GameStateInitializer.StartSinglePlayerLevel(game, "levels/level3", new SinglePlayerNewGameInfo(), 3, "chapterone");
        game.StartGameEvents();
        Assert.IsType<Level3CampaignSetter>(game.Campaign);
        Assert.Equal(60, game.AiPlayer.authority);
        Assert.DoesNotContain(game.mainDeck.Concat(game.CenterRowCardList), c => c.def.IsFaction(StarRealmsFaction.Blob));
        for (int i = 0; i < 19; i++) new EndTurnMove().Execute(game);
        Assert.False(game.IsEnded);
        new EndTurnMove().Execute(game);
        Assert.True(game.IsEnded);
        Assert.Equal(game.HumanPlayer, game.RetrieveViewActions().OfType<EndGameAction>().Single().Winner);

        // Colony Wars chapter 2 mission 2: Machine Cult cards cost the human one less (at least 1).
        var cheaper = NewGame(5, new CWChapter2Mission2CampaignSetter());
        var bot = cheaper.CreateCard(null, -1, null, "Patrol Mech", CardLoc.CenterRow);
        Assert.Equal(3, cheaper.GetAcquireCost(bot));
        var scout = cheaper.explorerRow[0];
        Assert.Equal(2, cheaper.GetAcquireCost(scout));
    }

    [Fact]
    public void IllegalMovesAreRefused()
    {
        var game = NewGame(9);
        var p = game.currentPlayer;
        var opp = game.NextPlayer;
        var before = GameStateDebug.Serialize(game);

        // Acquiring beyond the trade changes nothing.
        new AcquireCardMove(game.CenterRowCardList.OrderByDescending(c => c.def.tradeCost).First()).Execute(game);
        Assert.Equal(before, GameStateDebug.Serialize(game));

        // An outpost shields the player; it can be destroyed with enough combat, then the player is open.
        var outpost = game.CreateCard(opp, -1, opp.mPermanents, "Defense Center", CardLoc.Base);
        new SetPlayerVarMove(p.PlayerId, PlayerVar.Combat, 8).Execute(game);
        new AttackCardMove(null).Execute(game);
        Assert.Equal(50, opp.authority);
        Assert.Equal(8, p.combat);
        new AttackCardMove(outpost).Execute(game);
        Assert.Equal(CardLoc.Discard, outpost.loc);
        Assert.Equal(3, p.combat);
        new AttackCardMove(null).Execute(game);
        Assert.Equal(47, opp.authority);
        Assert.Equal(0, p.combat);

        // Moves of a card that is not the player's, or an ability that is not usable, do nothing.
        var oppCard = opp.hand[0];
        new PlayCardMove(oppCard, CardAbilityInputMap.Empty).Execute(game);
        Assert.Equal(CardLoc.Hand, oppCard.loc);
    }

    [Fact]
    public void AbilityInputsAndPendingEffects()
    {
        var game = NewGame(13);
        var p = game.currentPlayer;
        var opp = game.NextPlayer;
        // A scrap-from-hand ability with its answer in the move scraps the chosen card.
        var bot = game.CreateCard(p, -1, p.hand, "Trade Bot", CardLoc.Hand);
        var victim = p.hand.First(c => c.def.name == "Scout");
        new PlayCardMove(bot, CardAbilityInputMap.Empty.AddCards(new[] { victim })).Execute(game);
        Assert.Equal(CardLoc.Null, victim.loc);
        Assert.Equal(1, p.trade);

        // Without the answer, a choice waits as a pending effect until a move resolves it.
        var mech = game.CreateCard(p, -1, p.hand, "Patrol Mech", CardLoc.Hand);
        new PlayCardMove(mech, CardAbilityInputMap.Empty).Execute(game);
        Assert.Single(p.abilityEffects);
        new ResolveEffectMove(CardAbilityInputMap.Empty.Add(1)).Execute(game);
        Assert.Empty(p.abilityEffects);
        Assert.Equal(5, p.combat);

        // Ally: usable once a second card of the faction is in play.
        var fighter = game.CreateCard(p, -1, p.hand, "Blob Fighter", CardLoc.Hand);
        new PlayCardMove(fighter, CardAbilityInputMap.Empty).Execute(game);
        var ally = fighter.Abilities.Single(h => h.trigger == CardAbilityTrigger.Ally);
        Assert.False(ally.IsUsable(game));
        var pod = game.CreateCard(p, -1, p.hand, "Trade Pod", CardLoc.Hand);
        new PlayCardMove(pod, CardAbilityInputMap.Empty).Execute(game);
        int hand = p.hand.Count;
        new UseAbilityMove(fighter, CardAbilityInputMap.Empty, ally.CardAbilityHolderId).Execute(game);
        Assert.Equal(hand + 1, p.hand.Count);
        Assert.False(ally.IsUsable(game));

        // A forced discard waits for the opponent at the start of their turn and needs the full count.
        var frigate = game.CreateCard(p, -1, p.hand, "Imperial Frigate", CardLoc.Hand);
        new PlayCardMove(frigate, CardAbilityInputMap.Empty).Execute(game);
        new EndTurnMove().Execute(game);
        Assert.Equal(1, opp.discardAtStart);
        Assert.IsType<ForcedDiscardAbility>(opp.abilityEffects.Single().Effect);
        new ResolveEffectMove(CardAbilityInputMap.Empty.Add()).Execute(game);
        Assert.Single(opp.abilityEffects);
        var discarded = opp.hand[0];
        new ResolveEffectMove(CardAbilityInputMap.Empty.AddCards(new[] { discarded })).Execute(game);
        Assert.Empty(opp.abilityEffects);
        Assert.Equal(CardLoc.Discard, discarded.loc);
        Assert.Equal(0, opp.discardAtStart);
    }

    [Fact]
    public void CopiesAndTriggers()
    {
        var game = NewGame(17);
        var p = game.currentPlayer;
        // Fleet HQ in play: every ship played adds one combat more.
        game.CreateCard(p, -1, p.mPermanents, "Fleet HQ", CardLoc.Base);
        var fighter = game.CreateCard(p, -1, p.hand, "Blob Fighter", CardLoc.Hand);
        new PlayCardMove(fighter, CardAbilityInputMap.Empty).Execute(game);
        Assert.Equal(4, p.combat);
        // A Stealth Needle becomes a copy of a played ship and plays its abilities.
        var needle = game.CreateCard(p, -1, p.hand, "Stealth Needle", CardLoc.Hand);
        new PlayCardMove(needle, CardAbilityInputMap.Empty.AddCards(new[] { fighter })).Execute(game);
        Assert.Equal("Blob Fighter", needle.def.name);
        Assert.Equal("Stealth Needle", needle.origDef.name);
        Assert.Equal(8, p.combat);
    }
}
