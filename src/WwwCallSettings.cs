using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where a WwwCall goes and what it adds to each request. The base URL is the asset's serverUrl
/// when one is set, else the online setting (OnlineInfoManager.ServerUrl); there is no fixed
/// address. Subclasses add the headers a server wants.
/// </summary>
public class WwwCallSettings : ScriptableObject
{
    /// <summary>
    /// Settings used by a call that has none wired (the host may replace it).
    /// </summary>
    public static WwwCallSettings Default;

    public string serverUrl;

    public virtual string GetServerUrl()
    {
        return string.IsNullOrEmpty(serverUrl) ? OnlineInfoManager.ServerUrl : serverUrl;
    }

    /// <summary>
    /// Called once per request, before it goes out, with the headers to send.
    /// </summary>
    public virtual void PreCall(WwwCall call, Dictionary<string, string> headers, string url)
    {
    }

    public static WwwCallSettings GetDefault()
    {
        if (Default == null)
        {
            Default = ScriptableObject.CreateInstance<WwwCallSettings>();
        }
        return Default;
    }
}
