/*
 * Turns a game into an indented JSON snapshot for inspection: the turn, whose turn it is, whether
 * it has ended, and each player's stats, card lists and active effects. Cards are written by their
 * text.
 */
using System.Linq;
using Newtonsoft.Json;

public static class GameStateDebug
{
    /// <summary>
    /// The game's state as readable JSON (the board console's dump).
    /// </summary>
    public static string Serialize(GameState g)
    {
        // The main deck, the explorer row and each player's deck appear only as counts. 'used'
        // adds up, over every card in play, how many of its abilities are marked used; for
        // example, two cards with one used ability each give 2.
        return JsonConvert.SerializeObject(new {
            turn = g.Tracker.Turn,
            current = g.currentPlayer.name,
            ended = g.IsEnded,
            centerRow = g.CenterRowCardList.Select(c => c.ToString()),
            mainDeck = g.mainDeck.Count,
            explorers = g.explorerRow.Count,
            players = g.players.Select(p => new {
                p.name, p.authority, p.trade, p.combat, p.discardAtStart,
                hand = p.hand.Select(c => c.ToString()),
                played = p.played.Select(c => c.ToString()),
                bases = p.mPermanents.Select(c => c.ToString()),
                deck = p.deck.Count,
                discard = p.discard.Select(c => c.ToString()),
                effects = p.abilityEffects.Select(e => e.Effect.GetDescription()),
                used = p.AllCardsInPlay.Sum(c => c.Abilities.Count(h => h.IsUsed))
            })
        }, Formatting.Indented);
    }
}
