/// <summary>An expansion's wish in matchmaking: without it, with it, or either.</summary>
public enum SelectedExpansionFlagEnum
{
    no,
    yes,
    any
}
