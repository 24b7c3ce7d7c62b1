/// <summary>
/// After the ranking file loads, adds 10 to the base value of every card that a subclass's
/// IsFavored accepts.
/// </summary>
public class FactionAiBehavior : RankingAiBehavior
{
    public FactionAiBehavior()
    {
        foreach (GameCardDef def in CardDefs.Instance.cardDefs.Values)
        {
            if (IsFavored(def))
                this.mRankings[def.name].BaseValue += 10;
        }
    }

    protected virtual bool IsFavored(GameCardDef def)
    {
        return false;
    }
}
