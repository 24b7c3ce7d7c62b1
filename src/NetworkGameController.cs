using System;

/// <summary>
/// The board's controller for an online game. A move made here by the local player goes to
/// OnLocalPlayerMove (BattleboardOnlineHandler executes it, sends it and shows it); a move that
/// came from the server is executed and shown by ExecuteMoveLocally, and not sent again.
/// </summary>
public class NetworkGameController : BaseGameController
{
    public GamePlayer localPlayer;
    public Action<GameMove> OnLocalPlayerMove;

    public GameState State
    {
        get { return game; }
    }

    public override void ExecuteMove(GameMove move)
    {
        if (OnLocalPlayerMove != null)
        {
            OnLocalPlayerMove(move);
        }
        else
        {
            base.ExecuteMove(move);
        }
    }

    public void ExecuteMoveLocally(GameMove move)
    {
        base.ExecuteMove(move);
    }
}
