/*
 * Offers alternative abilities on one card. Resolve reads a single index from the inputs and
 * resolves only that choice, passing on the same inputs; without a valid index it stays as a
 * pending ability effect in the game. The description, the combat gain and the ability lookup are
 * built from all the choices.
 */
using System;
using System.Linq;

/// <summary>
/// The player chooses one of several abilities; the answer is the index of the choice.
/// </summary>
public class ChoiceAbility : CardAbility
{
    public ChoiceItem[] Choices;

    public ChoiceAbility(ChoiceItem[] choices)
    {
        Choices = choices;
    }

    public override bool IsSimple()
    {
        return false;
    }

    public override void Resolve(GameContext ctx, CardAbilityInputMap inputs)
    {
        int[] choice;
        // Only one index within range is accepted; with 3 choices that is 0, 1 or 2. No input or
        // any other value waits for the player.
        if (inputs.TryTake(out choice) && choice.Length == 1 && choice[0] >= 0 && choice[0] < Choices.Length)
        {
            Choices[choice[0]].Ability.Resolve(ctx, inputs);
        }
        else
        {
            ctx.Game.AddAbilityEffect(ctx, this);
        }
    }

    public override string GetDescription()
    {
        return String.Join(" or ", Choices.Select(c => c.Ability.GetDescription()).ToArray());
    }

    public override int GetPotentialCombatGain()
    {
        return Choices.Max(c => c.Ability.GetPotentialCombatGain());
    }

    public override bool HasAbility(Type t)
    {
        return base.HasAbility(t) || Choices.Any(c => c.Ability.HasAbility(t));
    }
}
