using System.Collections.Generic;
using System.Linq;
using qualenia.Functional;
using UnityEngine;

/// <summary>
/// One card of a game: where it is, who owns it, its definition and its own ability holders.
/// gameObject is the card's object on the board, set by the view.
/// </summary>
public class GameCard
{
    public GameState game;
    public GamePlayer owner;
    public GameCardDef def;
    public GameCardDef origDef;
    public CardLoc loc;
    public int CardId;
    public GameObject gameObject;
    public CardAbilityHolder[] Abilities;
    public List<StarRealmsFaction> addFactions = new List<StarRealmsFaction>();

    public GameCard(GameState game, int cardId, GameCardDef def)
    {
        this.game = game;
        CardId = cardId;
        SetDef(def);
    }

    /// <summary>
    /// Takes the definition and makes the card's own ability holders from it.
    /// </summary>
    public void SetDef(GameCardDef d)
    {
        def = d;
        Abilities = d.Abilities.Select((a, i) => new CardAbilityHolder(a.trigger, a.effect) { CardAbilityHolderId = i, card = this }).ToArray();
    }

    public Option<CardAbilityHolder> PlayAbilityHolderSafe
    {
        get { return Option.Return(Abilities.FirstOrDefault(a => a.trigger == CardAbilityTrigger.Play)); }
    }

    public bool actionActivated
    {
        get { return Abilities.Any(a => a.trigger == CardAbilityTrigger.Action && a.IsUsed); }
    }

    public bool IsActionAvailable()
    {
        return Abilities.Any(a => a.trigger == CardAbilityTrigger.Action && a.IsUsable(game));
    }

    public IEnumerable<StarRealmsFaction> Factions
    {
        get { return def.factions.Concat(addFactions); }
    }

    public static GameCard[] Find(IEnumerable<GameCard> cards, string name)
    {
        return cards.Where(c => c.def.name == name).ToArray();
    }

    public override string ToString()
    {
        return def.name + " " + CardId;
    }
}
