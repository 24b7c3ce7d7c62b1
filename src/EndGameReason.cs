/// <summary>
/// Why a game ended, passed with the winner to EndGame.
/// </summary>
public enum EndGameReason
{
    AuthorityWin,
    MissionsCompleted,
    Concede
}
