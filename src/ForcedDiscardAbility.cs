/// <summary>
/// Cards a player must discard (or scrap) from hand, waiting as a pending effect until the
/// player chooses them: the discard owed at the start of the turn (GamePlayer.discardAtStart),
/// or a number an ability asks for.
/// </summary>
public class ForcedDiscardAbility : CardAbility
{
    private int mCount = -1;
    private bool mScrap;

    public ForcedDiscardAbility()
    {
    }

    public ForcedDiscardAbility(int count, bool scrap)
    {
        mCount = count;
        mScrap = scrap;
    }

    public override bool IsSimple()
    {
        return false;
    }

    public override CardAbilityPreInput GetPreInputs(GameContext ctx)
    {
        GamePlayer p = ctx.Game.currentPlayer;
        int n = mCount >= 0 ? mCount : p.discardAtStart;
        string verb = mScrap ? "Scrap" : "Discard";
        return new SelectCardPreInput(this, verb + " " + n + (n == 1 ? " card" : " cards"), n,
            gc => gc.owner == p && gc.loc == CardLoc.Hand) {
            MinCount = n, action = verb
        };
    }

    public override void Process(GameContext ctx, CardAbilityInput[] inputs)
    {
        GameState game = ctx.Game;
        foreach (CardAbilityInput inp in inputs)
        {
            if (mScrap)
            {
                game.ScrapCard(inp.SelectedCard);
            }
            else
            {
                game.DiscardCard(inp.SelectedCard);
            }
        }
        if (mCount < 0)
        {
            game.SetDiscardAtStart(game.currentPlayer, 0, ctx);
        }
    }

    public override string GetDescription()
    {
        return mScrap ? "Scrap cards from your hand" : "Discard cards from your hand";
    }
}
