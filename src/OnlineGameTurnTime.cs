/// <summary>
/// How long a player has for a turn: None for a live game on the chess clocks, Long for a game
/// played a turn at a time; Quick and Leisurely are the older names.
/// </summary>
public enum OnlineGameTurnTime
{
    None,
    Quick,
    Leisurely,
    Long,
}
