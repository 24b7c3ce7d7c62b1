using qualenia.Functional;

public static class EndTurnLogic
{
    /// <summary>
    /// A warning for ending the turn now (pending effects, unused combat), or None.
    /// </summary>
    public static Option<string> CanEndTurn(GameState g)
    {
        GamePlayer p = g.currentPlayer;
        if (p.abilityEffects.Count > 0)
        {
            return Option.Return("You still have effects to resolve");
        }
        if (p.combat > 0 && (g.IsPlayerAttackable(g.NextPlayer) || g.GetAttackableCards(g.NextPlayer, p.combat).Count > 0))
        {
            return Option.Return("You have unused combat");
        }
        return Option<string>.None;
    }
}
