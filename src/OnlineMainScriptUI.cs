/*
 * Drives the online lobby screen. On start it reads the arguments left by InitNextGame or
 * InitLoadGame, subscribes to raid notifications and starts a cancellable refresh that fetches the
 * player's activity list. A good response updates the profile on OnlineInfoManager and builds a
 * GameList, which fills a fixed set of row buttons paged by a scroll index. SetupGameList also
 * pushes the raid wait screen for an unfinished league game, and can open a game directly. Opening
 * a game fetches its moves, may load a scenario XML into startState, then hands the request to the
 * network screen, whose callback performStartGame builds the battleboard startup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using com.belvaro.rtnetwork;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using qualenia.Functional;
using qualenia.Wrappers;
using Qualenia.Xml;
using StopWatch = System.Diagnostics.Stopwatch;

public class OnlineMainScriptUI : ScreenHelper
{
    /// <summary>
    /// Static hook that the next Start runs once and then resets to an empty action.
    /// </summary>
    public static Action registerOnStart = () => { };
    public TextMeshProUGUI waitLabel, profileBtn;
    public GameObject nextBtn, prevBtn;
    /// <summary>
    /// Index in mGameList of the game shown in the first row; ScrollNext and ScrollPrev move it by
    /// a whole page of rows.
    /// </summary>
    int mScrollIdx;
    public WwwCall listGamesCall, listActivityCall, gameMovesCall, cancelChallengeCall, leaveQueueCall;

    CancellableCoroutine mListRoutine;

    public LobbyButtonUI[] rows;
    public FlashingUIElementScript flashNewGameBtn, flashRaidBtn;
    CancellableCoroutine raidFlashRoutine;
    public int raidFlashes = 3;
    IDisposable raidRadarDisposable;

    /// <summary>
    /// Makes the next Start open the first game where it is the player's turn once the list loads;
    /// the loadGameId of -1 turns off lookup by id.
    /// </summary>
    public static void InitNextGame()
    {
        InitArgs.Set(typeof(OnlineMainScriptUI), new Hashtable
        {
            {"nextGameMode", true},
            {"loadGameId", -1},
        });
    }

    /// <summary>
    /// Makes the next Start open the game with id gid once the list arrives; SetupGameList looks up
    /// only ids greater than zero.
    /// </summary>
    public static void InitLoadGame(int gid)
    {
        InitArgs.Set(typeof(OnlineMainScriptUI), new Hashtable
        {
            {"nextGameMode", false},
            {"loadGameId", gid},
        });
    }


    bool mNextGameMode;
    int mLoadGameId;

    public new void Start()
    {
        base.Start();
        if (registerOnStart != null)
        {
            // The hook is cleared before it is invoked, so an action that registers a new hook
            // keeps it for the following Start instead of having it wiped.
            var action = registerOnStart;
            registerOnStart = () => { };
            action();
        }

        // With no arguments set, these defaults make the screen just show the list.
        var initArgs = InitArgs.Get(typeof(OnlineMainScriptUI), true, new Hashtable
        {
            {"nextGameMode", false},
            {"loadGameId", -1}
        });
        mNextGameMode = Convert.ToBoolean(initArgs["nextGameMode"]);
        mLoadGameId = Convert.ToInt32(initArgs["loadGameId"]);

        // setup raid flash observer
        RaidRadar r = FindObjectOfType<RaidRadar>();
        if (r != null)
        {
            // The subscription is kept so OnDestroy can dispose it and the observer does not
            // outlive this screen.
            raidRadarDisposable = r.wsRaids.Subscribe(new RaidRadarObserver(this));
        }

        RefreshList();
    }


    void OnDestroy()
    {
        if (raidRadarDisposable != null)
            raidRadarDisposable.Dispose();
    }

    public void FlashRaidRadar()
    {
        // The current handle is passed back in and the returned one stored, the same pattern
        // RefreshList uses for mListRoutine.
        raidFlashRoutine = CancellableCoroutine.Start(raidFlashRoutine, this, (r) => FlashRaids(r, raidFlashes));
    }

    public IEnumerator FlashRaids(CancellableCoroutine r, int n)
    {
        flashRaidBtn.enabled = true;
        // Waits flashTime * 2 * n seconds before stopping; e.g. flashTime 0.5 and 3 flashes give 3
        // seconds.
        yield return new WaitForSeconds(flashRaidBtn.flashTime * 2 * n);
        flashRaidBtn.enabled = false;
    }


    public void OnApplicationPause(bool paused)
    {
        // Any request in flight is cancelled on both pause and resume; only a resume starts a
        // fresh refresh, so the list is current when the app returns.
        mListRoutine = CancellableCoroutine.Cancel(mListRoutine);
        if (!paused) RefreshList();
    }


    public override void GoBack()
    {
        // Cancelling first stops a pending refresh from navigating or writing to the UI after this
        // screen is popped.
        mListRoutine = CancellableCoroutine.Cancel(mListRoutine);
        com.belvaro.SoundEffectsController.Instance.PlayEffect(com.belvaro.SoundEffectName.Click);
        Bridge.navManager.PopScreen();
    }

    public void RefreshList()
    {
        // The wait text also clears every row and hides paging until the new list arrives.
        SetWaitLabel("Refreshing...");
        mListRoutine = CancellableCoroutine.Start(mListRoutine, this, DoRefreshCall);
    }

    /// <summary>
    /// Turns a finished request into an Exceptional: a cancelled run or a failed one becomes a
    /// failure with a message, otherwise the result is the body text.
    /// </summary>
    static Exceptional<string> GetRunText(WwwRun run)
    {
        if (run.IsCanceled) return Exceptional.Raise<string>("Cancelled");
        if (!run.IsGood) return Exceptional.Raise<string>(WwwRun.StripError(run.Error));
        return Exceptional.With(run.Text);
    }

    static Exceptional<ListActivityResult> ParseResult(string text)
    {
        return Exceptional.From(() => JsonConvert.DeserializeObject<ListActivityResult>(text));
    }

    /// <summary>
    /// Waits for OnlineInfoManager to exist because the success path writes into it. After the
    /// request it returns without touching the UI if this routine was cancelled meanwhile.
    /// </summary>
    public IEnumerator DoRefreshCall(CancellableCoroutine r)
    {
        while (OnlineInfoManager.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        var run = new WwwRun(listActivityCall.Generate());
        yield return StartCoroutine(listActivityCall.RunWww(run));
        if (r.IsCancelled) yield break;


        var runText = GetRunText(run);

        // Parses the text while keeping both the typed result and the raw text: profile fields
        // come from the typed object, the game list from the raw JObject. A failure at either step
        // goes to the error branch.
        var parsedAndText = runText.SelectMany(ParseResult, (text, parsed) => new { parsed, text });
        parsedAndText.MatchAction(
            m =>
            {
                ListActivityResult res = m.parsed;

                // A player who has not accepted the terms is sent to the terms screen instead of
                // seeing the list.
                if (!res.acceptedterms)
                {
                    PopAndPush("TermsOfServiceScreen");
                    return;
                }

                OnlineInfoManager.Instance.PlayerAvatar.Value = res.avatar;
                OnlineInfoManager.Instance.PlayerProfile.avatar = res.avatar;
                OnlineInfoManager.Instance.PlayerProfile.level = res.level;
                OnlineInfoManager.Instance.PlayerProfile.currentStars = res.rankstars;
                OnlineInfoManager.Instance.PlayerProfile.totalStars = res.ranktotalstars;
                OnlineInfoManager.Instance.PlayerProfile.arenaTrophyStars = res.arenatrophystars;

                SetupGameList(new GameList(JObject.Parse(m.text)));
            },
            ex =>
            {
                // If the body starts with "ex" in any case, the server's text or error is shown.
                // Otherwise, including a null or one-character body, a generic outage message is
                // shown.
                SetWaitLabel(
                    run.Text != null && run.Text.Length >= 2 && run.Text.Substring(0, 2).ToLower() == "ex"
                        ? run.TextOrError
                        : "Servers are currently down. Don't worry, they'll be back up soon!"
                );
                com.belvaro.TelemetrySaver.SaveException(ex, "OnlineMainScriptUI.DoRefreshCall");
            }
        );
    }

    /// <summary>
    /// Used for progress and for errors alike; it blanks every row and hides both paging buttons,
    /// so no earlier list stays on screen.
    /// </summary>
    private void SetWaitLabel(string text)
    {
        waitLabel.text = text;
        waitLabel.enabled = true;
        foreach (LobbyButtonUI row in rows)
            row.gameItem = null;
        nextBtn.SetActive(false);
        prevBtn.SetActive(false);
    }

    /// <summary>
    /// Starts as an empty list, so paging before the first response still has something to render.
    /// </summary>
    GameList mGameList = new GameList();
    private void SetupGameList(GameList l)
    {
        com.belvaro.QualeniaLogger.Log("SetupGameList");

        mGameList = l;

        #region Check if we need to setup raid selection screen

        // When there are several unfinished league games, only the first is used. Its game id and
        // queue id prime the raid wait screen, and SetupGameList then carries on rendering below.
        if (mGameList.GetList().Any(g => g.IsLeagueGame && !g.IsEnded))
        {
            MenuGameItem leagueGame = mGameList.GetList().First(g => g.IsLeagueGame && !g.IsEnded);

            RaidWaitScreenUI.SetLoadedGameId(leagueGame.GameId);
            RaidWaitScreenUI.SetQueueId(leagueGame.QueueId);

            RaidWaitScreenUI.refreshOnStart = true;

            Bridge.navManager.PushScreen("RaidWaitScreenUI");
        }

        #endregion

        // Find the game to start
        if (mNextGameMode)
        {
            // Cleared before the search, so the auto-start is tried once per screen start even
            // when no game is the player's turn.
            mNextGameMode = false;
            for (int i = 0; i < mGameList.Count; i++)
            {
                if (mGameList[i].IsMyTurn)
                {
                    StartCoroutine(StartOnlineGame(mGameList[i]));
                    return;
                }
            }
        }

        // A requested id is looked up once and reset to -1 whether it is found or not, so later
        // refreshes just show the list.
        if (mLoadGameId > 0)
        {
            for (int i = 0; i < mGameList.Count; i++)
            {
                if (mGameList[i].GameId == mLoadGameId)
                {
                    mLoadGameId = -1;
                    StartCoroutine(StartOnlineGame(mGameList[i]));
                    return;
                }
            }

            mLoadGameId = -1;
        }

        waitLabel.enabled = false;

        // Rows are filled from the scroll offset. E.g. with 4 rows, mScrollIdx 4 and 6 games, the
        // rows get games 4 and 5 and the last two rows are cleared.
        for (int i = 0; i < rows.Length; i++)
        {
            int gi = i + mScrollIdx;
            rows[i].gameItem = gi < mGameList.Count ? mGameList[gi] : null;
        }

        // With no profile, only the italic player name is shown.
        if (OnlineInfoManager.Instance.PlayerProfile != null)
        {
            profileBtn.text = string.Format("<i>{0}</i>  L{1}\n{2}/{3} WINS - {4} STARS",
                OnlineInfoManager.Instance.PlayerName,
                OnlineInfoManager.Instance.PlayerProfile.level,
                OnlineInfoManager.Instance.PlayerProfile.currentStars,
                OnlineInfoManager.Instance.PlayerProfile.totalStars,
                OnlineInfoManager.Instance.PlayerProfile.arenaTrophyStars);
        }
        else
        {
            profileBtn.text = string.Format("<i>{0}</i>", OnlineInfoManager.Instance.PlayerName);
        }

        // Next shows only when games remain past this page; e.g. 4 rows at index 0 with 5 games
        // gives 0+4<5, so it shows. Prev shows on any page but the first.
        nextBtn.SetActive(mScrollIdx + rows.Length < mGameList.Count);
        prevBtn.SetActive(mScrollIdx > 0);

        // The new-game button flashes only when the player has no games at all.
        flashNewGameBtn.enabled = mGameList.Count == 0;
    }

    public void ScrollNext()
    {
        // Rerunning SetupGameList on the cached list also repeats its league-game check and its
        // pending auto-start lookups.
        mScrollIdx += rows.Length;
        SetupGameList(mGameList);
    }

    public void ScrollPrev()
    {
        mScrollIdx -= rows.Length;
        SetupGameList(mGameList);
    }

    public void StartGame()
    {
        LoadMenu("OnlineStartGameMenuUI");
    }

    public void ChangePassword()
    {
        LoadMenu("OnlineChangePasswordScreen");
    }

    /// <summary>
    /// Network-screen callback. It takes the result message from the server JSON, decrypts it with
    /// the network key salted by the game id, and parses the moves. It then installs a
    /// BattleboardOnlineHandler built on startState as the startup and returns the next screen
    /// name, or an "m:" message on failure.
    /// </summary>
    private string performStartGame(int gameId, bool replayAll, JObject encObj)
    {
        var encryptedString =
            from text in NetworkHelpers.GetResultMessage(encObj.ToString())
            from encResult in NetworkHelpers.DecryptAes(text, SrConfig.networkKey.Salt(gameId))
                select encResult;

        var parsed =
            from resultString in encryptedString
            from result in NetworkHelpers.ParseJson<SrNetworkListMovesFullReturn>(resultString)
                select result;

        return parsed.Match(
            r =>
            {
                // A failure while building the game from decoded data is logged and reported as a
                // version mismatch instead of escaping the callback.
                try
                {
                    AppUi.SetStartup(new BattleboardOnlineHandler(new GameItem(r), r.moves, replayAll, startState));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return "m:Incompatible game version";
                }

                return "gameboard2";
            },
            ex =>
            {
                // The inner cause is logged, while only the outer message is returned for display.
                if (ex.InnerException != null) {
                    com.belvaro.QualeniaLogger.LogException(ex.InnerException);
                }
                return "m:" + ex.Message;
            });
    }

    private void ShowScenarioLoading()
    {
        scenarioLoadingMessage.SetActive(true);
    }

    private void ShowScenarioLoadError(string message)
    {
        scenarioLoadingMessage.SetActive(false);
        scenarioLoadErrorBox.SetActive(true);
        scenarioLoadErrorText.text = message;
    }

    public void CloseScenarioLoadErrorBox()
    {
        scenarioLoadErrorBox.SetActive(false);
    }

    GameState startState;
    bool loadScenarioFailed;
    public GameObject scenarioLoadingMessage, scenarioLoadErrorBox;
    public TextMeshProUGUI scenarioLoadErrorText;

    /// <summary>
    /// Builds startState from the scenario XML at scenarioUrl. A failure to download, parse or set
    /// up sets loadScenarioFailed and shows the error box; StartOnlineGame checks the flag once
    /// this routine finishes.
    /// </summary>
    public IEnumerator LoadScenario(string scenarioUrl, int seed)
    {
        startState = new GameState();

        string xmlstring = null;
        if (xmlstring == null)
        {
            WWW www = new WWW(scenarioUrl);
            yield return www;

            if (www.error == null)
            {
                xmlstring = www.text;
            }
            else
            {
                loadScenarioFailed = true;
                ShowScenarioLoadError(www.error);
                // The WWW is disposed on the failure path too, before the routine exits.
                www.Dispose();
                yield break;
            }
            www.Dispose();
        }

        XmlDocument xmldoc = new XmlDocument();
        // A null resolver keeps XmlDocument from fetching external resources such as DTDs while
        // loading.
        xmldoc.XmlResolver = null;
        try
        {
            xmldoc.LoadXml(xmlstring);
        }
        catch (Exception ex)
        {
            com.belvaro.QualeniaLogger.LogException(ex);
            loadScenarioFailed = true;
            ShowScenarioLoadError("Error loading scenario: " + ex.Message);
            yield break;
        }

        try
        {
            // Seeded with the value StartOnlineGame takes from the game item.
            startState.rand = new com.belvaro.QualeniaRandom(seed);

            startState.mCampaignSetting = new CampaignSetter();
            startState.IsScenario = true;

            GameStateInitializer.SetupRules(startState, xmldoc);

            XmlElement playerElement = xmldoc.DocumentElement.GetElements("player").FirstOrDefault();
            if (playerElement != null)
            {
                // Both player slots are parsed from the first <player> element; without one the
                // slots are left untouched.
                for (int j = 0; j < 2; j++)
                    startState.players[j] = startState.parseRaidPlayer(playerElement);
            }

            // Each scenario/ingametext/p paragraph gets a trailing newline; e.g. paragraphs "A"
            // and "B" give "A\nB\n".
            startState.LevelStr = string.Empty;
            foreach (XmlNode node in xmldoc.SelectNodes("scenario/ingametext/p"))
                startState.LevelStr += node.InnerText + "\n";
        }
        catch (Exception ex)
        {
            com.belvaro.QualeniaLogger.LogException(ex);
            loadScenarioFailed = true;
            ShowScenarioLoadError("Error loading scenario: " + ex.Message);
        }
    }

    /// <summary>
    /// Fetches the game's moves first, only to find a scenario URL and load it into startState. If
    /// nothing has failed, it then passes the same WwwRun to the network screen, whose callback
    /// performStartGame decodes the data again and starts the board.
    /// </summary>
    public IEnumerator StartOnlineGame(MenuGameItem onlineGameItem, bool replayAll = false)
    {
        // Reset here because LoadScenario and this routine share the flag; otherwise a failure
        // from an earlier attempt would carry over.
        loadScenarioFailed = false;

        var getParams = new Dictionary<string, string>();
        getParams.Add("GameId", onlineGameItem.GameId.ToString());

        WwwRun wwwRun = new WwwRun(gameMovesCall.Generate(getParams));

        ShowScenarioLoading();

        yield return gameMovesCall.RunWww(wwwRun);

        string errorMessage = "Error loading scenario: ";
        if (wwwRun.IsGood)
        {
            JObject jData = null;
            try
            {
                jData = JsonConvert.DeserializeObject<JObject>(wwwRun.Text);
            }
            catch (JsonException)
            {
                loadScenarioFailed = true;
                ShowScenarioLoadError(errorMessage + wwwRun.Text);
            }
            // Only a result of "ok", in any case, is decrypted. A missing scenario URL skips
            // LoadScenario and leaves startState as a previous load left it.
            if (jData != null && jData["result"] != null && jData["result"].ToString().ToLower() == "ok")
            {
                Option<SrNetworkListMovesFullReturn> maybeMoves = Option<SrNetworkListMovesFullReturn>.None;

                try
                {
                    var encryptedString =
                        from text in NetworkHelpers.GetResultMessage(jData.ToString())
                        from encResult in NetworkHelpers.DecryptAes(text, SrConfig.networkKey.Salt(onlineGameItem.GameId))
                            select encResult;

                    var optionalMoves =
                        from resultString in encryptedString
                        from result in NetworkHelpers.ParseJson<SrNetworkListMovesFullReturn>(resultString)
                            select result;

                    maybeMoves = optionalMoves.ToOption();
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                    com.belvaro.QualeniaLogger.LogException(ex);
                    loadScenarioFailed = true;
                    ShowScenarioLoadError(errorMessage);
                }

                if (maybeMoves.IsSome && !string.IsNullOrEmpty(maybeMoves.Value.scenariourl))
                {
                    // Runs LoadScenario to completion before loadScenarioFailed is checked below.
                    yield return LoadScenario(maybeMoves.Value.scenariourl, new GameItem(maybeMoves.Value).Seed);
                }
            }

            // For "err", the server's message field is appended to the error text.
            if (jData != null && jData["result"] != null && jData["result"].ToString().ToLower() == "err")
            {
                errorMessage += jData["message"].ToString();
                loadScenarioFailed = true;
                ShowScenarioLoadError(errorMessage);
            }
        }

        // A request that was not good sets no flag here, so it still goes to the network screen.
        if (loadScenarioFailed == false)
        {
            PerformNetworkScript.Init("Load Game", "Loading Game...", wwwRun, gameMovesCall,
                (script, jdataencrypted) => performStartGame(onlineGameItem.GameId, replayAll, jdataencrypted), true);
            LoadMenu("PerformNetworkScreen");
        }
        else
        {
            // Adds a heading in front of the message already shown in the error box.
            ShowScenarioLoadError("Error: Failed to load Arena Scenario file\n" + scenarioLoadErrorText.text);
        }
    }

    MenuGameItem mEndedGameItem;

    /// <summary>
    /// Stores the game for the replay, rechallenge and add-favorite buttons, which read
    /// mEndedGameItem.
    /// </summary>
    public void PromptEndedGame(MenuGameItem it)
    {
        mEndedGameItem = it;
        PromptEndedGameMsgBox.SetActive(true);
        PromptEndedGameLabel.text = "Your game with <color=#B0B6FF>" + it.otherPlayer + "</color> has ended.";
    }

    public void GoChallengeScreen(MenuGameItem it)
    {
        InitArgs.Set(typeof(OnlineAcceptChallengeScreenUI), new Hashtable
        {
            {"game", it}
        });
        LoadMenu("OnlineAcceptChallengeScreenUI");
    }

    public void EndedGame_Replay()
    {
        StartCoroutine(StartOnlineGame(mEndedGameItem));
        EndedGame_Close();
    }

    public void EndedGame_ReplayAll()
    {
        StartCoroutine(StartOnlineGame(mEndedGameItem, true));
        EndedGame_Close();
    }

    public void EndedGame_Rechallenge()
    {
        OnlineStartChallengeScreenUI.SetChallenged(mEndedGameItem.otherPlayer);
        LoadMenu("OnlineStartChallengeScreenUI");
    }

    public void EndedGame_Close()
    {
        PromptEndedGameMsgBox.SetActive(false);
    }

    public void Open_Leaderboard()
    {
        LoadMenu("LeaderboardScreenUxml");
    }

    /// <summary>
    /// When IsSteamBuild is set, the player goes first through the login screen in
    /// authenticate-only mode, with the leagues screen set as the screen to push.
    /// </summary>
    public void Open_Leagues()
    {
        if (SteamInterface.IsSteamBuild)
        {
            SteamLoginScript.pushScreen = "LeaguesScreen";
            SteamLoginScript.authenticateOnly = true;
            LoadMenu("SteamLoginScreen");
        }
        else
        {
            LoadMenu("LeaguesScreen");
        }
    }

    public GameObject PromptEndedGameMsgBox;
    public TextMeshProUGUI PromptEndedGameLabel;

    public GameObject CancelPopupMsgBox;
    public TextMeshProUGUI CancelPopupLabel;
    public Button CancelButton;
    public TextMeshProUGUI CancelButtonLabel;
    public WwwCall addFriendCall;

    MenuGameItem cancelPopupItem;

    public void ShowCancelPopup(MenuGameItem it, bool isChallenge)
    {
        cancelPopupItem = it;
        CancelPopupMsgBox.SetActive(true);
        CancelPopupLabel.text = isChallenge
            ? "This challenge has not yet started."
            : "Still searching for opponent.";
        CancelButtonLabel.text = isChallenge
            ? "Cancel\nChallenge"
            : "Cancel\nSearch";

        // The popup is reused, so old listeners are removed first; otherwise every earlier item's
        // cancel action would also fire.
        CancelButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(() =>
        {
            if (isChallenge)
                CancelChallenge();
            else
                LeaveQueue();
        });
    }

    public void CancelPopupClose()
    {
        CancelPopupMsgBox.SetActive(false);
    }

    /// <summary>
    /// Sends the queue id of the item stored by ShowCancelPopup; the callback returns "b:1"
    /// whatever the reply contains.
    /// </summary>
    public void LeaveQueue()
    {
        WWWForm form = new WWWForm();
        form.AddField("queueid", cancelPopupItem.QueueId.ToString());
        WwwRun run = new WwwRun(leaveQueueCall.Generate(form.data));
        PerformNetworkScript.Init("Cancel Search", "Leaving queue...", run, leaveQueueCall, (script, json) => "b:1",
            true);
        LoadMenu("PerformNetworkScreen");
    }

    /// <summary>
    /// Same flow as LeaveQueue, but it sends the item's game id as the challenge id.
    /// </summary>
    public void CancelChallenge()
    {
        WWWForm form = new WWWForm();
        form.AddField("challengeid", cancelPopupItem.GameId.ToString());
        WwwRun run = new WwwRun(cancelChallengeCall.Generate(form.data));
        PerformNetworkScript.Init("Cancel Challenge", "Canceling challenge...", run, cancelChallengeCall,
            (script, json) => "b:1", true);
        LoadMenu("PerformNetworkScreen");
    }

    public void AddFriend()
    {
        // Relies on mEndedGameItem, which PromptEndedGame sets.
        string friendname = mEndedGameItem.otherPlayer;
        WWWForm form = new WWWForm();
        form.AddField("friendname", friendname);
        WwwRun run = new WwwRun(addFriendCall.Generate(form.data));
        PerformNetworkScript.Init("Add Favorite", "Adding " + friendname + " to Favorites", run, addFriendCall,
            (script, json) => "b:1", true);
        LoadMenu("PerformNetworkScreen");
    }
}
