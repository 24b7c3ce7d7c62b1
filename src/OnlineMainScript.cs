/*
 * Drives the online lobby screen. On Start it reads the arguments left by InitNextGame or
 * InitLoadGame and fetches the player's activity list in a cancellable coroutine. It parses that
 * JSON, updates the shared OnlineInfoManager profile and shows one page of games in the rows, or
 * jumps straight into a game if a one-shot flag matches. Opening a game, cancelling, leaving a
 * queue or adding a favourite each sets up PerformNetworkScript with a WWW run and a result
 * callback, then loads PerformNetworkScreen. The plain classes below mirror the activity response,
 * and RaidRadarObserver flashes the raid radar on each pushed string.
 */
using UnityEngine;
using System.Collections;
using System;
using RTNetworkSR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUALENIANetwork;
using TMPro;
using qualenia.Functional;
using UniRx;
using DG.Tweening;

using fastJSON;

using System.Collections.Generic;
using com.belvaro;
using com.belvaro.rtnetwork;
using System.Linq;

public class OnlineMainScript : StartMenuScreen
{
    public GuiLabel headerLabel;
    public GuiLabel waitLabel;
    public GameObject nextBtn;
    public GameObject prevBtn;
    public GuiButton profileBtn;

    // WWW handling
    int mScrollIdx;
    public WwwCall listGamesCall;
    public WwwCall listActivityCall;
    public WwwCall gameMovesCall;
    public WwwCall cancelChallengeCall;
    public WwwCall leaveQueueCall;
    CancellableCoroutine mListRoutine;

    public void Start()
    {
        base.Start();

        // The handlers are captured and the field is reset to an empty delegate before they are
        // invoked, so each registered action runs once. Anything registered while they run waits
        // for the next Start.
        if (registerOnStart != null) { var handlers = registerOnStart; registerOnStart = delegate { }; handlers(); }

        // can either go into "next game" mode or "load game" (replay) mode.
        var init = InitArgs.Get(typeof(OnlineMainScript), true, new Hashtable()
        {
            { "nextGameMode", false }
            // can use this to force a specific game (e.g., after retrying a move or game that failed while loading due to network failure)
            , { "loadGameId", -1 }
        });
        // When nothing was set, nextGameMode is false and loadGameId is -1, so the screen only
        // lists games and starts none.
        mNextGameMode = Convert.ToBoolean(init["nextGameMode"]);
        mLoadGameId = Convert.ToInt32(init["loadGameId"]);

        RefreshList();
    }
    /// <summary>
    /// Static, so it is shared by every instance and can be filled before the screen exists; Start
    /// consumes it.
    /// </summary>
    public static System.Action registerOnStart = delegate {  };
    /// <summary>
    /// Sets the arguments that the next Start reads; next-game mode opens the first listed game
    /// whose IsMyTurn is true.
    /// </summary>
    public static void InitNextGame()
    {
        InitArgs.Set(typeof(OnlineMainScript),
            new Hashtable(){ {"nextGameMode", true}, {"loadGameId", -1}});
    }

    /// <summary>
    /// A gid above zero makes SetupGameList open that game if it appears in the fetched list;
    /// otherwise the id is dropped.
    /// </summary>
    public static void InitLoadGame(int gid)
    {
        InitArgs.Set(typeof(OnlineMainScript),
            new Hashtable(){ {"nextGameMode", false}, {"loadGameId", gid}});
    }

    bool mNextGameMode;
    int mLoadGameId;

    /// <summary>
    /// Any in-flight refresh is cancelled on both pause and resume, and only resume starts a new
    /// one, so a request begun before the pause never reports back.
    /// </summary>
    public  void OnApplicationPause( bool paused )
    {
        mListRoutine = CancellableCoroutine.Cancel( mListRoutine );
        if( !paused )
        {
            RefreshList();
        }
    }

    public override void GoBack()
    {
        // Cancelling first means a late response stops at the IsCancelled check in DoRefreshCall
        // instead of touching this screen after it is popped.
        mListRoutine = CancellableCoroutine.Cancel( mListRoutine );

        com.belvaro.SoundEffectsController.Instance.PlayEffect ( com.belvaro.SoundEffectName.Click );
        Bridge.navManager.PopScreen();
    }

    public void RefreshList()
    {
        // Clears the rows and paging buttons before the request, so old entries can't be tapped
        // while the list reloads.
        SetWaitLabel("Refreshing...");

        // The handle is kept so OnApplicationPause and GoBack can cancel this refresh.
        mListRoutine = CancellableCoroutine.Start( mListRoutine, this, ( routine )=>DoRefreshCall(routine) );
    }

    GameList mGameList = new GameList();
    
    /// <summary>
    /// Folds a finished run into one Exceptional: cancelled gives the error "Cancelled", a failed
    /// run gives the stripped error text, and only a good run yields the body.
    /// </summary>
    static Exceptional<string> GetRunText( WwwRun run )
    {
        if( run.IsCanceled )
            return Exceptional.Raise<string>("Cancelled");
        else if( !run.IsGood )
            return Exceptional.Raise<string>( WwwRun.StripError( run.Error ) );
        else
            return Exceptional.With( run.Text );
    }

    static Exceptional<ListActivityResult> ParseResult( string text )
    {
        // Properties marked Required.Always make Newtonsoft throw when result or acceptedterms is
        // missing from the JSON.
        return Exceptional.From( ()=>JsonConvert.DeserializeObject<ListActivityResult>(text) );
    }
    
    public IEnumerator DoRefreshCall( CancellableCoroutine r )
    {
        // The success branch writes to OnlineInfoManager.Instance, so this polls once per frame
        // until it exists.
        while( OnlineInfoManager.Instance == null )
        {
            yield return new WaitForEndOfFrame();
        }

        WwwRun run = new WwwRun( listActivityCall.Generate() );
        yield return StartCoroutine( listActivityCall.RunWww(run) );
        // Stops here if GoBack or a pause cancelled the routine while the request ran.
        if( r.IsCancelled ) yield break;

        Exceptional<string> getText = GetRunText( run );
        // Parsing runs only if text was obtained, and both the typed result and the raw text are
        // kept, because the game list is built from the raw text.
        var result = getText.SelectMany( ParseResult, (text,parsed)=>new ru<ListActivityResult,string>(parsed, text) );
        // On failure the label shows run.TextOrError when the body starts with "ex" in any case
        // (e.g. "EXPIRED"), and otherwise a generic servers-down message.
        result.MatchAction( 
            m=>{
                ListActivityResult parsedValue = m.parsed; 
                if(parsedValue.acceptedterms == false){ 
                    // A player who has not accepted the terms gets TermsOfServiceScreen instead of
                    // the game list.
                    PopAndPush( "TermsOfServiceScreen" );
                }else{ 
                    // The avatar is written both to the observable value and to the profile
                    // object.
                    OnlineInfoManager.Instance.PlayerAvatar.Value = parsedValue.avatar;

                    OnlineInfoManager.Instance.PlayerProfile.avatar = parsedValue.avatar;
                    OnlineInfoManager.Instance.PlayerProfile.level = parsedValue.level;
                    OnlineInfoManager.Instance.PlayerProfile.currentStars = parsedValue.rankstars;
                    OnlineInfoManager.Instance.PlayerProfile.totalStars = parsedValue.ranktotalstars;

                    SetupGameList( new GameList(JObject.Parse(m.text)) );
                }
            }, 
            (ex) =>{
                //Show simplified message
                SetWaitLabel( ( run.Text != null && run.Text.Length >= 2 && run.Text.Substring( 0, 2 ).ToLower() == "ex")? run.TextOrError : "Servers are currently down. Don't worry, they'll be back up soon!");

                // The exception is recorded under this method's name whichever message was shown.
                TelemetrySaver.SaveException(ex, "OnlineMainScript.DoRefreshCall");
            } 
        );
    }

    /// <summary>
    /// Also clears every row's game and hides both paging buttons, so no stale entry stays
    /// selectable under a message.
    /// </summary>
    void SetWaitLabel(string text)
    {
        waitLabel.text = text;
        waitLabel.enabled = true;
        foreach(var row in rows) { row.gameItem = null; }

        nextBtn.SetActive(false);
        prevBtn.SetActive(false);
    }

    /// <summary>
    /// Serves both for fresh data and for paging. The two auto-start checks clear their flags, so a
    /// later scroll never launches a game again.
    /// </summary>
    void SetupGameList(GameList l)
    {
        QualeniaLogger.Log("SetupGameList");

        mGameList = l;

        if(mNextGameMode)
        {
            // Cleared before the search, so next-game mode ends even when no game is waiting on
            // the player.
            mNextGameMode = false;
            for(int i=0; i<mGameList.Count; i++)
            {
                if(mGameList[i].IsMyTurn) {
                    // play it
                    StartOnlineGame( mGameList[i] );
                    return;
                }
            }
        }

        // may have passed in a gameId to load
        if(mLoadGameId > 0) {
            for(int i=0; i<mGameList.Count; i++)
            {
                if(mGameList[i].GameId == mLoadGameId) {
                    // Cleared before starting, so coming back to this screen does not reopen the
                    // same game.
                    mLoadGameId = -1;
                    StartOnlineGame( mGameList[i] );
                    return;
                }
            }
            // if we get here, the game may have been deleted while we were replaying it, etc.  we just ignore
            mLoadGameId = -1;
        }

        // Reached only when no game was auto-started.
        waitLabel.enabled = false;

        for(int i=0; i<rows.Length; i++)
        {
            // Rows show a window from mScrollIdx on; with 3 rows, mScrollIdx 3 and 7 games, the
            // rows hold items 3, 4 and 5.
            int nextIdx = i + mScrollIdx;
            rows[i].gameItem = nextIdx>=mGameList.Count? null: mGameList[nextIdx];
        }

        if (OnlineInfoManager.Instance.PlayerProfile != null)
        {
            // The profile may still be null, and then only the player name is shown.
            profileBtn.text = $"<i>{OnlineInfoManager.Instance.PlayerName}</i>\nLEVEL {OnlineInfoManager.Instance.PlayerProfile.level}     {OnlineInfoManager.Instance.PlayerProfile.currentStars} / {OnlineInfoManager.Instance.PlayerProfile.totalStars} WINS";
        }
        else
        {
            profileBtn.text = $"<i>{OnlineInfoManager.Instance.PlayerName}</i>";
        }
        // In the same example, 3+3 < 7 shows Next and 3 > 0 shows Prev; at mScrollIdx 6, 9 < 7
        // fails and Next hides.
        nextBtn.SetActive( mScrollIdx + rows.Length < mGameList.Count );
        prevBtn.SetActive(mScrollIdx > 0);
		// The new-game button flashes only when the list is empty.
		flashNewGameBtn.enabled = mGameList.Count == 0;
    }

    public LobbyButton[] rows;
    public FlashingGuiElementScript flashNewGameBtn;

    /// <summary>
    /// mScrollIdx is not clamped here; these run from buttons that SetupGameList shows only when
    /// another page exists in that direction.
    /// </summary>
    public void ScrollNext()
    {
        mScrollIdx += rows.Length;
        SetupGameList( mGameList );
    }
    public void ScrollPrev()
    {
        mScrollIdx -= rows.Length;
        SetupGameList( mGameList );
    }

    public void StartGame()
    {
        LoadMenu("OnlineStartGameMenuUI");
    }

    public void ChangePassword()
    {
        LoadMenu( "OnlineChangePasswordScreen" );
    }

    /// <summary>
    /// Extracts the result message, AES-decrypts it with the network key salted by gameId and
    /// parses it as a full move list. On success it installs a battleboard handler and names
    /// "gameboard2". If building the handler throws, it returns "m:Incompatible game version". Any
    /// earlier failure returns "m:" plus its message, with the inner exception logged.
    /// </summary>
    string performStartGame(int gameId, bool replayAll, JObject encObj)
    {
        return encObj.ToString().GetResultMessage().SelectMany(enc => enc.DecryptAes(SrConfig.networkKey.Salt(gameId))).SelectMany<SrNetworkListMovesFullReturn>(NetworkHelpers.ParseJson<SrNetworkListMovesFullReturn>)
            .Match(r =>
            {
                try
                {
                    AppUi.SetStartup(new BattleboardOnlineHandler(new GameItem(r), r.moves, replayAll, null));
                    return "gameboard2";
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return "m:Incompatible game version";
                }
            },
             ex =>
             {
                var inner = ex.InnerException;
                if (inner != null) QualeniaLogger.LogException(inner);
                return "m:"+ex.Message;
             });
    }

    /// <summary>
    /// PerformNetworkScript must be set up before PerformNetworkScreen loads. Its callback receives
    /// the encrypted JSON and captures the game id and replay flag for decryption and replay.
    /// </summary>
    public void StartOnlineGame(MenuGameItem onlineGameItem, bool replayAll = false)
    {
        var postargs = new Dictionary<string, string>()
            { { "GameId", onlineGameItem.GameId.ToString() } };
        var run = new WwwRun(gameMovesCall.Generate(postargs));

        PerformNetworkScript.Init("Load Game",
                "Loading Game...",
                run,
                gameMovesCall,
                (script, jdataencrypted) => performStartGame(onlineGameItem.GameId, replayAll, jdataencrypted), true);

        LoadMenu("PerformNetworkScreen");
    }

    /// <summary>
    /// Set only by PromptEndedGame and read by the replay, rechallenge and add-favourite actions,
    /// which all act on the last prompted game.
    /// </summary>
    MenuGameItem mEndedGameItem;
    public void PromptEndedGame( MenuGameItem it )
    {
        mEndedGameItem = it;
        PromptEndedGameMsgBox.SetActive( true );
        PromptEndedGameLabel.text = "Your game with <color=#B0B6FF>"+it.otherPlayer+"</color> has ended.";
    }

    public void GoChallengeScreen(MenuGameItem it)
    {
        // The chosen game travels to the next screen through InitArgs, the same way this screen
        // receives its own arguments.
        InitArgs.Set( typeof(OnlineAcceptChallengeScreenUI), new Hashtable{ {"game", it }});
        LoadMenu("OnlineAcceptChallengeScreenUI"); 
    }

    public GameObject PromptEndedGameMsgBox;
    public GuiLabel PromptEndedGameLabel;

    public void EndedGame_Replay()
    {
        StartOnlineGame(mEndedGameItem);
    }

    public void EndedGame_ReplayAll()
    {
        StartOnlineGame(mEndedGameItem, true);
    }

    public void EndedGame_Rechallenge()
    {
        OnlineStartChallengeScreenUI.SetChallenged(mEndedGameItem.otherPlayer);
        LoadMenu("OnlineStartChallengeScreenUI");
    }

    public void EndedGame_Close()
    {
        PromptEndedGameMsgBox.SetActive( false );
    }

    public void Open_Leaderboard()
    {
        LoadMenu("LeaderboardScreenUxml");
    }

    public void Open_Leagues()
    {
        // Steam builds go through SteamLoginScreen with authenticateOnly set and LeaguesScreen
        // named as the screen to push next.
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

    public GameObject CancelPopupMsgBox;
    public GuiLabel CancelPopupLabel;
    public GuiButton CancelButton;
    public GuiLabel CancelButtonLabel;
    public WwwCall addFriendCall;

    MenuGameItem cancelPopupItem;
    /// <summary>
    /// One popup serves both cases. The button's targetMessage names either CancelChallenge or
    /// LeaveQueue below, and cancelPopupItem records which entry they act on.
    /// </summary>
    public void ShowCancelPopup( MenuGameItem it, bool isChallenge )
    {
        cancelPopupItem = it;
        CancelPopupMsgBox.SetActive( true );
        CancelPopupLabel.text = isChallenge? "This challenge has not yet started." : "Still searching for opponent.";
        CancelButtonLabel.text = isChallenge? "Challenge" : "Search";
        CancelButton.targetMessage = isChallenge? "CancelChallenge" : "LeaveQueue";
    }


    public void CancelPopupClose()
    {
        CancelPopupMsgBox.SetActive( false );
    }

    public void LeaveQueue()
    {
        WWWForm data = new WWWForm();
        // A queue entry is identified by QueueId, while CancelChallenge sends GameId as the
        // challenge id.
        data.AddField( "queueid", cancelPopupItem.QueueId.ToString() );

        WwwRun subrun = new WwwRun( leaveQueueCall.Generate( data.data ) );
        // The callback returns "b:1" whatever the response body holds; the result comes only from
        // the run itself.
        PerformNetworkScript.Init( "Cancel Search", 
                                    "Leaving queue...",
                 subrun, leaveQueueCall, (script,json)=>"b:1", true );


        LoadMenu( "PerformNetworkScreen" );
    }

    public void CancelChallenge()
    {
        WWWForm data = new WWWForm();
        data.AddField( "challengeid", cancelPopupItem.GameId.ToString() );

        WwwRun subrun = new WwwRun( cancelChallengeCall.Generate( data.data ) );
        PerformNetworkScript.Init( "Cancel Challenge", 
                                    "Canceling challenge...",
                 subrun, cancelChallengeCall, (script,json)=>"b:1", true );

        LoadMenu( "PerformNetworkScreen" );
    }

    public void AddFriend()
    {
        // Uses the ended-game item, so this applies to the opponent shown in the last ended-game
        // prompt.
        string friend = mEndedGameItem.otherPlayer;
        WWWForm data = new WWWForm();
        data.AddField( "friendname", friend );

        WwwRun subrun = new WwwRun( addFriendCall.Generate( data.data ) );
        PerformNetworkScript.Init( "Add Favorite", 
                            "Adding "+friend+" to Favorites",
                 subrun, addFriendCall, (script,json)=>"b:1", true );
        LoadMenu( "PerformNetworkScreen" );
    }
}

/// <summary>
/// Lowercase property names match the activity response's JSON keys.
/// </summary>
public class ListActivityQueue
{        
    public int queueid { get; set; }
    public ListActivityTiming timing { get; set; }
    public string mmdata { get; set; }
}

public class ListActivityChallenge
{        
    public int challengeid { get; set; }
    public string challengername { get; set; }
    public string opponentname { get; set; }
    public string mmdata { get; set; }
    public ListActivityChallengeStatus status { get; set; }
}

public class ListActivityGame
{     
    public int gameid { get; set; }
    public ListActivityTiming timing { get; set; }
    public string opponentname { get; set; }
    public string mmdata { get; set; }
    public string clientdata { get; set; }
    public ListActivityEndReason endreason { get; set; }
    public bool won { get; set; }
    public bool actionneeded { get; set; }
}

/// <summary>
/// Only result and acceptedterms are required; a missing avatar stays null and a missing number
/// stays 0.
/// </summary>
public class ListActivityResult
{
    [JsonProperty(Required = Required.Always)]
    public string result { get; set; }

    [JsonProperty(Required = Required.Always)]
    public bool acceptedterms { get; set; }

    public string avatar { get; set; }
    public int rankstars { get; set; }
    public int ranktotalstars { get; set; }
    public int arenatrophystars { get; set; }
    public int level { get; set; }
}

/// <summary>
/// Each OnNext flashes the radar whatever the string holds. Errors are logged and completion does
/// nothing.
/// </summary>
public class RaidRadarObserver : UniRx.IObserver<string>
{
    private OnlineMainScriptUI onlineMainMenu;
    public RaidRadarObserver(OnlineMainScriptUI menu)
    {
        onlineMainMenu = menu;
    }

    public void OnCompleted()
    {
    }

    public void OnError(Exception e)
    {
        QualeniaLogger.LogException(e);
    }

    public void OnNext(string s)
    {
        onlineMainMenu.FlashRaidRadar();
    }
}
