/// <summary>An avatar as the avatar tiles show it.</summary>
public class Avatar
{
    public string name;
    public bool isLocked;
    public bool isSelected;
    public string text;
}
