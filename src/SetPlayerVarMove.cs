/// <summary>
/// Sets a player's trade, combat or authority (console).
/// </summary>
public class SetPlayerVarMove : GameMove
{
    public int PlayerId;
    public PlayerVar Var;
    public int Value;

    /// <summary>
    /// Leaves PlayerId, Var and Value at their defaults, 0 and the first enum member, until the
    /// fields are assigned.
    /// </summary>
    public SetPlayerVarMove()
    {
    }

    public SetPlayerVarMove(int playerId, PlayerVar pv, int value)
    {
        PlayerId = playerId;
        Var = pv;
        Value = value;
    }

    public override void Execute(IGameState state)
    {
        ((GameState)state).SetPlayerVar(PlayerId, Var, Value);
    }

    public override string GetDescription(IGameState state)
    {
        // Var prints by its enum member name, and PlayerId does not appear in the text.
        return "Set " + Var + " to " + Value;
    }
}
