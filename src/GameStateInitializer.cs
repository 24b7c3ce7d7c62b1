/*
 * Builds a new game in one of two ways: StartGame from the seats' player info, or
 * StartSinglePlayerLevel from a level's XML. Both first seed the game's random source and set a
 * campaign whose SetupCardDefs runs before any card is created. Both then fill the two player
 * slots and end in Finish. Finish numbers the players, shuffles their decks, builds the trade deck
 * and explorers, and gives player 0 the first turn. ParsePlayer and AddCards read the XML forms of
 * players and card lists; SetupRules only applies a scenario's campaign and card definitions.
 */
using System;
using System.Linq;
using System.Xml;
using com.belvaro;
using UnityEngine;

/// <summary>
/// Sets up new games: players and their decks, the trade deck, the explorers and the campaign's
/// rules. Everything random comes from the seed.
/// </summary>
public static class GameStateInitializer
{
    public const int StartAuthority = 50;

    public static void StartGame(GameState g, GameMode mode, InitGamePlayerInfo[] players, SelectedExpansions exp, int seed)
    {
        // The random source is set before the campaign and any card exist, so every later set-up
        // step can draw from this seed.
        g.rand = new QualeniaRandom(seed);
        // A campaign already present is kept; only a missing one gets the default CampaignSetter.
        if (g.mCampaignSetting == null)
        {
            g.mCampaignSetting = new CampaignSetter();
        }
        g.StartExpansions = exp;
        g.IsSinglePlayerGame = mode == GameMode.SinglePlayer;
        g.IsSinglePlayerHuman = mode == GameMode.SinglePlayer;
        g.IsPassAndPlay = mode == GameMode.PassAndPlay;
        g.IsOnlineGame = mode == GameMode.MultiHost;
        g.Campaign.SetupCardDefs();
        // Exactly two seats are set up, so players must hold at least two entries or the indexing
        // throws.
        for (int i = 0; i < 2; i++)
        {
            InitGamePlayerInfo info = players[i];
            // A player already in the slot keeps its deck and state; only its name is refreshed,
            // and its avatar when the new one isn't null.
            if (g.players[i] == null)
            {
                g.players[i] = NewPlayer(g, info.name, info.avatar, info.aiType, StartAuthority);
                // A null cosmetics array counts as none; of the cosmetics, only FoilCard effects
                // are kept, by name.
                foreach (SpecialEffect e in info.cosmetics ?? new SpecialEffect[0])
                {
                    if (e.type == SpecialEffectType.FoilCard)
                    {
                        g.players[i].foils.Add(e.name);
                    }
                }
                StartingDeck(g, g.players[i]);
            }
            else
            {
                g.players[i].name = info.name;
                g.players[i].avatar = info.avatar ?? g.players[i].avatar;
            }
        }
        Finish(g, exp);
    }

    public static void StartSinglePlayerLevel(GameState g, string level, SinglePlayerNewGameInfo info, int seed, string chapter)
    {
        XmlDocument doc = new XmlDocument();
        // With no resolver, the parser doesn't fetch external resources the level text might refer
        // to.
        doc.XmlResolver = null;
        // If nothing loads at this path, the cast yields null and reading .text throws.
        doc.LoadXml(((TextAsset)Resources.Load(level)).text);
        XmlElement root = doc.DocumentElement;
        g.rand = new QualeniaRandom(seed);
        g.LevelStr = level;
        g.StartLevel = level;
        g.StartChapter = chapter;
        g.IsSinglePlayerGame = true;
        g.IsSinglePlayerHuman = true;
        g.mCampaignSetting = CreateCampaign(root);
        g.Campaign.SetupCardDefs();
        // The human is the first player element without an ai attribute and the AI is the first
        // with one; First throws if either is absent.
        XmlElement human = root.SelectNodes("player").Cast<XmlElement>().First(e => !e.HasAttribute("ai"));
        XmlElement ai = root.SelectNodes("player").Cast<XmlElement>().First(e => e.HasAttribute("ai"));
        g.players[0] = ParsePlayer(g, human);
        g.players[1] = ParsePlayer(g, ai);
        // A level always uses the core set. The decks are shuffled unless the attribute is exactly
        // "false", so a set-up deck keeps its listed order.
        Finish(g, new SelectedExpansions { CoreSet = true }, root.GetAttribute("shuffle") != "false");
        // A set-up board (the tutorials): the decks as listed, and the trade row's first cards.
        XmlNode row = root.SelectSingleNode("traderow");
        if (row != null)
        {
            var cards = new System.Collections.Generic.List<GameCard>();
            AddCards(g, null, row, cards, CardLoc.MainDeck);
            // The listed trade-row cards go in at the start of the main deck, ahead of the cards
            // Finish built there.
            g.mainDeck.InsertRange(0, cards);
        }
    }

    /// <summary>
    /// A scenario's rules: its campaign (the "campaign" attribute names the CampaignSetter class)
    /// and the card definitions it sets up.
    /// </summary>
    public static void SetupRules(GameState g, XmlDocument doc)
    {
        // A campaign attribute always replaces the current setter; without one, the current setter
        // is kept unless there is none.
        if (doc.DocumentElement.HasAttribute("campaign") || g.mCampaignSetting == null)
        {
            g.mCampaignSetting = CreateCampaign(doc.DocumentElement);
        }
        g.Campaign.SetupCardDefs();
    }

    private static CampaignSetter CreateCampaign(XmlElement root)
    {
        string name = root.GetAttribute("campaign");
        if (string.IsNullOrEmpty(name))
        {
            return new CampaignSetter();
        }
        // An unknown name, or a type that doesn't derive from CampaignSetter, ends in
        // ArgumentException.
        Type t = Type.GetType(name);
        if (t == null || !typeof(CampaignSetter).IsAssignableFrom(t))
        {
            throw new ArgumentException("No campaign setter named " + name);
        }
        // Passing true lets a non-public parameterless constructor be used.
        return (CampaignSetter)Activator.CreateInstance(t, true);
    }

    private static GamePlayer NewPlayer(GameState g, string name, string avatar, string aiType, int authority)
    {
        // Both players get 0 here; Finish later assigns the real PlayerId from the slot index.
        GamePlayer p = new GamePlayer(g, 0, name, avatar, aiType);
        p.authority = authority;
        return p;
    }

    private static void StartingDeck(GameState g, GamePlayer p)
    {
        // The default ten-card deck: 8 Scout and 2 Viper, left unshuffled until Finish.
        for (int i = 0; i < 8; i++)
        {
            g.CreateCard(p, -1, p.deck, "Scout", CardLoc.Deck);
        }
        for (int i = 0; i < 2; i++)
        {
            g.CreateCard(p, -1, p.deck, "Viper", CardLoc.Deck);
        }
    }

    /// <summary>
    /// A player from a level or scenario element: name, ai, avatar, authority, stealth, and the
    /// deck (8 Scout and 2 Viper when it has none) and bases in play.
    /// </summary>
    public static GamePlayer ParsePlayer(GameState g, XmlElement e)
    {
        // A player is computer-run exactly when the ai attribute is present, even if it is empty.
        string ai = e.HasAttribute("ai") ? e.GetAttribute("ai") : null;
        GamePlayer p = NewPlayer(g, XmlUtils.GetXmlAttr(e, "name", "Player"), XmlUtils.GetXmlAttr(e, "avatar", "Brain World"), ai,
            XmlUtils.GetIntAttr(e, "authority", StartAuthority));
        p.stealth = XmlUtils.GetBoolAttr(e, "stealth", false);
        p.discardAtStart = XmlUtils.GetIntAttr(e, "discard", 0);
        XmlNode deck = e.SelectSingleNode("deck");
        if (deck == null)
        {
            StartingDeck(g, p);
        }
        else
        {
            AddCards(g, p, deck, p.deck, CardLoc.Deck);
        }
        XmlNode bases = e.SelectSingleNode("bases");
        if (bases != null)
        {
            AddCards(g, p, bases, p.mPermanents, CardLoc.Base);
        }
        XmlNode discard = e.SelectSingleNode("discard");
        if (discard != null)
        {
            AddCards(g, p, discard, p.discard, CardLoc.Discard);
        }
        return p;
    }

    private static void AddCards(GameState g, GamePlayer p, XmlNode list, System.Collections.Generic.List<GameCard> dest, CardLoc loc)
    {
        foreach (XmlNode card in list.SelectNodes("card"))
        {
            // qty defaults to 1; qty=3 adds three copies, and 0 or less adds none.
            int qty = XmlUtils.GetIntAttr(card, "qty", 1);
            for (int i = 0; i < qty; i++)
            {
                g.CreateCard(p, -1, dest, XmlUtils.GetXmlAttr(card, "name", null), loc);
            }
        }
    }

    /// <summary>
    /// Both player slots must be filled before this runs.
    /// </summary>
    private static void Finish(GameState g, SelectedExpansions exp, bool shuffle = true)
    {
        for (int i = 0; i < 2; i++)
        {
            g.players[i].PlayerId = i;
            g.players[i].game = g;
            if (shuffle) g.players[i].deck.Shuffle(g.Random);
        }
        g.StartExpansions = exp;
        // The trade deck is built only after the expansions are recorded on the game.
        g.Campaign.CreateTradeDeck(g, g.mainDeck, exp);
        for (int i = 0; i < GameState.ExplorerCount; i++)
        {
            g.CreateCard(null, -1, g.explorerRow, "Explorer", CardLoc.ExplorerRow);
        }
        g.currentPlayer = g.players[0];
        // This runs last, once every pile and the current player exist.
        g.Campaign.OnGameCreated(g);
    }
}
