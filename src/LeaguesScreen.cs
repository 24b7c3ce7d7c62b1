using System.Collections.Generic;
using UnityEngine;
using Qualenia;

/// <summary>
/// The leagues: joining one (the raid) enters its queue (mmdata with the league's name) and
/// opens the raid wait screen on that queue entry, in this screen's place; the wait screen
/// comes back here when it is left.
/// </summary>
public class LeaguesScreen : ScreenHelper
{
    public WwwCall joinQueueCall;

    public void JoinLeague(string league)
    {
        var mmdata = new Dictionary<string, object>();
        mmdata.Add("league", league);
        mmdata.Add("expansions", new[] { "coreset" });

        WWWForm form = new WWWForm();
        form.AddField("mmdata", mmdata.SerializeJson());
        form.AddField("timing", "async");
        WwwRun run = new WwwRun(joinQueueCall.Generate(form.data));
        PerformNetworkScript.Init("Raids", "Joining the " + league + "...", run, joinQueueCall, (script, json) =>
        {
            RaidWaitScreenUI.SetLoadedGameId(-1);
            RaidWaitScreenUI.SetQueueId((int)json["queueid"]);
            RaidWaitScreenUI.refreshOnStart = true;
            return "p:RaidWaitScreenUI";
        }, true);
        LoadMenu("PerformNetworkScreen");
    }
}
