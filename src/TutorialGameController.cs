using System.Linq;

/// <summary>
/// The controller of a tutorial: the game against the computer on a set-up board, with the
/// level's campaign setter's script leading the player through it.
/// </summary>
public class TutorialGameController : AiGameController
{
    public TutorialScript tutorialScript;

    public override void StartGame()
    {
        game.StartGameEvents();
        base.StartGame();
        StartCoroutine(game.Campaign.StartGameCoroutine());
    }

    // While the script holds the board (its TutorialNullInputHandler is on the stack), the local
    // player's moves leave the input modes to it.
    public override void HandleInputMode()
    {
        bool held = ui.cardSystem.InputManager.Modes.Any(m => m.handler is TutorialNullInputHandler);
        if (held && !game.IsEnded && game.currentPlayer == ui.LocalPlayer && game.currentPlayer.abilityEffects.Count == 0)
        {
            return;
        }
        base.HandleInputMode();
    }
}
