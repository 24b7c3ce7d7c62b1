/// <summary>
/// Draws value cards for the current player, adding value to both the whole-game and the this-turn
/// extra-draw counters in the tracker first.
/// </summary>
public class DrawCardAbility : CardAbility
{
    public int value;

    public DrawCardAbility(int v)
    {
        value = v;
    }

    public override void Process(GameContext ctx)
    {
        ctx.Game.Tracker.AdditionalDrawnCards += value;
        ctx.Game.Tracker.AddDrawnCardsThisTurn += value;
        ctx.Game.DrawCards(ctx.Game.currentPlayer, value);
    }

    public override string GetDescription()
    {
        return value == 1 ? "Draw a card" : "Draw " + value + " cards";
    }
}
