/*
 * Holds the card definitions by name in a lazily created singleton whose Init builds the whole
 * card list; the campaign setters read and change these definitions and build their trade decks
 * with CreateStartDeck. Each Add call makes one GameCardDef from a name, copy count, type,
 * faction, cost, health, outpost flag and ability slots, and the small helpers wrap abilities in
 * trigger holders so each line of Init reads as one card. Cards with count 0 (Scout, Viper,
 * Explorer) are defined but never enter the trade deck.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The card definitions by name. Init makes them afresh, so a campaign's changes last one game.
/// </summary>
public class CardDefs
{
    private static CardDefs mInstance;

    public Dictionary<string, GameCardDef> cardDefs = new Dictionary<string, GameCardDef>();

    public static CardDefs Instance
    {
        get
        {
            if (mInstance == null)
            {
                // The first access creates the instance and runs Init once; later accesses return
                // the same definitions, including any changes a campaign made to them.
                mInstance = new CardDefs();
                mInstance.Init();
            }
            return mInstance;
        }
    }

    public GameCardDef GetDef(string name)
    {
        GameCardDef def;
        // Returns null for a name that is not in the list.
        return cardDefs.TryGetValue(name, out def) ? def : null;
    }

    /// <summary>
    /// Fills deck with the trade deck: every copy of each trade card, but those of the excluded
    /// factions. The expansions' own cards are not part of this card list, so every selection
    /// plays with these.
    /// </summary>
    public void CreateStartDeck(GameState game, List<GameCard> deck, SelectedExpansions exp, params StarRealmsFaction[] exclude)
    {
        foreach (GameCardDef def in cardDefs.Values)
        {
            // A definition is skipped when it has no copies or matches any excluded faction; with
            // nothing excluded, Init's list yields 48 cards (Blob 12, Federation 10, Star Empire
            // 13, Machine Cult 13).
            if (def.count == 0 || exclude.Any(f => def.IsFaction(f)))
            {
                continue;
            }
            for (int i = 0; i < def.count; i++)
            {
                // The copies are created in definition order and not shuffled here; the campaign
                // setters shown shuffle after building.
                game.CreateCard(null, -1, deck, def.name, CardLoc.MainDeck);
            }
        }
    }

    /// <summary>
    /// Shorthands so each Init line reads as trigger(effect).
    /// </summary>
    static CardAbilityHolder Play(CardAbility a) { return new CardAbilityHolder(CardAbilityTrigger.Play, a); }
    static CardAbilityHolder Ally(CardAbility a) { return new CardAbilityHolder(CardAbilityTrigger.Ally, a); }
    static CardAbilityHolder Scrap(CardAbility a) { return new CardAbilityHolder(CardAbilityTrigger.Scrap, a); }
    static CardAbilityHolder Action(CardAbility a) { return new CardAbilityHolder(CardAbilityTrigger.Action, a); }
    static CardAbility Trade(int v) { return new AddTradeAbility(v); }
    static CardAbility Combat(int v) { return new AddCombatAbility(v); }
    static CardAbility Auth(int v) { return new AddAuthorityAbility(v); }
    static CardAbility Draw(int v) { return new DrawCardAbility(v); }
    static CardAbility Seq(params CardAbility[] a) { return new SeqAbility(a); }
    /// <summary>
    /// Wraps each option in a ChoiceItem before building the ChoiceAbility.
    /// </summary>
    static CardAbility Choice(params CardAbility[] a) { return new ChoiceAbility(a.Select(x => new ChoiceItem(x)).ToArray()); }

    void Add(string name, int count, CardType type, string faction, int cost, int health, bool outpost, params CardAbilityHolder[] abilities)
    {
        GameCardDef def = new GameCardDef(name, type, faction, cost, health);
        def.count = count;
        def.isOutpost = outpost;
        def.Abilities = abilities;
        // Adding a name twice keeps only the last definition, since the dictionary slot is
        // overwritten; the abilities array is the definition's own template list, which
        // SetupCardDefs overrides may grow.
        cardDefs[name] = def;
    }

    public void Init()
    {
        // Replaces the dictionary with a new one, so calling Init again drops any campaign changes
        // made to the old definitions.
        cardDefs = new Dictionary<string, GameCardDef>();
        const CardType S = CardType.Ship, B = CardType.Base;
        // Argument order: name, copies, type, faction, cost, health, outpost, then the ability
        // slots.
        Add("Scout", 0, S, "Unaligned", 0, 0, false, Play(Trade(1)));
        Add("Viper", 0, S, "Unaligned", 0, 0, false, Play(Combat(1)));
        Add("Explorer", 0, S, "Unaligned", 2, 0, false, Play(Trade(2)), Scrap(Combat(2)));

        // For example, Blob Fighter is 3 copies of a ship costing 1, with 3 combat on play and a
        // draw of 1 through its Ally slot, which IsUsable allows only when game.HasAlly holds.
        Add("Blob Fighter", 3, S, "Blob", 1, 0, false, Play(Combat(3)), Ally(Draw(1)));
        Add("Trade Pod", 2, S, "Blob", 2, 0, false, Play(Trade(3)), Ally(Combat(2)));
        Add("Ram", 2, S, "Blob", 3, 0, false, Play(Combat(5)), Ally(Combat(2)), Scrap(Trade(3)));
        // Bases carry a health value and use Action slots, which IsUsable allows only while the
        // card is in the Base zone.
        Add("Blob Wheel", 2, B, "Blob", 3, 5, false, Action(Combat(1)), Scrap(Trade(3)));
        Add("The Hive", 1, B, "Blob", 5, 5, false, Action(Combat(3)), Ally(Draw(1)));
        Add("Battle Blob", 1, S, "Blob", 6, 0, false, Play(Combat(8)), Ally(Draw(1)), Scrap(Combat(4)));
        Add("Blob World", 1, B, "Blob", 8, 7, false, Action(Choice(Combat(5), new DrawForEachBlobPlayedAbility())));

        Add("Cutter", 3, S, "Federation", 2, 0, false, Play(Seq(Trade(2), Auth(4))), Ally(Combat(4)));
        Add("Embassy Yacht", 2, S, "Federation", 3, 0, false, Play(Seq(Auth(3), Trade(2), new MinBasesAbility(2, Draw(2)))));
        Add("Freighter", 2, S, "Federation", 4, 0, false, Play(Trade(4)), Ally(new NextAcquireTopDeckAbility()));
        Add("Barter World", 1, B, "Federation", 4, 4, false, Action(Choice(Auth(2), Trade(2))), Scrap(Combat(5)));
        Add("Defense Center", 1, B, "Federation", 5, 5, true, Action(Choice(Auth(3), Combat(2))), Ally(Combat(2)));
        Add("Port of Call", 1, B, "Federation", 6, 6, true, Action(Trade(3)), Scrap(Seq(Draw(1), new DestroyTargetBaseAbility())));

        Add("Imperial Frigate", 3, S, "Star Empire", 3, 0, false, Play(Seq(Combat(4), new DiscardCardAbility(1))), Ally(Combat(2)), Scrap(Draw(1)));
        Add("Survey Ship", 3, S, "Star Empire", 3, 0, false, Play(Seq(Trade(1), Draw(1))), Scrap(new DiscardCardAbility(1)));
        Add("Space Station", 2, B, "Star Empire", 4, 4, true, Action(Combat(2)), Ally(Combat(2)), Scrap(Trade(4)));
        Add("Recycling Station", 2, B, "Star Empire", 4, 4, true, Action(Choice(Trade(1), new DiscardHandAndRedrawAbility("Recycling Station", 2))));
        Add("Battlecruiser", 1, S, "Star Empire", 6, 0, false, Play(Seq(Combat(5), Draw(1))), Ally(new DiscardCardAbility(1)), Scrap(Seq(Draw(1), new DestroyTargetBaseAbility())));
        Add("Dreadnaught", 1, S, "Star Empire", 7, 0, false, Play(Seq(Combat(7), Draw(1))), Scrap(Combat(5)));
        // Fleet HQ is a base whose only slot is a Play slot rather than an Action slot.
        Add("Fleet HQ", 1, B, "Star Empire", 8, 8, false, Play(new AddCombatPerShipTriggerAbility()));

        Add("Trade Bot", 3, S, "Machine Cult", 1, 0, false, Play(Seq(Trade(1), new ScrapHandDiscardAbility())), Ally(Combat(2)));
        Add("Missile Bot", 3, S, "Machine Cult", 2, 0, false, Play(Seq(Combat(2), new ScrapHandDiscardAbility())), Ally(Draw(1)));
        Add("Patrol Mech", 2, S, "Machine Cult", 4, 0, false, Play(Choice(Trade(3), Combat(5))), Ally(new ScrapHandDiscardAbility()));
        Add("Junkyard", 1, B, "Machine Cult", 6, 5, true, Action(new ScrapHandDiscardAbility()));
        Add("Machine Base", 1, B, "Machine Cult", 7, 6, true, Action(new DrawAndDiscardAbility(1, true)));
        Add("Stealth Needle", 1, S, "Machine Cult", 4, 0, false, Play(new StealthNeedleAbility()));
        Add("Brain World", 1, B, "Machine Cult", 8, 6, true, Action(Seq(new ScrapHandDiscardAbility(), Draw(1))));
        Add("Mech World", 1, B, "Machine Cult", 5, 6, true, Action(Combat(2)));
    }
}
