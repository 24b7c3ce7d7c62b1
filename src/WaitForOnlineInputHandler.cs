/*
 * Used while waiting on the remote side: lets online updates through, offers the next-game button
 * outside replays, and answers only clicks that zoom piles.
 */
using UnityEngine;

public class WaitForOnlineInputHandler : InputHandler
{
	AppUi ui;

    public WaitForOnlineInputHandler(AppUi aui)
    {
        ui = aui;
    }

    public override bool AllowOnlineUpdate()
    {
        return true;
    }

    public override bool HasNextGame()
    {
        return ui.IsOnline && !NetworkBattleBoard.Instance.ReplayMode;
    }

    public override bool CardClicked(CardScript cs)
    {
        GameCard gc = cs.card;
        if (gc == null)
            return false;

        Debug.Log(GetType().Name + ": Card clicked " + cs.card);

        if(gc.loc == CardLoc.Discard)
        {
            ui.ZoomDiscard(gc.owner);
            return true;
        }
        else if (gc.loc == CardLoc.Deck)
        {
            ui.ZoomDeck(gc.owner);
            return true;
        }
        else if (gc.loc == CardLoc.Hand && gc.owner == gc.game.remotePlayer)
        {
            ui.ZoomDeck(gc.owner);
            return true;
        }

        return false;
    }
}
