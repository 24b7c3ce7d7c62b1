/// <summary>
/// The controller of a tutorial: it starts the level's campaign setter's script, which leads
/// the player through the game.
/// </summary>
public class TutorialGameController : BaseGameController
{
    public TutorialScript tutorialScript;

    public override void StartGame()
    {
        base.StartGame();
        StartCoroutine(game.Campaign.StartGameCoroutine());
    }
}
