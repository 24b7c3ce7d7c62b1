/// <summary>
/// Loads the hard_ai_ranking resource and adds 10 to every Machine Cult card's base value.
/// </summary>
public class CultAiBehavior : FactionAiBehavior
{
    public CultAiBehavior()
    {
    }

    public override string GetRankingXmlFilename()
    {
        return "hard_ai_ranking";
    }

    protected override bool IsFavored(GameCardDef def)
    {
        return def.faction == "Machine Cult";
    }

}
