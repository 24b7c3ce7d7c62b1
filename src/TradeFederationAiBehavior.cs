/// <summary>
/// Loads the control_ai_ranking resource and adds 10 to the base value of every Federation card and
/// every base.
/// </summary>
public class TradeFederationAiBehavior : FactionAiBehavior
{
    public TradeFederationAiBehavior()
    {

    }

    public override string GetRankingXmlFilename()
    {
        return "control_ai_ranking";
    }

    protected override bool IsFavored(GameCardDef def)
    {
        return def.faction == "Federation" || def.cardType == CardType.Base;
    }
}
