/*
 * Scripts the second tutorial, which teaches bases, outposts, and scrapping a card for trade. The
 * coroutine zooms in on two opposing bases, has the player Play All, and attacks the outpost and
 * then the opponent. It then zooms the Ram and repeats the scrap prompt until the Ram has left
 * play. The final step acquires the first trade-row card. Cards are read by fixed index, so the
 * setup must deal them in a known order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialTwoCampaignSetter : TutorialCampaignSetter
{
   public override IEnumerator StartGameCoroutine() {
      AppUi ui = AppUi.Find ();

      // Nothing is pushed until the game reaches standard input mode.
      while (!ui.IsStandardInputMode)
         yield return 0;

      ui.PushInputHandler (new TutorialNullInputHandler (ui));

      while (!IsUiReady (ui))
         yield return 0;

      // Find(...)[0] throws if the opponent has no base by that name.
      IEnumerator e = ZoomCardCoroutine2 (GameCard.Find (ui.game.otherPlayer.bases, "Barter World") [0],
         "Zoom in on your opponent's Barter World. " + ZoomCardString,
         new string[] {
            "This is a base. Bases stay in play until the opponent destroys them with <color=red>Combat</color> equal to the number in their shield on the bottom right.",
         },
         "Dismiss the Barter World.",
         "ZoomCard-ShieldGlow");
      while (e.MoveNext ())
         yield return 0;

      while (!IsUiReady (ui))
         yield return 0;

      e = ZoomCardCoroutine2 (GameCard.Find (ui.game.otherPlayer.bases, "Junkyard") [0],
         "Zoom in on the Junkyard. " + ZoomCardString,
         new string[] {
            "This base is an Outpost (notice the black shield on the bottom right). Outposts must be destroyed before you can attack your opponent or their other bases.",
         },
         "Dismiss the Junkyard.",
         "ZoomCard-ShieldGlow");
      while (e.MoveNext ())
         yield return 0;

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         AllowPlayAll = true,
         message = "Click Play All",
      });

      // The handler does not pop itself on Play All, so the script polls until the hand is empty
      // and pops it by hand.
      while (ui.game.currentPlayer.hand.Count != 0)
         yield return 0;

      ui.PopInputHandler ();

      while (!IsUiReady (ui))
         yield return 0;

      // bases[0] is expected to be the Junkyard; double-clicking an opponent's playable base
      // attacks it and ends the step.
      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = new GameCard[] { ui.game.otherPlayer.bases [0] },
         message = "You must attack the Junkyard first, because it is an Outpost. Attack it by double clicking on it.",
      });

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         IsPlayerAttackable = true,
         message = "Use your remaining <color=red>Combat</color> on your opponent.",
      });

      // The Ram reference is captured here as played[0] and used below to tell when it has been
      // scrapped.
      GameCard ram = ui.game.currentPlayer.played [0];

      while (!IsUiReady (ui))
         yield return 0;

      e = ZoomCardCoroutine2 (ram,
         "Zoom in on your Ram. " + ZoomCardString,
         new string[] {
         "Some cards may be scrapped (permanently removed) for an effect -- this is indicated by the trash can icon on the card.",
         },
         "Dismiss the Ram",
         "ZoomCard-ScrapGlow");
      while (e.MoveNext ())
         yield return 0;

      while (true) {
         while (!IsUiReady (ui))
            yield return 0;
         // A location of Null marks the Ram as gone; until then, the prompt is pushed again after
         // each handler pop.
         if (ram.loc == CardLoc.Null)
            break;

         ui.PushInputHandler (new TutorialInputHandler () {
            ui = ui,
            playableCards = new GameCard[] { ram },
            message = "Scrap your Ram for 3 <color=yellow>Trade</color> by clicking on it and then selecting that ability.",
         });
      }

      while (!IsUiReady (ui))
         yield return 0;

      // Expects the Port of Call to sit at centerRow[0]; the Ram's trade is what pays for it.
      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = new GameCard[] { ui.game.centerRow [0] },
         message = "Now you can acquire the Port of Call!",
      });

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "End Part Two",
         "OK",
         null,
         delegate() { }
         ));

      while (!IsUiReady (ui))
         yield return 0;

      // Leaves the game once the closing box has been handled.
      ui.BackToMainMenu ();
   }
}
