/// <summary>
/// Loads the aggro_ai_ranking resource and adds 10 to every Blob card's base value.
/// </summary>
public class BlobAiBehavior : FactionAiBehavior
{
    public BlobAiBehavior()
    {
    }

    public override string GetRankingXmlFilename()
    {
        return "aggro_ai_ranking";
    }

    protected override bool IsFavored(GameCardDef def)
    {
        return def.faction == "Blob";
    }
}
