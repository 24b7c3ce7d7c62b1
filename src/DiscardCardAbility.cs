/// <summary>
/// The opponent discards value cards at the start of their next turn.
/// </summary>
public class DiscardCardAbility : CardAbility
{
    public int value;

    public DiscardCardAbility(int v)
    {
        value = v;
    }

    public override void Process(GameContext ctx)
    {
        GameState game = ctx.Game;
        game.Tracker.OppDiscardsInThisTurn += value;
        game.Tracker.MaxOppDiscardsInOneTurn = System.Math.Max(game.Tracker.MaxOppDiscardsInOneTurn, game.Tracker.OppDiscardsInThisTurn);
        game.DiscardAtStart(game.NextPlayer, value, ctx);
    }

    public override string GetDescription()
    {
        return "Target opponent discards " + value + (value == 1 ? " card" : " cards");
    }
}
