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
        PlayerPrefs.SetString("OnlineChallenge.Player", name);
    }

    public void StartChallenge()
    {
        playerField.SavePrefs();

        var name = this.playerField.text;

        var p = new Dictionary<string, object> ();
        p.Add("expansions", this.selexp.GetSelectedExpansions().ExpansionsArray);
        var mmdata = p.SerializeJson();
        
        var call = this.startChallengeCall;
        var data = new WWWForm ();
        data.AddField ("opponent", name);
        data.AddField ("mmdata", mmdata);
        data.AddField ("playerdata", "playerdata");
        
        var w = new WwwRun(call.Generate (data.data, null));
        PerformNetworkScript.Init ("Start Challenge", "Challenging " + name, w, call, ((s, wtext) => "b:2"), true);
        base.LoadMenu ("PerformNetworkScreen");
    }
}
