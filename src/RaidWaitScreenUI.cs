/*
 * Runs the matchmaking wait screen. Start launches three coroutines: an elapsed-time label, a poll
 * that calls RefreshList every refreshTime seconds, and a rotating tips label. Each refresh
 * downloads the player's activity list and passes it to SetupGameList. That step records a league
 * game's id in the static mLoadGameId, and CheckForLoadedGameId then starts StartOnlineGame for
 * it. StartOnlineGame fetches and decrypts the game's moves, loads the scenario XML into
 * startState, and hands off to PerformNetworkScreen, with performStartGame building the board.
 * Other screens set the static queue id, game id and refresh flag before this screen opens.
 */
#region Using Directives
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using com.belvaro;
using com.belvaro.rtnetwork;
using qualenia.Functional;
using Qualenia.Xml;
using TMPro;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
#endregion

public class RaidWaitScreenUI : ScreenHelper
{
    /// <summary>
    /// Checked once in Start; it is cleared only when an immediate refresh was issued, not when a
    /// matching game was started directly.
    /// </summary>
    public static bool refreshOnStart;

    public TextMeshProUGUI waitLabel;
    /// <summary>
    /// Holds one {0} slot that SetTimeElapsed fills with the m:ss text; StartTimer assigns it.
    /// </summary>
    private string waitLabelFormat;
    public Button backButton;
    public Button button;
    public TextMeshProUGUI buttonLabel;
    public WwwCall gameMovesCall;
    public WwwCall listActivityCall;
    public WwwCall leaveQueueCall;

    /// <summary>
    /// Whole seconds of waiting before the Leave Queue button appears.
    /// </summary>
    public int allowLeaveTime = 10;
    public float refreshTime = 3.0f;
    public float tipChangeTime = 12.0f;
    public float tipFadeTime = 0.5f;

    /// <summary>
    /// Each handle is passed back into CancellableCoroutine.Start or Cancel, and the returned
    /// handle is stored again.
    /// </summary>
    private CancellableCoroutine mListRoutine;
    private CancellableCoroutine mWaitLabelRoutine;
    private CancellableCoroutine mCheckForGameRoutine;
    private CancellableCoroutine mCycleTipsRoutine;
    private GameList mGameList = new GameList();
    private float waitStartTime;

    /// <summary>
    /// A value of -1 means unset; GoBack skips the leave-queue request when mQueueId is -1, and
    /// SetupGameList reports an error when both are -1.
    /// </summary>
    public static int mLoadGameId = -1;
    public static int mQueueId = -1;

    public GameObject messageBoxLeaveQueue;
    public GameObject messageBoxError;
    public TextMeshProUGUI tipsLabel;
    public List<string> tips;

    /// <summary>
    /// Decides whether the back button opens the leave-queue box or the error box.
    /// </summary>
    private bool leaveQueuePossible;
    /// <summary>
    /// Set by any failure in StartOnlineGame or LoadScenario; StartOnlineGame reads it to choose
    /// between an error and the game hand-off.
    /// </summary>
    private bool loadScenarioFailed;
    /// <summary>
    /// Built by LoadScenario and passed into BattleboardOnlineHandler by performStartGame, so the
    /// scenario must load before that completion handler runs.
    /// </summary>
    private GameState startState;

    public RaidWaitScreenUI()
    {
    }

    public void Start()
    {
        base.Start();
        button.gameObject.SetActive(false);
        leaveQueuePossible = false;

        StartTimer();
        mCheckForGameRoutine = CancellableCoroutine.Start(mCheckForGameRoutine, this, CheckForGame);
        mCycleTipsRoutine = CancellableCoroutine.Start(mCycleTipsRoutine, this, CycleTips);
        if (refreshOnStart)
        {
            // If the preset game id is already in the list, the game starts at once; otherwise a
            // refresh is issued now instead of waiting for the first poll.
            if (!CheckForLoadedGameId())
            {
                RefreshList();
                refreshOnStart = false;
            }
        }
    }

    public static void SetQueueId(int id)
    {
        mQueueId = id;
    }

    public static void SetLoadedGameId(int id)
    {
        mLoadGameId = id;
    }


    void StartTimer()
    {
        waitLabelFormat = "Finding Game...\n\nElapsed Time: {0}";
        waitStartTime = Time.realtimeSinceStartup;
        mWaitLabelRoutine = CancellableCoroutine.Start(mWaitLabelRoutine, this, SetTimeElapsed);
    }

    IEnumerator SetTimeElapsed(CancellableCoroutine r)
    {
        while ( !r.IsCancelled )
        {
            // Once the threshold is reached, ShowLeaveQueueButton runs again on every frame; it
            // clears listeners each time, so LeaveQueue stays attached only once.
            int elapsedTime = Mathf.FloorToInt(Time.realtimeSinceStartup - waitStartTime);
            if (elapsedTime >= allowLeaveTime)
            {
                ShowLeaveQueueButton();
            }
            // Minutes are not padded and seconds are padded to two digits, so 125 seconds shows as
            // "2:05" and 9 seconds as "0:09".
            string elapsedText = string.Format("{0}:{1}", (elapsedTime / 60).ToString(), (elapsedTime % 60).ToString("D2"));
            SetWaitLabel(string.Format(waitLabelFormat, elapsedText));
            yield return null;
        }
    }

    IEnumerator CheckForGame(CancellableCoroutine r)
    {
        while ( !r.IsCancelled )
        {
            // The first refresh waits one full interval; the cancellation check after the wait
            // stops a cancelled poll from refreshing one last time.
            yield return new WaitForSeconds(refreshTime);

            if ( r.IsCancelled ) yield break;

            RefreshList();
        }
    }

    IEnumerator CycleTips(CancellableCoroutine r)
    {
        int i = 0;
        // Shuffling varies the first tip; the list must hold at least one entry or tips[0] throws.
        tips.Shuffle(new QualeniaRandom());
        tipsLabel.text = tips[i];
        while ( !r.IsCancelled )
        {
            // Display a new tip every so often
            yield return new WaitForSeconds(tipChangeTime);

            if ( r.IsCancelled ) yield break;

            // Fade the current tip out
            float t = 1f;
            while ( t > 0f )
            {
                if ( r.IsCancelled ) yield break;
                tipsLabel.alpha = t;
                // With tipFadeTime 0.5 at 60 fps, t falls by about 0.033 per frame, about 30
                // frames; Clamp01 lands exactly on 0, so the fade-in loop below starts from 0.
                t = Mathf.Clamp01(t - Time.deltaTime / tipFadeTime);
                yield return null;
            }

            // Update the tip text
            i = (i + 1) % tips.Count;
            // The index wraps, so with 5 tips the one after index 4 is index 0.
            tipsLabel.text = tips[i];

            // Fade the new tip back in
            while ( t < 1f )
            {
                if ( r.IsCancelled ) yield break;
                tipsLabel.alpha = t;
                t = Mathf.Clamp01(t + Time.deltaTime / tipFadeTime);
                yield return null;
            }
        }
    }

    void HideTips()
    {
        tipsLabel.alpha = 0.0f;
    }


    public void ShowLeaveQueueButton()
    {
        leaveQueuePossible = true;
        button.gameObject.SetActive(true);
        // One button is shared by Leave Queue and OK, so old listeners are removed before the new
        // action is added.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(LeaveQueue);
        buttonLabel.text = "Leave Queue";
    }

    public void ShowOkButton()
    {
        leaveQueuePossible = true;
        button.gameObject.SetActive(true);
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(GoBack);
        buttonLabel.text = "OK";
    }

    /// <summary>
    /// Stops the timer and the polling but leaves the tips cycling.
    /// </summary>
    public void ShowGameFound(bool retry = false)
    {
        button.gameObject.SetActive(false);
        SetWaitLabel(retry ? "Retrying..." : "Game Found!\n\nLoading...");
        mWaitLabelRoutine.Cancel();
        mCheckForGameRoutine.Cancel();
    }

    /// <summary>
    /// Stops all three loops and hides the tips, so the error text and the OK button stay on
    /// screen.
    /// </summary>
    public void ShowError(string errorMsg)
    {
        mCheckForGameRoutine.Cancel();
        mWaitLabelRoutine.Cancel();
        mCycleTipsRoutine.Cancel();
        HideTips();
        SetWaitLabel(errorMsg);
        ShowOkButton();
    }

    public void OnApplicationPause(bool paused)
    {
        // A request in flight is dropped on pause; on resume a fresh one starts at once instead of
        // waiting for the next poll.
        mListRoutine = CancellableCoroutine.Cancel(mListRoutine);
        if (!paused)
        {
            RefreshList();
        }
    }

    public void BackButtonPressed()
    {
        if (leaveQueuePossible)
            ShowMessageBoxLeaveQueue();
        else
            ShowMessageBoxError();
    }

    public override void GoBack()
    {
        mListRoutine = CancellableCoroutine.Cancel(mListRoutine);
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);

        // Without a queue id the screen is replaced by the leagues screen; otherwise LeaveQueue
        // sends the request and ends on the leagues screen through its completion string.
        if (mQueueId == -1)
        {

            Bridge.navManager.PopAndPushScreen("LeaguesScreen", new Hashtable(), 1);
        }
        else
        {
            LeaveQueue();
        }

    }

    public void RefreshList()
    {
        mListRoutine = CancellableCoroutine.Start(mListRoutine, this, DoRefreshCall);
    }

    /// <summary>
    /// Turns a finished request into an Exceptional: a cancel error, the response text, or the
    /// stripped error text.
    /// </summary>
    private static Exceptional<string> GetRunText(WwwRun run)
    {
        if ( run.IsCanceled )
        {
            return Exceptional.Raise<string>("Cancelled");
        }
        return ( run.IsGood ) ? Exceptional.With(run.Text) : Exceptional.Raise<string>(WwwRun.StripError(run.Error));
    }

    /// <summary>
    /// Any exception from deserialization becomes the failure branch instead of propagating.
    /// </summary>
    private static Exceptional<ListActivityResult> ParseResult(string text)
    {
        return Exceptional.From<ListActivityResult>(() => JsonConvert.DeserializeObject<ListActivityResult>(text));
    }

    public IEnumerator DoRefreshCall(CancellableCoroutine r)
    {
        // Waits frame by frame until the OnlineInfoManager singleton exists before building the
        // request.
        while (OnlineInfoManager.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        var run = new WwwRun(listActivityCall.Generate(null, null));
        yield return StartCoroutine(listActivityCall.RunWww(run));

        // A cancel that arrives during the request drops the result unprocessed.
        if ( r.IsCancelled ) yield break;

        var runText = GetRunText(run);
        // Parsing into ListActivityResult only validates the body; the raw text is kept because
        // SetupGameList parses it again as a JObject.
        var result = runText.SelectMany(ParseResult, (text, parsed) => new
        {
            parsed,
            text,
        });

        result.MatchAction(m =>
        {
            SetupGameList(new GameList(JObject.Parse(m.text)));
        },
        ex =>
        {
            // Server Error
            string errorText = (run.Text != null && run.Text.Length >= 2 && run.Text.Substring(0, 2).ToLower() == "ex") ?
                run.TextOrError :
                "Servers are currently down. Don't worry, they'll be back up soon!";
            // A body starting with "ex" in any case is shown verbatim; any other failure shows the
            // generic message. Both paths record the exception in telemetry.
            ShowError(errorText);
            TelemetrySaver.SaveException(ex, "RaidWaitScreen.DoRefreshCall");
        });
    }

    void SetWaitLabel(string text)
    {
        waitLabel.text = text;
        waitLabel.enabled = true;
    }


    private void SetupGameList(GameList gameList)
    {
        QualeniaLogger.Log("FindQueue");
        mGameList = gameList;

        // Queue entries and non-queue league games are filtered separately; only the first of each
        // is looked at below.
        var queueGame = mGameList.GetList().Where(g => g.IsQueue);
        var loadGame = mGameList.GetList().Where(g => g.IsLeagueGame && !g.IsQueue);

        // A league game takes priority over the queue; the error appears only when neither id was
        // set or the server returned no queue entry.
        if (mQueueId == -1 && mLoadGameId == -1)
        {
            ShowError("Error Entering Queue");
        }
        else if (loadGame.FirstOrDefault() != null)
        {
            //want to start an existing game
            mLoadGameId = loadGame.First().GameId;
        }
        else if (queueGame.FirstOrDefault() == null)
        {
            //no game available - the server didn't return a queue game
            ShowError("No Game Found");
            // Clearing the id makes GoBack return to the leagues screen instead of sending a
            // leave-queue request.
            mQueueId = -1;
        }

        //If we just created a game, see if it's ready to play. Otherwise this call does nothing
        CheckForLoadedGameId();
    }


    public bool CheckForLoadedGameId()
    {
        // Only positive ids are searched, and the first match in the list starts the game and
        // returns true.
        if (mLoadGameId > 0)
        {
            for (int i = 0; i < mGameList.Count; i++)
            {
                if (mGameList[i].GameId == mLoadGameId)
                {
                    //start that game
                    ShowGameFound();
                    StartCoroutine(StartOnlineGame(mGameList[i]));
                    return true;
                }
            }
        }
        return false;
    }

    private string performStartGame(int gameId, bool replayAll, JObject encObj)
    {
        // Extracts the result message, AES-decrypts it with the network key salted by the game id,
        // then parses the moves. The returned string goes back to PerformNetworkScript:
        // "gameboard2" on success, or an "m:"-prefixed message.
        var result = NetworkHelpers.GetResultMessage(encObj.ToString())
            .SelectMany(enc => NetworkHelpers.DecryptAes(enc, SrConfig.networkKey.Salt(gameId)))
            .SelectMany(NetworkHelpers.ParseJson<SrNetworkListMovesFullReturn>);

        return result.Match<string>(r =>
        {
            try
            {
                // A failure while building the game item or the handler is reported as a version
                // mismatch.
                AppUi.SetStartup(new BattleboardOnlineHandler(new GameItem(r), r.moves, replayAll, startState));
                return "gameboard2";
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return "m:Incompatible game version";
            }
        }, ex =>
        {
            // The inner exception is logged for diagnosis while the outer message is shown to the
            // player.
            if ( ex.InnerException != null )
            {
                QualeniaLogger.LogException(ex.InnerException);
            }
            return "m:" + ex.Message;
        });
    }

    public IEnumerator LoadScenario(string scenarioUrl, int seed)
    {
        startState = new GameState();
        string xmlstring = null;
        if (xmlstring == null)
        {
            // On a download error the flag is set, the error is shown, and the coroutine stops
            // before any XML parsing.
            var w = new WWW(scenarioUrl);
            yield return w;
            if (w.error == null)
            {
                xmlstring = w.text;
            }
            else
            {
                loadScenarioFailed = true;
                ShowError(w.error);
                w.Dispose();
                yield break;
            }
            w.Dispose();
        }

        XmlDocument xmldoc = new XmlDocument();
        // A null resolver stops external references such as DTDs from being fetched while parsing.
        xmldoc.XmlResolver = null;
        try
        {
            xmldoc.LoadXml(xmlstring);
        }
        catch (Exception e)
        {
            QualeniaLogger.LogException(e);
            loadScenarioFailed = true;
            ShowError("Error loading scenario: " + e.Message);
            yield break;
        }


        try
        {
            // Seeding from the game's seed makes the generated state repeatable for that seed.
            startState.rand = new QualeniaRandom(seed);

            startState.mCampaignSetting = new CampaignSetter();
            startState.IsScenario = true;

            GameStateInitializer.SetupRules(startState, xmldoc);

            // The first player element fills both player slots, so both start from the same setup.
            var playerElement = xmldoc.DocumentElement.GetElements("player").FirstOrDefault();
            if (playerElement != null)
            {
                for (int i = 0; i < 2; i++)
                {
                    startState.players[i] = startState.parseRaidPlayer(playerElement);
                }
            }

            // Each paragraph is appended with a trailing newline, so paragraphs "A" and "B" give
            // "A\nB\n".
            startState.LevelStr = string.Empty;
            foreach (XmlNode node in xmldoc.SelectNodes("scenario/ingametext/p"))
            {
                startState.LevelStr += node.InnerText + "\n";
            }
        }
        catch (Exception e)
        {
            QualeniaLogger.LogException(e);
            loadScenarioFailed = true;
            ShowError("Error loading scenario: " + e.Message);
        }
    }



    public IEnumerator StartOnlineGame(MenuGameItem onlineGameItem, bool replayAll = false)
    {
        var getParams = new Dictionary<string, string>();
        getParams.Add("GameId", onlineGameItem.GameId.ToString());
        WwwRun wwwRun = new WwwRun(gameMovesCall.Generate(getParams, null));
        yield return gameMovesCall.RunWww(wwwRun);

        string errorMessage = "Error loading scenario: ";
        // Unparseable JSON sets the failure flag and shows the raw response text.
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
                ShowError(errorMessage + wwwRun.Text);
            }

            if (jData != null && jData["result"] != null)
            {
                // The scenario loads only when the moves decode and carry a non-empty scenario
                // url.
                if (jData["result"].ToString().ToLower() == "ok")
                {
                    Option<SrNetworkListMovesFullReturn> maybeMoves = Option<SrNetworkListMovesFullReturn>.None;
                    try
                    {
                        var result = NetworkHelpers.GetResultMessage(jData.ToString())
                            .SelectMany(enc => NetworkHelpers.DecryptAes(enc, SrConfig.networkKey.Salt(onlineGameItem.GameId)))
                            .SelectMany(NetworkHelpers.ParseJson<SrNetworkListMovesFullReturn>);
           
                        maybeMoves = result.ToOption();
                    }
                    catch ( Exception ex )
                    {
                        errorMessage = ex.Message;
                        QualeniaLogger.LogException(ex);
                        loadScenarioFailed = true;
                        ShowError(errorMessage);
                    }
                    if (maybeMoves.IsSome && !string.IsNullOrEmpty(maybeMoves.Value.scenariourl))
                    {
                        yield return LoadScenario(maybeMoves.Value.scenariourl, new GameItem(maybeMoves.Value).Seed);
                    }
                }

                // A server "err" result appends the server's message to the error prefix.
                if (jData["result"].ToString().ToLower() == "err")
                {
                    errorMessage += jData["message"].ToString();
                    loadScenarioFailed = true;
                    ShowError(errorMessage);
                }
            }
        }

        if (loadScenarioFailed)
        {
            // The current label text, normally the earlier error message, is appended to the
            // failure notice.
            ShowError("Error: Failed to load Arena Scenario file\n" + waitLabel.text);
        }
        else
        {
            // The same finished request and call go to PerformNetworkScript, whose completion runs
            // performStartGame with this game's id and replay flag.
            PerformNetworkScript.Init(
                "Load Game",
                "Loading Game...",
                wwwRun,
                gameMovesCall,
                (script, jdataencrypted) => performStartGame(onlineGameItem.GameId, replayAll, jdataencrypted),
                true);

            SoundEffectsController.Instance.PlayEffect(SoundEffectName.ElevatorDing);
            //go to gameboard if it loaded properly.
            PopAndPush("PerformNetworkScreen");
        }
        yield break;


    }

    public void LeaveQueue()
    {
        // Posts the current queue id as a form field; even -1 is sent if no queue is set.
        WWWForm f = new WWWForm();
        f.AddField("queueid", mQueueId.ToString());
        var run = new WwwRun(leaveQueueCall.Generate(f.data, null));
        // The completion ignores the response and returns "p:LeaguesScreen"; the network screen is
        // pushed over this one rather than replacing it.
        PerformNetworkScript.Init(
            "Cancel Search",
            "Leaving queue...",
            run,
            leaveQueueCall,
            (script, json) => "p:LeaguesScreen",
            true);
        LoadMenu("PerformNetworkScreen");

    }

    public void ShowMessageBoxError()
    {
        messageBoxError.SetActive(true);
    }

    public void ShowMessageBoxLeaveQueue()
    {
        messageBoxLeaveQueue.SetActive(true);
    }

    public void CloseMessageBox()
    {
        // Closes both boxes, whichever one is open.
        messageBoxError.SetActive(false);
        messageBoxLeaveQueue.SetActive(false);
    }
}
