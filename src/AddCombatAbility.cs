/// <summary>
/// Adds value to the current player's combat through SetCombat. It also reports value as its
/// potential combat gain, so a value of 4 gives 4.
/// </summary>
public class AddCombatAbility : CardAbility
{
    public int value;

    public AddCombatAbility(int v)
    {
        value = v;
    }

    public override void Process(GameContext ctx)
    {
        GamePlayer p = ctx.Game.currentPlayer;
        ctx.Game.SetCombat(p, p.combat + value, ctx);
    }

    public override string GetDescription()
    {
        return "+" + value + " Combat";
    }

    public override int GetPotentialCombatGain()
    {
        return value;
    }
}
