/// <summary>
/// Adds value to the current player's trade through SetTrade with the context. For example, a value
/// of 2 is described as "+2 Trade".
/// </summary>
public class AddTradeAbility : CardAbility
{
    public int value;

    public AddTradeAbility(int v)
    {
        value = v;
    }

    public override void Process(GameContext ctx)
    {
        GamePlayer p = ctx.Game.currentPlayer;
        ctx.Game.SetTrade(p, p.trade + value, ctx);
    }

    public override string GetDescription()
    {
        return "+" + value + " Trade";
    }
}
