/*
 * Answers whether a package is owned. The lazily created singleton keeps one
 * SecureBoolPrefBackedVar per package, made on first lookup with default false, and reads or
 * writes it. None answers true without touching prefs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The purchased state: each package's in a SecureBoolPrefBackedVar (pref "purchase.&lt;package&gt;",
/// encrypted, so editing the prefs unlocks nothing). PackageNames.None is always owned.
/// </summary>
public class Registration
{
    private static Registration mInstance;

    private Dictionary<PackageNames, SecureBoolPrefBackedVar> mPurchases = new Dictionary<PackageNames, SecureBoolPrefBackedVar>();

    public static Registration Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new Registration();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// The enum member's name goes into the key: ColonyWars gives "purchase.ColonyWars", so
    /// renaming a member loses its stored purchase.
    /// </summary>
    public static string PrefKey(PackageNames p)
    {
        return "purchase." + p;
    }

    private SecureBoolPrefBackedVar Purchase(PackageNames p)
    {
        if (!mPurchases.ContainsKey(p))
        {
            mPurchases[p] = new SecureBoolPrefBackedVar(PrefKey(p), false);
        }
        return mPurchases[p];
    }

    public bool IsPurchase(PackageNames p)
    {
        if (p == PackageNames.None)
        {
            return true;
        }
        return Purchase(p).Value;
    }

    public void SetPurchased(PackageNames p, bool purchased)
    {
        Purchase(p).Value = purchased;
    }
}
