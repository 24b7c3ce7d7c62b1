/// <summary>
/// Creates a card into a zone of a player (-1: a neutral zone) (console).
/// </summary>
public class CreateCardMove : GameMove
{
    public string CardName;
    /// <summary>
    /// With -1, Execute passes a null owner, so the location must then be MainDeck, since every
    /// other zone is read from the owner.
    /// </summary>
    public int PlayerId = -1;
    public CardLoc Loc;

    public CreateCardMove()
    {
    }

    public CreateCardMove(string cardName, int playerId, CardLoc loc)
    {
        CardName = cardName;
        PlayerId = playerId;
        Loc = loc;
    }

    public override void Execute(IGameState state)
    {
        GameState game = (GameState)state;
        GamePlayer owner = PlayerId >= 0 ? game.players[PlayerId] : null;
        // MainDeck means the shared trade deck; any other location is the owner's list for that
        // zone, as GetCards returns it.
        game.CreateCardIntoGame(CardName, owner, Loc == CardLoc.MainDeck ? game.mainDeck : owner.GetCards(Loc), Loc);
    }

    public override string GetDescription(IGameState state)
    {
        return "Create " + CardName;
    }
}
