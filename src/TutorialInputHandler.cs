/*
 * Restricts the player to a small set of actions during a tutorial step, most of them on the cards
 * in playableCards. Each accepted action first pops this handler from the AppUi stack and then
 * performs the play, attack, acquire or card menu. The tutorial scripts see the pop as the end of
 * the step. OnPush and OnPop show and hide the step's message boxes. The zoomOnly flag switches
 * the handler from play actions to zooming only.
 */
using UnityEngine;

public class TutorialInputHandler : InputHandler
{
   public AppUi ui;
   /// <summary>
   /// An empty array by default, so a step that sets no cards makes every card unplayable, such as
   /// the steps that only allow attacking the opponent.
   /// </summary>
   public GameCard[] playableCards = new GameCard[0];
   /// <summary>
   /// When true, playable cards can be zoomed but not dragged, clicked or double-clicked.
   /// </summary>
   public bool zoomOnly = false;
   /// <summary>
   /// Enables the opponent glow in Update and double-click attacks on the opponent.
   /// </summary>
   public bool IsPlayerAttackable = false;
   public bool AllowPlayAll = false;
   public string message = null;
   public string message2 = null;
   public string okText = null;

   public override bool HasPlayAll ()
   {
      return AllowPlayAll;
   }

   /// <summary>
   /// Matches by reference against the listed card objects.
   /// </summary>
   public bool IsPlayableCard (GameCard gc)
   {
      foreach (GameCard c in playableCards) {
         if (c == gc)
            return true;
      }

      return false;
   }

   public override bool IsDraggable (GameCard gc)
   {
      return !zoomOnly && IsPlayableCard (gc);
   }

   public override bool IsZoomable (CardScript cs)
   {
      return zoomOnly && IsPlayableCard (cs.card);
   }

   public override bool CardDoubleClicked (GameCard gc)
   {
      if (zoomOnly)
         return false;
      if (!IsPlayableCard (gc))
         return false;

      // A double-click acts only on a playable base owned by the remote player; the pop comes
      // before the move so the move runs with this step already gone.
      if (gc.owner == gc.game.remotePlayer && gc.loc == CardLoc.Base) {
         ui.PopInputHandler ();
         ui.gameController.ExecuteMove (new AttackCardMove (gc));
         return true;
      }
      return false;
   }

   public override bool CardDragged (CardScript cs, Vector2 mouseDiff)
   {
      GameCard gc = cs.card;
      // A hand card dragged more than 20 upward is played; a trade row or explorer card dragged
      // more than 20 downward is acquired if its cost fits current trade, so a cost of 1 with
      // trade 4 goes through. The method returns false in every case.
      if (gc.loc == CardLoc.Hand && mouseDiff.y > 20) {
         ui.PopInputHandler ();
         ui.PlayCard (gc, PlayCardMode.Play);
      }
      else if (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow) {
         if (mouseDiff.y < -20) {
            if (ui.game.GetAcquireCost (gc) <= ui.game.currentPlayer.trade) {
               ui.PopInputHandler ();
               ui.gameController.ExecuteMove (new AcquireCardMove (gc));
            }
         }
      }
      return false;
   }

   public override bool CardClicked (CardScript cs)
   {
      if (zoomOnly)
         return false;

      GameCard card = cs.card;
      if (card == null)
         return false;

      // Only the local player's own playable cards in the Base or Played zones open the card menu.
      if (IsPlayableCard (card) && card.owner == card.game.localPlayer) {
         if (card.loc == CardLoc.Base || card.loc == CardLoc.Played) {
            ui.PopInputHandler ();
            cs.ShowCardMenu ();
            return true;
         }
      }

      return false;
   }

   public override CardTintStyle CardTint (CardScript cs)
   {
      return IsPlayableCard (cs.card) ? CardTintStyle.Playable : CardTintStyle.None;
   }

   public override bool ZoomTint (CardScript cs)
   {
      return IsPlayableCard (cs.card);
   }

   public override void Update ()
   {
      // The glow is turned off on every update where attacking is not allowed or combat is zero.
      if (IsPlayerAttackable && ui.game.currentPlayer.combat > 0) {
         ui.OppPlayerScript.GlowOn ();
         ui.OppPlayerScript.ZoomGlow ();
      }
      else {
         ui.OppPlayerScript.GlowOff ();
      }
   }

   public override void PlayerDoubleClicked (GamePlayer pl)
   {
      if (pl == ui.game.remotePlayer && IsPlayerAttackable) {
         ui.PopInputHandler ();
         // A null target stands for attacking the opponent player rather than a card.
         ui.gameController.ExecuteMove (new AttackCardMove (null));
      }
   }

   public override void OnPop ()
   {
      // Hides only the boxes whose text fields are set, matching what OnPush showed.
      if (message != null) {
         GameObject.Find ("MsgBox1").GetComponent<MessageBoxScript> ().Hide ();
      }
      if (message2 != null) {
         GameObject.Find ("MsgBox2").GetComponent<MessageBoxScript> ().Hide ();
      }
   }

   public override void OnPush ()
   {
      if (message != null) {
         MessageBoxScript mb = GameObject.Find ("MsgBox1").GetComponent<MessageBoxScript> ();
         mb.ShowMessage (message, okText);
      }
      if (message2 != null) {
         MessageBoxScript mb = GameObject.Find ("MsgBox2").GetComponent<MessageBoxScript> ();
         mb.ShowMessage (message2, okText);
         // Points MsgBox2's OK button at the ui's PopInputHandler, so dismissing that box ends the
         // step.
         mb.okBtn.target = ui.gameObject;
         mb.okBtn.targetMessage = "PopInputHandler";
      }
   }
}
