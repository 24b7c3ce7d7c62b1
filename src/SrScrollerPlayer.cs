/// <summary>
/// Whose zone a scroller shows: no one's, the local player's, or the opponent's.
/// </summary>
public enum SrScrollerPlayer
{
    None,
    Me,
    Opp
}
