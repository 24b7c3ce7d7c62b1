/*
 * Turns the rules' notifications to the view into queued view actions. Each IAppUi call wraps its
 * arguments in an action object and adds it to the game's queue, so the view replays the calls in
 * order. EndGame queues at most once per game and sets IsEnded before queuing.
 */
using System.Collections.Generic;

/// <summary>
/// The rules' side of IAppUi (GameState.ActionTaker): each call becomes a ViewAction in the
/// game's queue; ending the game also marks it ended.
/// </summary>
public class GameActionTaker : IAppUi
{
    private GameState mGame;

    public GameActionTaker(GameState game)
    {
        mGame = game;
    }

    public void CardsMoved(List<CardMovedRecord> moveRecords, CardMovedReason reason)
    {
        mGame.QueueViewAction(new CardsMovedAction(moveRecords, reason));
    }

    public void PlayerVarChanged(GamePlayer player, PlayerVar pv, int newVal, int old, GameContext ctx)
    {
        mGame.QueueViewAction(new PlayerVarChangedAction(player, pv, newVal, old, ctx));
    }

    public void PlayerTurnChanged(GamePlayer pl)
    {
        mGame.QueueViewAction(new PlayerTurnChangedAction(pl));
    }

    public void PlayerEffectChanged(GamePlayer pl)
    {
        mGame.QueueViewAction(new PlayerEffectChangedAction(pl));
    }

    public void EndGame(GamePlayer winner, EndGameReason reason)
    {
        if (mGame.IsEnded)
        {
            // Any later EndGame call is dropped, so the queue holds a single end with the first
            // winner and reason.
            return;
        }
        mGame.IsEnded = true;
        mGame.QueueViewAction(new EndGameAction(winner, reason));
    }

    public void ShowMessage(string title, GameContext ctx, GameMessageType msgType)
    {
        mGame.QueueViewAction(new ShowMessageAction(title, ctx, msgType));
    }

    public void RevealMission(GameCard target)
    {
        // The text names the mission by its definition name; the lambda makes the same call on the
        // view's IAppUi when the action runs.
        mGame.QueueViewAction(new IAppUiViewAction("Revealed mission " + target.def.name, ui => ui.RevealMission(target)));
    }

    public void SetCardFoilOrDefault(GameCard target)
    {
        // A null text is passed for card changes that have no line of their own.
        mGame.QueueViewAction(new IAppUiViewAction(null, ui => ui.SetCardFoilOrDefault(target)));
    }

    public void CopyCardImage(GameCard target, GameCard copyTarget)
    {
        // The copying card is named by origDef when that is set, otherwise by def; the card it
        // copies is named by its current def.
        mGame.QueueViewAction(new IAppUiViewAction((target.origDef ?? target.def).name + " copies " + copyTarget.def.name, ui => ui.CopyCardImage(target, copyTarget)));
    }

    public void ChangeCardOnTable(GameCard target, bool showFlip)
    {
        mGame.QueueViewAction(new IAppUiViewAction(null, ui => ui.ChangeCardOnTable(target, showFlip)));
    }
}
