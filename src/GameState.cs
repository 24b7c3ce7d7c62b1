using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using com.belvaro;

/// <summary>
/// The rules of a game: two players, the trade deck, the trade row and the explorers. Every change
/// is queued as a ViewAction for the board (RetrieveViewActions). A game is a function of its seed
/// and its moves: all randomness comes from Random.
/// </summary>
public class GameState : IGameState
{
    public const int CenterRowSize = 5;
    public const int ExplorerCount = 10;

    public GamePlayer[] players = new GamePlayer[2];
    public GamePlayer currentPlayer;
    public GameTracker Tracker;
    public List<GameCard> mainDeck = new List<GameCard>();
    public GameCard[] centerRow = new GameCard[CenterRowSize];
    public List<GameCard> explorerRow = new List<GameCard>();
    public List<GameCard> playedThisTurn = new List<GameCard>();
    public CampaignSetter mCampaignSetting;
    public QualeniaRandom rand;
    public IAppUi ActionTaker;

    public string LevelStr;
    public string StartLevel;
    public string StartChapter;
    public SelectedExpansions StartExpansions;
    public bool IsEnded;
    public bool IsOnlineGame;
    public bool IsPassAndPlay;
    public bool IsRaidGame;
    public bool IsScenario;
    public bool IsSinglePlayerGame;
    public bool IsSinglePlayerHuman;
    public bool usingMissions;
    public int OnlineGameId;
    public int baseActionTime;
    public int NextAcquireTopDeck;
    public List<StarRealmsFaction> GlobalAlly = new List<StarRealmsFaction>();
    public List<Action<int>> TradeGainedActions = new List<Action<int>>();
    public List<Action<int>> CombatGainedActions = new List<Action<int>>();
    public List<Action<int>> AuthGainedActions = new List<Action<int>>();

    private List<ViewAction> mViewActions = new List<ViewAction>();
    private Dictionary<int, GameCard> mCards = new Dictionary<int, GameCard>();
    private int mNextCardId = 1;
    private int mEffectInsertAt = -1;

    public GameState()
    {
        Tracker = new GameTracker(this);
        ActionTaker = new GameActionTaker(this);
    }

    // ---- players ----

    public GamePlayer CurrentPlayer
    {
        get { return currentPlayer; }
    }

    public GamePlayer NextPlayer
    {
        get { return GetOppPlayer(currentPlayer); }
    }

    public GamePlayer otherPlayer
    {
        get { return NextPlayer; }
    }

    // The board that set the game up (AppUi.SetupGame): its local and remote player.
    public AppUi Board;

    public GamePlayer localPlayer
    {
        get { return Board != null ? Board.LocalPlayer : HumanPlayer; }
    }

    public GamePlayer remotePlayer
    {
        get { return Board != null ? Board.RemotePlayer : GetOppPlayer(localPlayer); }
    }

    public GamePlayer GetOppPlayer(GamePlayer p)
    {
        return players[0] == p ? players[1] : players[0];
    }

    public GamePlayer OppPlayer(GamePlayer p)
    {
        return GetOppPlayer(p);
    }

    public GamePlayer HumanPlayer
    {
        get { return players.FirstOrDefault(p => p != null && !p.IsAi); }
    }

    public GamePlayer AiPlayer
    {
        get { return players.FirstOrDefault(p => p != null && p.IsAi); }
    }

    public CampaignSetter Campaign
    {
        get { return mCampaignSetting; }
    }

    public QualeniaRandom Random
    {
        get { return rand; }
    }

    public int Turn
    {
        get { return Tracker.Turn; }
    }

    // ---- cards and rows ----

    public List<GameCard> CenterRowCardList
    {
        get { return centerRow.Where(c => c != null).ToList(); }
    }

    public IEnumerable<GameCard> GetCenterRowCardList
    {
        get { return CenterRowCardList; }
    }

    public IEnumerable<GameCard> ExplorerRow
    {
        get { return explorerRow; }
    }

    /// <summary>
    /// Every card of the game that is still in it.
    /// </summary>
    public IEnumerable<GameCard> AllCards
    {
        get { return mCards.Values.Where(c => c.loc != CardLoc.Null); }
    }

    public GameCard FindCard(int id)
    {
        GameCard gc;
        return mCards.TryGetValue(id, out gc) ? gc : null;
    }

    public GameCard FindNamedCard(string name)
    {
        return AllCards.FirstOrDefault(c => c.def.name == name);
    }

    /// <summary>
    /// Makes a card (cardId -1: the next free id) and adds it to dest at loc.
    /// </summary>
    public GameCard CreateCard(GamePlayer owner, int cardId, List<GameCard> dest, string name, CardLoc loc)
    {
        GameCardDef def = CardDefs.Instance.GetDef(name);
        if (def == null)
        {
            throw new ArgumentException("Unknown card " + name);
        }
        if (cardId < 0)
        {
            cardId = mNextCardId;
        }
        mNextCardId = Math.Max(mNextCardId, cardId + 1);
        GameCard gc = new GameCard(this, cardId, def);
        gc.owner = owner;
        gc.loc = loc;
        mCards[cardId] = gc;
        if (owner != null)
        {
            owner.ApplyFoil(gc);
        }
        if (dest != null)
        {
            dest.Add(gc);
        }
        return gc;
    }

    /// <summary>
    /// Creates a card straight into a zone and shows it arriving.
    /// </summary>
    public void CreateCardIntoGame(string name, GamePlayer owner, List<GameCard> dest, CardLoc loc)
    {
        GameCard gc = CreateCard(owner, -1, dest, name, loc);
        QueueMoves(new List<CardMovedRecord> { Record(gc, CardLoc.Null, loc, dest.Count - 1) }, CardMovedReason.Create);
    }

    private List<GameCard> ZoneList(GamePlayer owner, CardLoc loc)
    {
        switch (loc)
        {
            case CardLoc.ExplorerRow: return explorerRow;
            case CardLoc.MainDeck: return mainDeck;
            case CardLoc.CenterRow:
            case CardLoc.Null: return null;
            default: return owner != null ? owner.GetCards(loc) : null;
        }
    }

    private void RemoveFromZone(GameCard gc)
    {
        if (gc.loc == CardLoc.CenterRow)
        {
            int i = Array.IndexOf(centerRow, gc);
            if (i >= 0)
            {
                centerRow[i] = null;
            }
            return;
        }
        List<GameCard> list = ZoneList(gc.owner, gc.loc);
        if (list != null)
        {
            list.Remove(gc);
        }
    }

    private CardMovedRecord Record(GameCard gc, CardLoc src, CardLoc dest, int idx)
    {
        return new CardMovedRecord(gc, src, dest, idx, gc.owner != null ? gc.owner.PlayerId : -1);
    }

    /// <summary>
    /// Moves a card to a zone of its owner (or a neutral row) without showing it.
    /// </summary>
    private CardMovedRecord Place(GameCard gc, CardLoc dest, bool toTop = false, bool removeFromList = true)
    {
        CardLoc src = gc.loc;
        if (removeFromList)
        {
            RemoveFromZone(gc);
        }
        gc.loc = dest;
        int idx = 0;
        List<GameCard> list = ZoneList(gc.owner, dest);
        if (list != null)
        {
            if (toTop)
            {
                list.Insert(0, gc);
            }
            else
            {
                list.Add(gc);
                idx = list.Count - 1;
            }
        }
        if (dest == CardLoc.Null)
        {
            foreach (CardAbilityHolder h in gc.Abilities)
            {
                h.IsUsed = false;
            }
        }
        return Record(gc, src, dest, idx);
    }

    private void QueueMoves(List<CardMovedRecord> records, CardMovedReason reason)
    {
        if (records.Count > 0)
        {
            mViewActions.Add(new CardsMovedAction(records, reason));
        }
    }

    public void MoveCard(GameCard gc, CardLoc dest, CardMovedReason reason, GameContext ctx)
    {
        MoveCard(gc, dest, reason, ctx, true);
    }

    /// <summary>
    /// Moves a card and shows it; removeFromList false leaves taking it out of its list to the caller.
    /// </summary>
    public void MoveCard(GameCard gc, CardLoc dest, CardMovedReason reason, GameContext ctx, bool removeFromList)
    {
        QueueMoves(new List<CardMovedRecord> { Place(gc, dest, false, removeFromList) }, reason);
    }

    // ---- view actions ----

    /// <summary>
    /// The view actions queued since the last call.
    /// </summary>
    public List<ViewAction> RetrieveViewActions()
    {
        List<ViewAction> res = mViewActions;
        mViewActions = new List<ViewAction>();
        return res;
    }

    internal void QueueViewAction(ViewAction action)
    {
        mViewActions.Add(action);
    }

    public void ShowMessage(string msg, GameContext ctx)
    {
        ActionTaker.ShowMessage(msg, ctx, GameMessageType.Normal);
    }

    public void UpdateCardMaterials()
    {
        foreach (GameCard gc in AllCards.Where(c => c.owner != null && c.owner.cardIdMaterialMap != null).ToList())
        {
            ActionTaker.SetCardFoilOrDefault(gc);
        }
    }

    public void UpdateOnTableOverrides()
    {
        foreach (GameCard gc in AllCards.Where(c => c.def.onTableOverride && (c.loc == CardLoc.Played || c.loc == CardLoc.Base)).ToList())
        {
            ActionTaker.ChangeCardOnTable(gc, false);
        }
    }

    // ---- player variables ----

    private void SetPlayerVar(GamePlayer p, PlayerVar pv, int value, GameContext ctx)
    {
        if (IsEnded)
        {
            return;
        }
        if (!Campaign.IsChangeApplicable(p, pv, ref value))
        {
            return;
        }
        int old;
        switch (pv)
        {
            case PlayerVar.Trade: old = p.trade; p.trade = value; break;
            case PlayerVar.Combat: old = p.combat; p.combat = value; break;
            case PlayerVar.Authority: old = p.authority; p.authority = value; break;
            default: old = p.discardAtStart; p.discardAtStart = value; break;
        }
        if (old == value)
        {
            return;
        }
        if (ctx != null && ctx.game == null)
        {
            ctx.game = this;
        }
        Track(pv, value - old, ctx);
        mViewActions.Add(new PlayerVarChangedAction(p, pv, value, old, ctx));
        if (pv == PlayerVar.Authority && p.authority <= 0)
        {
            ActionTaker.EndGame(GetOppPlayer(p), EndGameReason.AuthorityWin);
        }
    }

    private void Track(PlayerVar pv, int delta, GameContext ctx)
    {
        GameCard source = ctx != null ? ctx.card : null;
        if (delta <= 0)
        {
            return;
        }
        if (pv == PlayerVar.Trade)
        {
            Tracker.TrackTradeGainedThisTurn(this, source, delta);
        }
        else if (pv == PlayerVar.Combat)
        {
            Tracker.CombatGainedInThisTurn += delta;
            Tracker.MaxCombatGainedInOneTurn = Math.Max(Tracker.MaxCombatGainedInOneTurn, Tracker.CombatGainedInThisTurn);
        }
        else if (pv == PlayerVar.Authority)
        {
            Tracker.AuthorityGainedInThisTurn += delta;
            Tracker.MaxAuthorityGainedInOneTurn = Math.Max(Tracker.MaxAuthorityGainedInOneTurn, Tracker.AuthorityGainedInThisTurn);
            Tracker.TrackAuthFromBase(source, delta);
        }
    }

    public void SetTrade(GamePlayer p, int v, GameContext ctx)
    {
        SetPlayerVar(p, PlayerVar.Trade, v, ctx);
    }

    public void SetCombat(GamePlayer p, int v, GameContext ctx)
    {
        SetPlayerVar(p, PlayerVar.Combat, v, ctx);
    }

    public void SetAuthority(GamePlayer p, int v, GameContext ctx)
    {
        SetPlayerVar(p, PlayerVar.Authority, v, ctx);
    }

    public void SetDiscardAtStart(GamePlayer p, int v, GameContext ctx)
    {
        SetPlayerVar(p, PlayerVar.DiscardAtStart, v, ctx);
    }

    public void SetPlayerVar(int playerId, PlayerVar pv, int v)
    {
        SetPlayerVar(players[playerId], pv, v, null);
    }

    /// <summary>
    /// The player discards count more cards at the start of their next turn.
    /// </summary>
    public void DiscardAtStart(GamePlayer p, int count, GameContext ctx)
    {
        SetDiscardAtStart(p, p.discardAtStart + count, ctx);
    }

    public void SetNextAcquireTopDeck()
    {
        NextAcquireTopDeck++;
    }

    // ---- drawing, discarding, scrapping ----

    private bool DrawOne(GamePlayer p, List<CardMovedRecord> records)
    {
        if (p.deck.Count == 0)
        {
            if (p.discard.Count == 0)
            {
                return false;
            }
            List<CardMovedRecord> shuffled = p.discard.ToList().Select(gc => Place(gc, CardLoc.Deck)).ToList();
            p.deck.Shuffle(Random);
            QueueMoves(records.ToList(), CardMovedReason.Draw);
            records.Clear();
            QueueMoves(shuffled, CardMovedReason.Shuffle);
        }
        records.Add(Place(p.deck[0], CardLoc.Hand));
        return true;
    }

    public void DrawCard(GamePlayer p)
    {
        DrawCards(p, 1);
    }

    public void DrawCards(GamePlayer p, int n)
    {
        List<CardMovedRecord> records = new List<CardMovedRecord>();
        for (int i = 0; i < n && DrawOne(p, records); i++)
        {
        }
        QueueMoves(records, CardMovedReason.Draw);
    }

    public void DiscardCard(GameCard gc)
    {
        CardLoc prev = gc.loc;
        MoveCard(gc, CardLoc.Discard, CardMovedReason.Discard, null);
        Campaign.OnCardDiscarded(this, gc, prev);
    }

    /// <summary>
    /// Cleanup: the player's hand and played ships go to the discard pile, then redraw cards are drawn.
    /// </summary>
    public void DiscardPlayerCards(GamePlayer p, int redraw, CardMovedReason reason)
    {
        List<GameCard> cards = p.hand.Concat(p.played).ToList();
        QueueMoves(cards.Select(gc => Place(gc, CardLoc.Discard)).ToList(), reason);
        foreach (GameCard gc in cards)
        {
            Campaign.OnCardDiscarded(this, gc, CardLoc.Hand);
        }
        DrawCards(p, redraw);
    }

    /// <summary>
    /// Takes a card out of the game, unless the campaign handles the scrap itself.
    /// </summary>
    public void ScrapCard(GameCard gc)
    {
        CardLoc from = gc.loc;
        Tracker.ScrappedCards.Add(gc);
        Tracker.CardsScrappedInThisTurn[gc.def.name] = (Tracker.CardsScrappedInThisTurn.ContainsKey(gc.def.name) ? Tracker.CardsScrappedInThisTurn[gc.def.name] : 0) + 1;
        Tracker.CardLocScrappedInThisTurn[from] = (Tracker.CardLocScrappedInThisTurn.ContainsKey(from) ? Tracker.CardLocScrappedInThisTurn[from] : 0) + 1;
        if (from == CardLoc.Base)
        {
            Tracker.BasesScrappedInPlay++;
        }
        if (!Campaign.ScrapCard(this, ref gc))
        {
            Campaign.ScrapCardOverrideAction(this, gc);
        }
        Campaign.PostScrapCardAction(gc);
    }

    /// <summary>
    /// A destroyed base goes to its owner's discard pile.
    /// </summary>
    public void DestroyBase(GameCard gc)
    {
        MoveCard(gc, CardLoc.Discard, CardMovedReason.Destroy, null);
        Tracker.BasesDestroyedInThisTurn++;
        Tracker.MaxBasesDestroyedInOneTurn = Math.Max(Tracker.MaxBasesDestroyedInOneTurn, Tracker.BasesDestroyedInThisTurn);
        Campaign.PostDestroyBaseAction(gc);
    }

    public void ToTopDeck(GameCard gc)
    {
        QueueMoves(new List<CardMovedRecord> { Place(gc, CardLoc.Deck, true) }, CardMovedReason.Discard);
    }

    // ---- pending effects ----

    /// <summary>
    /// An older ability's effect for a player: a discard it asks for waits as the player's
    /// pending forced discard.
    /// </summary>
    public void PushEffect(GamePlayer p, GamePlayerEffect e)
    {
        DiscardCardGameEffect d = e as DiscardCardGameEffect;
        if (d != null)
        {
            AddAbilityEffect(new GameContext(this, null) { source = "discard" }, new ForcedDiscardAbility(d.Value, d.ScrapCard));
        }
    }

    /// <summary>
    /// The player's first pending effect is done.
    /// </summary>
    public void PopEffect(GamePlayer p)
    {
        if (p.abilityEffects.Count > 0)
        {
            p.abilityEffects.RemoveAt(0);
            mViewActions.Add(new PlayerEffectChangedAction(p));
        }
    }

    /// <summary>
    /// An ability waits for its player's choice.
    /// </summary>
    public void AddAbilityEffect(GameContext ctx, CardAbility ability)
    {
        GamePlayer p = currentPlayer;
        AbilityEffect eff = new AbilityEffect(ctx.card, ability, ctx.source);
        if (mEffectInsertAt >= 0)
        {
            p.abilityEffects.Insert(mEffectInsertAt, eff);
        }
        else
        {
            p.abilityEffects.Add(eff);
        }
        mViewActions.Add(new PlayerEffectChangedAction(p));
    }

    /// <summary>
    /// Runs the current player's first pending effect with the answers; without a valid answer it
    /// stays first in line.
    /// </summary>
    public bool ResolveEffect(CardAbilityInputMap inputs)
    {
        GamePlayer p = currentPlayer;
        if (IsEnded || p.abilityEffects.Count == 0)
        {
            return false;
        }
        AbilityEffect eff = p.abilityEffects[0];
        p.abilityEffects.RemoveAt(0);
        int before = p.abilityEffects.Count;
        mEffectInsertAt = 0;
        try
        {
            eff.Effect.Resolve(new GameContext(this, eff.Source) { source = eff.source }, inputs);
        }
        finally
        {
            mEffectInsertAt = -1;
        }
        mViewActions.Add(new PlayerEffectChangedAction(p));
        return p.abilityEffects.Count == before;
    }

    // ---- the turn ----

    /// <summary>
    /// True when another card of the player in play shares a faction with gc.
    /// </summary>
    public bool HasAlly(GameCard gc)
    {
        GamePlayer p = gc.owner;
        foreach (StarRealmsFaction f in gc.Factions)
        {
            if (!f.IsMainFaction || Campaign.IsPreventAllyAbility(f))
            {
                continue;
            }
            if (GlobalAlly.Contains(f) || p.AllCardsInPlay.Any(c => c != gc && c.Factions.Contains(f)))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsAllyAvailable(GameCard gc)
    {
        return gc.Abilities.Any(h => h.trigger == CardAbilityTrigger.Ally && h.IsUsable(this));
    }

    public int GetPlayedFactionCountThisTurn(StarRealmsFaction f)
    {
        return playedThisTurn.Count(gc => gc.Factions.Contains(f));
    }

    private GameContext Context(GameCard gc, string source)
    {
        return new GameContext(this, gc) { source = source };
    }

    /// <summary>
    /// Plays a card from the current player's hand: ships to the played cards, bases into play;
    /// then its play ability runs with the answers in inputs.
    /// </summary>
    public bool PlayCard(GameCard gc, CardAbilityInputMap inputs)
    {
        if (IsEnded || gc == null || gc.owner != currentPlayer || gc.loc != CardLoc.Hand)
        {
            return false;
        }
        bool isBase = gc.def.IsBase;
        MoveCard(gc, isBase ? CardLoc.Base : CardLoc.Played, isBase ? CardMovedReason.PlayBase : CardMovedReason.PlayShip, null);
        playedThisTurn.Add(gc);
        Tracker.TrackPlayedCard(gc);
        if (isBase)
        {
            Tracker.BasesPlayedInThisTurn++;
            foreach (StarRealmsFaction f in gc.def.factions)
            {
                Tracker.BaseFactionsPlayedThisTurn.Add(f);
                Tracker.BaseFactionsPlayed.Add(f);
            }
            Tracker.MaxBaseFactionsPlayedInOneTurn = Math.Max(Tracker.MaxBaseFactionsPlayedInOneTurn, Tracker.BaseFactionsPlayedThisTurn.Count);
        }
        inputs.Rewind();
        foreach (CardAbilityHolder h in gc.Abilities.Where(a => a.trigger == CardAbilityTrigger.Play))
        {
            h.IsUsed = true;
            h.effect.Resolve(Context(gc, "play"), inputs);
        }
        Campaign.PostPlayCardAction(gc);
        foreach (GameCard other in currentPlayer.AllCardsInPlay.Where(c => c != gc).ToList())
        {
            foreach (CardAbilityHolder h in other.Abilities.Where(a => a.effect is TriggerAbility))
            {
                ((TriggerAbility)h.effect).CardPlayed(gc);
            }
        }
        return true;
    }

    /// <summary>
    /// Plays a card without the checks of PlayCard (a copy that is already in play).
    /// </summary>
    public void ForcePlayCard(GameCard gc, GameContext ctx)
    {
        foreach (CardAbilityHolder h in gc.Abilities.Where(a => a.trigger == CardAbilityTrigger.Play && !a.IsUsed))
        {
            h.IsUsed = true;
            h.effect.Resolve(Context(gc, "play"), CardAbilityInputMap.Empty);
        }
    }

    /// <summary>
    /// The needle becomes a copy of another ship in play (origDef keeps what it was) and plays
    /// the copy's play abilities.
    /// </summary>
    public void CopyCard_StealthNeedle(GameCard needle, GameCard copy, GameContext ctx)
    {
        if (needle.origDef == null)
        {
            needle.origDef = needle.def;
        }
        needle.SetDef(copy.def);
        ActionTaker.CopyCardImage(needle, copy);
        ForcePlayCard(needle, ctx);
    }

    /// <summary>
    /// Uses one ability of a card (ally, scrap, base action, from hand); a scrap ability scraps the card first.
    /// </summary>
    public bool UseAbility(GameCard gc, int holderId, CardAbilityInputMap inputs)
    {
        if (IsEnded || gc == null || holderId < 0 || holderId >= gc.Abilities.Length)
        {
            return false;
        }
        CardAbilityHolder h = gc.Abilities[holderId];
        if (!h.IsUsable(this))
        {
            return false;
        }
        h.IsUsed = true;
        string source = h.trigger.ToString().ToLower();
        if (h.trigger == CardAbilityTrigger.Scrap)
        {
            ScrapCard(gc);
            Campaign.PostSelfScrapCardAction(gc);
        }
        else if (h.trigger == CardAbilityTrigger.Ally)
        {
            Tracker.AllyAbilitiesInThisTurn++;
            Tracker.MaxAllyAbilitiesInOneTurn = Math.Max(Tracker.MaxAllyAbilitiesInOneTurn, Tracker.AllyAbilitiesInThisTurn);
        }
        inputs.Rewind();
        h.effect.Resolve(Context(gc, source), inputs);
        return true;
    }

    /// <summary>
    /// Activates a card's scrap ability.
    /// </summary>
    public void ScrapCardAction(GameCard gc, GameContext ctx)
    {
        CardAbilityHolder h = gc.Abilities.FirstOrDefault(a => a.trigger == CardAbilityTrigger.Scrap);
        if (h != null)
        {
            UseAbility(gc, h.CardAbilityHolderId, CardAbilityInputMap.Empty);
        }
    }

    public int GetAcquireCost(GameCard gc)
    {
        return Campaign.GetAcquireCost(gc);
    }

    /// <summary>
    /// The current player buys a card of the trade row or the explorers, if the trade is enough.
    /// </summary>
    public bool AcquireCard(GameCard gc)
    {
        if (IsEnded || gc == null || gc.owner != null || (gc.loc != CardLoc.CenterRow && gc.loc != CardLoc.ExplorerRow))
        {
            return false;
        }
        GamePlayer p = currentPlayer;
        int cost = GetAcquireCost(gc);
        if (p.trade < cost)
        {
            ShowMessage("Not enough trade to acquire " + gc.def.name, null);
            return false;
        }
        SetTrade(p, p.trade - cost, null);
        int slot = Array.IndexOf(centerRow, gc);
        RemoveFromZone(gc);
        gc.owner = p;
        p.ApplyFoil(gc);
        CardLoc dest = CardLoc.Discard;
        CardMovedReason reason = CardMovedReason.Acquire;
        bool toTop = false;
        if (gc.def.onTableOverride)
        {
            dest = gc.def.IsBase ? CardLoc.Base : CardLoc.Played;
            reason = CardMovedReason.AcquireToPlay;
        }
        else if (Campaign.IsAcquireToHand(gc) || Campaign.AcquireToHand(this, gc))
        {
            dest = CardLoc.Hand;
            reason = CardMovedReason.AcquireToHand;
        }
        else if (Campaign.IsAcquireToTopDeck(gc) || (NextAcquireTopDeck > 0 && gc.def.cardType == CardType.Ship))
        {
            if (!Campaign.IsAcquireToTopDeck(gc))
            {
                NextAcquireTopDeck--;
            }
            dest = CardLoc.Deck;
            reason = CardMovedReason.AcquireTopDeck;
            toTop = true;
        }
        gc.loc = CardLoc.Null;
        CardMovedRecord rec = Place(gc, dest, toTop, false);
        rec.SrcLoc = slot >= 0 ? CardLoc.CenterRow : CardLoc.ExplorerRow;
        QueueMoves(new List<CardMovedRecord> { rec }, reason);
        Tracker.TrackPurchasedCard(gc);
        Tracker.TrackAcquireCard(gc);
        foreach (StarRealmsFaction f in gc.def.factions.Where(f => f.IsMainFaction))
        {
            Tracker.FactionsAcquiredThisTurn.Add(f);
        }
        Tracker.MaxFactionsAcquiredInOneTurn = Math.Max(Tracker.MaxFactionsAcquiredInOneTurn, Tracker.FactionsAcquiredThisTurn.Count);
        if (slot >= 0)
        {
            FillCenterRow(slot);
        }
        Campaign.OnPostCardAcquired(this, gc);
        return true;
    }

    private void FillCenterRow(int slot)
    {
        if (mainDeck.Count == 0 || centerRow[slot] != null)
        {
            return;
        }
        GameCard next = mainDeck[0];
        mainDeck.RemoveAt(0);
        CardLoc src = next.loc;
        next.loc = CardLoc.CenterRow;
        centerRow[slot] = next;
        QueueMoves(new List<CardMovedRecord> { new CardMovedRecord(next, src, CardLoc.CenterRow, slot, -1) }, CardMovedReason.FillCenterRow);
    }

    /// <summary>
    /// Scraps the last card of the trade row and fills the row again; returns the card that came in.
    /// With toFront the new card comes in at the first slot.
    /// </summary>
    public GameCard RotateCenterRow(bool toFront)
    {
        int slot = toFront ? 0 : CenterRowSize - 1;
        if (centerRow[slot] != null)
        {
            ScrapCard(centerRow[slot]);
        }
        FillCenterRow(slot);
        return centerRow[slot];
    }

    public bool IsPlayerAttackable(GamePlayer target)
    {
        return target.IsPlayerAttackable();
    }

    public List<GameCard> GetAttackableCards(GamePlayer target, int combat)
    {
        return target.mPermanents.Where(gc => target.IsBaseAttackable(gc) && gc.def.health <= combat).ToList();
    }

    /// <summary>
    /// Attacks with the current player's combat: a base of the opponent (needs combat equal to its
    /// defence; outposts first), or the opponent (null; only without outposts) with all the combat.
    /// </summary>
    public bool AttackCard(GameCard target)
    {
        GamePlayer p = currentPlayer;
        GamePlayer opp = NextPlayer;
        if (IsEnded || p.combat <= 0)
        {
            return false;
        }
        if (target == null)
        {
            if (!IsPlayerAttackable(opp))
            {
                ShowMessage("Destroy the outposts first", null);
                return false;
            }
            int damage = p.combat;
            SetCombat(p, 0, null);
            Tracker.CombatDealtInThisTurn += damage;
            Tracker.MaxCombatDealtInOneTurn = Math.Max(Tracker.MaxCombatDealtInOneTurn, Tracker.CombatDealtInThisTurn);
            Tracker.LastHitDamage = damage;
            if (Campaign.IsCombatApplicable(this, damage))
            {
                SetAuthority(opp, opp.authority - damage, null);
            }
            return true;
        }
        if (!opp.IsBaseAttackable(target) || p.combat < target.def.health)
        {
            ShowMessage(target.loc == CardLoc.Base && opp.HasOutposts() ? "Destroy the outposts first" : "Not enough combat", null);
            return false;
        }
        SetCombat(p, p.combat - target.def.health, null);
        Tracker.CombatDealtInThisTurn += target.def.health;
        Tracker.MaxCombatDealtInOneTurn = Math.Max(Tracker.MaxCombatDealtInOneTurn, Tracker.CombatDealtInThisTurn);
        DestroyBase(target);
        return true;
    }

    /// <summary>
    /// Ends the current player's turn: the campaign's end of turn (cleanup and the next hand),
    /// then the other player's turn starts.
    /// </summary>
    public bool EndTurn()
    {
        if (IsEnded)
        {
            return false;
        }
        GamePlayer p = currentPlayer;
        Campaign.EndTurnAction(this);
        Campaign.EndTurn(this);
        if (IsEnded)
        {
            return true;
        }
        SetTrade(p, 0, null);
        SetCombat(p, 0, null);
        if (p.abilityEffects.Count > 0)
        {
            // What the player left unanswered lapses with the turn.
            p.abilityEffects.Clear();
            SetDiscardAtStart(p, 0, null);
            mViewActions.Add(new PlayerEffectChangedAction(p));
        }
        foreach (GameCard gc in p.AllCards)
        {
            foreach (CardAbilityHolder h in gc.Abilities)
            {
                h.IsUsed = false;
            }
        }
        foreach (GameCard gc in p.AllCardsInPlay)
        {
            foreach (CardAbilityHolder h in gc.Abilities.Where(a => a.trigger == CardAbilityTrigger.Play))
            {
                h.IsUsed = true;
            }
        }
        NextAcquireTopDeck = 0;
        playedThisTurn.Clear();
        ResetTurnTracking();
        Tracker.Turn++;
        currentPlayer = GetOppPlayer(p);
        Campaign.StartTurn(this);
        StartTurn(true);
        return true;
    }

    // The board shows the first turn as it sets itself up, so only later turns are announced; the
    // campaign gives the first turn its start in OnGameCreated and each later one in StartTurn.
    private void StartTurn(bool announce)
    {
        GamePlayer p = currentPlayer;
        Tracker.BaseFactionsInPlayThisTurn = new HashSet<StarRealmsFaction>(p.mPermanents.SelectMany(gc => gc.def.factions));
        Tracker.MaxBaseFactionsInPlayInOneTurn = Math.Max(Tracker.MaxBaseFactionsInPlayInOneTurn, Tracker.BaseFactionsInPlayThisTurn.Count);
        if (announce)
        {
            mViewActions.Add(new PlayerTurnChangedAction(p));
        }
        if (p.discardAtStart > 0)
        {
            if (p.hand.Count == 0)
            {
                SetDiscardAtStart(p, 0, null);
            }
            else
            {
                AddAbilityEffect(new GameContext(this, null) { source = "discard" }, new ForcedDiscardAbility());
            }
        }
    }

    private void ResetTurnTracking()
    {
        Tracker.CombatDealtInThisTurn = 0;
        Tracker.CombatGainedInThisTurn = 0;
        Tracker.TradeGainedInThisTurn = 0;
        Tracker.AuthorityGainedInThisTurn = 0;
        Tracker.BasesPlayedInThisTurn = 0;
        Tracker.BasesDestroyedInThisTurn = 0;
        Tracker.OppDiscardsInThisTurn = 0;
        Tracker.AllyAbilitiesInThisTurn = 0;
        Tracker.AddDrawnCardsThisTurn = 0;
        Tracker.BaseFactionsPlayedThisTurn.Clear();
        Tracker.FactionsAcquiredThisTurn.Clear();
        Tracker.TypeAndFactionPlayedInThisTurn.Clear();
        Tracker.CardsAcquiredInThisTurn.Clear();
    }

    /// <summary>
    /// The game's opening, once: the trade row is dealt, both players draw their hands and the
    /// first turn starts.
    /// </summary>
    public void StartGameEvents()
    {
        for (int i = 0; i < CenterRowSize; i++)
        {
            FillCenterRow(i);
        }
        foreach (GamePlayer p in players)
        {
            DrawCards(p, Campaign.DrawCount(this));
        }
        Campaign.StartGameAction(this);
        Tracker.Turn = 1;
        StartTurn(false);
    }

    /// <summary>
    /// The player gives up; the other player wins.
    /// </summary>
    public void Concede(GamePlayer p)
    {
        if (!IsEnded)
        {
            ActionTaker.EndGame(GetOppPlayer(p), EndGameReason.Concede);
        }
    }

    /// <summary>
    /// A player of a scenario: name, avatar, ai, authority, stealth, deck and bases from the element.
    /// </summary>
    public GamePlayer parseRaidPlayer(XmlElement e)
    {
        return GameStateInitializer.ParsePlayer(this, e);
    }
}
