public static class CardAbilityLogic
{
    /// <summary>
    /// An ability that runs without the player's choice.
    /// </summary>
    public static bool IsAuto(CardAbility a)
    {
        return a.IsSimple();
    }
}
