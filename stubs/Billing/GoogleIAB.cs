// Billing stand-in: the Android in-app billing plug-in (GoogleIAB, GoogleIABManager and their
// types). This machine has no billing service: billing is not supported and every purchase,
// query and consume fails. Nothing here ever reports a purchase.
using System;
using System.Collections.Generic;

public delegate void IabDelegate(string error);

public class GooglePurchase
{
}

public class GoogleSkuInfo
{
    public string productId;
}

/// <summary>The plug-in's calls; each answers at once through GoogleIABManager's events.</summary>
public static class GoogleIAB
{
    public const string NotSupported = "billing is not supported on this device";

    public static void init(string base64PublicKey)
    {
        GoogleIABManager.Answer("init");
    }

    public static void unbindService()
    {
    }

    public static void queryInventory(string[] skus)
    {
        GoogleIABManager.Answer("query");
    }

    public static void purchaseProduct(string sku)
    {
        GoogleIABManager.Answer("purchase");
    }

    public static void consumeProduct(string sku)
    {
        GoogleIABManager.Answer("consume");
    }
}

/// <summary>The plug-in's answers. Only the failure events are ever raised.</summary>
public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;

    /// <summary>The failure answer to a call: "init", "query", "purchase" or "consume".</summary>
    internal static void Answer(string call)
    {
        Action<string> e = call == "init" ? billingNotSupportedEvent
            : call == "query" ? queryInventoryFailedEvent
            : call == "purchase" ? purchaseFailedEvent
            : consumePurchaseFailedEvent;
        if (e != null)
        {
            e(GoogleIAB.NotSupported);
        }
    }
}
