/*
 * Campaign Setter Allows a campaign level to add player bias to the deck, etc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Per-level rule hooks. Every delegate field starts as a no-op or as the standard rule, so a level
/// can replace one delegate or override one virtual method and leave every other rule unchanged.
/// </summary>
public class CampaignSetter
{
	public Action<GameState> StartTurnAction = gs=>{};
	public Action<GameCard> StartTurnCardAction = gc=>{};
	public Action<GameState> EndTurnAction=gs=>{};
	public Action<GameState> StartGameAction=gs=>{};
	public Action<GameCard> PostPlayCardAction=gc=>{};
	public Action<GameCard> PostScrapCardAction=gc=>{};
	public Action<GameCard> PostSelfScrapCardAction=gc=>{};
	public Action<GameCard> PostDestroyBaseAction=gc=>{};
	/// <summary>
	/// By default a scrap moves the card to the Null location with the Scrap reason. Levels that
	/// redirect scrapped cards replace this delegate.
	/// </summary>
	public Action<GameState,GameCard> ScrapCardOverrideAction = (gs,gc)=>{
		gs.MoveCard(gc,CardLoc.Null,CardMovedReason.Scrap,null);
	};
	public Action<GameCard> PostAcquireCardAction=gc=>{};
	public Func<GameCard,bool> IsAcquireToTopDeck=gc=>false;
	public Func<GameCard,bool> IsAcquireToHand=gc=>false;
	public Func<StarRealmsFaction,bool> IsPreventAllyAbility=f=>false;
		
	public Func<bool> IsPlayerAttackable = ()=>true;
	/// <summary>
	/// By default a base counts as an outpost only if its definition says so. A level can override
	/// this per card.
	/// </summary>
	public Func<GameCard,bool> BaseIsOutpost = gc=>gc.def.isOutpost;
	
	// Return the amount of discount a card has.
	public Func<GameCard,int> AcquireDiscount = gc=>0;

// Toggle between discarding cards just at the end of the turn or whenever the player's cards run out
	public Func<GameState,bool> DiscardAtEndOfTurn = gs=>true;
	/// <summary>
	/// This is the hand size EndTurn draws, which is five unless a level replaces it.
	/// </summary>
	public Func<GameState,int> DrawCount=gs=>5;
	
	public bool ScrapCardOverridden=false;
	public bool AcquireToHandUsedThisTurn=false;
	
	/// <summary>
	/// Used flags keyed by ability id. CheckOncePerTurnAbility adds an entry the first time an id
	/// is seen, and StartTurn resets all flags to false. No entry is ever removed.
	/// </summary>
	private Dictionary<string,bool> OncePerTurnAbilities = new Dictionary<string, bool>();
	
	public CampaignSetter ()
	{
	}
	
	/// <summary>
	/// The order is level hooks first, then the reset of per-turn flags, then the scrap counts of
	/// the turn just ended are folded into the game's per-turn maxima.
	/// </summary>
	public virtual void StartTurn(GameState game){
		StartTurnAction(game);
		foreach(GameCard gc in game.currentPlayer.mPermanents){
			StartTurnCardAction(gc);
		}
		AcquireToHandUsedThisTurn = false;
		// The keys are copied to a list, so the loop walks a separate list while values in the
		// dictionary are assigned.
		foreach(string k in OncePerTurnAbilities.Keys.ToList()){
			OncePerTurnAbilities[k]=false;
		}


		// Example: if the maximum for a key is 2 and this turn's count is 3, the maximum becomes 3
		// and the count is reset to 0. A key with no maximum yet is added with this turn's count.
		foreach(string k in game.Tracker.CardsScrappedInThisTurn.Keys.ToList()){
			if (game.Tracker.MaxCardsScrappedInOneTurn.ContainsKey(k))
				game.Tracker.MaxCardsScrappedInOneTurn[k]=Math.Max(game.Tracker.MaxCardsScrappedInOneTurn[k],game.Tracker.CardsScrappedInThisTurn[k]);
			else
				game.Tracker.MaxCardsScrappedInOneTurn.Add(k,game.Tracker.CardsScrappedInThisTurn[k]);
			game.Tracker.CardsScrappedInThisTurn[k]=0;
		}

		// This is the same fold as above, keyed by the location cards were scrapped from instead
		// of by name.
		foreach(CardLoc k in game.Tracker.CardLocScrappedInThisTurn.Keys.ToList()){
			if (game.Tracker.MaxCardLocScrappedInOneTurn.ContainsKey(k))
				game.Tracker.MaxCardLocScrappedInOneTurn[k]=Math.Max(game.Tracker.MaxCardLocScrappedInOneTurn[k],game.Tracker.CardLocScrappedInThisTurn[k]);
			else
				game.Tracker.MaxCardLocScrappedInOneTurn.Add(k,game.Tracker.CardLocScrappedInThisTurn[k]);
			game.Tracker.CardLocScrappedInThisTurn[k]=0;
		}
	
	}
	
	/// <summary>
	/// Returns true on the first check of an id in a turn and false on every later check until
	/// StartTurn resets it. An id never seen before is registered as used and allowed.
	/// </summary>
	public bool CheckOncePerTurnAbility(string id){
		if (OncePerTurnAbilities.ContainsKey(id)){
			if (!OncePerTurnAbilities[id]){
				OncePerTurnAbilities[id]=true;
				return true;
			} else {
				return false;
			}
		}
		OncePerTurnAbilities.Add(id,true);
		return true;
	}
	
	public virtual void SetupCardDefs(){
		CardDefs.Instance.Init();
	}
	
	/// <summary>
	/// This overload excludes no factions. Both overloads shuffle the built deck with the game's
	/// Random source.
	/// </summary>
	public virtual void CreateTradeDeck(GameState game, List<GameCard> deck, SelectedExpansions exp){
		CardDefs.Instance.CreateStartDeck(game,deck,exp,new StarRealmsFaction[0]);
		CardUtils.Shuffle(deck,game.Random);
	}

	public virtual void CreateTradeDeck(GameState game, List<GameCard> deck, SelectedExpansions exp, params StarRealmsFaction[] excludeFactions){
		CardDefs.Instance.CreateStartDeck(game,deck,exp,excludeFactions);
		CardUtils.Shuffle(deck,game.Random);
	}

	/// <summary>
	/// Walks an ability tree. Sequence and choice nodes are rebuilt as new objects around their
	/// rewritten children, so f sees only the leaf abilities and never a composite node.
	/// </summary>
	public static CardAbility ReplaceCardAbility (GameCardDef def, CardAbilityHolder ah, CardAbility ab, Func<GameCardDef,CardAbilityHolder,CardAbility,CardAbility> f) { 	if (ab is SeqAbility) {
			var seq = ab as SeqAbility;
			return new SeqAbility (seq.Abilities.Select(a=>ReplaceCardAbility(def,ah,a,f)).ToArray());
		} else if (ab is ChoiceAbility) {
			var choice = ab as ChoiceAbility;
			return new ChoiceAbility (choice.Choices.Select(c=>new ChoiceItem (ReplaceCardAbility (def, ah, c.Ability, f))).ToArray ());
		} else {
			return f (def, ah, ab);
	
		}
	}
	
	/// <summary>
	/// Default substitution returns the ability unchanged. Levels override it to swap individual
	/// leaf abilities.
	/// </summary>
	public virtual CardAbility SubstituteCardAbility(GameCardDef def, CardAbility ab) {
		return ab;
	}

	/// <summary>
	/// Rewrites each holder's effect in place for this one definition, through the recursive tree
	/// walk.
	/// </summary>
	public void SubstituteDef(GameCardDef def) {
		foreach(CardAbilityHolder ah in def.Abilities){
			ah.effect = ReplaceCardAbility(def,ah,ah.effect,(d,h,a)=>SubstituteCardAbility(d,a));
		}
	}

	/// <summary>
	/// Applies f to every registered definition. The holders are changed in place, so calling this
	/// twice applies f twice.
	/// </summary>
	public void ReplaceCardAbilities(Func<GameCardDef,CardAbilityHolder,CardAbility,CardAbility> f) {
		foreach (GameCardDef def in CardDefs.Instance.cardDefs.Values) {
			foreach(CardAbilityHolder ah in def.Abilities){

				ah.effect = ReplaceCardAbility(def,ah,ah.effect,f);
				
			}	
		}
	}

	/// <summary>
	/// Cleanup discard runs before drawing, so the new hand of DrawCount cards is drawn after the
	/// old cards are put away.
	/// </summary>
	public virtual void EndTurn(GameState game){
		game.DiscardPlayerCards(game.currentPlayer,0,CardMovedReason.Cleanup);
		game.DrawCards(game.currentPlayer,DrawCount(game));
	}
	
	public virtual bool NoTradeRowLeftSpaceAcquisition(){
		return false;
	}
	
	/// <summary>
	/// Yields once and then finishes, so a level with no start sequence still gives the caller a
	/// coroutine to run.
	/// </summary>
	public virtual IEnumerator StartGameCoroutine(){
		yield return null;
	}
	
	public virtual bool IsSaveable(){
		return true;
	}
	
	public virtual bool AcquireToHand(GameState gs, GameCard gc){
		return false;
	}
	
	public virtual bool ScrapCard(GameState gs, ref GameCard gc){
		return false;
	}
	
	public virtual void OnCardDiscarded(GameState gs, GameCard gc, CardLoc prev){
	}
	
	public virtual void OnGameCreated(GameState gs){
	}

	public virtual void OnPostCardAcquired(GameState gs, GameCard acquiredCard) {
		PostAcquireCardAction(acquiredCard);
	}
	
	public virtual bool IsCombatApplicable(GameState gs, int damage){
		return true;
	}

	public virtual bool IsChangeApplicable(GamePlayer p, PlayerVar pv, ref int newValue){
		return true;
	}

	/// <summary>
	/// Subtracts the discount but never goes below 1 unless the card costs 0. Example: cost 5 with
	/// discount 2 gives 3. Cost 5 with discount 10 gives Max(-5, 1) = 1. Cost 0 gives 0.
	/// </summary>
	public virtual int GetAcquireCost (GameCard gc){
		return Math.Max(gc.def.tradeCost - AcquireDiscount(gc),Math.Min(1,gc.def.tradeCost));
	}
}
