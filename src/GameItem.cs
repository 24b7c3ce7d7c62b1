/*
 * Models one online game as a game list shows it, built from the server's full game return. Status
 * holds the server's end reason string, and the state checks read it; those checks feed IsMyTurn,
 * IsWinner and Subtitle. Most viewer-relative properties compare p1 with
 * OnlineInfoManager.Instance.PlayerName, so the same record reports "my" and "opponent" values
 * according to who is signed in.
 */
using System;
using UnityEngine;
using com.belvaro;

public class GameItem
{
	public int GameId;
	public string Status;
	public string p1;
	public string p2;
	public int p1auth;
	public int p2auth;
	public string p1avatar;
	public string p2avatar;
	public int GameTurn;
	public int lastTimeAgo;
	public int CurrentPlayer;
	public int WinPlayerIdx;
	public string WinReason;
	public bool IsTournament;
	public bool IsRaidGame;
	public string RowVersion;
	public int Seed;
	public int LastMoveOrder;
	public int PlayerTimerValue;
	public int OppTimerValue;

	public SpecialEffect[] p1cosmetics;
	public SpecialEffect[] p2cosmetics;

	public SrGameSourceEnum Source;

	public SelectedExpansions AvailableExpansions;
	public SelectedExpansions Expansions;
	public OnlineGameTurnTime TurnTime;

	public GameItem() {}

    public GameItem(SrNetworkListMovesFullReturn r)
    {
        SrNetworkFullGame g = r.game;

        GameId = g.gameid;
        // Seconds since the last turn, measured against the local clock. LastTime formats this
        // value.
        lastTimeAgo = (int)(DateTime.Now - g.lastturntime).TotalSeconds;
        RowVersion = r.rowversion;
        p1 = g.player1name;
        p2 = g.player2name;
        Seed = g.gameseed;
        LastMoveOrder = g.lastmoveorder;
        CurrentPlayer = g.currentplayeridx;
        WinPlayerIdx = g.winneridx;
        Status = g.endreason;
        IsRaidGame = g.isleaguegame;
		// Only async timing maps to a Long turn time; every other timing value becomes None.
		TurnTime = g.timing == SrNetworkTimingEnum.async ? OnlineGameTurnTime.Long : OnlineGameTurnTime.None;
		// The two timers are swapped so that PlayerTimerValue always belongs to the signed-in
		// player. Each is -1 when the server sent no value.
		PlayerTimerValue = p1 == OnlineInfoManager.Instance.PlayerName ? g.player1secondsleft : g.player2secondsleft;
		OppTimerValue = p1 == OnlineInfoManager.Instance.PlayerName ? g.player2secondsleft : g.player1secondsleft;

        // A null avatar falls back to a fixed default for each seat.
        p1avatar = g.player1avatar ?? "Scout";
		p2avatar = g.player2avatar ?? "Viper";
		p1cosmetics = g.player1cosmetics;
		p2cosmetics = g.player2cosmetics;

		p1auth = g.clientdata.p1auth;
		p2auth = g.clientdata.p2auth;

        Expansions = new SelectedExpansions(g.mmdata.expansions);
        Source = g.source;

		// The secondary token is URL-escaped and appended as "&token=", so websocketgameurl must
		// already carry a query string.
		WebsocketGameUrl = r.websocketgameurl + "&token=" + Uri.EscapeDataString(OnlineInfoManager.Instance.SecondaryToken);
        ScenarioUrl = r.scenariourl;
    }

	public bool IsWaitJoin { get { return Status == "waitjoin"; } }
	public bool IsWaitStart { get { return Status == "waitstart"; } }
	public bool IsInProgress { get { return Status == "progress"; } }
	/// <summary>
	/// Ended is defined by exclusion. Any Status outside the five known waiting, playing and
	/// challenge values counts as ended, including unknown strings.
	/// </summary>
	public bool IsEnded { get { return !IsInProgress && !IsWaitStart && !IsWaitJoin && !IsChallenge && !IsChallengeRejected; } }
	public bool IsChallenge { get { return Status == "challenge"; } }
	public bool IsChallengeRejected { get { return Status == "challenge_rejected"; } }

	public OnlineGameInfo OnlineInfo { get { return new OnlineGameInfo(GameId, TurnTime, OnlineInfoManager.Instance.PlayerName, Expansions); } }
	public string otherPlayer { get { return p1 == OnlineInfoManager.Instance.PlayerName ? p2 : p1; } }

	public int MyAuth { get {return p1 == OnlineInfoManager.Instance.PlayerName ? p1auth : p2auth;} }
	public int OppAuth { get {return p1 == OnlineInfoManager.Instance.PlayerName ? p2auth : p1auth;} }

	public bool IsMyTurn { get
	{
		if (!IsInProgress && !IsWaitStart)
			return false;
		// Index 1 means p1; any other index selects p2.
		string current = CurrentPlayer == 1 ? p1 : p2;

		return current == OnlineInfoManager.Instance.PlayerName;
	} }

	public bool IsWinner { get
	{
		if (!IsEnded)
			return false;
		// Index 1 means p1; any other index selects p2, as in IsMyTurn.
		string winner = WinPlayerIdx == 1 ? p1 : p2;

		return winner == OnlineInfoManager.Instance.PlayerName;
	} }

	public string LastTime
	{
		get
		{
			// Integer division truncates. For example, 3700 seconds is not under 3600, so it
			// returns "1h", and 59 seconds returns "59s".
			if (lastTimeAgo < 60)
				return String.Format("{0}s", lastTimeAgo);
			if (lastTimeAgo < (60 * 60))
				return String.Format("{0}m", lastTimeAgo / 60);
			if (lastTimeAgo < (60 * 60 * 24))
				return String.Format("{0}h", lastTimeAgo / 60 / 60);
			return String.Format("{0}d", lastTimeAgo / 60 / 60 / 24);
		}
	}

	/// <summary>
	/// The challenger is p1, the seat that issued the challenge.
	/// </summary>
	public bool IsChallenger { get { return IsChallenge && OnlineInfoManager.Instance.PlayerName == p1; } }

	public string Subtitle
	{
		get
		{
			// The order matters because IsEnded excludes the earlier states. A WinReason outside
			// the three known values falls through to "Game ended".
			if (IsWaitJoin)
				return "Waiting for Joiner";
			if (IsChallenge)
				return IsChallenger ? "Challenge" : "You have been challenged";
            if (IsChallengeRejected)
                return "Challenge Rejected";
			if (IsEnded)
			{
				if (WinReason == "defeat")
					return IsWinner ? "You defeated your opponent" : "You were defeated";
				if (WinReason == "timeout")
					return IsWinner ? "Your opponent timed out" : "You timed out";
				if (WinReason == "concede")
					return IsWinner ? "Your opponent conceded" : "You conceded";
				return "Game ended";
			}
			return IsMyTurn ? "My Turn" : otherPlayer + "'s Turn";
		}
	}

	public string WebsocketGameUrl { get; set; }
	public string ScenarioUrl { get; set; }
}
