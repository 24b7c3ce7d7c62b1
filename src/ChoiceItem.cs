using System;
using System.Linq;

/// <summary>
/// One option of a ChoiceAbility.
/// </summary>
public class ChoiceItem
{
    public CardAbility Ability;

    public ChoiceItem(CardAbility ability)
    {
        Ability = ability;
    }

    /// <summary>
    /// The first choice whose ability is of type t.
    /// </summary>
    public static ChoiceItem SelectChoice1(ChoiceItem[] choices, Type t)
    {
        return choices.FirstOrDefault(c => c.Ability.GetType() == t);
    }
}
