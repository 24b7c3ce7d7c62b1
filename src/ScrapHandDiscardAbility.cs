/// <summary>
/// Scrap a card from your hand or discard pile (optional).
/// </summary>
public class ScrapHandDiscardAbility : CardAbility
{
    public override bool IsSimple()
    {
        // Not simple, because the ability needs a card chosen through GetPreInputs before it runs.
        return false;
    }

    public override CardAbilityPreInput GetPreInputs(GameContext ctx)
    {
        // The player is captured when the pre-input is built, so the filter keeps to that player's
        // cards even if currentPlayer changes later.
        GamePlayer p = ctx.Game.currentPlayer;
        return new SelectCardPreInput(this, "Scrap a card from your hand or discard pile", 1,
            gc => gc.owner == p && (gc.loc == CardLoc.Hand || gc.loc == CardLoc.Discard)) {
            action = "Scrap"
        };
    }

    public override void Process(GameContext ctx, CardAbilityInput[] inputs)
    {
        // One scrap per chosen card. At most one card is allowed, and the choice may be empty, so
        // this runs once or not at all.
        foreach (CardAbilityInput inp in inputs)
        {
            ctx.Game.Tracker.TotalScrapHandDiscard++;
            ctx.Game.ScrapCard(inp.SelectedCard);
        }
    }

    public override string GetDescription()
    {
        return "Scrap a card from your hand or discard pile";
    }
}
