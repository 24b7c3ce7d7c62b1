/*
 * Counts the distinct factions found on the human player's bases in play, counting only bases that
 * have at least one main faction.
 */
using System;
using System.Linq;

public class DiffFactionBasesInPlayTracker : ValueTracker {
    public override int GetTrackedValue(GameState game) {
        System.Collections.Generic.HashSet<StarRealmsFaction> factions = new System.Collections.Generic.HashSet<StarRealmsFaction>();

        System.Collections.Generic.IEnumerable<GameCard> playerCards = game.HumanPlayer.AllCardsInPlay;
        // Keeps cards of base type that sit in the base location and have at least one main
        // faction.
        System.Collections.Generic.IEnumerable<GameCard> cardsInPlay = playerCards.Where(card => card.def.factions.Where(f => f.IsMainFaction).Count() > 0 && card.def.cardType == CardType.Base && card.loc == CardLoc.Base);
        foreach (GameCard card in cardsInPlay)
        {
            // All of a base's factions are added, not only the main ones. So two bases, one with
            // faction A and one with A and B, give a count of 2.
            System.Collections.Generic.HashSet<StarRealmsFaction> cardFactions = card.def.factions.Select(faction => faction).ToHashSet();
            factions.UnionWith(cardFactions);
        }

        return factions.Count;
    }
}

public static class HashSetExtensions
{
    /// <summary>
    /// Builds a HashSet from any sequence, dropping duplicates.
    /// </summary>
    public static System.Collections.Generic.HashSet<T> ToHashSet<T>(this System.Collections.Generic.IEnumerable<T> source)
    {
        return new System.Collections.Generic.HashSet<T>(source);
    }
}
