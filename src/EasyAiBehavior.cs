/*
 * Simpler AI that keeps Darwin's play and choice logic but plays only BasicTryPlayCard and buys
 * the most expensive card available. It never scraps the trade row and picks random targets when
 * attacking.
 */
using UnityEngine;
using System.Collections.Generic;

public class EasyAiBehavior : DarwinAiBehavior {

	public EasyAiBehavior() {
	}
	
	public override bool TryPlayCard() {
		return BasicTryPlayCard ();
	}

	public override GameCard TryAcquire(int trade) {
		GameState game = ai.game;
		List<GameCard> considers = AiLib.BuildConsiders (game, 0, trade, true);
		return GameCardConsiderRec.Consider (considers, GameCardRateCost);
	}

	/// <summary>
	/// Kills a random outpost that this combat can destroy. Otherwise it stops if any outpost
	/// stands. Without outposts, a coin flip decides between a direct attack and a random killable
	/// base.
	/// </summary>
	public override bool TrySpendCombat() {
		GameState game = ai.game;
		if (game.currentPlayer.combat == 0) {
			return false;
		}
		List<GameCard> outpostsKill = GameAI.FilterCards (game.otherPlayer.bases,
		                                                   gc => gc.def.isOutpost && gc.def.health <= game.currentPlayer.combat);
		if (outpostsKill.Count > 0) {
			game.AttackCard(outpostsKill[UnityEngine.Random.Range(0, outpostsKill.Count)]);
			return true;
		}
		List<GameCard> outpostsExtra = GameAI.FilterCards (game.otherPlayer.bases,
		                                                   gc => gc.def.isOutpost);
		if (outpostsExtra.Count > 0) {
			return false;
		}
		// Random.Range with integer bounds excludes the upper bound, so this is a 50% chance.
		if(UnityEngine.Random.Range(0, 2) == 0) {
			game.AttackCard(null);
			return true;
		}
		List<GameCard> basesKill = GameAI.FilterCards (game.otherPlayer.bases,
		                                               gc => gc.def.health <= game.currentPlayer.combat);
		if (basesKill.Count > 0) {
			game.AttackCard(basesKill[UnityEngine.Random.Range(0, basesKill.Count)]);
			return true;
		}
		game.AttackCard (null);
        return true;
	}

	public override GameCard TryScrapTradeRow(GameContext ctx) {
		return null;
	}

	private static float GameCardRateCost(GameCard gc) {
		return gc.def.tradeCost;
	}
}
