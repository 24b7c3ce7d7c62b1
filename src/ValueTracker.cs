/// <summary>
/// A value of a game that an achievement measures.
/// </summary>
public abstract class ValueTracker
{
    public abstract int GetTrackedValue(GameState game);
}
