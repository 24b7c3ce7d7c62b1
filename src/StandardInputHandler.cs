/*
 * Handles the local player's ordinary turn: playing cards from hand, acquiring from the trade
 * rows, attacking the opponent and their bases, and zooming piles. Clicks, double-clicks and drags
 * become game-controller moves or UI calls, and CardTint colors cards by what the current trade
 * and combat allow. Update makes the opponent glow when they can be attacked and the current
 * player has combat left.
 */
using UnityEngine;

public class StandardInputHandler : CardInputHandler
{

    public StandardInputHandler(AppUi aui)
        : base(aui)
    {
    }

    public override bool HasPlayAll()
    {
        return true;
    }

    public override void PlayerClicked(GamePlayer pl)
    {
        if (pl == ui.game.localPlayer)
        {
            ui.ZoomDeck(pl);
        }
    }

    public override void PlayerDoubleClicked(GamePlayer pl)
    {
        if (pl == ui.game.remotePlayer)
        {
            ui.gameController.ExecuteMove(new AttackCardMove(null));
        }
    }

    public override bool IsDraggable(GameCard card)
    {
        // Nothing drags on the opponent's turn; own hand cards always drag, and trade-row cards
        // drag only when affordable, e.g. cost 3 drags with 3 trade but not with 2.
        if (ui.game.currentPlayer != ui.game.localPlayer)
            return false;

        if (card.owner == ui.game.localPlayer && card.loc == CardLoc.Hand)
            return true;

        if (card.loc == CardLoc.CenterRow || card.loc == CardLoc.ExplorerRow)
        {
            if (card.def.tradeCost <= ui.game.localPlayer.trade)
                return true;
        }

        return false;
    }

    public override bool CardDoubleClicked(GameCard gc)
    {
        if (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow)
        {
            ui.gameController.ExecuteMove(new AcquireCardMove(gc));
            return true;
        }

        if (gc.loc == CardLoc.Base && gc.owner == gc.game.otherPlayer)
        {
            // Only attack if attackable
            if (!gc.game.otherPlayer.IsBaseAttackable(gc))
                return false;

            // Check for destroy target base ability.
            foreach (GameCard cd in gc.game.currentPlayer.played)
            {
                if (cd.def.allyAbility.HasAbility(typeof(DestroyTargetBaseAbility)) && cd.game.IsAllyAvailable(cd))
                {
                    string msg = cd.def.name + " can destroy target base. Do you want to continue using your combat?";
                    MessageBoxInputHandler.MessageBoxHandler ok = () =>
                    {
                        ui.gameController.ExecuteMove(new AttackCardMove(gc));
                    };
                    MessageBoxInputHandler mb = new MessageBoxInputHandler(ui, msg, "OK", "Cancel", ok);
                    ui.PushInputHandler(mb);
                    return false;
                }
            }

            ui.gameController.ExecuteMove(new AttackCardMove(gc));
            return true;
        }
        return false;
    }

    public override bool CardDragged(CardScript cs, Vector2 mouseDiff)
    {
        GameCard gc = cs.card;

        // Drag card from hand onto play area to play 
        if (gc.loc == CardLoc.Hand && mouseDiff.y > 20f)
        {
            ui.PlayCard(gc, PlayCardMode.Play);
        }
        // Drag cards down from the trade rows to acquire them
        else if (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow)
        {
            if (mouseDiff.y < -20f)
            {
                ui.gameController.ExecuteMove(new AcquireCardMove(gc));
            }
        }
        // Always reports false, whether or not a play or an acquire was made.
        return false;
    }

    public override bool CardClicked(CardScript cs)
    {
        GameCard gc = cs.card;
        if (gc == null)
            return false;

        Debug.Log(GetType().Name + ": Card clicked " + cs.card);
        // Own hand cards are claimed with no action; own bases and played cards open the card menu
        // but report false; discard clicks zoom that pile and report true; deck clicks zoom too
        // but still report false.
        if (gc.loc == CardLoc.Hand && gc.owner == gc.game.localPlayer)
        {
            return true;
        }
        else if (gc.owner == gc.game.localPlayer && (gc.loc == CardLoc.Base || gc.loc == CardLoc.Played))
        {
            cs.ShowCardMenu();
            return false;
        }
        else if (gc.loc == CardLoc.Discard)
        {
            ui.ZoomDiscard(gc.owner);
            return true;
        }
        else if (gc.loc == CardLoc.Deck)
        {
            ui.ZoomDeck(gc.owner);
        }
        return false;
    }

    void ReallyEndTurn()
    {
    }

    public override void OnMainGui()
    {
    }

    public override CardTintStyle CardTint(CardScript cs)
    {
        GameCard gc = cs.card;

        // Affordable trade-row cards are Selectable, or Special when an acquire-to-top-deck effect
        // is pending and the card is a ship.
        if (gc.loc == CardLoc.ExplorerRow || gc.loc == CardLoc.CenterRow)
        {
            if (gc.game.currentPlayer.trade >= gc.def.tradeCost)
            {
                if (gc.game.NextAcquireTopDeck > 0 && gc.def.cardType == CardType.Ship)
                    return CardTintStyle.Special;
                else
                    return CardTintStyle.Selectable;
            }
        }

        // Own hand is gray; own played cards and bases are Selectable while an ally or action
        // ability is usable, otherwise Red if they have a scrap ability.
        if (gc.loc == CardLoc.Hand && gc.owner == gc.game.localPlayer)
        {
            return CardTintStyle.Gray;
        }
        else if (gc.loc == CardLoc.Base || gc.loc == CardLoc.Played)
        {
            if (gc.owner == gc.game.localPlayer)
            {
                if (gc.game.IsAllyAvailable(gc) || gc.IsActionAvailable())
                {
                    return CardTintStyle.Selectable;
                }
                else if (gc.def.HasScrapAbility())
                {
                    return CardTintStyle.Red;
                }
            }
        }

        // An attackable enemy base turns Red once local combat reaches its health, e.g. combat 5
        // against health 5.
        if (gc.loc == CardLoc.Base && gc.owner == gc.game.remotePlayer)
        {
            if (gc.game.remotePlayer.IsBaseAttackable(gc))
            {
                if (gc.game.localPlayer.combat >= gc.def.health)
                {
                    return CardTintStyle.Red;
                }
            }
        }

        return CardTintStyle.None;
    }

    public override void Update()
    {
        // Checked every frame so the glow follows changes in combat.
        if (ui.game.remotePlayer.IsPlayerAttackable() && ui.game.currentPlayer.combat > 0)
        {
            ui.OppPlayerScript.GlowOn();
        }
        else
        {
            ui.OppPlayerScript.GlowOff();
        }
    }

    public override void OnResume()
    {
    }
}
