/*
 * Scripts the first tutorial as one coroutine that alternates message boxes, zoom sequences and
 * single-action prompts. It then returns to the main menu. Every step is pushed onto the AppUi
 * input-handler stack. The script waits on IsUiReady, or on a game condition, before the next
 * step. HighlightOn and HighlightOff calls bracket steps so that a screen element glows while its
 * message is up. Card positions are read by index, so the script relies on the dealt hand and
 * trade row being in a known order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialOneCampaignSetter : TutorialCampaignSetter
{
   public override IEnumerator StartGameCoroutine() {
      AppUi ui = AppUi.Find ();

      while (!ui.IsStandardInputMode)
         yield return 0;
      // The null handler is pushed once and sits beneath the tutorial steps.
      ui.PushInputHandler (new TutorialNullInputHandler (ui));
      while (!IsUiReady (ui))
         yield return 0;
      // Each message box takes an empty callback, so the only effect of OK is ending the box; the
      // following wait holds the script until then.
      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "Welcome to the Star Realms Tutorial!",
         "OK",
         null,
         delegate() { }
         ));

      while (!IsUiReady (ui))
         yield return 0;

      // The highlight goes on before the box and off after the wait, so it lasts exactly while
      // this message is showing.
      HighlightOn (GameObject.Find ("OppAuth"));
      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "The object of Star Realms is to defeat your opponent by reducing his <color=lime>Authority</color>, currently set at 50, to zero.",
         "OK",
         null,
         delegate() { }
         ));

      while (!IsUiReady (ui))
         yield return 0;

      HighlightOff (GameObject.Find ("OppAuth"));
      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "To accomplish this, you have to play cards from your hand.",
         "OK",
         null,
         delegate() { }
         ) {
         // Tints a snapshot array of the hand taken when the box is created.
         tintCards = ui.game.currentPlayer.hand.ToArray (),
      });

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "Every turn, you will draw five cards from your deck into your hand.",
         "OK",
         null,
         delegate() { }
         ));
      // This highlight is turned on after the push but is still removed only after the wait.
      HighlightOn (GameObject.Find ("DeckGlow"));

      while (!IsUiReady (ui))
         yield return 0;

      HighlightOff (GameObject.Find ("DeckGlow"));
      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "At the end of every turn, your cards will be moved to your discard pile. When your deck runs out of cards, your discard pile will be shuffled to form your new deck.",
         "OK",
         null,
         delegate() { }
         ) {
         tintCards = ui.game.currentPlayer.discard.ToArray (),
      });

      // Index 0 expects the Viper to be the left-most card; the nested zoom coroutine is stepped
      // here so the script pauses until it ends.
      IEnumerator e = ZoomCardCoroutine2 (ui.game.currentPlayer.hand [0],
         ZoomCardString + " Try zooming in on your left-most card.",
         new string[] { "The Viper gives you one <color=red>Combat</color>, which is what you use for attacking your opponent and their bases." },
         "Now dismiss the Viper by clicking on it.",
         "ZoomCard-IconGlow");
      while (e.MoveNext ())
         yield return 0;

      while (!IsUiReady (ui))
         yield return 0;

      // Only the Viper is allowed; the handler pops itself once the card is dragged upward and
      // played.
      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = new GameCard[] { ui.game.currentPlayer.hand [0] },
         message = "Now play the Viper by dragging it into the empty space on top of it (the Play Zone).",
      });

      while (!IsUiReady (ui))
         yield return 0;

      HighlightOn (GameObject.Find ("CombatIcon"));
      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "Notice your <color=red>Combat</color> increased!",
         "OK",
         null,
         delegate() { }
         ));

      while (!IsUiReady (ui))
         yield return 0;

      HighlightOff (GameObject.Find ("CombatIcon"));
      while (!IsUiReady (ui))
         yield return 0;

      // No cards are playable, so double-clicking the opponent is the only way to finish this
      // step.
      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         IsPlayerAttackable = true,
         message = "Use your <color=red>Combat</color> to attack your opponent by double clicking."
      });

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "When you reduce your opponent's <color=lime>Authority</color> to zero, you win!",
         "OK",
         null,
         delegate() { }
         ));

      // With five cards dealt and the Viper played, four remain, so index 3 is the right-most
      // card.
      e = ZoomCardCoroutine2 (ui.game.currentPlayer.hand [3],
         "Try Zooming in on your right-most card. " + ZoomCardString,
         new string[] {
            "The Scout card gives you one <color=yellow>Trade</color>. <color=yellow>Trade</color> is used to acquire new cards.",
            "New cards you acquire first go into your discard pile.",
            "When your deck runs out of cards, the cards in the discard pile are then shuffled into your deck."
         },
         "Dismiss the Scout.",
         "ZoomCard-IconGlow");
      while (e.MoveNext ())
         yield return 0;

      while (!IsUiReady (ui))
         yield return 0;

      // The handler does not pop itself on Play All, so the script polls until the hand is empty
      // and then pops it explicitly.
      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         AllowPlayAll = true,
         message = "Click the Play All button in the bottom right.",
      });

      while (ui.game.currentPlayer.hand.Count != 0)
         yield return 0;

      ui.PopInputHandler ();

      while (!IsUiReady (ui))
         yield return 0;

      HighlightOn (GameObject.Find ("CoinIcon"));
      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "Playing the Scouts has increased your <color=yellow>Trade</color> to 4.",
         "OK",
         null,
         delegate() { }
         ));
      while (!IsUiReady (ui))
         yield return 0;

      HighlightOff (GameObject.Find ("CoinIcon"));

      // Tints every center-row card plus the first Explorer, showing both places trade can be
      // spent.
      List<GameCard> tintCards = new List<GameCard> ();
      tintCards.AddRange (ui.game.CenterRowCardList);
      tintCards.Add (ui.game.explorerRow [0]);
      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "<color=yellow>Trade</color> can be used to acquire cards in the center Trade Row.",
         "OK",
         null,
         delegate() { }
         ) {
         tintCards = tintCards.ToArray (),
      });
      while (!IsUiReady (ui))
         yield return 0;

      // The zoom finds the Trade Bot by name, but the acquire step below uses centerRow[0], so the
      // Trade Bot is expected to be first in the row.
      e = ZoomCardCoroutine2 (GameCard.Find (ui.game.CenterRowCardList, "Trade Bot") [0],
         "Zoom in on the Trade Bot in the Trade Row. " + ZoomCardString,
         new string[] { "The <color=yellow>Trade</color> cost to acquire a card is indicated in the top right." },
         "Dismiss the Trade Bot",
         "ZoomCard-CostGlow");
      while (e.MoveNext ())
         yield return 0;

      while (!IsUiReady (ui))
         yield return 0;

      // Acquiring needs a downward drag and enough trade for the cost; the handler pops itself
      // once the move runs.
      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = new GameCard[] { ui.game.centerRow [0] },
         message = "Acquire the Trade Bot by dragging it to your discard pile.",
      });

      while (!IsUiReady (ui))
         yield return 0;

      HighlightOn (GameObject.Find ("CoinIcon"));
      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "Note that you paid one <color=yellow>Trade</color> to acquire the Trade Bot.",
         "OK",
         null,
         delegate() { }
         ));
      while (!IsUiReady (ui))
         yield return 0;

      HighlightOff (GameObject.Find ("CoinIcon"));

      // Only the first Explorer in the explorer row can be acquired.
      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = new GameCard[] { ui.game.explorerRow [0] },
         message = "Now acquire an Explorer.",
      });

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         AllowPlayAll = true,
         message = "Click End Turn in the bottom right to end your turn.",
      });

      // The end-turn step is awaited through standard input mode rather than IsUiReady.
      while (!ui.IsStandardInputMode)
         yield return 0;

      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "End Part One",
         "OK",
         null,
         delegate() { }
         ));

      while (!ui.IsStandardInputMode)
         yield return 0;

      // Leaves the game once the closing box is dismissed and input is back to standard.
      ui.BackToMainMenu ();
   }
}
