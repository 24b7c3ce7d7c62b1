using UnityEngine;

/// <summary>
/// The store screen: where it was opened from, and the package it was opened for.
/// </summary>
public class StoreScreenUI : MonoBehaviour
{
    public static string prevScreen;
    public static PackageNames prevPackage;
    public static bool prevPackageOwned;

    public static void RecordPrevScreen(PackageNames package, bool owned)
    {
        prevPackage = package;
        prevPackageOwned = owned;
    }
}
