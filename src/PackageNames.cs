/// <summary>
/// What can be bought. None stands for nothing to buy (always owned); MainPackage unlocks the full
/// game (hard missions among it).
/// </summary>
public enum PackageNames
{
    None,
    MainPackage
}
