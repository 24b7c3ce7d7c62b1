/*
 * Drives the online challenge screen: the player types an opponent name, picks expansions and
 * starts a real-time or asynchronous challenge, and a favorites list fetched from the server
 * supports adding and removing friends. Each server call runs as a coroutine, and after any add or
 * remove the list is fetched again and redrawn through FetchAndDisplayFriends. The flags
 * addingFriend, errorAddingFriend and friendsListPopulated, together with the field text, decide
 * whether the add button is enabled. A static rematch name, set by SetChallenged before the screen
 * opens, prefills the opponent field in Start.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using com.belvaro;
using Qualenia;
using Qualenia.Object;

public class OnlineStartChallengeScreenUI : ScreenHelper
{
    /// <summary>
    /// One favorites entry, built from a single element of the server's "friendlist" array in
    /// FetchFriendsList; the avatar default is replaced by whatever the constructor receives.
    /// </summary>
    [Serializable]
    public class FriendsListItem
    {
        public string playerName;
        public int playerId;

        public int wins;
        public int losses;

        public int level;
        public string avatar = "Scout";

        public FriendsListItem(string plName, int pid, int w, int l, int lvl, string ava)
        {
            this.playerName = plName;
            this.playerId = pid;
            this.wins = w;
            this.losses = l;
            this.level = lvl;
            this.avatar = ava;
        }

        /// <summary>
        /// Wins then losses joined by a dash, e.g. 7 wins and 3 losses give "7-3".
        /// </summary>
        public string record { get { return String.Format("{0}-{1}", this.wins, this.losses); } }
    }
    
    public InputField playerField;
    public SelectedExpansionsScriptUI selexp;
    public WwwCall startChallengeCall;

    public WwwCall friendsListCall;
    public WwwCall addFriendCall;
    public WwwCall removeFriendCall;
    public GameObject friendsListPopup;
    public Button addFriendBtn;
    public TextMeshProUGUI addFriendError;
    public MessageBoxInputPopup addFriendPopup;
    public MessageBoxInputPopup removeFriendPopup;
    /// <summary>
    /// Full favorites list; friendsListUIItems is a fixed set of row widgets that shows a window of
    /// it starting at friendsListStartIdx.
    /// </summary>
    public List<FriendsListItem> friendsList;
    public List<FriendsListItemUI> friendsListUIItems;
    public int friendsListStartIdx = 0;

    public Button scrollUpBtn;
    public Button scrollDownBtn;

    /// <summary>
    /// addingFriend blocks the add button while a request is in flight; errorAddingFriend keeps it
    /// blocked after a failure until the text changes; friendsListPopulated stays false until a
    /// fetch parses successfully.
    /// </summary>
    bool addingFriend = false;
    bool errorAddingFriend = false;
    bool friendsListPopulated = false;

    public GameObject retrievingMessage;

    public Color errorColor;
    public Color successColor;

    public override void Start()
    {
        base.Start();

        this.playerField.text = OnlineStartChallengeScreenUI.rematchPlayerName;

        friendsListPopulated = false;
        this.StartCoroutine(FetchAndDisplayFriends());

        // Registered after the prefill above, so setting the rematch name does not clear it. Any
        // later edit clears the error, rechecks the button and drops the stored rematch name so it
        // is not applied again.
        this.playerField.onValueChanged.AddListener(a =>
        {
            ClearAddFriendError();
            SetAddFriendBtnInteractable();

            OnlineStartChallengeScreenUI.rematchPlayerName = String.Empty;
        }
        );
    }

    public override void Update()
    {
        base.Update();
    }

    public void ClearAddFriendError()
    {
        this.addFriendError.text = string.Empty;
        errorAddingFriend = false;
    }

    public void SetAddFriendSuccess(string message)
    {
        this.addFriendError.color = successColor;
        this.addFriendError.text = message;
    }

    public void SetAddFriendError(string message)
    {
        this.addFriendError.color = errorColor;
        this.addFriendError.text = message;
        errorAddingFriend = true;
    }

    /// <summary>
    /// Enables the add button only when the field is non-empty, the list has loaded, no add is
    /// running, no error is showing and the name is not already a favorite. Pass setError false to
    /// disable the button silently for an existing favorite without overwriting the message label.
    /// </summary>
    public void SetAddFriendBtnInteractable(bool setError = true)
    {
        bool canAdd = !string.IsNullOrEmpty(this.playerField.text);
        canAdd &= friendsListPopulated;
        canAdd &= !addingFriend;
        canAdd &= !errorAddingFriend;

        // The name match is exact and case-sensitive, so "Bob" and "bob" count as different
        // players.
        if (friendsListPopulated && friendsList.Count > 0 )
        {
            int numPlayerFriends = friendsList.Where(pl => pl.playerName == this.playerField.text).Count();
            if (numPlayerFriends != 0)
            {
                canAdd = false;
                if (setError)
                {
                    SetAddFriendError("Player already added to Favorites");
                }
            }
        }

        addFriendBtn.interactable = canAdd;
    }

    /// <summary>
    /// Survives scene loads because it is static; SetChallenged writes it before this screen opens
    /// for a rematch.
    /// </summary>
    public static string rematchPlayerName;
    public static void SetChallenged(string name)
    {
        OnlineStartChallengeScreenUI.rematchPlayerName = name;
    }

    public void StartChallenge(bool realtime)
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        var name = this.playerField.text;

        var p = new Dictionary<string, object>();
        p.Add("expansions", this.selexp.GetSelectedExpansions().ExpansionsArray);
        var mmdata = p.SerializeJson();

        var data = new WWWForm();
        data.AddField("opponent", name);
        data.AddField("mmdata", mmdata);
        data.AddField("playerdata", "playerdata");
        // "rt" for real-time play, "async" otherwise; "playerdata" is sent as a fixed literal.
        data.AddField("timing", realtime ? "rt" : "async");

        var run = new WwwRun(this.startChallengeCall.Generate(data.data, null));
        // Init stores the request in PerformNetworkScript's static fields for the screen loaded
        // next. The handler returns "b:2", which that screen turns into popping two screens once
        // the server answers "ok".
        PerformNetworkScript.Init("Start Challenge", "Challenging " + name, run, this.startChallengeCall, ((script, json) => "b:2"), true);
        base.LoadMenu("PerformNetworkScreen");
    }

    public void ShowFriendsList()
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        this.friendsListPopup.SetActive(true);

        // Fetches only when the list has not loaded yet, so reopening the popup reuses the list
        // already held.
        if (!friendsListPopulated)
        {
            this.StartCoroutine(FetchAndDisplayFriends());
        }
    }

    public void HideFriendsList()
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        this.friendsListPopup.SetActive(false);
    }

    /// <summary>
    /// Waits for the friends request, then accepts it only if the JSON "result" is "ok" in any
    /// letter case. The list is cleared before the array is read, and each element must carry name,
    /// friendid, level, gameswon, gameslost and avatar. On a failed request, a non-"ok" result or a
    /// parse exception, friendsListPopulated stays false and the error label shows the response
    /// text or error.
    /// </summary>
    public IEnumerator FetchFriendsList()
    {
        var wwwRun = new WwwRun(friendsListCall.Generate(null, null));
        yield return this.friendsListCall.RunWww(wwwRun);

        if (wwwRun.IsGood)
        {
            JObject response = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(wwwRun.Text);
            if (response["result"] != null && response["result"].ToString().ToLower() == "ok")
            {
                try
                {
                    this.friendsList.Clear();

                    for (int i = 0; i < response["friendlist"].Count(); ++i)
                    {
                        string playerName = response["friendlist"][i]["name"].ToString();
                        int playerId = response["friendlist"][i]["friendid"].Value<int>();
                        int plLevel = response["friendlist"][i]["level"].Value<int>();
                        int numWins = response["friendlist"][i]["gameswon"].Value<int>();
                        int numLoss = response["friendlist"][i]["gameslost"].Value<int>();
                        string plAvatar = response["friendlist"][i]["avatar"].ToString();
                        
                        this.friendsList.Add(new FriendsListItem(playerName, playerId, numWins, numLoss, plLevel, plAvatar));
                    }
                    friendsListPopulated = true;
                    retrievingMessage.SetActive(false);
                }
                catch (Exception e)
                {
                    QualeniaLogger.LogException(e);
                    QualeniaLogger.LogError(String.Format("Error parsing server response: {0}", response));
                }

            }
        }

        if (!friendsListPopulated)
        {
            retrievingMessage.SetActive(false);
            SetAddFriendError("Error: " + wwwRun.TextOrError);
        }
    }

    public IEnumerator FetchAndDisplayFriends()
    {
        // Runs the fetch to completion before redrawing; the button check passes false so a name
        // that is already a favorite disables the button without replacing any success message.
        yield return (StartCoroutine(FetchFriendsList()));

        SetFriendsListUI();
        SetAddFriendBtnInteractable(false);
    }

    /// <summary>
    /// Clamps the scroll start, sorts by name, then fills each row slot with friend i + start or
    /// blanks it. With 7 friends, 5 slots and start 2, slots 0 to 4 show friends 2 to 6; with 3
    /// friends, slots 3 and 4 are blanked. Stripe parity follows the absolute index, so a friend
    /// keeps the same row shade while scrolling.
    /// </summary>
    public void SetFriendsListUI()
    {
        ClampScrollIndex();
        SortFriends();

        for (int i = 0; i < friendsListUIItems.Count; ++i)
        {
            if (i + friendsListStartIdx < friendsList.Count )
            {
                friendsListUIItems[i].SetFields(friendsList[i + friendsListStartIdx], ((i + friendsListStartIdx) % 2 != 0 ));
            }
            else
            {
                friendsListUIItems[i].SetInactive( ((i + friendsListStartIdx) % 2 != 0 ));
            }
        }

        scrollUpBtn.interactable = (friendsListStartIdx > 0);
        // Down stays enabled while rows remain below the window: with 7 friends and 5 slots it is
        // active for starts 0 and 1 only.
        scrollDownBtn.interactable = (friendsListStartIdx < friendsList.Count - friendsListUIItems.Count);
    }
    
    /// <summary>
    /// Called by the confirmation popup's Yes handler; sets addingFriend before the request so the
    /// button cannot send a second add while this one runs.
    /// </summary>
    public void AddFriend()
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        this.addFriendPopup.gameObject.SetActive(false);
        addingFriend = true;
        SetAddFriendBtnInteractable(false);

        WWWForm form = new WWWForm();
        form.AddField("friendname", this.playerField.text);

        var wwwRun = new WwwRun(addFriendCall.Generate(form.data, null));
        this.StartCoroutine(AddFriendCall(wwwRun));
    }

    public IEnumerator AddFriendCall(WwwRun wwwRun)
    {
        yield return this.addFriendCall.RunWww(wwwRun);

        // Cleared before the outcome is shown, so the button can re-enable after the refetch
        // unless an error was set.
        addingFriend = false;
        if (wwwRun.IsGood)
        {
            SetAddFriendSuccess("Player added to favorites!");
        }
        else
        {
            this.SetAddFriendError("Error: " + wwwRun.TextOrError);
        }

        // Refreshes from the server either way; after a success the new name is now a favorite, so
        // the button ends disabled while the success message stays.
        yield return this.StartCoroutine(FetchAndDisplayFriends());
    }

    public void RemoveFriend(string plName)
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        this.removeFriendPopup.gameObject.SetActive(false);

        // Looks up the id by exact name match in the list loaded last; the server receives the id,
        // not the name.
        int plId = friendsList.Where(pl => pl.playerName == plName).SingleOrDefault().playerId;

        WWWForm form = new WWWForm();
        form.AddField("friendid", plId);

        var wwwRun = new WwwRun(removeFriendCall.Generate(form.data, null));
        this.StartCoroutine(RemoveFriendCall(wwwRun));
    }

    public IEnumerator RemoveFriendCall(WwwRun wwwRun)
    {
        yield return this.removeFriendCall.RunWww(wwwRun);
        // Refetches whatever the remove returned; afterwards the error is cleared and the button
        // rechecked with errors shown, so a name still listed reports "already added".
        yield return this.StartCoroutine(FetchAndDisplayFriends());

        ClearAddFriendError();
        SetAddFriendBtnInteractable(true);
    }

    /// <summary>
    /// Returns a new two-element list holding 0 and 0 whatever name is passed.
    /// </summary>
    public List<int> GetRecord(string plName)
    {
        List<int> record = new List<int>();

        record.Add(0);
        record.Add(0);

        return record;
    }

    public void ScrollDown()
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        // No bound check here: SetFriendsListUI clamps the index before drawing, so repeated
        // clicks cannot scroll past the end.
        friendsListStartIdx++;
        SetFriendsListUI();
    }

    public void ScrollUp()
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        friendsListStartIdx--;
        SetFriendsListUI();
    }

    /// <summary>
    /// Upper bound first, then lower: with 12 friends and 5 slots the start is capped at 7; with 3
    /// friends the cap is -2, which the second check raises to 0.
    /// </summary>
    public void ClampScrollIndex()
    {
        if (friendsListStartIdx > (friendsList.Count - friendsListUIItems.Count))
        {
            friendsListStartIdx = (friendsList.Count - friendsListUIItems.Count);
        }

        if (friendsListStartIdx < 0)
        {
            friendsListStartIdx = 0;
        }
    }

    public void SortFriends()
    {
        // Uses string.CompareTo, a culture-sensitive comparison, so ordering follows the current
        // culture.
        friendsList.Sort((p1, p2) => p1.playerName.CompareTo(p2.playerName));
    }

    public void AddFriendClick()
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        if (!string.IsNullOrEmpty(this.playerField.text))
        {
            // Opens the confirmation only for a non-empty name not already in the list; otherwise
            // the click just plays the sound.
            var cnt = friendsList.Where(pl => pl.playerName == this.playerField.text).Count();
            if (cnt == 0)
            {
                // Handlers are reassigned on every click, so only the latest Yes and No actions
                // stay attached to the shared popup.
                addFriendPopup.onNoClick = (o, e) => { 
                    addFriendPopup.gameObject.SetActive(false);
                };
                 
                addFriendPopup.onYesClick = (o, e) => {
                    AddFriend();
                };
                addFriendPopup.descriptionLabel.text = String.Format("Add {0} to your favorites?", this.playerField.text);
                addFriendPopup.gameObject.SetActive(true);
            }
        }
    }
}
