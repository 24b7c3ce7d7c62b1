using UnityEngine;

/// <summary>
/// The purchased state: a package is owned when the pref "purchase.&lt;package&gt;" is above 0.
/// PackageNames.None is always owned.
/// </summary>
public class Registration
{
    private static Registration mInstance;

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

    public static string PrefKey(PackageNames p)
    {
        return "purchase." + p;
    }

    public bool IsPurchase(PackageNames p)
    {
        if (p == PackageNames.None)
        {
            return true;
        }
        return PlayerPrefs.GetInt(PrefKey(p), 0) > 0;
    }

    public void SetPurchased(PackageNames p, bool purchased)
    {
        PlayerPrefs.SetInt(PrefKey(p), purchased ? 1 : 0);
        PlayerPrefs.Save();
    }
}
