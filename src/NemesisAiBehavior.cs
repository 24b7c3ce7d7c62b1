/*
 * Opponent that never plays cards and reports 0 direct-attack combat, acting only through
 * StartTurnCoroutine. Each turn it rotates the trade row, reads the faction of the card the
 * rotation returns and applies that faction's effect. It then waits for the UI animation and one
 * second, and adds 1 combat for every card in its hand.
 */
using System.Collections;

public class NemesisAiBehavior : DarwinAiBehavior
{
    public NemesisAiBehavior()
        : base()
    {
    }

	public override bool TryPlayCard() {
		return false;
	}

	public override int GetDirectAttackCombat() {
		return 0;
	}

	
	public override IEnumerator StartTurnCoroutine() {
		var game = ai.game;
		GameCard replace = game.RotateCenterRow(true);
		var ctx = new GameContext(replace, "play");
		if(replace.def.faction == "Star Empire") {
            game.DiscardAtStart(game.otherPlayer, 2, ctx);
			game.Ui.ShowMessage("Discard 2", ctx);
		}
		else if(replace.def.faction == "Federation") {
            game.SetAuthority(game.currentPlayer, game.currentPlayer.authority + 5, ctx);
		}
		else if(replace.def.faction == "Blob") {
			if(game.otherPlayer.bases.Count==0) {
                game.SetCombat(game.currentPlayer, game.currentPlayer.combat + 3, ctx);
			}
			else {
				game.Ui.ShowMessage("Destroy Base", ctx);
				// Outposts rate 1000 times their health, so with any positive health an outpost is
				// destroyed before any non-outpost base.
				game.DiscardCard(GameCardConsiderRec.Consider(game.otherPlayer.bases, delegate(GameCard c) {
					if(c.def.isOutpost) {
						return 1000f*c.def.health;
					}
					return c.def.health;
				}));
			}
		}
		else if(replace.def.faction == "Machine Cult") {
			// Range with int bounds excludes the upper one, so the index stays within the
			// opponent's hand.
			GameCard gc = game.otherPlayer.hand[UnityEngine.Random.Range(0, game.otherPlayer.hand.Count)];
			game.Ui.ShowMessage("Random Card To Deck", ctx);
			game.Ui.ShowMessage("Returning "+gc.def.name+" to top of deck");
			game.ToTopDeck(gc);
		}
		yield return ai.StartCoroutine(game.Ui.WaitAnim());
		yield return new UnityEngine.WaitForSeconds(1);
		foreach(GameCard c in game.currentPlayer.hand) {
			game.SetCombat(game.currentPlayer, game.currentPlayer.combat+1, new GameContext(c, "play"));
		}
	}
}
