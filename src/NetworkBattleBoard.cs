using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using com.belvaro;
using com.belvaro.rtnetwork;

/// <summary>
/// The online side of the board (one per board scene): the game being played, its moves going
/// out (networkManager) and coming in (receiver, the game's websocket), the chess clocks, and the
/// leave and next-game buttons.
///
/// Websocket messages are JSON objects. One with "movedata" is a stored move (SrNetworkMoveInfo):
/// it is played when its moveorder is the next one, skipped when already known (an echo), and a
/// gap reloads the game. "player1secondsleft"/"player2secondsleft" set the clocks.
/// </summary>
public class NetworkBattleBoard : MonoBehaviour
{
    private static QualeniaLog mLog = QualeniaLogger.GetLog("NetworkBattleBoard");

    public static NetworkBattleBoard Instance;

    public SrNetworkManager networkManager;
    public SrReceiver receiver;
    public RealtimeTimerManager Timer;
    public GameObject leaveButton;
    public GameObject nextGameButton;

    /// <summary>
    /// The game is watched again (the lobby's Replay or ReplayAll of an ended game), not played.
    /// </summary>
    public bool ReplayMode;

    private GameItem mGameItem;
    private Action<GameMove> mOnRemoteMove;

    public GameItem GameItem
    {
        get { return mGameItem; }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (receiver != null)
        {
            receiver.Disconnect();
        }
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public int GetGameId()
    {
        return mGameItem != null ? mGameItem.GameId : -1;
    }

    public void Setup(GameItem item, Action<GameMove> onRemoteMove)
    {
        mGameItem = item;
        mOnRemoteMove = onRemoteMove;
        networkManager.Setup(item.GameId, item.RowVersion, item.LastMoveOrder);
        networkManager.onFatalError = reason =>
        {
            var console = FindObjectOfType<AppUiConsole>();
            if (console != null)
            {
                console.Error();
            }
        };
        if (nextGameButton != null)
        {
            nextGameButton.SetActive(false);
        }
    }

    public void StartNetwork()
    {
        if (mGameItem == null || string.IsNullOrEmpty(mGameItem.WebsocketGameUrl) || mGameItem.IsEnded)
        {
            return;
        }
        receiver.Connect(mGameItem.WebsocketGameUrl, OnSocketMessage);
    }

    public void SendMove(GameMove move, SrSendLogData log)
    {
        mLog.Log("send " + move.GetType().Name);
        networkManager.SendMove(move, log);
        if (move is EndTurnMove && IsClockGame)
        {
            Timer.SetTimer(Timer.PlayerTimer.mDisplaySecs, Timer.OpponentTimer.mDisplaySecs, false);
        }
    }

    bool IsClockGame
    {
        get { return mGameItem != null && mGameItem.TurnTime == OnlineGameTurnTime.None && Timer != null; }
    }

    void OnSocketMessage(string message)
    {
        JObject o;
        try
        {
            o = JObject.Parse(message);
        }
        catch (Exception e)
        {
            mLog.LogWarning("not a game message: " + message + " (" + e.Message + ")");
            return;
        }

        if (o["movedata"] != null)
        {
            SrNetworkMoveInfo info;
            try
            {
                info = o.ToObject<SrNetworkMoveInfo>();
            }
            catch (Exception e)
            {
                mLog.LogError("bad move from server: " + e.Message);
                return;
            }
            if (info.moveorder <= networkManager.lastMoveOrder)
            {
                return;
            }
            if (info.moveorder > networkManager.lastMoveOrder + 1)
            {
                mLog.LogWarning("missed moves before " + info.moveorder + "; reloading game " + GetGameId());
                AppUi.Instance.GoNextGame(GetGameId());
                return;
            }
            networkManager.NoteRemoteMove(info.moveorder, info.rowversion);
            mOnRemoteMove(info.movedata);
            if (info.movedata is EndTurnMove && IsClockGame)
            {
                Timer.SetTimer(Timer.PlayerTimer.mDisplaySecs, Timer.OpponentTimer.mDisplaySecs, true);
            }
        }

        if (o["player1secondsleft"] != null && o["player2secondsleft"] != null && IsClockGame)
        {
            bool localIsPlayer1 = mGameItem.p1 == OnlineInfoManager.Instance.PlayerName;
            int mine = (int)o[localIsPlayer1 ? "player1secondsleft" : "player2secondsleft"];
            int theirs = (int)o[localIsPlayer1 ? "player2secondsleft" : "player1secondsleft"];
            Timer.SetTimer(mine, theirs, Timer.PlayerTimer.gameObject.activeSelf);
        }
    }

    public void SetTimer(int playerSecs, int oppSecs, bool localTurn)
    {
        Timer.gameObject.SetActive(true);
        Timer.SetTimer(playerSecs, oppSecs, localTurn);
    }

    public void AddTimer(int secs, bool localTurn)
    {
        if (IsClockGame)
        {
            Timer.AddTimer(secs, localTurn);
        }
    }

    /// <summary>
    /// Offers (or stops offering) to go on to the next game that waits for me.
    /// </summary>
    public void HandleNextGame(bool offer)
    {
        if (nextGameButton != null)
        {
            nextGameButton.SetActive(offer);
        }
    }

    /// <summary>
    /// The next-game button: once every move has reached the server, back to the lobby, which
    /// opens the next game where it is my turn.
    /// </summary>
    public void GoNextGame()
    {
        StartCoroutine(DoGoNextGame());
    }

    IEnumerator DoGoNextGame()
    {
        yield return networkManager.WaitForAllSent();
        AppUi.Instance.GoNextGame();
    }
}
