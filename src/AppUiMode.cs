/// <summary>
/// The kind of game on the board, as the older in-game menu tells them apart: a campaign mission,
/// an online game, or any other.
/// </summary>
public enum AppUiMode
{
    SinglePlayer,
    Online,
    Other
}
