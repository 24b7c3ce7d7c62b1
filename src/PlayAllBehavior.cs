/// <summary>
/// What "play all" does with a hand card: play it, or leave it for the player to decide.
/// </summary>
public enum PlayAllBehavior
{
    Play,
    Skip
}
