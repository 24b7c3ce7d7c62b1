using System;

/// <summary>
/// The designed animation that plays when a card of a player moves for a reason.
/// </summary>
[Serializable]
public class AppUiCardAnimation
{
    public CardMovedReason reason;
    public SrScrollerPlayer player;
    public QualeniaSeqAnim anim;
}
