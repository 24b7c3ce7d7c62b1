using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A pattern of card abilities for the AI scripts: ability class names, separated by ',' or '|'
/// (e.g. "ScrapHandDiscardAbility" or "AddTradeAbility,AddCombatAbility").
/// </summary>
public class CardAbilityString
{
    public Type[] Types;

    private static Dictionary<string, Type> mAbilityTypes;

    public static CardAbilityString Parse(string s)
    {
        if (mAbilityTypes == null)
        {
            mAbilityTypes = typeof(CardAbility).Assembly.GetTypes().Where(t => typeof(CardAbility).IsAssignableFrom(t))
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
        }
        CardAbilityString res = new CardAbilityString();
        res.Types = s.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(n =>
        {
            Type t;
            if (!mAbilityTypes.TryGetValue(n.Trim(), out t))
            {
                throw new ArgumentException("No card ability named " + n.Trim());
            }
            return t;
        }).ToArray();
        return res;
    }

    /// <summary>
    /// The ability itself is of one of the types.
    /// </summary>
    public bool AppliesTo(CardAbility ab)
    {
        return Types.Any(t => t.IsInstanceOfType(ab));
    }

    /// <summary>
    /// The ability is, or contains (in a sequence or a choice), one of the types.
    /// </summary>
    public bool HasAbility(CardAbility ab)
    {
        return Types.Any(t => ab.HasAbility(t));
    }

    public override string ToString()
    {
        return String.Join(",", Types.Select(t => t.Name).ToArray());
    }
}
