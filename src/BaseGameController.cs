using UnityEngine;

/// <summary>
/// A controller on the board's object: it executes a move, shows the view actions it caused
/// (and writes them to the game log), then sets the input mode for whoever plays next.
/// </summary>
public class BaseGameController : MonoBehaviour, IGameController
{
    protected GameState game;
    protected AppUi ui;

    public virtual void Setup(GameState g, AppUi u)
    {
        game = g;
        ui = u;
    }

    public virtual void StartGame()
    {
        ApplyViewActions();
        HandleInputMode();
    }

    public virtual void ExecuteMove(GameMove move)
    {
        GameLogScript.LogMove(move, game);
        move.Execute(game);
        ApplyViewActions();
        HandleInputMode();
    }

    protected void ApplyViewActions()
    {
        foreach (ViewAction v in game.RetrieveViewActions())
        {
            GameLogScript.LogViewAction(v);
            v.TakeAction(ui);
        }
    }

    /// <summary>
    /// After the animations: the local player's turn gets the standard input (or the pending
    /// effect to resolve); otherwise input is off. A prompt opened meanwhile stays on top.
    /// </summary>
    public virtual void HandleInputMode()
    {
        int count = ui.cardSystem.InputManager.Count;
        ui.animController.Add(() =>
        {
            if (game.IsEnded)
            {
                return;
            }
            ui.cardSystem.InputManager.Beneath(count, () =>
            {
                if (game.currentPlayer != ui.LocalPlayer)
                {
                    ui.NullInput();
                }
                else if (game.currentPlayer.abilityEffects.Count > 0)
                {
                    ui.ResolveEffects();
                }
                else
                {
                    ui.StandardInput();
                }
            });
        });
    }
}
