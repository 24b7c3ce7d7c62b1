/// <summary>A named list of cards (a deck, the cards in play) for the mission briefing.</summary>
public class CardPage
{
    public string pageName;
    public CardQty[] cards;
}
