/// <summary>
/// Answers the current player's first pending effect.
/// </summary>
public class ResolveEffectMove : GameMove
{
    /// <summary>
    /// Starts as CardAbilityInputMap.Empty, so a move built with the parameterless constructor
    /// still has a map for Execute to rewind.
    /// </summary>
    public CardAbilityInputMap Inputs = CardAbilityInputMap.Empty;

    public ResolveEffectMove()
    {
    }

    public ResolveEffectMove(CardAbilityInputMap filledInputs)
    {
        Inputs = filledInputs;
    }

    public override void Execute(IGameState state)
    {
        // The cast on the next line requires a GameState; any other IGameState throws
        // InvalidCastException.
        Inputs.Rewind();
        ((GameState)state).ResolveEffect(Inputs);
    }

    public override string GetDescription(IGameState state)
    {
        return "Resolve effect";
    }
}
