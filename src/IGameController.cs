/// <summary>
/// Runs a game on the board: sets it up, starts it, and executes every move of the players.
/// </summary>
public interface IGameController
{
    void Setup(GameState g, AppUi ui);
    void StartGame();
    void ExecuteMove(GameMove move);
}
