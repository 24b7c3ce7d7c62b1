using System.Collections;
using qualenia.Functional;

/// <summary>
/// The controller of games against the computer (and of the computer against itself): on an AI
/// player's turn it waits for the board's animations, steps the AI script and executes its move,
/// ending the turn when the script has none.
/// </summary>
public class AiGameController : SaveGameController
{
    // A turn never needs more AI steps than this; past it the turn ends.
    public int maxStepsPerTurn = 200;

    private bool mAiTurn;
    private bool mStepping;
    private int mSteps;

    public override void HandleInputMode()
    {
        mAiTurn = !game.IsEnded && game.currentPlayer.IsAi;
        if (mAiTurn)
        {
            ui.NullInput();
        }
        else
        {
            mSteps = 0;
            base.HandleInputMode();
        }
    }

    void Update()
    {
        if (mAiTurn && !mStepping && !ui.IsAnimating)
        {
            StartCoroutine(Step());
        }
    }

    private IEnumerator Step()
    {
        mStepping = true;
        GameAiScript script = GetComponent<GameAiScript>();
        yield return StartCoroutine(script.StepAi(game, this));
        GamePlayer player = game.currentPlayer;
        GameMove move = mSteps++ < maxStepsPerTurn ? script.moveResult.Match(m => m, () => (GameMove)new EndTurnMove()) : new EndTurnMove();
        mStepping = false;
        if (move is EndTurnMove)
        {
            mSteps = 0;
        }
        if (!game.IsEnded && game.currentPlayer == player)
        {
            ExecuteMove(move);
        }
    }
}
