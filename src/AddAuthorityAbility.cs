/// <summary>
/// Adds value to the current player's authority through SetAuthority with the context. For example,
/// a value of 5 is described as "+5 Authority".
/// </summary>
public class AddAuthorityAbility : CardAbility
{
    public int value;

    public AddAuthorityAbility(int v)
    {
        value = v;
    }

    public override void Process(GameContext ctx)
    {
        GamePlayer p = ctx.Game.currentPlayer;
        ctx.Game.SetAuthority(p, p.authority + value, ctx);
    }

    public override string GetDescription()
    {
        return "+" + value + " Authority";
    }
}
