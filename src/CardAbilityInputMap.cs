using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The answers a move carries for the abilities it runs, taken in the order the abilities ask:
/// the ids of the chosen cards, or the index of a chosen option.
/// </summary>
public class CardAbilityInputMap
{
    public List<int[]> Entries = new List<int[]>();
    private int mNext;

    public static CardAbilityInputMap Empty
    {
        get { return new CardAbilityInputMap(); }
    }

    public CardAbilityInputMap Add(params int[] values)
    {
        Entries.Add(values);
        return this;
    }

    public CardAbilityInputMap AddCards(IEnumerable<GameCard> cards)
    {
        return Add(cards.Select(c => c.CardId).ToArray());
    }

    /// <summary>
    /// Starts reading the answers again from the first.
    /// </summary>
    public void Rewind()
    {
        mNext = 0;
    }

    public bool TryTake(out int[] values)
    {
        values = mNext < Entries.Count ? Entries[mNext++] : null;
        return values != null;
    }
}
