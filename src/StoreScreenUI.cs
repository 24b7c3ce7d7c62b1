using UnityEngine;
using com.belvaro;

/// <summary>
/// The store screen ("BuyMainPackageScreen"): a markup page whose buy buttons the StoreController
/// runs. It records where it was opened from ("settings", "ad") and the package it was opened for.
/// </summary>
public class StoreScreenUI : ScreenHelper
{
    public static string prevScreen;
    public static PackageNames prevPackage;
    public static bool prevPackageOwned;

    public static void RecordPrevScreen(PackageNames package, bool owned)
    {
        prevPackage = package;
        prevPackageOwned = owned;
    }

    public override void Start()
    {
        base.Start();
        QualeniaLogger.Log("[StoreScreenUI] opened from " + prevScreen + " for " + prevPackage);
    }
}
