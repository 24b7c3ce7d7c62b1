/// <summary>
/// How AppUi.PlayCard plays a hand card.
/// </summary>
public enum PlayCardMode
{
    Play
}
