using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card art bundles. The art is a blank placeholder here: one blank asset per name.
/// </summary>
public class BundleManager
{
    private static BundleManager mInstance;
    private Dictionary<string, Object> mAssets = new Dictionary<string, Object>();

    public static BundleManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new BundleManager();
            }
            return mInstance;
        }
    }

    public T LoadAsset<T>(string bundle, string name) where T : Object
    {
        Object asset;
        string key = bundle + "/" + name;
        if (!mAssets.TryGetValue(key, out asset))
        {
            asset = Resources.Load<T>(key);
            mAssets[key] = asset;
        }
        return asset as T;
    }
}
