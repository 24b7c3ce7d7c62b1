/*
 * Scripts the fourth tutorial as one coroutine that moves the player through a fixed series of
 * prompts. It waits for standard input mode, puts a null handler on the stack, then pushes one
 * TutorialInputHandler at a time, each allowing a single named card. It waits on IsUiReady before
 * pushing the next. The zoom steps are nested coroutines, advanced by MoveNext and yielding
 * between steps. A loop repeats the Blob World prompt until that base's action has been used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialFourCampaignSetter : TutorialCampaignSetter
{
   public override IEnumerator StartGameCoroutine() {
      AppUi ui = AppUi.Find ();

      // Nothing is pushed until the game reaches standard input mode.
      while (!ui.IsStandardInputMode)
         yield return 0;

      // The PopInputHandler at the end is the only explicit pop in this script.
      ui.PushInputHandler (new TutorialNullInputHandler (ui));

      // Each TutorialInputHandler pops itself when the allowed action is done, and this wait keeps
      // the next prompt from being pushed until then.
      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = GameCard.Find (ui.game.currentPlayer.hand, "The Hive"),
         message = "Play The Hive",
      });

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = GameCard.Find (ui.game.currentPlayer.hand, "Blob Fighter"),
         message = "Play the Blob Fighter to trigger Ally abilities",
      });

      while (!IsUiReady (ui))
         yield return 0;

      // Indexing [0] assumes a Cutter is in hand and throws if none is found; stepping the nested
      // coroutine inline keeps this script paused until the zoom sequence ends.
      IEnumerator e = ZoomCardCoroutine (GameCard.Find (ui.game.currentPlayer.hand, "Cutter") [0],
         "Zoom in on your Cutter. " + ZoomCardString,
         "Some cards increase your <color=lime>Authority</color> (the number in the green symbol). Remember: when you run out of authority, you lose.",
         "Dismiss the Cutter");
      while (e.MoveNext ())
         yield return 0;

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = GameCard.Find (ui.game.currentPlayer.hand, "Cutter"),
         message = "Play the Cutter and see your <color=yellow>Trade</color> and <color=lime>Authority</color> increase.",
      });

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = GameCard.Find (ui.game.currentPlayer.hand, "Blob World"),
         message = "Play out the Blob World",
      });

      while (!IsUiReady (ui))
         yield return 0;

      e = ZoomCardCoroutine (GameCard.Find (ui.game.currentPlayer.bases, "Blob World") [0],
         "Zoom in on your Blob World. " + ZoomCardString,
         "When you activate Blob World, you will have to choose which ability to use.",
         "Dismiss the Blob World.");
      while (e.MoveNext ())
         yield return 0;

      // Reads bases[1], so it expects Blob World to be the second base; if the player leaves
      // without activating it, the prompt is pushed again.
      while (true) {
         while (!IsUiReady (ui))
            yield return 0;
         if (ui.game.currentPlayer.bases [1].actionActivated)
            break;

         ui.PushInputHandler (new TutorialInputHandler () {
            ui = ui,
            playableCards = GameCard.Find (ui.game.currentPlayer.bases, "Blob World"),
            message = "Activate Blob World by clicking on it and then selecting which ability to use.",
         });
      }

      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "End of tutorial: Now defeat your opponent!",
         "OK",
         null,
         delegate() { }
         ));

      while (!IsUiReady (ui))
         yield return 0;

      // Removes the handler left on top once the final message is done.
      ui.PopInputHandler ();
   }
}
