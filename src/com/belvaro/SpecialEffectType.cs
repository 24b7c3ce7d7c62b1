namespace com.belvaro
{
    /// <summary>
    /// Kinds of cosmetic a player may own.
    /// </summary>
    public enum SpecialEffectType
    {
        FoilCard,
    }
}
