/// <summary>
/// The choices a new campaign or tutorial game starts with, saved with the game; the level itself
/// holds the rest.
/// </summary>
public class SinglePlayerNewGameInfo
{
}
