/// <summary>
/// One card of a CardsMovedAction: where it went (zone, slot, and the player whose zone it is,
/// -1 for the neutral rows).
/// </summary>
public class CardMovedRecord
{
    public GameCard Card;
    public CardLoc SrcLoc;
    public CardLoc DestLoc;
    public int DestIdx;
    public int PlayerIdx;

    public CardMovedRecord(GameCard card, CardLoc src, CardLoc dest, int destIdx, int playerIdx)
    {
        Card = card;
        SrcLoc = src;
        DestLoc = dest;
        DestIdx = destIdx;
        PlayerIdx = playerIdx;
    }
}
