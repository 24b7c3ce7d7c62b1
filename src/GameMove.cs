/// <summary>
/// One step of a game by a player. A game is replayed by executing its moves again in order,
/// so a move keeps only ids and values (it is saved and sent as JSON).
/// </summary>
public abstract class GameMove
{
    public int BonusTime;

    public abstract void Execute(IGameState state);

    public abstract string GetDescription(IGameState state);

    protected static string CardName(IGameState state, int cardId)
    {
        GameCard gc = ((GameState)state).FindCard(cardId);
        return gc != null ? gc.def.name : "card " + cardId;
    }
}
