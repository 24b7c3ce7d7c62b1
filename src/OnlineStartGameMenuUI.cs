using System.Collections.Generic;
using UnityEngine;
using Qualenia;

/// <summary>
/// The lobby's "start a game" menu: challenge a player (the challenge screen, in this menu's
/// place), or play a random opponent: that joins the queue (mmdata with the chosen expansions,
/// no league) and goes back to the lobby, whose queue row shows the search until the server
/// pairs two players.
/// </summary>
public class OnlineStartGameMenuUI : ScreenHelper
{
    public SelectedExpansionsScriptUI selexp;
    public WwwCall joinQueueCall;

    public void ChallengePlayer()
    {
        PopAndPush("OnlineStartChallengeScreenUI");
    }

    public void RandomOpponent(bool realtime)
    {
        var mmdata = new Dictionary<string, object>();
        mmdata.Add("expansions", selexp.GetSelectedExpansions().ExpansionsArray);

        WWWForm form = new WWWForm();
        form.AddField("mmdata", mmdata.SerializeJson());
        form.AddField("timing", realtime ? "rt" : "async");
        WwwRun run = new WwwRun(joinQueueCall.Generate(form.data));
        PerformNetworkScript.Init("Random Opponent", "Looking for an opponent...", run, joinQueueCall, (script, json) => "b:2", true);
        LoadMenu("PerformNetworkScreen");
    }
}
