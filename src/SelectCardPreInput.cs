using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Choose up to Count cards (at least MinCount) that pass Filter.
/// </summary>
public class SelectCardPreInput : CardAbilityPreInput
{
    public CardAbility Ability;
    public string Message;
    public string action = "Select";
    public int Count;
    public int MinCount;
    public Func<GameCard, bool> Filter;
    public bool SelectFromHand;
    public bool ZoomTint;

    public SelectCardPreInput(CardAbility ability, string message, int count, Func<GameCard, bool> filter)
    {
        Ability = ability;
        Message = message;
        Count = count;
        Filter = filter;
    }

    /// <summary>
    /// The cards of the game that may be chosen.
    /// </summary>
    public List<GameCard> Candidates(GameState game)
    {
        return game.AllCards.Where(Filter).ToList();
    }

    /// <summary>
    /// A choice is valid when every card passes the filter, none twice, within the counts.
    /// </summary>
    public bool IsValid(GameState game, List<GameCard> chosen)
    {
        int min = Math.Min(MinCount, Candidates(game).Count);
        return chosen.Count <= Count && chosen.Count >= min && chosen.Distinct().Count() == chosen.Count && chosen.All(Filter);
    }
}
