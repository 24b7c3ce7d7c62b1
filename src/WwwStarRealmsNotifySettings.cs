/*
 * Before each call, adds the player's secondary token as a "token" header when one is set.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class WwwStarRealmsNotifySettings : WwwCallSettings
{
    public override void PreCall(WwwCall call, Dictionary<string, string> headers, string url)
    {
        if ( !string.IsNullOrEmpty(OnlineInfoManager.Instance.SecondaryToken) ) {
            headers[ "token" ] = OnlineInfoManager.Instance.SecondaryToken;
        }
    }
}
