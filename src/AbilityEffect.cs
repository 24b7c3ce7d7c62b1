/// <summary>
/// An ability that waits for its player's choice (GamePlayer.abilityEffects; ResolveEffectMove).
/// </summary>
public class AbilityEffect
{
    public GameCard Source;
    public CardAbility Effect;
    public string source;

    public AbilityEffect(GameCard src, CardAbility effect, string source)
    {
        Source = src;
        Effect = effect;
        this.source = source;
    }
}
