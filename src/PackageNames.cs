/// <summary>
/// What can be bought. None stands for nothing to buy (always owned); MainPackage unlocks the full
/// game (hard missions among it); each other member is an expansion sold on its own.
/// </summary>
public enum PackageNames
{
    None,
    MainPackage,
    ColonyWars
}
