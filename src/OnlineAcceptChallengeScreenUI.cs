using UnityEngine;
using System.Collections;
using com.belvaro.rtnetwork;
using TMPro;

/// <summary>
/// A challenge from another player (InitArgs "game"): accept it, which starts the game on the
/// server, or decline it. Either way it goes back to the lobby.
/// </summary>
public class OnlineAcceptChallengeScreenUI : ScreenHelper
{
    public TextMeshProUGUI titleLabel;
    public TextMeshProUGUI descriptionLabel;
    public WwwCall acceptChallengeCall;
    public WwwCall declineChallengeCall;

    private MenuGameItem mGame;

    public override void Start()
    {
        Hashtable args = InitArgs.Get(typeof(OnlineAcceptChallengeScreenUI), true, new Hashtable());
        mGame = args["game"] as MenuGameItem;
        if (mGame != null)
        {
            titleLabel.text = mGame.Title;
            descriptionLabel.text = mGame.Subtitle;
        }
    }

    private void Answer(WwwCall call, string header, string text)
    {
        WWWForm form = new WWWForm();
        form.AddField("challengeid", mGame.GameId);
        PerformNetworkScript.Init(header, text, new WwwRun(call.Generate(form.data)), call, (script, json) => "b:2", true);
        LoadMenu("PerformNetworkScreen");
    }

    public void Accept()
    {
        Answer(acceptChallengeCall, "Accept Challenge", "Accepting the challenge of " + mGame.otherPlayer + "...");
    }

    public void Decline()
    {
        Answer(declineChallengeCall, "Decline Challenge", "Declining the challenge of " + mGame.otherPlayer + "...");
    }
}
