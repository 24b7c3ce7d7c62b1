/// <summary>
/// The discard a player owes at the start of the turn (GamePlayer.discardAtStart), waiting as a
/// pending effect until the player chooses the cards.
/// </summary>
public class ForcedDiscardAbility : CardAbility
{
    public override bool IsSimple()
    {
        return false;
    }

    public override CardAbilityPreInput GetPreInputs(GameContext ctx)
    {
        GamePlayer p = ctx.Game.currentPlayer;
        return new SelectCardPreInput(this, "Discard " + p.discardAtStart + (p.discardAtStart == 1 ? " card" : " cards"),
            p.discardAtStart, gc => gc.owner == p && gc.loc == CardLoc.Hand) {
            MinCount = p.discardAtStart, action = "Discard"
        };
    }

    public override void Process(GameContext ctx, CardAbilityInput[] inputs)
    {
        GameState game = ctx.Game;
        foreach (CardAbilityInput inp in inputs)
        {
            game.DiscardCard(inp.SelectedCard);
        }
        game.SetDiscardAtStart(game.currentPlayer, 0, ctx);
    }

    public override string GetDescription()
    {
        return "Discard at the start of the turn";
    }
}
