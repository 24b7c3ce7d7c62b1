/*
 * Plays whole turns against one GameState by running moves and keeping each in Moves, so a test
 * can check which kinds of move happened or serialize the list for a replay. PlayTurn keeps a
 * fixed order: pending effects, then hand cards with effects resolved after each, then abilities,
 * then buys and attacks, then the end of turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A plain player for the rules tests: it plays a turn through moves (resolve what waits, play
/// everything, use every ability, buy the dearest card it can, attack) and keeps every move.
/// </summary>
public class TestPlayer
{
    public readonly List<GameMove> Moves = new List<GameMove>();
    private readonly GameState game;

    public TestPlayer(GameState game)
    {
        this.game = game;
    }

    public void Do(GameMove m)
    {
        // The move is recorded after Execute returns, with no check of whether the game applied
        // it.
        m.Execute(game);
        Moves.Add(m);
    }

    private void ResolveAll()
    {
        GamePlayer p = game.currentPlayer;
        // At most 20 effects are resolved per call, so an effect that stays pending cannot loop
        // forever.
        for (int guard = 0; p.abilityEffects.Count > 0 && guard < 20; guard++)
        {
            AbilityEffect eff = p.abilityEffects[0];
            var pre = eff.Effect.GetPreInputs(new GameContext(game, eff.Source)) as SelectCardPreInput;
            // A card choice gets the first Max(MinCount, 1) candidates, so a MinCount of 0 still
            // picks one card; any other effect is answered with option 0.
            var map = pre == null ? CardAbilityInputMap.Empty.Add(0) : CardAbilityInputMap.Empty.AddCards(pre.Candidates(game).Take(Math.Max(pre.MinCount, 1)));
            Do(new ResolveEffectMove(map));
        }
    }

    public void PlayTurn()
    {
        GamePlayer p = game.currentPlayer;
        ResolveAll();
        var all = PlayAllLogic.GetPlayAllCards(game);
        if (all.error == null) Do(new PlayAll2Move(all.cards));
        foreach (GameCard gc in p.hand.ToList()) { Do(new PlayCardMove(gc, CardAbilityInputMap.Empty)); ResolveAll(); }
        foreach (GameCard gc in p.AllCardsInPlay.ToList())
            foreach (CardAbilityHolder h in gc.Abilities.Where(h => h.trigger != CardAbilityTrigger.Scrap && h.IsUsable(game)).ToList())
            {
                Do(new UseAbilityMove(gc, CardAbilityInputMap.Empty, h.CardAbilityHolderId));
                ResolveAll();
            }
        // Buying repeats with the trade read again each time, dearest first, until nothing fits;
        // only the first explorer is offered.
        for (GameCard buy; !game.IsEnded && (buy = game.CenterRowCardList.Concat(game.explorerRow.Take(1))
            .Where(c => game.GetAcquireCost(c) <= p.trade).OrderByDescending(c => game.GetAcquireCost(c)).FirstOrDefault()) != null;)
            Do(new AcquireCardMove(buy));
        for (GameCard target; !game.IsEnded && (target = game.GetAttackableCards(game.NextPlayer, p.combat).FirstOrDefault()) != null;)
            Do(new AttackCardMove(target));
        if (!game.IsEnded && p.combat > 0 && game.IsPlayerAttackable(game.NextPlayer)) Do(new AttackCardMove(null));
        if (!game.IsEnded) Do(new EndTurnMove());
    }
}
