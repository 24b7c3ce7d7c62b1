/*
 * Typed wrappers that tie one value to a PlayerPrefs key with a default. Every set writes the key
 * and saves PlayerPrefs immediately. The string, bool and int versions read PlayerPrefs on every
 * get. The secure bool stores an encrypted token, decrypts it once, and then serves a cached
 * value.
 */
using UnityEngine;

public class PrefBackedVar {
    private string mPrefName;
    private string mDef;

    public PrefBackedVar(string pref, string def)
    {
        mPrefName = pref;
        mDef = def;
    }

    public PrefBackedVar(string pref)
    {
        // With this constructor mDef stays null, so that null is the default passed to GetString.
        mPrefName = pref;
    }

    public string Value
    {
        get {
            return PlayerPrefs.GetString(mPrefName, mDef);
        }
        set {
            PlayerPrefs.SetString(mPrefName, value);
            PlayerPrefs.Save();
        }
    }
}

public class BoolPrefBackedVar
{
    public bool mValue;
    public string mPrefName;
    private bool mDefaultValue;

    public BoolPrefBackedVar(string pref, bool def)
    {
        mPrefName = pref;
        mDefaultValue = def;
    }

    public bool Value
    {
        get {
            // Bools are stored as 1 or 0, and any stored value above 0 reads as true.
            return PlayerPrefs.GetInt(mPrefName, mDefaultValue?1:0) > 0;
        }
        set {
            // mValue is only written here; the getter always reads PlayerPrefs.
            mValue = value;
            PlayerPrefs.SetInt(mPrefName, value?1:0);
            PlayerPrefs.Save();
        }
    }
}

public class IntPrefBackedVar
{
    public int mValue;
    public string mPrefName;
    private int mDefaultValue;

    public IntPrefBackedVar(string pref, int def)
    {
        mPrefName = pref;
        mDefaultValue = def;
    }

    public int Value
    {
        get {
            return PlayerPrefs.GetInt(mPrefName, mDefaultValue);
        }
        set {
            mValue = value;
            PlayerPrefs.SetInt(mPrefName, value);
            PlayerPrefs.Save();
        }
    }
}


public class SecureBoolPrefBackedVar
{
    public bool mValue;
    public string mPrefName;
    private bool mInitialized;
    private bool mDefaultValue;

    public SecureBoolPrefBackedVar(string pref, bool def)
    {
        mPrefName = pref;
        mDefaultValue = def;
    }

    public bool Value
    {
        get {
            if (!mInitialized) {
                // A missing key returns the null default, which selects mDefaultValue.
                string str = PlayerPrefs.GetString(mPrefName, null);
                if (str == null) {
                    mValue = mDefaultValue;
                } else {
                    try {
                        string key = SecurityUtils.Decrypt(str);
                        if (key == truestr) {
                            mValue = true;
                        } else if (key == falsestr) {
                            mValue = false;
                        } else {
                            // Text that decrypts to neither token, or fails to decrypt, falls back
                            // to the default.
                            mValue = mDefaultValue;
                        }
                    } catch {
                        mValue = mDefaultValue;
                    }

                }

            }
            // After the first get, later gets return the cached value without touching
            // PlayerPrefs; the setter updates the same cache.
            mInitialized = true;
            return mValue;
        }
        set {
            mValue = value;
            PlayerPrefs.SetString(mPrefName, SecurityUtils.Encrypt(value ? truestr : falsestr));
            PlayerPrefs.Save();
        }
    }

    private string truestr
    {
        // The tokens include the pref name, so for name "x" they are "truex" and "xfalse"; a value
        // copied from another key decrypts to neither.
        get { return "true" + mPrefName; }
    }

    private string falsestr
    {
        get { return mPrefName + "false"; }
    }
}
