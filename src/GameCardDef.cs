/*
 * Holds the fixed data of a card name (cost, health, type, factions and ability holders, each with
 * its trigger) and answers queries about them. A trigger lookup takes the first holder with that
 * trigger. The Has helpers check whether any holder with a trigger carries an ability of a given
 * type, or any ability at all when the type is null.
 */
using System;
using System.Linq;

/// <summary>
/// A card's definition, shared by every card of that name.
/// </summary>
public class GameCardDef
{
    public string name;
    public string DisplayName;
    public string faction;
    public StarRealmsFaction[] factions;
    public CardType cardType;
    public int tradeCost;
    public int health;
    public bool isOutpost;
    public string replaces;
    public bool onTableOverride;
    /// <summary>
    /// Empty by default, so every lookup below also works on a definition with no abilities.
    /// </summary>
    public CardAbilityHolder[] Abilities = new CardAbilityHolder[0];
    // Copies of the card in the trade deck.
    public int count;

    public GameCardDef(string name, CardType type, string faction, int tradeCost, int health)
    {
        this.name = name;
        DisplayName = name;
        cardType = type;
        this.faction = faction;
        // Starts with the single faction parsed from the faction text; IsFaction and IsBlob read
        // only this array.
        factions = new StarRealmsFaction[] { StarRealmsFaction.Parse(faction) };
        this.tradeCost = tradeCost;
        this.health = health;
    }

    public bool IsBase
    {
        get { return cardType == CardType.Base; }
    }

    public bool IsLandscape
    {
        // Only bases are landscape cards.
        get { return IsBase; }
    }

    public bool IsBlob
    {
        get { return IsFaction(StarRealmsFaction.Blob); }
    }

    public bool IsFaction(StarRealmsFaction f)
    {
        return factions.Contains(f);
    }

    private CardAbility Ability(CardAbilityTrigger t)
    {
        CardAbilityHolder h = Abilities.FirstOrDefault(a => a.trigger == t);
        // A missing trigger gives NullAbility.Instance rather than null, so users of allyAbility
        // and actionAbility need no null check.
        return h != null ? h.effect : NullAbility.Instance;
    }

    public CardAbility allyAbility
    {
        get { return Ability(CardAbilityTrigger.Ally); }
    }

    public CardAbility actionAbility
    {
        get { return Ability(CardAbilityTrigger.Action); }
    }

    public bool HasAbility(Type t)
    {
        return Abilities.Any(a => a.effect.HasAbility(t));
    }

    private bool Has(CardAbilityTrigger trigger, Type t)
    {
        // A null type matches any holder with that trigger; HasScrapAbility() uses this to ask
        // whether there is a scrap ability at all.
        return Abilities.Any(a => a.trigger == trigger && (t == null || a.effect.HasAbility(t)));
    }

    public bool HasPlayAbility(Type t)
    {
        return Has(CardAbilityTrigger.Play, t);
    }

    public bool HasAllyAbility(Type t)
    {
        return Has(CardAbilityTrigger.Ally, t);
    }

    public bool HasActionAbility(Type t)
    {
        return Has(CardAbilityTrigger.Action, t);
    }

    public bool HasScrapAbility()
    {
        return Has(CardAbilityTrigger.Scrap, null);
    }

    public bool HasScrapAbility(Type t)
    {
        return Has(CardAbilityTrigger.Scrap, t);
    }

    public override string ToString()
    {
        return name;
    }
}
