using System;

/// <summary>
/// Which scroller shows a zone of the board (a card location of me, the opponent or no one).
/// </summary>
[Serializable]
public class SrScrollerInfo
{
    public CardLoc Loc;
    public SrScrollerPlayer Player;
    public QualeniaBaseScroller Scroller;
}
