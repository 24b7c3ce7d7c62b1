using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A player: the pools (authority, trade, combat) and the zones of the player's cards.
/// </summary>
public class GamePlayer
{
    public GameState game;
    public int PlayerId;
    public string name;
    public string avatar;
    public string aiType;
    public int authority = GameStateInitializer.StartAuthority;
    public int trade;
    public int combat;
    public int discardAtStart;
    public bool stealth;
    public StarRealmsFaction loyalty;
    public Dictionary<int, string> cardIdMaterialMap;
    // The foil materials the player owns, "card name:material".
    public List<string> foils = new List<string>();

    public List<GameCard> hand = new List<GameCard>();
    public List<GameCard> deck = new List<GameCard>();
    public List<GameCard> discard = new List<GameCard>();
    public List<GameCard> played = new List<GameCard>();
    public List<GameCard> mPermanents = new List<GameCard>();
    public List<GameCard> mMissions = new List<GameCard>();
    public List<AbilityEffect> abilityEffects = new List<AbilityEffect>();
    // GamePlayerEffects, kept only for the StartGamePlayerInfo snapshot; pending effects are abilityEffects.
    public List<GamePlayerEffect> effects = new List<GamePlayerEffect>();

    public GamePlayer(GameState game, int playerId, string name, string avatar, string aiType)
    {
        this.game = game;
        PlayerId = playerId;
        this.name = name;
        this.avatar = avatar;
        this.aiType = aiType;
    }

    /// <summary>
    /// The player owns a foil: their cards of that name get its material.
    /// </summary>
    public void AddNewFoilCard(string foil)
    {
        foils.Add(foil);
        foreach (GameCard gc in AllCards)
        {
            ApplyFoil(gc);
        }
    }

    public void ApplyFoil(GameCard gc)
    {
        string foil = foils.FirstOrDefault(f => f.Split(':')[0] == gc.def.name);
        if (foil != null)
        {
            if (cardIdMaterialMap == null)
            {
                cardIdMaterialMap = new Dictionary<int, string>();
            }
            cardIdMaterialMap[gc.CardId] = foil;
        }
    }

    public bool IsAi
    {
        get { return !string.IsNullOrEmpty(aiType); }
    }

    /// <summary>
    /// The bases in play (also mPermanents).
    /// </summary>
    public List<GameCard> bases
    {
        get { return mPermanents; }
    }

    public IEnumerable<GameCard> Permanents
    {
        get { return mPermanents; }
    }

    public IEnumerable<GameCard> AllCardsInPlay
    {
        get { return played.Concat(mPermanents); }
    }

    public IEnumerable<GameCard> AllCards
    {
        get { return hand.Concat(deck).Concat(discard).Concat(played).Concat(mPermanents).Concat(mMissions); }
    }

    public int TotalDeckCount
    {
        get { return hand.Count + deck.Count + discard.Count + played.Count + mPermanents.Count; }
    }

    public List<GameCard> GetCards(CardLoc loc)
    {
        switch (loc)
        {
            case CardLoc.Hand: return hand;
            case CardLoc.Deck: return deck;
            case CardLoc.Discard: return discard;
            case CardLoc.Played: return played;
            case CardLoc.Base: return mPermanents;
            case CardLoc.Missions: return mMissions;
            default: return null;
        }
    }

    /// <summary>
    /// The i-th card from the top of the deck; null when the deck holds fewer cards.
    /// </summary>
    public GameCard PeekDeck(int i)
    {
        return i < deck.Count ? deck[i] : null;
    }

    public bool HasOutposts()
    {
        return mPermanents.Any(gc => game.Campaign.BaseIsOutpost(gc));
    }

    /// <summary>
    /// Outposts must go before the other bases.
    /// </summary>
    public bool IsBaseAttackable(GameCard gc)
    {
        return gc.loc == CardLoc.Base && gc.owner == this && (!HasOutposts() || game.Campaign.BaseIsOutpost(gc));
    }

    public bool IsPlayerAttackable()
    {
        return !HasOutposts() && game.Campaign.IsPlayerAttackable();
    }

    public override string ToString()
    {
        return name;
    }
}
