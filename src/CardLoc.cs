/// <summary>
/// The zones a card can be in, kept on GameCard.loc.
/// </summary>
public enum CardLoc
{
    Null,
    Hand,
    Deck,
    Discard,
    Played,
    Base,
    CenterRow,
    ExplorerRow,
    MainDeck,
    Missions
}
