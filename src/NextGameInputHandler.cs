/*
 * Offers the next-game button only when online and not in replay.
 */
using UnityEngine;

public class NextGameInputHandler : InputHandler
{
    AppUi ui;

    public NextGameInputHandler(AppUi aui)
    {
        ui = aui;
    }

    public override bool HasNextGame()
    {
        return ui.IsOnline && !NetworkBattleBoard.Instance.ReplayMode;
    }
}
