/// <summary>
/// A move with no fields that calls the game's EndTurn when it runs.
/// </summary>
public class EndTurnMove : GameMove
{
    public override void Execute(IGameState state)
    {
        ((GameState)state).EndTurn();
    }

    public override string GetDescription(IGameState state)
    {
        return "End turn";
    }
}
