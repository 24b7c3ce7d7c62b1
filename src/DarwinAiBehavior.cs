/*
 * Implements the "Darwin" card-game AI on top of AiBehavior, with hand-written priority chains for
 * playing, scrapping, acquiring, discarding and attacking. Most decisions either try a fixed
 * sequence of predicates against the shared `ai` helper and return on the first success, or rate
 * candidate cards and hand them to GameCardConsiderRec or ObjectConsiderRec. TryPlayCard starts
 * with BasicTryPlayCard, and EasyAiBehavior reuses that method alone. Attack planning runs through
 * CalcBestAttackBases, which clears outposts before other bases; IsCombatUsefulToKillBases and
 * TrySpendCombat both read its results. TryScrapHandDiscard calls TryAcquire twice to decide
 * whether a Scout in hand is worth keeping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DarwinAiBehavior : AiBehavior {

	public DarwinAiBehavior() {
	}

	/// <summary>
	/// Tries plays in a fixed priority order and returns true as soon as one PlayCards,
	/// ActivateBases or ActivateAlly call reports success. Bases come first, then draw effects,
	/// then named bases, then hand or discard scrapping, then everything else. Stealth Needle is
	/// held back until the catch-all PlayCards near the end. Returns false only when every step
	/// reports nothing done.
	/// </summary>
	public bool BasicTryPlayCard() {
		if (ai.PlayCards (delegate (GameCard gc) {
			return gc.def.cardType == CardType.Base;
		})) {
			return true;
		}
		if (ai.PlayCards (delegate (GameCard gc) {
			// A card qualifies by its own play ability, or by its ally ability when the game
			// reports the ally condition available for it.
			return gc.def.HasPlayAbility (typeof(DrawCardAbility)) || (gc.game.IsAllyAvailable (gc) && gc.def.HasAllyAbility (typeof(DrawCardAbility)));
		})) {
			return true;
		}
		if (ai.PlayCards (delegate(GameCard gc) {
			// Embassy Yacht is played here only when the current player already has at least two
			// bases in play.
			return gc.def.name == "Embassy Yacht" && !(gc.game.currentPlayer.bases.Count < 2);
		})) {
			return true;
		}
		if (ai.ActivateBases (delegate(GameCard gc) {
			return gc.def.name == "Recycling Station";
		})) {
			return true;
		}
		if (ai.ActivateBases (delegate(GameCard gc) {
			return gc.def.name == "Junkyard";
		})) {
			return true;
		}
		if (ai.ActivateBases (delegate(GameCard gc) {
			return gc.def.name == "Machine Base";
		})) {
			return true;
		}
		if (ai.ActivateBases (delegate(GameCard gc) {
			return gc.def.name == "Brain World";
		})) {
			return true;
		}
		if (ai.PlayCards (delegate (GameCard gc) {
			return gc.def.HasPlayAbility (typeof(ScrapHandDiscardAbility)) || (gc.game.IsAllyAvailable (gc) && gc.def.HasAllyAbility (typeof(ScrapHandDiscardAbility)));
		})) {
			return true;
		}
		if (ai.PlayCards (delegate(GameCard gc) {
			return gc.def.name != "Stealth Needle";
		})) {
			return true;
		}
		if (ai.PlayCards (delegate(GameCard gc) {
			return true;
		})) {
			return true;
		}
		if (ai.ActivateAlly (delegate(GameCard gc) {
			return true;
		})) {
			return true;
		}
		if (ai.ActivateBases (delegate(GameCard gc) {
			return true;
		})) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Once nothing more can be played, tries scrap abilities in order, each gated by authority,
	/// combat or deck-size thresholds. Returns on the first scrap that succeeds.
	/// </summary>
	public override bool TryPlayCard() {
		if (BasicTryPlayCard()) {
			return true;
		}
		if (ai.ScrapCards ("Ram", delegate(GameCard gc) {
			return ai.opponent.authority >= 30 && ai.IsTradeUseful (6, ai.player, 3);
			})) {
			return true;
		}
		if (ai.ScrapCards ("Blob Wheel", delegate(GameCard gc) {
			return ai.opponent.authority >= 25 && ai.IsTradeUseful (6, ai.player, 3);
			})) {
			return true;
		}
		if (ai.ScrapCards ("Space Station", delegate(GameCard gc) {
			return ai.player.authority >= 35 && ai.opponent.authority >= 25 && ai.IsTradeUseful (7, ai.player, 4);
			})) {
			return true;
		}

		// Counts Explorers already played, because the combat check below assumes each one adds 2
		// when scrapped.
		int explorerCount =
			GameAI.FilterCards (ai.player.played, delegate(GameCard gc) {
				return gc.def.name == "Explorer";
			}).Count;
		if (explorerCount > 0) {
			Debug.Log("Consider scrapping explorers="+explorerCount);
			if (ai.ScrapCards ("Explorer", delegate(GameCard gc) {
				// no point if the trade lets us acquire a valuable card
				if (ai.MinTradeRow() >= 5) {
					return false;
				}
				// If we either make us strong enough to kill base by attacking it, or let
				// us kill an ally, then it's worth scrapping to gain combat
				if (IsCombatUsefulToKillBases(ai.player.combat, explorerCount*2)) {
					return true;
				}
				// By turn 12 if we still haven't killed with low cost cards, we will never be able to.
				if (ai.game.Turn >= 12) {
					return true;
				}
				return false;
			})) {
				return true;
			}
		}
		if (ai.ScrapCards ("Imperial Frigate", delegate(GameCard gc) {
			if (ai.player.authority < 20) {
				return true;
			}
			if (ai.opponent.authority < 20 && ai.player.deck.Count >= 5) {
				return true;
			}
			return false;
		})) {
			return true;
		}

		if (ai.ScrapCards ("Dreadnaught", delegate(GameCard gc) {
			// For example, if GetKillAuthority returns 30, any combat of 10 or more qualifies,
			// provided at least 5 cards remain in the deck.
			return ai.player.combat >= ai.GetKillAuthority (ai.opponent)-20 && ai.player.deck.Count >= 5;
		})) {
			return true;
		}

		if (ai.ScrapCards ("Battle Blob", delegate(GameCard gc) {
			return ai.player.combat >= ai.GetKillAuthority (ai.opponent)-20 && ai.player.deck.Count >= 5;
		})) {
			return true;
		}

		if (ai.ScrapCards ("Battlecruiser", delegate(GameCard gc) {
			return ai.player.combat >= ai.GetKillAuthority (ai.opponent) - 15 && ai.opponent.HasOutposts ();
		})) {
			return true;
		}

		if (ai.ScrapCards ("Port of Call", delegate(GameCard gc) {
			return ai.player.combat >= ai.GetKillAuthority (ai.opponent) - 10 && ai.opponent.HasOutposts ();
		})) {
			return true;
		}

		if (ai.ScrapCards ("Survey Ship", delegate(GameCard gc) {
			if (ai.opponent.discardAtStart >= 1) {
				return true;
			}
			if (ai.opponent.authority < 20) {
				return true;
			}
			return false;
		})) {
			return true;
		}

		// Last resort: scraps any card when CanScrapToKill(0) holds for the current state.
		if (ai.CanScrapToKill(0)) {
			if (ai.ScrapCards (delegate(GameCard gc) {
				return true;
			})) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rates each choice by the type of its ability, and ObjectConsiderRec picks among the ratings.
	/// </summary>
	public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx) {
		List<object> filteredChoices = new List<object>(choices);
		ObjectRatingDelegate ratingFunc = delegate(object obj) {
			ChoiceItem item = (ChoiceItem)obj;
			System.Type abilityType = item.Ability.GetType();
			if(abilityType == typeof(DiscardHandAndRedrawAbility)) {
				// With fewer than two cards in hand there is little to redraw, so the option gets
				// the base rating.
				if (ai.player.hand.Count < 2)  {
					return 1f;
				}
				foreach(GameCard handCard in ai.player.hand) {
					// Redrawing rates 10 when the hand still holds a Scout or a Viper.
					if(handCard.def.name == "Scout" || handCard.def.name == "Viper") {
						return 10f;
					}
				}
				return 1f;
			}
			if(abilityType == typeof(DrawForEachBlobPlayedAbility)) {
				// Rates 5 once two or more Blob cards have been played this turn, otherwise 1.
				return GameAI.FilterCards (ctx.card.game.playedThisTurn, delegate(GameCard gc) {
					return gc.def.IsBlob;
				}).Count >= 2 ? 5f : 1f;
			}
			if(abilityType == typeof(AddTradeAbility)) {
				return 3f;
			}
			if(abilityType == typeof(AddCombatAbility)) {
				// Rates 10 if this ability's potential combat gain plus 10 would let scrapping
				// reach a kill.
				return ai.CanScrapToKill (item.Ability.GetPotentialCombatGain () + 10) ? 10f : 2f;
			}
			return 1f;
		};
		return (ChoiceItem)ObjectConsiderRec.ConsiderObjects(filteredChoices, ratingFunc);
	}

	/// <summary>
	/// Discard preference ratings: Viper 3000, Scout 2000, Explorer 1000. Other ships get 500 minus
	/// cost and other bases 100 minus cost, so a 3-cost ship rates 497 and a 3-cost base rates 97.
	/// Cheaper cards always outrank dearer cards of the same type.
	/// </summary>
	public override GameCard ChooseDiscardFromHand() {
		return GameCardConsiderRec.Consider(ai.game.currentPlayer.hand, delegate (GameCard gc) {
			if (gc.def.name == "Viper") {
				return 3000f;
			}
			if (gc.def.name == "Scout") {
				return 2000f;
			}
			if (gc.def.name == "Explorer") {
				return 1000f;
			}
			if (gc.def.cardType == CardType.Ship) {
				return 500f - gc.def.tradeCost;
			}
			if (gc.def.cardType == CardType.Base) {
				return 100f - gc.def.tradeCost;
			}
			return 1f;
		});
	}

	/// <summary>
	/// Scrapping from hand uses the same ratings as discarding.
	/// </summary>
	public override GameCard ChooseScrapFromHand(GameContext ctx) {
		return ChooseDiscardFromHand ();
	}

	public override GameCard TryScrapTradeRow(GameContext ctx) {
		List<GameCard> upperCenterRow = ai.game.CenterRowCardList;
		// Rates center-row cards by cost, then by the opponent's count of the card's faction, then
		// by 1000 minus the AI's own count, so factions the AI holds less of rate higher.
		GameCard chosen = GameCardConsiderRec.ConsiderTies (upperCenterRow,
		                                                   new GameCardRatingDelegate(GameCardRateCost), 
		                                                   new GameCardRatingDelegate(GameCardRateOpponentInfluence),
		                                                   new GameCardRatingDelegate(GameCardRateMyInfluence));
		return chosen;
	}

	/// <summary>
	/// Only cards in the owner's hand are rated. A non-starter card rates 100 minus its cost only
	/// when the top deck card costs more, so a 2-cost card against a 5-cost top card rates 98,
	/// while a 6-cost card rates -1.
	/// </summary>
	public override GameCard TryRecycleCard(GameContext ctx, int count) {
		List<GameCard> available = new List<GameCard> ();
		available.AddRange(ctx.card.owner.hand);
		return GameCardConsiderRec.Consider (available, delegate(GameCard c) {
			if (c.def.name == "Viper") {
				return 500; //Make sure Viper stays in discard pile
			}
			if (c.def.name == "Scout") {
				return 200;
			}
			GameCard topcard = ai.player.PeekDeck (0);
			if (topcard == null) {
				return -1; //deck, hand and discard pile are empty
			}
			return topcard.def.tradeCost > c.def.tradeCost ? 100 - c.def.tradeCost : -1; //dont recycle into discard pile, ignore expensive cards
		});
	}

	public override GameCard AcquireShipToTop(GameContext ctx) {
		return GameCardConsiderRec.Consider (ctx.card.game.CenterRowCardList,
			delegate(GameCard gc) {
				return gc.def.cardType == CardType.Base ? -1 : gc.def.tradeCost;
			});
	}

	/// <summary>
	/// Rates hand and discard cards for scrapping. Discard Viper 5, discard Scout 4, hand Viper 3,
	/// and a hand Scout rates 2 or -1 depending on the trade check below. All other cards rate -1.
	/// </summary>
	public override GameCard TryScrapHandDiscard(GameContext ctx) {
		GameCard thisCard = ctx.card;
		Debug.Log("Hard AI TryScrapHandDiscard()");
		List<GameCard> options = new List<GameCard> ();
		options.AddRange(thisCard.owner.hand);
		options.AddRange(thisCard.owner.discard);
		if (options.Count == 0 ) {
			return null; //hand and discard pile are empty
		}
		//Scout trade analysis:
		//If scrapping the scout in hand would lead to a change in Acquire, then don't scrap it, ignore otherwise.
		//Idea: Use Acquire to determine potential trade available to us. Determine which cards we can afford from center row. Then
		//compare against potential trade minus 1 and determine affordable cards. If the results are identical, then scrapping the scout would
		//lead to no change and therefore there is no reason to keep it
		float scoutHand = 2;
		// Potential trade is current trade plus every hand card's potential trade gain. That total
		// is compared against one less, to model losing the Scout's trade.
		int potTrade = thisCard.owner.trade;
		foreach (GameCard gc in thisCard.owner.hand) {
			potTrade += gc.def.GetPotentialTradeGain();
		}
		Debug.Log("Potential trade = "+potTrade);
		GameCard acquireWithScout = TryAcquire (potTrade);
		GameCard acquireWithoutScout = TryAcquire (potTrade-1);
		Debug.Log("Acquire b4 "+acquireWithScout);
		Debug.Log("Acquire after "+acquireWithoutScout);
		//a change in the acquire action -> keep scouts in hand
		if (acquireWithScout != acquireWithoutScout) {
			scoutHand = -1; // AI shouldn't scrap scouts in hand
			Debug.Log("AI will not scrap scouts in hand");
		} else {
			Debug.Log("AI scrap scouts in hand");
		}
		return GameCardConsiderRec.Consider (options, delegate(GameCard c) {
			if (c.def.name == "Viper" && c.loc == CardLoc.Discard) {
				return 5;
			}
			if (c.def.name == "Viper" && c.loc == CardLoc.Hand) {
				return 3;
			}
			if (c.def.name == "Scout" && c.loc == CardLoc.Discard) {
				return 4;
			}
			if (c.def.name == "Scout" && c.loc == CardLoc.Hand) {
				return scoutHand;
			}
			return -1; //ignore non-scouts and vipers
		});
	}

	public override GameCard TryScrapRedraw(GameContext ctx, List<GameCard> cards, int count) {
		return TryScrapHandDiscard (ctx);
	}

	/// <summary>
	/// Picks a card to acquire through a chain of rules and returns the first rule's pick. In turns
	/// 1–4 it first looks for Freighter or Barter World, and a high-trade path follows. Later rules
	/// prefer cards with hand or discard scrapping, then cards that add trade, then the most
	/// populous faction. Explorers are considered for small decks, and the final fallback is the
	/// highest-cost card. May return null when nothing qualifies.
	/// </summary>
	public override GameCard TryAcquire(int trade) {
		GameState game = ai.game;
		// No need to spend too much tactic early game
		if (game.Turn <= 4) {
			List<GameCard> considers0 = AiLib.BuildConsiders (game, 0, trade, false);
			List<GameCard> filteredConsiders0 = GameAI.FilterCards (considers0, delegate(GameCard gc) {
				return gc.def.name == "Freighter" || gc.def.name == "Barter World";
			});
			if (filteredConsiders0.Count > 0) {
				GameCard curAcquiring = GameCardConsiderRec.Consider (filteredConsiders0, delegate(GameCard gc) {
					// Freighter rates 5 against Barter World's 2.5, so it wins whenever both are
					// affordable.
					return gc.def.name == "Freighter" ? 5f : 2.5f;
				});
				Debug.Log ("Special acquire case for first two turns = " + curAcquiring.def.name);
				return curAcquiring;
			}
		}
		if (trade >= 4) {
			Debug.Log("Trade >= 4 path");
			// This BuildConsiders call passes 4 where the other calls pass 0.
			List<GameCard> considers0 = AiLib.BuildConsiders (game, 4, trade, false);
			if (considers0.Count > 0) {
				// SetupCounts is called before the faction ratings below read GetCount.
				ai.SetupCounts ();
				// The ratings are passed in order: trade cost, the AI's own faction count, then
				// the opponent's count for that faction.
				GameCard curAcquiring = GameCardConsiderRec.ConsiderTies (considers0, delegate(GameCard gc) {
						return gc.def.tradeCost;
					}, delegate(GameCard gc) {
						return ai.GetCount (gc.def.faction);
					}, delegate(GameCard gc) {
						return ai.GetCount ("opp:" + gc.def.faction);
					});
				if (curAcquiring != null) {
					Debug.Log ("Selecting " + curAcquiring.def.name + " from >= 4 path");
					return curAcquiring;
				}
			}
			Debug.Log("Trade >= 4 path not executing");
		}

		// No need to spend too much tactic early game
		if (game.Turn <= 4) {
			// The Trade Pod check comes after the high-trade path, so it only applies when that
			// path selected nothing.
			List<GameCard> considers0 = AiLib.BuildConsiders (game, 0, trade, false);
			List<GameCard> filteredConsiders0 = GameAI.FilterCards (considers0, delegate(GameCard gc) {
				return gc.def.name == "Trade Pod";
			});
			if(filteredConsiders0.Count > 0) {
				Debug.Log ("Special Trade Pod case for first two turns");
				return filteredConsiders0 [0];
			}
		}

		List<GameCard> considers = AiLib.BuildConsiders (game, 0, trade, false);
		List<GameCard> filteredConsiders = GameAI.FilterCards (considers, delegate(GameCard gc) {
			return gc.def.HasAbility(typeof(ScrapHandDiscardAbility));
		});
		if (filteredConsiders.Count > 0) {
			GameCard curAcquiring = GameCardConsiderRec.Consider (filteredConsiders, delegate(GameCard gc) {
				return gc.def.tradeCost;
			});
			Debug.Log ("Acquire " + curAcquiring.def.name + " as it can scrap");
			return curAcquiring;
		}
		filteredConsiders = GameAI.FilterCards (considers, delegate(GameCard gc) {
			return gc.def.HasAbility (typeof(AddTradeAbility));
		});
		if (filteredConsiders.Count > 0) {
			GameCard curAcquiring = GameCardConsiderRec.Consider (filteredConsiders, delegate(GameCard gc) {
				return gc.def.tradeCost;
			});
			Debug.Log ("Acquire " + curAcquiring.def.name + " as it can trade");
			return curAcquiring;
		}
		string bestfac = ai.GetHighestFactionCount ();
		if (bestfac != null) {
			GameCard curAcquiring = GameCardConsiderRec.Consider (considers, delegate(GameCard gc) {
				// Cards outside the leading faction rate -1, while faction cards rate by cost.
				return gc.def.faction == bestfac ? gc.def.tradeCost : -1;
			});
			if (curAcquiring != null) {
				Debug.Log ("Acquire " + curAcquiring.def.name + " as most populous faction");
				return curAcquiring;
			}
		}
		if (ai.GetCount ("AllCards") <= 15) {
			// These two Explorer checks pass true as the last argument to BuildConsiders, unlike
			// the lists above.
			List<GameCard> considers2 = AiLib.BuildConsiders (game, 0, trade, true);
			GameCard curAcquiring = GameCardConsiderRec.Consider (considers2, gc => gc.def.name == "Explorer" ? 1 : -1);
			if (curAcquiring != null) {
				Debug.Log ("Acquire " + curAcquiring.def.name + " as <= 15 cards");
				return curAcquiring;
			}
		}
		// Between 16 and 20 cards, an Explorer is bought only when MinTradeRow is at least 5.
		if (ai.GetCount ("AllCards") > 15 && ai.GetCount ("AllCards") <= 20 && ai.MinTradeRow() >= 5) {
			List<GameCard> considers2 = AiLib.BuildConsiders (game, 0, trade, true);
			GameCard curAcquiring = GameCardConsiderRec.Consider (considers2, gc => gc.def.name == "Explorer" ? 1 : -1);
			if (curAcquiring != null) {
				Debug.Log ("Acquire " + curAcquiring.def.name + " as 15-20 cards and MinTradeRow >= 5");
				return curAcquiring;
			}
		}
		GameCard goodCard = GameCardConsiderRec.Consider (considers, delegate(GameCard gc) {
			return gc.def.tradeCost;
		});
		if (goodCard != null) {
			Debug.Log ("Acquire " + goodCard + " as it is the most expensive");
		}
		return goodCard;
	}

	/// <summary>
	/// True when adding `delta` combat either makes the attack lethal or lets it destroy more
	/// opponent bases than `combat` alone. With no opponent bases it is always false.
	/// </summary>
	public bool IsCombatUsefulToKillBases(int combat, int delta) {
		IList<GameCard> bases = ai.opponent.bases;
		if (bases.Count == 0) {
			return false;
		}
		var noDelta = CalcBestAttackBases (combat);
		var withDelta = CalcBestAttackBases (combat + delta);
		return withDelta.IsLethal || withDelta.AttackBases.Count > noDelta.AttackBases.Count;
	}

	private string PrintCardList(List<GameCard> l) {
		string ret = string.Empty;
		for (int i = 0; i < l.Count; i++) {
			ret = ret + l [i].def.name + " ";
		}
		return ret;
	}

	/// <summary>
	/// Searches the index combinations of `bases` through AiLib.MaxCombi. Each combination scores
	/// its summed trade cost, or -1 if its summed health exceeds `combat`. With 6 combat and bases
	/// of health/cost 5/4, 3/3 and 2/2, the pair 3/3 and 2/2 uses 5 health and scores 5, so it
	/// beats the lone 5/4 base, which scores 4. Empty input returns an empty list.
	/// </summary>
	private List<GameCard> CalcBestAttack(int combat, IList<GameCard> bases) {
		if (bases.Count == 0) {
			return new List<GameCard>();
		}
		int[] optBases;
		AiLib.MaxCombi (bases.Count, delegate(int[] indexes) {
			int resCombat = 0;
			int resGold = 0;
			for(int i = 0; i < indexes.Length; i++) {
				GameCard cur = bases[indexes[i]];
				resCombat += cur.def.health;
				resGold += cur.def.tradeCost;
			}
			// We use a *linear* rating, as we still want to maximize the damage we do in the future attacks, yet the attacks are done once per turn.
			if (combat >= resCombat) {
				string dbg = "Considering Attack:";
				for(int i = 0; i < indexes.Length; i++) {
					dbg = dbg + bases[indexes[i]].def.name + " ";
				}
				Debug.Log("Attack: "+dbg + " score=" + resGold);
				return resGold;
			}
			return -1;
		}, out optBases);
		List<GameCard> ret = AiLib.SelectList (bases, optBases);
		Debug.Log ("CalcBestAttack MaxCombi returns " + PrintCardList(ret));
		return ret;
	}

	/// <summary>
	/// Outposts must fall before other bases, so their health is totaled first. If combat cannot
	/// cover all outposts, only a subset of outposts is chosen and IsLethal and AuthDamage stay at
	/// their defaults. Otherwise the leftover combat is checked for lethal, then spent on
	/// non-outpost bases. With 10 combat and outposts of health 4 and 3, the leftover is 3. That is
	/// lethal only against 3 or less authority; otherwise it goes to non-outposts.
	/// </summary>
	public CalcBestAttackResults CalcBestAttackBases(int combat) {
		Debug.Log ("CalcBestAttackBases() combat=" + combat);
		if (ai.opponent.bases.Count == 0) {
			return new CalcBestAttackResults () {
				IsLethal = combat >= ai.opponent.authority,
				AttackBases = new List<GameCard>(),
				AuthDamage = combat
			};
		}
		List<GameCard> outpostsCur = GameAI.FilterCards (ai.opponent.bases, gc => gc.def.isOutpost);
		int outpostHp = 0;
		foreach (GameCard cur in outpostsCur) {
			outpostHp = outpostHp + cur.def.health;
		}
		if (outpostHp > combat) {
			return new CalcBestAttackResults () {
				AttackBases = CalcBestAttack (combat, outpostsCur)
			};
		}
		int delta = combat - outpostHp;
		if (delta >= ai.opponent.authority) {
			return new CalcBestAttackResults {
				IsLethal = true,
				AttackBases = outpostsCur,
				AuthDamage = delta
			};
		}
		List<GameCard> nonOutpostsCur = GameAI.FilterCards (ai.opponent.bases, gc => !gc.def.isOutpost);
		List<GameCard> nonOutpostAttack = CalcBestAttack (delta, nonOutpostsCur);
		List<GameCard> retCards = new List<GameCard> (outpostsCur);
		retCards.AddRange (nonOutpostAttack);
		Debug.Log ("CalcBestAttackBases() combat=" + combat + " ret=" + PrintCardList (retCards));
		int totalHp = 0;
		foreach (GameCard gc in retCards) {
			totalHp += gc.def.health;
		}
		return new CalcBestAttackResults () {
			AttackBases = retCards,
			AuthDamage = combat - totalHp
		};
	}

	/// <summary>
	/// Remaining opponent authority below which the AI attacks the player directly.
	/// </summary>
	/// <returns>The allowed direct damage.</returns>
	public virtual int GetDirectAttackCombat () {
		return 10;
	}

	/// <summary>
	/// Attacks the first base in the best plan if one exists. Standing outposts then block any
	/// direct attack. Otherwise it attacks the player directly once the opponent's remaining
	/// authority after this combat is at or below GetDirectAttackCombat. For example, 18 authority
	/// against 9 combat leaves 9, which is at most 10.
	/// </summary>
	public override bool TrySpendCombat() {
		GameState game = ai.game;
		if (game.currentPlayer.combat == 0) {
			return false;
		}
		List<GameCard> res = CalcBestAttackBases (ai.player.combat).AttackBases;
		if (res.Count > 0) {
			game.AttackCard (res [0]);
			return true;
		}
		List<GameCard> outposts = GameAI.FilterCards (game.otherPlayer.bases, gc => gc.def.isOutpost);
		if (outposts.Count > 0) {
			return false;
		}
		if (game.otherPlayer.authority - game.currentPlayer.combat <= GetDirectAttackCombat ()) {
			game.AttackCard (null);
			return true;
		}
		res = CalcBestAttackBases (ai.player.combat).AttackBases;
		if (res.Count > 0) {
			game.AttackCard (res [0]);
			return true;
		}
		game.AttackCard (null);
		return true;
	}

	private static float GameCardRateCost(GameCard gc) {
		return gc.def.tradeCost;
	}

	
	private float GameCardRateOpponentInfluence (GameCard gc) {
		return ai.GetCount ("opp:"+gc.def.faction);
	}

	private float GameCardRateMyInfluence (GameCard gc) {
		// Subtracting from 1000 makes factions the AI owns fewer of rate higher.
		return 1000 - ai.GetCount (gc.def.faction);
	}

}

public class CalcBestAttackResults {
	public List<GameCard> AttackBases;
	public bool IsLethal;
	public int AuthDamage;
}
