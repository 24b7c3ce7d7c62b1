using System;
using System.Linq;

/// <summary>
/// The base of every card ability. Simple abilities override Process(ctx); abilities that ask
/// the player something return their question from GetPreInputs and get the answers in
/// Process(ctx, inputs).
/// </summary>
public class CardAbility
{
    public virtual bool IsNull()
    {
        return false;
    }

    /// <summary>
    /// True when the ability runs without asking the player anything.
    /// </summary>
    public virtual bool IsSimple()
    {
        return true;
    }

    public virtual void Process(GameContext ctx)
    {
    }

    public virtual void Process(GameContext ctx, CardAbilityInput[] inputs)
    {
        Process(ctx);
    }

    public virtual void AI_Process(GameContext ctx)
    {
        Process(ctx);
    }

    public virtual string GetDescription()
    {
        return GetType().Name;
    }

    public virtual CardAbilityPreInput GetPreInputs(GameContext ctx)
    {
        return null;
    }

    public virtual int GetPotentialCombatGain()
    {
        return 0;
    }

    public virtual bool HasAbility(Type t)
    {
        return t.IsInstanceOfType(this);
    }

    /// <summary>
    /// Runs the ability with the move's answers. When it asks for cards and the answer is missing
    /// or not allowed, the ability waits as its player's pending effect.
    /// </summary>
    public virtual void Resolve(GameContext ctx, CardAbilityInputMap inputs)
    {
        GameState game = ctx.Game;
        SelectCardPreInput pre = GetPreInputs(ctx) as SelectCardPreInput;
        if (pre == null)
        {
            Process(ctx, new CardAbilityInput[0]);
            return;
        }
        int[] ids;
        if (inputs.TryTake(out ids))
        {
            var chosen = ids.Select(id => game.FindCard(id)).ToList();
            if (!chosen.Contains(null) && pre.IsValid(game, chosen))
            {
                Process(ctx, chosen.Select(c => new CardAbilityInput(c)).ToArray());
                return;
            }
        }
        game.AddAbilityEffect(ctx, this);
    }
}
