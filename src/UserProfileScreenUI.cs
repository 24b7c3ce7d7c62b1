/*
 * Shows the player's name and stored avatar on TextMeshPro labels and a RawImage, then fetches
 * their profile from the server once and fills in level, wins and win percentage. Update calls
 * GetUserInfo, which builds the request and starts DoGetProfile as a coroutine; that coroutine
 * updates OnlineInfoManager and the labels and clears getProfile when done. The other methods are
 * button actions for restoring purchases, opening account management and logging out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityExtensions;
using com.belvaro;

public class UserProfileScreenUI : ScreenHelper
{
    public TextMeshProUGUI nameLabel;
    public TextMeshProUGUI detailLabel;
    public RawImage avatarImage;

    /// <summary>
    /// Hides the base Start, which is therefore called explicitly first.
    /// </summary>
    public new void Start()
    {
        base.Start();
        
        nameLabel.text = OnlineInfoManager.Instance.PlayerName;
        detailLabel.text = "Fetching...";

        //DEFAULT AVATAR
        avatarImage.texture = (Resources.Load("avatar/" + OnlineInfoManager.Instance.PlayerAvatar.Value) as Texture2D).ToGuiTexture();
    }

    public WwwCall getPurchasesCall;
    public WwwCall getProfileCall;

    private WwwRun getProfile;
    /// <summary>
    /// Becomes true when the request starts and stays true, so a failed fetch is never retried on
    /// this screen.
    /// </summary>
    private bool mHasFetched;

    public new void Update()
    {
        base.Update();

        //GET USER PROFILE
        if (getProfile == null && mHasFetched == false)
        {
            GetUserInfo();
        }
    }

    private void GetUserInfo() {
        // Returns at once while a request is already running.
        if ( getProfile != null ) {
            return;
        }
        mHasFetched = true;

        var getParams = new Dictionary<string, string>();
        getParams.Add("user_name", OnlineInfoManager.Instance.PlayerName);

        getProfile = new WwwRun(getProfileCall.Generate(getParams));
        StartCoroutine(DoGetProfile());
    }

    public GuiButton restorePurchasesBtn;

    private string detailText;

    /// <summary>
    /// On an ok result the profile is parsed, on err the server's message is shown, and on a failed
    /// request the transport error is shown; other result values leave Fetching... on the label.
    /// </summary>
    private System.Collections.IEnumerator DoGetProfile()
    {
        yield return getProfileCall.RunWww(getProfile);

        var message = "Error: ";
        if (getProfile.IsGood)
        {
            // Logs the raw response body before parsing.
            Debug.LogWarning("getProfile.Text = " + getProfile.Text);

            var json = JsonConvert.DeserializeObject<JObject>(getProfile.Text);
            if (json["result"] != null)
            {
                if (json["result"].ToString().ToLower() == "ok")
                {
                    // Parse errors are logged and shown on the label.
                    try
                    {
                        var profile = new UserProfile(json["user_profile"]);
                        var veteranText = string.Empty;
                        // From level 5 the veteran note becomes the last line of the details.
                        if (profile.level >= 5)
                        {
                            veteranText = "\nYou have reached Level 5 and are now considered a veteran. Losses now count against your wins.";
                        }
                        
                        // Stores the profile's avatar so that the image reload below uses it.
                        OnlineInfoManager.Instance.PlayerAvatar.Value = profile.avatar;

                        OnlineInfoManager.Instance.PlayerProfile = profile;

                        // {5:P0} prints the win percentage with no decimals, so 0.6 prints as 60 %
                        // in the current culture's form.
                        detailText = string.Format(@"LEVEL {0}    {1} / {2} WINS

{3} Total Wins
{4} Total Games
{5:P0} Win Percentage
{6}", profile.level, profile.currentStars, profile.totalStars, profile.wins, profile.totalGames, profile.winPercentage, veteranText);

                        detailLabel.text = detailText;

                        avatarImage.texture = (Resources.Load("avatar/" + OnlineInfoManager.Instance.PlayerAvatar.Value) as Texture2D).ToGuiTexture();
                    }
                    catch (Exception e)
                    {
                        QualeniaLogger.LogError(string.Format("Exception: {0}, {1}", e.Message, e.StackTrace));
                        QualeniaLogger.LogError(string.Format("Error parsing server response: {0}", json));
                        detailLabel.text = message + e.Message;
                    }
                    // Runs after success or a caught parse error; clearing getProfile ends the
                    // request.
                    mHasFetched = true;
                    getProfile = null;
                    yield break;
                }

                if (json["result"].ToString().ToLower() == "err")
                {
                    message += json["message"].ToString();

                    detailLabel.text = message;
                }
            }

        }
        else {
            detailLabel.text = message + getProfile.TextOrError;
        }

        getProfile = null;
    }

    public void SyncPurchases() {

        //First validate purchases
        var validate = new WwwRun(getPurchasesCall.Generate());

        // Sends the purchases request with an empty completion callback to the network screen,
        // then opens that screen by its type name.
        PerformNetworkScript.Init(
            "User profile",
            "Restoring purchases...",
            validate, getPurchasesCall,
            (json) => {
            }, true)
            ;
        LoadMenu(typeof(PerformNetworkScreen).Name);

    }

    // Called by GUIButton
    public void ManageAccount()
    {
        Application.OpenURL(OnlineInfoManager.Instance.getManageAccountUrl());
    }

    public void Logout(){
        
        OnlineInfoManager.Instance.Logout();

        // Logging out also pops two screens.
        Pop(2);

    }
}
