/// <summary>
/// Loads the aggro_ai_ranking resource and adds 10 to every Star Empire card's base value.
/// </summary>
public class StarEmpireAiBehavior : FactionAiBehavior
{
    public StarEmpireAiBehavior()
    {
    }

    public override string GetRankingXmlFilename()
    {
        return "aggro_ai_ranking";
    }

    protected override bool IsFavored(GameCardDef def)
    {
        return def.faction == "Star Empire";
    }
}
