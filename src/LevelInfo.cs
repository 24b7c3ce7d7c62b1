/// <summary>
/// A mission of a chapter: its level (a Resources path), the level that must be complete first
/// (leave it out for an open mission) and the name of its button's look.
/// </summary>
public class LevelInfo
{
    public string level;
    public string prereq;
    public string buttonName;
}
