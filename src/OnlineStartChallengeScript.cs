/*
 * Starts an online challenge from the legacy GUI screen: the opponent name and selected expansions
 * go to the server, and the network screen carries out the request. SetChallenged stores a rematch
 * opponent in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using Qualenia;
using Qualenia.Object;
using Newtonsoft.Json.Linq;

public class OnlineStartChallengeScript : StartMenuScreen
{
	public GuiTextField playerField;
	public SelectedExpansionsScript2 selexp;
	public WwwCall startChallengeCall;
	
    public static void SetChallenged(string name)
    {
        // Saved under "OnlineChallenge.Player"; presumably read back by the player field's prefs,
        // though only the save side is shown here.
        PlayerPrefs.SetString("OnlineChallenge.Player", name);
    }

    public void StartChallenge()
    {
        playerField.SavePrefs();

        var name = this.playerField.text;

        var p = new Dictionary<string, object> ();
        p.Add("expansions", this.selexp.GetSelectedExpansions().ExpansionsArray);
        var mmdata = p.SerializeJson();
        
        var data = new WWWForm ();
        data.AddField ("opponent", name);
        data.AddField ("mmdata", mmdata);
        data.AddField ("playerdata", "playerdata");
        
        var run = new WwwRun(this.startChallengeCall.Generate (data.data, null));
        // A successful reply returns "b:2", so the network screen pops two screens.
        PerformNetworkScript.Init ("Start Challenge", "Challenging " + name, run, this.startChallengeCall, ((script, json) => "b:2"), true);
        base.LoadMenu ("PerformNetworkScreen");
    }
}
