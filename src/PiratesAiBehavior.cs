/*
 * Opponent that reports 0 direct-attack combat and, at the start of each turn, rotates the trade
 * row and reacts to the faction of the card the rotation returns. Star Empire, Federation and Blob
 * give combat scaled by that card's trade cost, plus an opponent discard or an authority gain.
 * Machine Cult scraps the whole row, waits for the animation and a second, then gains combat from
 * the dearest card in the row at that point.
 */
using System.Collections.Generic;
using System.Collections;


public class PiratesAiBehavior : DarwinAiBehavior
{
    public PiratesAiBehavior()
        : base()
    {
    }

    public override int GetDirectAttackCombat()
    {
        return 0;
    }

    public override IEnumerator StartTurnCoroutine()
    {
        var game = ai.game;
        GameCard replace = game.RotateCenterRow(false);
        var ctx = new GameContext(replace, "play");
        if (replace.def.faction == "Star Empire")
        {
            // Example: a cost-4 card gives 8 combat here and 12 in the Blob branch.
            game.SetCombat(game.currentPlayer, game.currentPlayer.combat + replace.def.tradeCost * 2, ctx);
            game.DiscardAtStart(game.otherPlayer, 2, ctx);
            game.Ui.ShowMessage("Discard 2", ctx);
        }
        else if (replace.def.faction == "Federation")
        {
            game.SetCombat(game.currentPlayer, game.currentPlayer.combat + replace.def.tradeCost * 2, ctx);
            game.SetAuthority(game.currentPlayer, game.currentPlayer.authority + replace.def.tradeCost * 2, ctx);
        }
        else if (replace.def.faction == "Blob")
        {
            game.SetCombat(game.currentPlayer, game.currentPlayer.combat + replace.def.tradeCost * 3, ctx);
        }
        else if (replace.def.faction == "Machine Cult")
        {
            game.Ui.ShowMessage("Scrap Center Row", ctx);
            game.Ui.BeginSeq();
            for (int i = 0; i < game.centerRow.Length; i++)
            {

                game.ScrapCard(game.centerRow[i]);
            }
            game.Ui.CommitSeq();
            yield return ai.StartCoroutine(game.Ui.WaitAnim());
            yield return new UnityEngine.WaitForSeconds(1);

            GameCard highest = null;
            // The strict comparison keeps the earliest of equally priced cards.
            for (int i = 0; i < game.centerRow.Length; i++)
            {
                GameCard c = game.centerRow[i];
                if(highest==null)
                    highest = c;
                else if(highest.def.tradeCost <c.def.tradeCost )
                    highest = c;

            }
            game.SetCombat(game.currentPlayer, game.currentPlayer.combat + highest.def.tradeCost * 2, new GameContext(highest, "play"));
        }
    }
}
