using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads textures from Resources without holding up the frame: the callback gets the texture
/// (named name) on a later frame, or null when there is none.
/// </summary>
public class TextureLoader : MonoBehaviour
{
    private static TextureLoader mInstance;

    public static TextureLoader Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("TextureLoader");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<TextureLoader>();
            }
            return mInstance;
        }
    }

    public void LoadTextureAsyn(string resourcePath, string name, Action<Texture2D> done)
    {
        StartCoroutine(Load(resourcePath, name, done));
    }

    private IEnumerator Load(string resourcePath, string name, Action<Texture2D> done)
    {
        yield return null;
        Texture2D tex = Resources.Load<Texture2D>(resourcePath);
        if (tex == null)
        {
            com.belvaro.QualeniaLogger.LogWarning("[TextureLoader] no texture " + resourcePath);
        }
        else
        {
            tex.name = name;
        }
        if (done != null)
        {
            done(tex);
        }
    }
}
