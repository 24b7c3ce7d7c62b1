/*
 * Gathers the answers a card's abilities need, one question at a time, and then hands them to a
 * move. Ask stores the shared state, and AskNext drains the pending abilities until it reaches a
 * choice or a card selection, pushes an input handler and returns. Chosen and CardsSelected record
 * each answer and resume AskNext. When nothing is pending, the done callback receives the
 * collected inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The board's card actions for a person: the answers an ability asks for are gathered through
/// input handlers (a choice prompt, a card selection, a forced discard) in the order the rules
/// take them (CardAbilityInputMap), then the move runs: PlayCardMove, UseAbilityMove or, for a
/// pending effect, ResolveEffectMove.
/// </summary>
public class AppUiCardActions : MonoBehaviour
{
    private static AppUiCardActions mInstance;

    public static AppUiCardActions Instance
    {
        get
        {
            if (mInstance == null)
            {
                // The instance is found in the scene on first access and cached; while none exists
                // it stays null and the search runs again on the next access.
                mInstance = FindObjectOfType<AppUiCardActions>();
            }
            return mInstance;
        }
    }

    private List<CardAbility> mAsk;
    private GameContext mCtx;
    private CardAbilityInputMap mInputs;
    private Action<CardAbilityInputMap> mDone;
    private bool mCancellable;

    private AppUi ui
    {
        get { return AppUi.Instance; }
    }

    public void ResolveEffect(AbilityEffect eff)
    {
        if (eff.Effect is ForcedDiscardAbility)
        {
            SelectCardPreInput pre = (SelectCardPreInput)eff.Effect.GetPreInputs(new GameContext(ui.game, eff.Source));
            // A forced discard skips Ask: a discard handler takes the count and whether the cards
            // are scrapped instead.
            ui.PushInputHandler(new DiscardCardInputHandler(ui, ui.game.currentPlayer, pre.Count, pre.action == "Scrap"));
            return;
        }
        // Pending effects are not cancellable.
        Ask(eff.Source, eff.Effect, false, inputs => ui.gameController.ExecuteMove(new ResolveEffectMove(inputs)));
    }

    public void PlayCard(GameCard gc)
    {
        // Only abilities triggered on play are collected, wrapped in one SeqAbility so they are
        // asked in the card's order.
        CardAbility[] play = gc.Abilities.Where(h => h.trigger == CardAbilityTrigger.Play).Select(h => h.effect).ToArray();
        Ask(gc, new SeqAbility(play), true, inputs => ui.gameController.ExecuteMove(new PlayCardMove(gc, inputs)));
    }

    public void UseAbility(GameCard gc, int holderId)
    {
        Ask(gc, gc.Abilities[holderId].effect, true, inputs => ui.gameController.ExecuteMove(new UseAbilityMove(gc, inputs, holderId)));
    }

    private void Ask(GameCard gc, CardAbility ability, bool cancellable, Action<CardAbilityInputMap> done)
    {
        mCtx = new GameContext(ui.game, gc);
        mInputs = CardAbilityInputMap.Empty;
        mAsk = new List<CardAbility> { ability };
        mDone = done;
        mCancellable = cancellable;
        AskNext();
    }

    // The next question, or the move when all are answered.
    private void AskNext()
    {
        while (mAsk.Count > 0)
        {
            CardAbility ab = mAsk[0];
            mAsk.RemoveAt(0);
            // An ability that is neither a sequence, a choice nor a card selection is taken off
            // the list without adding any input.
            if (ab is SeqAbility)
            {
                // Inserting at the front walks the abilities depth first: Seq[A, Choice, B] asks
                // A, then the choice, and the chosen option is inserted before B.
                mAsk.InsertRange(0, ((SeqAbility)ab).Abilities);
            }
            else if (ab is ChoiceAbility)
            {
                ChoiceAbility choice = (ChoiceAbility)ab;
                string[] items = choice.Choices.Select(c => c.Ability.GetDescription()).ToArray();
                string title = mCtx.card != null ? mCtx.card.def.name : "Choose";
                ui.PushInputHandler(new PromptChoiceInputHandler(ui, title, items, choice, Chosen));
                return;
            }
            else if (ab.GetPreInputs(mCtx) is SelectCardPreInput)
            {
                ui.PushInputHandler(new SelectCardInputHandler2(ui, (SelectCardPreInput)ab.GetPreInputs(mCtx)));
                return;
            }
        }
        Action<CardAbilityInputMap> done = mDone;
        // mDone is cleared before the call, so a later Cancel does nothing once the move has run.
        mDone = null;
        done(mInputs);
    }

    private void Chosen(object data, int result)
    {
        if (result < 0)
        {
            Cancel();
            return;
        }
        // The choice index is recorded first, then the chosen option's ability is asked next.
        mInputs.Add(result);
        mAsk.Insert(0, ((ChoiceAbility)data).Choices[result].Ability);
        AskNext();
    }

    public void CardsSelected(List<GameCard> cards)
    {
        // The selection handler is removed before asking further.
        ui.PopInputHandler();
        mInputs.AddCards(cards);
        AskNext();
    }

    // Cancel drops a card's play or ability; a pending effect must be answered.
    public void Cancel()
    {
        // Only a cancellable, unfinished request is dropped, by clearing the callback and popping
        // the top input handler.
        if (mCancellable && mDone != null)
        {
            mDone = null;
            ui.PopInputHandler();
        }
    }
}
