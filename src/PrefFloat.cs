using UnityEngine;

/// <summary>
/// A float setting in PlayerPrefs; setting it saves the prefs.
/// </summary>
public class PrefFloat
{
    private string mPrefName;
    private float mDefault;

    public PrefFloat(string pref, bool secure, float def)
    {
        mPrefName = pref;
        mDefault = def;
    }

    public float Value
    {
        get {
            return PlayerPrefs.GetFloat(mPrefName, mDefault);
        }
        set {
            PlayerPrefs.SetFloat(mPrefName, value);
            PlayerPrefs.Save();
        }
    }
}
