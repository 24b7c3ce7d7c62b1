/*
 * Defines a base AI whose virtual hooks return default decisions (the first card or choice, null,
 * false or true) for subclasses to override, and a factory that builds a subclass from a type-name
 * prefix. It also holds rating helpers that pick an option. Each one scores every option with a
 * delegate, sorts the highest first, returns null when the best score is negative and otherwise
 * picks at random among the options tied for the best score. ConsiderTies narrows a tie by
 * re-rating the tied cards with further delegates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.belvaro;

/// <summary>
/// Rates a card where a higher value is better; if the best rating is negative, the Consider
/// helpers return null.
/// </summary>
public delegate float GameCardRatingDelegate(GameCard gc);
public delegate float ObjectRatingDelegate(object option);

public class AiBehavior {
	
	public GameAI ai;

	public AiBehavior() {
	}

	/// <summary>
	/// Builds the class name from a prefix, so "Greedy" resolves to "GreedyAiBehavior". If
	/// Type.GetType finds nothing, CreateInstance throws. A type that is not an AiBehavior comes
	/// back as null. The ai field is not set here, so the caller must assign it before any hook
	/// that reads it.
	/// </summary>
	public static AiBehavior Create(string aiType) {
		string aistr = aiType+"AiBehavior";
		QualeniaLogger.Log("Creating AI "+aistr);
		return Activator.CreateInstance(Type.GetType(aistr)) as AiBehavior;
	}

	public string TypeName {
		get {
			string typeName = GetType().Name;
			// Strips the suffix that Create appends: "GreedyAiBehavior" gives "Greedy", and the
			// base class itself gives an empty string.
			return typeName.Substring(0, typeName.Length - "AiBehavior".Length);
		}
	}

	public virtual bool TryPlayCard() {
		return false;
	}

	public virtual bool TryPlayCardAfterAcquire() {
		return false;
	}


	public virtual bool ContinuePlayingCards() {
		// Reads ai.player, so ai must already be assigned.
		return ai.player.hand.Count > 0;
	}

	// Return true if your ai overrides end turn behavior
	public virtual bool OverrideEndTurn() {
		return false;
	}

	public virtual void EndTurn() {
	}

	public virtual System.Collections.IEnumerator StartTurnCoroutine() {
		yield return null;
	}


	public virtual GameCard ChooseDiscardFromHand() {
		// Takes the first card of the current player's hand; an empty hand throws.
		return ai.game.currentPlayer.hand[0];
	}

	public virtual GameCard ChooseScrapFromHand(GameContext ctx) {
		return ai.game.currentPlayer.hand[0];
	}

	public virtual GameCard TryScrapRedraw(GameContext ctx, List<GameCard> cards, int count) {
		// Ignores count and returns the first offered card, which throws on an empty list.
		return cards[0];
	}

	public virtual GameCard TryAcquire(int trade) {
		return null;
	}

	public virtual ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx) {
		return choices[0];
	}

	public virtual GameCard TryScrapHandDiscard(GamePlayer pl) {
		return null;
	}

	public virtual GameCard TryScrapTradeRow(GameContext ctx) {
		return null;
	}

	public virtual GameCard TryRecycleCard(GameContext ctx, int count) {
		return null;
	}

	public virtual GameCard AcquireShipToTop(GameContext ctx, int maxcost) {
		return null;
	}

	public virtual GameCard AcquireShipToTop(GameContext ctx) {
		// int.MaxValue serves as "no cost cap".
		return AcquireShipToTop(ctx, int.MaxValue);
	}

	public virtual GameCard AcquireCardForFree(GameContext ctx, int maxcost) {
		return null;
	}

	public virtual GameCard SalvageCard(GameContext ctx) {
		return null;
	}

	public virtual CardAbility SubstituteCardAbility(GameCard gc, CardAbility ab) {
		return null;
	}


	public virtual bool TrySpendCombat(int attackThreshold) {
		// Ignores the threshold and agrees to spend by default; the parameterless overload passes
		// 0.
		return true;
	}
	public virtual bool TrySpendCombat() {
		return TrySpendCombat(0);
	}

}

/// <summary>
/// Pairs an option with its rating; the comparison is reversed so that Sort puts the highest rating
/// first.
/// </summary>
class ObjectConsiderRec : IComparable<ObjectConsiderRec> {
	public object obj;
	public float rating;

	public ObjectConsiderRec(object option, float arating) {
		obj = option;
		rating = arating;
	}
	public int CompareTo(ObjectConsiderRec other) {

		// Comparing other against this inverts the order, so ratings 3, 7, 5 sort to 7, 5, 3.
		return other.rating.CompareTo(rating);
	}

	/// <summary>
	/// An empty list throws at recs[0]. Ties use exact float equality with the top rating, and
	/// after the sort all tied entries sit at the front. For ratings 4, 4, 2, tied is 2 and
	/// Random.Range(0,2) picks index 0 or 1.
	/// </summary>
	public static object ConsiderObjects(List<object> options, ObjectRatingDelegate dlg) {

		List<ObjectConsiderRec> recs = new List<ObjectConsiderRec>();
		foreach(object option in options) {
			recs.Add(new ObjectConsiderRec(option, dlg(option)));
		}
		recs.Sort();
		
		if (recs[0].rating < 0) {
			return null;
		}

		int tied = 1;
		for (int i=1; i<recs.Count; ++i) {
			if (recs[i].rating == recs[0].rating) {
				tied++;
			}
		}

		return recs[UnityEngine.Random.Range(0,tied)].obj;
	}
}

class GameCardConsiderRec : IComparable<GameCardConsiderRec> {
	public GameCard card;
	public float rating;

	public GameCardConsiderRec(GameCard gc, float arating) {
		card = gc;
		rating = arating;
	}
	public int CompareTo(GameCardConsiderRec other) {

		return other.rating.CompareTo(rating);
	}

	public static GameCard Consider(IEnumerable<GameCard> cards, GameCardRatingDelegate dlg) {
		// Probes for emptiness with a separate enumerator, then enumerates cards again in the
		// foreach.
		var e = cards.GetEnumerator();
		if (!e.MoveNext()) {
			return null;
		}

		List<GameCardConsiderRec> gcs = new List<GameCardConsiderRec>();
		foreach(GameCard gc in cards) {
			gcs.Add(new GameCardConsiderRec(gc, dlg(gc)));
		}
		gcs.Sort();

		string olog = "Considering ";
		foreach (GameCardConsiderRec cr in gcs) {
			olog += cr.card.def.name + "(" + cr.rating+") ";
		}
		QualeniaLogger.Log(olog);
		
		if (gcs[0].rating < 0) {
			return null;
		}

		int tied = 1;
		for (int i=1; i<gcs.Count; ++i) {
			if (gcs[i].rating == gcs[0].rating) {
				tied++;
			}
		}

		// Random.Range with ints excludes the upper bound, so only the tied leading entries can be
		// chosen.
		GameCard res = gcs[UnityEngine.Random.Range(0, tied)].card;
		QualeniaLogger.Log("Consider() returning "+res.def.name);
		return res;
	}

	// Given two rating functions, so that if there is a tie on the
	//  first rating function, the second will be used as a tie breaker
	public static GameCard ConsiderTies(List<GameCard> cards, params GameCardRatingDelegate[] dlgs) {

		// A single card is returned without calling any delegate, so even a card that would rate
		// negative is chosen. An empty dlgs array throws at dlgs[0] once there are two or more
		// cards.
		if (cards.Count == 1) {
			return cards[0];
		}
		if (cards.Count == 0) {
			return null;
		}

		List<GameCardConsiderRec> gcs = new List<GameCardConsiderRec>();
		foreach(GameCard gc in cards) {
			gcs.Add(new GameCardConsiderRec(gc, dlgs[0](gc)));
		}
		gcs.Sort();

		string olog = "ConsiderTies ";
		foreach (GameCardConsiderRec cr in gcs) {
			olog += cr.card.def.name + "(" + cr.rating+") ";
		}
		QualeniaLogger.Log(olog);
		
		if (gcs[0].rating < 0) {
			return null;
		}

		int tied = 1;
		for (int i=1; i<gcs.Count; ++i) {
			if (gcs[i].rating == gcs[0].rating) {
				tied++;
			}
		}

		if (tied == 1) {
			QualeniaLogger.Log("ConsiderTies() returning " + gcs[0].card.def.name);
			return gcs[0].card;
		}
	
		// create a shorter dlg array & recursively call to
		//  consider the tied ones
		if (dlgs.Length > 1) {
			GameCardRatingDelegate[] short_dlgs = new GameCardRatingDelegate[dlgs.Length-1];
			for (int i=0; i<short_dlgs.Length; i++) {
				short_dlgs[i] = dlgs[i+1];
			}

			// Only the cards tied for the top rating move on. With first ratings 5, 5, 3, the two
			// 5s are re-rated by the next delegate, and a negative result there yields null even
			// though their first rating was positive.
			List<GameCard> tiedCards = new List<GameCard>();
			for (int i=0; i<tied; ++i) {
				tiedCards.Add(gcs[i].card);
			}

			return ConsiderTies(tiedCards, short_dlgs);
		}

		// Once the delegates run out, a remaining tie is broken at random.
		GameCard res = gcs[UnityEngine.Random.Range(0, tied)].card;
		QualeniaLogger.Log("ConsiderTies() returning "+res.def.name);
		return res;
	}

}
