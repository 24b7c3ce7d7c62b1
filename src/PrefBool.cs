using UnityEngine;

/// <summary>
/// A bool setting in PlayerPrefs; setting it saves the prefs.
/// </summary>
public class PrefBool
{
    private string mPrefName;
    private bool mDefault;

    public PrefBool(string pref, bool secure, bool def)
    {
        mPrefName = pref;
        mDefault = def;
    }

    public bool Value
    {
        get {
            return PlayerPrefs.GetInt(mPrefName, mDefault ? 1 : 0) > 0;
        }
        set {
            PlayerPrefs.SetInt(mPrefName, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
