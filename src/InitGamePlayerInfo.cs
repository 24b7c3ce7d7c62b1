using com.belvaro;

/// <summary>
/// Who plays a seat of a new game: name, avatar and, for the computer, its AI type; for a person
/// the cosmetics they own.
/// </summary>
public class InitGamePlayerInfo
{
    public string name;
    public string avatar;
    public string aiType;
    public SpecialEffect[] cosmetics;

    public InitGamePlayerInfo()
    {
    }

    public InitGamePlayerInfo(string name, string avatar)
    {
        this.name = name;
        this.avatar = avatar;
    }

    public InitGamePlayerInfo(string name, string avatar, string aiType) : this(name, avatar)
    {
        this.aiType = aiType;
    }

    public InitGamePlayerInfo(string name, string avatar, SpecialEffect[] cosmetics) : this(name, avatar)
    {
        this.cosmetics = cosmetics;
    }
}
