/// <summary>
/// Per-player quantities: trade, combat, authority and cards discarded at turn start.
/// </summary>
public enum PlayerVar
{
    Trade,
    Combat,
    Authority,
    DiscardAtStart
}
