/*
 * Runs abilities as one ability, in array order. Process and Resolve call each part with the same
 * context and input map, and IsSimple needs every part to be simple. Descriptions, combat gain and
 * HasAbility are joined, summed or searched across the parts.
 */
using System;
using System.Linq;

/// <summary>
/// Several abilities, one after the other.
/// </summary>
public class SeqAbility : CardAbility
{
    public CardAbility[] Abilities;

    public SeqAbility(CardAbility[] abilities)
    {
        Abilities = abilities;
    }

    public override bool IsSimple()
    {
        // An empty array counts as simple, since All is true when there are no elements.
        return Abilities.All(a => a.IsSimple());
    }

    public override void Process(GameContext ctx)
    {
        foreach (CardAbility a in Abilities)
        {
            a.Process(ctx);
        }
    }

    public override void Resolve(GameContext ctx, CardAbilityInputMap inputs)
    {
        foreach (CardAbility a in Abilities)
        {
            a.Resolve(ctx, inputs);
        }
    }

    public override string GetDescription()
    {
        return String.Join(", ", Abilities.Select(a => a.GetDescription()).ToArray());
    }

    public override int GetPotentialCombatGain()
    {
        // Parts with potential gains of 2 and 3 give 5.
        return Abilities.Sum(a => a.GetPotentialCombatGain());
    }

    public override bool HasAbility(Type t)
    {
        return base.HasAbility(t) || Abilities.Any(a => a.HasAbility(t));
    }
}
