using System.Collections;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The leaderboard, a markup page (uxml/LeaderboardScreenUxml): the players with their wins as
/// the server counts them (leaderboardCall), a text row each under the page's "players" list.
/// </summary>
public class LeaderboardScreenUxml : ScreenHelper
{
    public WwwCall leaderboardCall;

    public override void Start()
    {
        base.Start();
        StartCoroutine(FetchLeaderboard());
    }

    IEnumerator FetchLeaderboard()
    {
        var run = new WwwRun(leaderboardCall.Generate());
        yield return leaderboardCall.RunWww(run);

        JObject response = run.IsGood ? JObject.Parse(run.Text) : null;
        if (response == null || response["result"].ToString() != "ok")
        {
            AddRow("Error: " + (response != null ? response["message"].ToString() : run.TextOrError));
            yield break;
        }
        int rank = 1;
        foreach (JToken player in response["leaderboard"])
        {
            AddRow(string.Format("{0}. {1}  {2} wins", rank++, player["name"], player["wins"]));
        }
    }

    void AddRow(string text)
    {
        GameObject row = Instantiate(Resources.Load<GameObject>("prefabs/uxml/text"));
        row.name = "row";
        row.transform.SetParent(transform.Find("players"));
        row.GetComponent<TextMeshProUGUI>().text = text;
    }
}
