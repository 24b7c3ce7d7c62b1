/// <summary>
/// A move by which the player with PlayerId concedes; it keeps only the id, which is looked up in
/// the game's players when it runs or is described.
/// </summary>
public class ConcedeMove : GameMove
{
    public int PlayerId;

    public ConcedeMove()
    {
    }

    public ConcedeMove(int playerId)
    {
        PlayerId = playerId;
    }

    public override void Execute(IGameState state)
    {
        GameState game = (GameState)state;
        game.Concede(game.players[PlayerId]);
    }

    public override string GetDescription(IGameState state)
    {
        return ((GameState)state).players[PlayerId].name + " concedes";
    }
}
