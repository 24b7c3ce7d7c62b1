/// <summary>
/// The way a game is played, one of the four modes below.
/// </summary>
public enum GameMode
{
    SinglePlayer,
    PassAndPlay,
    AiVsAi,
    MultiHost
}
