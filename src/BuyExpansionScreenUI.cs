using UnityEngine;
using qualenia.uxml;
using com.belvaro;

/// <summary>
/// The store page of one expansion (InitPackage): its markup is "uxml/buy-&lt;package&gt;".
/// </summary>
public class BuyExpansionScreenUI : ScreenHelper
{
    public static PackageNames InitPackage;

    /// <summary>InitPackage as an inspector value, for a page opened directly.</summary>
    public PackageNames Package { get { return InitPackage; } set { InitPackage = value; } }

    void Awake()
    {
        GetComponent<UxmlContext>().document = "uxml/buy-" + InitPackage;
        QualeniaLogger.Log("[BuyExpansionScreenUI] " + InitPackage);
    }
}
