/*
 * Records statistics for one game: running counters for the current turn, the best value seen in
 * any turn, purchased and scrapped cards, and counts keyed by card type plus faction. Callers
 * report events through the Track methods and read results through the GetMax queries. The played
 * and acquired trackers raise their stored maximum as soon as a turn count passes it, so those
 * maxima are current mid-turn. The scrap maxima are instead compared with the current turn only
 * when queried. No method here clears the per-turn fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GameTracker
{
	/// <summary>
	/// Dictionary key pairing a card type with one faction, so a count can be kept for each
	/// combination. Equals compares both fields, so two separately built keys with the same pair
	/// find the same entry.
	/// </summary>
	public class CardTypeFaction
	{
		public CardType type;
		public StarRealmsFaction faction;

		public CardTypeFaction(CardType t, StarRealmsFaction f)
		{
			type = t;
			faction = f;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// The exact runtime type check means a subclass instance never equals a base instance,
			// keeping Equals symmetric.
			if (obj.GetType() != GetType()) return false;
			CardTypeFaction other = (CardTypeFaction) obj;
			return other.faction.Equals (faction) && other.type.Equals (type);
		}

		public override int GetHashCode()
		{
			// Equal pairs give equal sums, which is what dictionary lookup needs alongside Equals.
			return faction.GetHashCode () + type.GetHashCode ();
		}
	}

	/// <summary>
	/// Game-wide set, unlike the per-turn faction sets below.
	/// </summary>
	public HashSet<StarRealmsFaction> BaseFactionsPlayed;

	public int AdditionalDrawnCards { get; set; }
	public int AddDrawnCardsThisTurn { get; set; }
	public int AuthCameFromBases  { get; set; }

	/// <summary>
	/// Read through Game on each access, so Game must be set before use.
	/// </summary>
	public List<GameCard> CardsInCenterRow
	{
		get { return this.Game.CenterRowCardList; }
	}

	public int CombatDealtInThisTurn  { get; set; }
	public int CombatGainedInThisTurn { get; set; }
	public int TradeGainedInThisTurn { get; set; }
	public int AuthorityGainedInThisTurn { get; set; }
	public int BasesPlayedInThisTurn  { get; set; }
	public int BasesDestroyedInThisTurn { get; set; }
	public int BasesDestroyedWithoutCombat { get; set; }
	public HashSet<StarRealmsFaction> BaseFactionsPlayedThisTurn { get; set; }
	public HashSet<StarRealmsFaction> BaseFactionsInPlayThisTurn { get; set; }
	public HashSet<StarRealmsFaction> FactionsAcquiredThisTurn { get; set; }
	public int OppDiscardsInThisTurn { get; set; }
	public int AllyAbilitiesInThisTurn { get; set; }

	public GameState Game { get; set; }

	public int LastHitDamage { get; set; }
	public int MaxCombatDealtInOneTurn  { get; set; }
	public int MaxCombatGainedInOneTurn { get; set; }
	public int MaxTradeGainedInOneTurn { get; set; }
	public int MaxAuthorityGainedInOneTurn { get; set; }
	public int MaxBasesDestroyedInOneTurn { get; set; }
	public int MaxFactionsAcquiredInOneTurn { get; set; }
	public int MaxBaseFactionsPlayedInOneTurn { get; set; }
	public int MaxBaseFactionsInPlayInOneTurn { get; set; }
	public int MaxOppDiscardsInOneTurn { get; set; }
	public int MaxAllyAbilitiesInOneTurn { get; set; }
	public int MainDeckCount { get { return Game.mainDeck.Count; } }
	public List<GameCard> PurchasedCards  { get; set; }
	public List<GameCard> ScrappedCards { get; set; }
	public int TradeCameFromBases { get; set; }
	public int TurnThatPlayedGambit { get; set; }
	public int TotalScrapHandDiscard { get; set; }
	public int BasesScrappedInPlay { get; set; }
	public int Turn  { get; set; }
	public string Level { get { return this.Game.LevelStr; } }
	public HashSet<string> StealthTowerCopiedBases { get; set; }
	/// <summary>
	/// Derived from a set of names, so copying the same base twice counts once.
	/// </summary>
	public int StealthTowerCopies { get { return StealthTowerCopiedBases.Count; } }
	public Dictionary<string, int> CardsScrappedInThisTurn { get; set; }
	public Dictionary<string, int> MaxCardsScrappedInOneTurn { get; set; }
	public Dictionary<CardLoc, int> CardLocScrappedInThisTurn { get; set; }
	public Dictionary<CardLoc, int> MaxCardLocScrappedInOneTurn { get; set; }
	public Dictionary<CardTypeFaction, int> TypeAndFactionPlayedInThisTurn { get; set; }
	public Dictionary<CardTypeFaction, int> MaxTypeAndFactionPlayedInOneTurn { get; set; }
	public Dictionary<CardTypeFaction, int> CardsAcquiredInThisTurn { get; set; }
	public Dictionary<CardTypeFaction, int> MaxCardsAcquiredInOneTurn { get; set; }

	/// <summary>
	/// Counts entries in PurchasedCards that match the selector; a card added twice counts twice,
	/// and an empty list gives 0.
	/// </summary>
	public int GetCardCount(cardSelector selector)
	{
		return this.PurchasedCards.FindAll(c => selector(c)).Count;
	}

	public GameTracker(GameState game)
	{
		this.Game = game;

		// -1 means no turn has played a gambit yet.
		this.TurnThatPlayedGambit = -1;
		this.PurchasedCards = new List<GameCard>();
		this.ScrappedCards = new List<GameCard>();
		this.StealthTowerCopiedBases = new HashSet<string>();

		this.CardsScrappedInThisTurn = new Dictionary<string, int>();
		this.MaxCardsScrappedInOneTurn = new Dictionary<string, int>();
		this.CardLocScrappedInThisTurn = new Dictionary<CardLoc, int>();
		this.MaxCardLocScrappedInOneTurn = new Dictionary<CardLoc, int>();

		this.BaseFactionsPlayedThisTurn = new HashSet<StarRealmsFaction>();
		this.BaseFactionsInPlayThisTurn = new HashSet<StarRealmsFaction>();
		this.BaseFactionsPlayed = new HashSet<StarRealmsFaction>();
		this.TypeAndFactionPlayedInThisTurn = new Dictionary<CardTypeFaction, int>();
		this.MaxTypeAndFactionPlayedInOneTurn = new Dictionary<CardTypeFaction, int>();

		this.CardsAcquiredInThisTurn = new Dictionary<CardTypeFaction, int>();
		this.MaxCardsAcquiredInOneTurn = new Dictionary<CardTypeFaction, int>();
		this.FactionsAcquiredThisTurn = new HashSet<StarRealmsFaction>();
	}

	public void TrackAuthFromBase(GameCard sourceCard, int authValue)
	{
		// Only single-player human games and scenarios record this; in other games the call does
		// nothing.
		if (this.Game.IsSinglePlayerHuman || this.Game.IsScenario)
		{
			if (sourceCard != null && sourceCard.def.IsBase)
			{
				AuthCameFromBases += authValue;
			}
		}
	}

	public void TrackPurchasedCard(GameCard gc)
	{
		PurchasedCards.Add(gc);
	}

	/// <summary>
	/// Checks the passed game, not this.Game. The maximum is raised immediately: with a maximum of
	/// 5, gains of 3 and then 4 make the turn total 7 and the maximum 7.
	/// </summary>
	public void TrackTradeGainedThisTurn(GameState game, GameCard sourceCard, int tradeValue)
	{
		if (game.IsSinglePlayerHuman || game.IsScenario)
		{
			TradeGainedInThisTurn += tradeValue;
			if (TradeGainedInThisTurn > MaxTradeGainedInOneTurn)
			{
				MaxTradeGainedInOneTurn = TradeGainedInThisTurn;
			}
				
			if (sourceCard != null && sourceCard.def.IsBase)
			{
				TradeCameFromBases += tradeValue;
			}
		}
	}

	/// <summary>
	/// The stored maximum may not yet include the current turn, so both are combined. For example,
	/// a stored 2 and 3 this turn give 3. A card absent from both gives 0.
	/// </summary>
	public int GetMaxScrappedInOneTurn(string card)
	{
		if (!CardsScrappedInThisTurn.ContainsKey(card)) return MaxCardsScrappedInOneTurn.ContainsKey(card) ? MaxCardsScrappedInOneTurn[card] : 0;

		if (!MaxCardsScrappedInOneTurn.ContainsKey(card)) return CardsScrappedInThisTurn[card];

		return Math.Max(MaxCardsScrappedInOneTurn[card], CardsScrappedInThisTurn[card]);
	}

	public int GetMaxCardLocScrappedInOneTurn(CardLoc loc)
	{
		if (!CardLocScrappedInThisTurn.ContainsKey(loc)) return MaxCardLocScrappedInOneTurn.ContainsKey(loc) ? MaxCardLocScrappedInOneTurn[loc] : 0;

		if (!MaxCardLocScrappedInOneTurn.ContainsKey(loc)) return CardLocScrappedInThisTurn[loc];

		return Math.Max(MaxCardLocScrappedInOneTurn[loc], CardLocScrappedInThisTurn[loc]);
	}

	/// <summary>
	/// Adds one to the key for each of the card's factions. A card with two factions raises two
	/// keys, and a card with no factions is not counted.
	/// </summary>
	public void TrackPlayedCard(GameCard gc)
	{
		foreach (StarRealmsFaction f in gc.def.factions)
		{
			CardTypeFaction t = new CardTypeFaction(gc.def.cardType, f);

			if (TypeAndFactionPlayedInThisTurn.ContainsKey(t))
			{
				TypeAndFactionPlayedInThisTurn[t]++;
			}
			else
			{
				TypeAndFactionPlayedInThisTurn.Add(t, 1);
			}
			// A new key starts its maximum at 1; later plays raise it only when this turn's count
			// exceeds it.
			if (!MaxTypeAndFactionPlayedInOneTurn.ContainsKey(t))
			{
				MaxTypeAndFactionPlayedInOneTurn.Add(t, 1);
			}
			else
			{
				if (TypeAndFactionPlayedInThisTurn[t] > MaxTypeAndFactionPlayedInOneTurn[t])
				{
					MaxTypeAndFactionPlayedInOneTurn[t] = TypeAndFactionPlayedInThisTurn[t];
				}
			}
		}
	}

	/// <summary>
	/// Same counting scheme as TrackPlayedCard, applied to acquired cards.
	/// </summary>
	public void TrackAcquireCard(GameCard gc)
	{
		foreach(StarRealmsFaction f in gc.def.factions)
		{
			CardTypeFaction key = new CardTypeFaction(gc.def.cardType, f);

			if (this.CardsAcquiredInThisTurn.ContainsKey(key))
			{
				this.CardsAcquiredInThisTurn[key]++;
			}
			else
			{
				this.CardsAcquiredInThisTurn.Add(key, 1);
			}
			if (!this.MaxCardsAcquiredInOneTurn.ContainsKey(key))
			{
				this.MaxCardsAcquiredInOneTurn.Add(key, 1);
			}
			else
			{
				if (this.CardsAcquiredInThisTurn[key] > this.MaxCardsAcquiredInOneTurn[key])
				{
					this.MaxCardsAcquiredInOneTurn[key] = this.CardsAcquiredInThisTurn[key];
				}
			}
		}
	}		

	/// <summary>
	/// Sums the per-key maxima, which may come from different turns. If key A peaked at 3 in one
	/// turn and key B at 2 in another, this returns 5 even though no single turn had 5. A
	/// multi-faction card adds to every one of its factions.
	/// </summary>
	public int GetMaxPlayedInOneTurn()
	{
		int count = 0;

		List<CardTypeFaction> keys = this.MaxTypeAndFactionPlayedInOneTurn.Keys.ToList();
		foreach(CardTypeFaction k in keys)
		{
			count += this.MaxTypeAndFactionPlayedInOneTurn[k];
		}

		return count;
	}

	/// <summary>
	/// Adds the maxima of every type for this faction, so each type's maximum may come from a
	/// different turn.
	/// </summary>
	public int GetMaxFactionPlayedInOneTurn(StarRealmsFaction f)
	{
		int count = 0;

		List<CardTypeFaction> keys = this.MaxTypeAndFactionPlayedInOneTurn.Keys.ToList();
		foreach(CardTypeFaction k in keys)
		{
			if (k.faction == f)
			{
				count += this.MaxTypeAndFactionPlayedInOneTurn[k];
			}
		}

		return count;
	}

	/// <summary>
	/// Adds the maxima of every faction for this type; a card with two factions adds to two keys,
	/// so it can count twice here.
	/// </summary>
	public int GetMaxCardTypePlayedInOneTurn(CardType t)
	{
		int count = 0;

		List<CardTypeFaction> keys = this.MaxTypeAndFactionPlayedInOneTurn.Keys.ToList();
		foreach(CardTypeFaction k in keys)
		{
			if (k.type == t)
			{
				count += this.MaxTypeAndFactionPlayedInOneTurn[k];
			}
		}

		return count;
	}

	public int GetMaxCardTypeAndFactionPlayedInOneTurn(CardType t, StarRealmsFaction f)
	{
		// A fresh key finds the stored entry through value equality; a pair never recorded gives
		// 0.
		CardTypeFaction ctf = new CardTypeFaction(t, f);

		if (this.MaxTypeAndFactionPlayedInOneTurn.ContainsKey(ctf))
		{
			return this.MaxTypeAndFactionPlayedInOneTurn[ctf];
		}

		return 0;
	}

	/// <summary>
	/// Same summing as GetMaxPlayedInOneTurn, so the result can exceed any single turn's
	/// acquisitions.
	/// </summary>
	public int GetMaxAcquiredInOneTurn()
	{
		int count = 0;

		List<CardTypeFaction> keys = this.MaxCardsAcquiredInOneTurn.Keys.ToList();
		foreach(CardTypeFaction k in keys)
		{
			count += this.MaxCardsAcquiredInOneTurn[k];
		}

		return count;
	}

	public int GetMaxFactionAcquiredInOneTurn(StarRealmsFaction f)
	{
		int count = 0;

		List<CardTypeFaction> keys = this.MaxCardsAcquiredInOneTurn.Keys.ToList();
		foreach(CardTypeFaction k in keys)
		{
			if (k.faction == f)
			{
				count += this.MaxCardsAcquiredInOneTurn[k];
			}
		}

		return count;
	}

	public int GetMaxCardTypeAcquiredInOneTurn(CardType t)
	{
		int count = 0;

		List<CardTypeFaction> keys = this.MaxCardsAcquiredInOneTurn.Keys.ToList();
		foreach(CardTypeFaction k in keys)
		{
			if (k.type == t)
			{
				count += this.MaxCardsAcquiredInOneTurn[k];
			}
		}

		return count;
	}

	public int GetMaxCardTypeAndFactionAcquiredInOneTurn(CardType t, StarRealmsFaction f)
	{
		CardTypeFaction ctf = new CardTypeFaction(t, f);

		if (this.MaxCardsAcquiredInOneTurn.ContainsKey(ctf))
		{
			return this.MaxCardsAcquiredInOneTurn[ctf];
		}

		return 0;
	}
}
