/*
 * Directs calls to an optional override server and adds auth and core version headers when the
 * player holds a secondary token.
 */
using System.Collections.Generic;
using UnityEngine;

public class WwwStarRealmsSettings : WwwCallSettings
{
    public override string GetServerUrl()
    {
        return OnlineInfoManager.ServerOverride.Match(
            (s) => "https://" + s,
            () => base.GetServerUrl()
            );
    }


    public override void PreCall(WwwCall call, Dictionary<string, string> headers, string url)
    {
        if ( !string.IsNullOrEmpty(OnlineInfoManager.Instance.SecondaryToken) ) {
            headers[ "Auth" ] = OnlineInfoManager.Instance.SecondaryToken;
            headers[ "coreversion" ] = SrConfig.coreVersion.ToString();
        }
    }
}
