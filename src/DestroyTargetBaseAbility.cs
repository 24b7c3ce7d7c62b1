/// <summary>
/// Destroy one of the opponent's bases (optional).
/// </summary>
public class DestroyTargetBaseAbility : CardAbility
{
    public override bool IsSimple()
    {
        return false;
    }

    public override CardAbilityPreInput GetPreInputs(GameContext ctx)
    {
        // The candidates are bases owned by the game's NextPlayer.
        GamePlayer opp = ctx.Game.NextPlayer;
        // Asks for one card among that player's bases in play; Process then destroys each card
        // that was selected.
        return new SelectCardPreInput(this, "Destroy target base", 1, gc => gc.owner == opp && gc.loc == CardLoc.Base) {
            action = "Destroy"
        };
    }

    public override void Process(GameContext ctx, CardAbilityInput[] inputs)
    {
        foreach (CardAbilityInput inp in inputs)
        {
            // Counted once for each selected base, as a base destroyed without combat.
            ctx.Game.Tracker.BasesDestroyedWithoutCombat++;
            ctx.Game.DestroyBase(inp.SelectedCard);
        }
    }

    public override string GetDescription()
    {
        return "Destroy target base";
    }
}
