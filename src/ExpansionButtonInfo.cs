using System;

/// <summary>An expansion button's setting: the expansion and the package that unlocks it.</summary>
[Serializable]
public class ExpansionButtonInfo
{
    public StarRealmsExpansion expansion;
    public PackageNames lockType;
}
