/// <summary>
/// Draw a card for each Blob card played this turn.
/// </summary>
public class DrawForEachBlobPlayedAbility : CardAbility
{
    public override void Process(GameContext ctx)
    {
        int n = ctx.Game.GetPlayedFactionCountThisTurn(StarRealmsFaction.Blob);
        ctx.Game.Tracker.AdditionalDrawnCards += n;
        ctx.Game.Tracker.AddDrawnCardsThisTurn += n;
        ctx.Game.DrawCards(ctx.Game.currentPlayer, n);
    }

    public override string GetDescription()
    {
        return "Draw a card for each Blob card played this turn";
    }
}
