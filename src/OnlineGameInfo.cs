/// <summary>
/// What an online game is, for the screens that show it: its id, timing, the local player and
/// the expansions.
/// </summary>
public class OnlineGameInfo
{
    public int GameId;
    public OnlineGameTurnTime TurnTime;
    public string PlayerName;
    public SelectedExpansions Expansions;

    public OnlineGameInfo(int gameId, OnlineGameTurnTime turnTime, string playerName, SelectedExpansions expansions)
    {
        GameId = gameId;
        TurnTime = turnTime;
        PlayerName = playerName;
        Expansions = expansions;
    }
}
