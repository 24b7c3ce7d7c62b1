/// <summary>An expansion (its server name) and the wish for it, as sent to the server.</summary>
public class SelectedExpansionInfo
{
    public string expansion;
    public SelectedExpansionFlagEnum flag;
}
