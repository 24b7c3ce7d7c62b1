/*
 * Scripts the third tutorial and swaps in a tutorial version of the scrap-from-hand-or-discard
 * ability, so only one chosen card can be picked. SetupCardDefs runs the substitution over every
 * card definition. The coroutine then sets the static message and selectable card before each play
 * that triggers the ability. It also presets the discard handler's tutorial text and valid card
 * before the first wait. Prompts, zooms and attack steps follow the same push-and-wait pattern as
 * the other tutorials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialThreeCampaignSetter : TutorialCampaignSetter
{
   public override void SetupCardDefs ()
   {
      // The base setup runs first so the definitions exist before the loop rewrites their
      // abilities.
      base.SetupCardDefs ();

      foreach (GameCardDef d in CardDefs.Instance.cardDefs.Values) {
         SubstituteDef (d);
      }
   }

   public override CardAbility SubstituteCardAbility (GameCardDef def, CardAbility ab) {
      // An exact type match, so subclasses of ScrapHandDiscardAbility are left alone; each
      // replaced ability gets its own instance.
      if (ab.GetType() == typeof(ScrapHandDiscardAbility)) {
         return new TutorialScrapHandDiscardAbility ();
      }
      return base.SubstituteCardAbility (def, ab);
   }

   public override IEnumerator StartGameCoroutine() {
      AppUi ui = AppUi.Find ();

      Debug.Log ("Override discard card input handler");
      // These statics are set before any wait, and hand[2] is captured at that moment as the only
      // valid discard.
      DiscardCardInputHandler.TutorialMessage = "Some cards force players to discard. Discard the Scout in your hand by clicking on it and confirming, or by dragging it to your discard pile.";
      DiscardCardInputHandler.TutorialValidCard = ui.game.currentPlayer.hand [2];

      while (!ui.IsStandardInputMode)
         yield return 0;

      ui.PushInputHandler (new TutorialNullInputHandler (ui));

      IEnumerator e = ZoomCardCoroutine2 (ui.game.currentPlayer.hand [0],
         "Zoom in on your Trade Bot. " + ZoomCardString,
         new string[] {
            "This Card has an Ally ability (notice the faction symbol) that gets activated by a ship or base of the same faction.",
            "It also allows you to scrap weaker cards in your deck, so that you can draw your better cards."
            },
         "Dismiss the Trade Bot.",
         "ZoomCard-ScrapGlow");
      while (e.MoveNext ())
         yield return 0;

      while (!IsUiReady (ui))
         yield return 0;

      // The statics are set before the play prompt because the ability reads them when it asks for
      // input during the play.
      TutorialScrapHandDiscardAbility.message = "To complete playing the Trade Bot, scrap the Scout in your discard pile by clicking on it and then selecting it.";
      TutorialScrapHandDiscardAbility.selectableCard = ui.game.currentPlayer.discard [0];

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = new GameCard[] { ui.game.currentPlayer.hand [0] },
         message = "Play the Trade Bot",
      });

      while (!IsUiReady (ui))
         yield return 0;

      TutorialScrapHandDiscardAbility.message = "Scrap the Scout in your hand.";
      // The next play again uses hand[0], which is expected to be the Missile Bot now that the
      // Trade Bot has left the hand.
      TutorialScrapHandDiscardAbility.selectableCard = ui.game.currentPlayer.hand [1];

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         playableCards = new GameCard[] { ui.game.currentPlayer.hand [0] },
         message = "Play the Missile Bot",
      });
      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "The two Machine Cult cards trigger each other's Ally Abilities.",
         "OK",
         null,
         delegate() { }
         ));

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new TutorialInputHandler () {
         ui = ui,
         IsPlayerAttackable = true,
         message = "Attack your opponent with your new <color=red>Combat</color>!",
      });

      while (!IsUiReady (ui))
         yield return 0;

      ui.PushInputHandler (new MessageBoxInputHandler (ui,
         "End Part Three",
         "OK",
         null,
         delegate() { }
         ));

      while (!IsUiReady (ui))
         yield return 0;

      ui.BackToMainMenu ();
   }
}

/// <summary>
/// Its card filter and prompt come from static fields that the tutorial script sets, so every
/// instance shares them.
/// </summary>
public class TutorialScrapHandDiscardAbility : ScrapHandDiscardAbility
{
   public static GameCard selectableCard;
   public static string message = "Scrap a card from your hand or discard pile";

   public override CardAbilityPreInput GetPreInputs (GameContext ctx)
   {
      // MinCount 1 makes the selection required, and the reference-equality filter admits only
      // selectableCard; if it is null, no card matches.
      return new SelectCardPreInput (this, message, 1, delegate(GameCard gc) {
         return gc == selectableCard;
      }) {
         action = "Scrap",
         MinCount = 1,
         ZoomTint = true
      };
   }

}
