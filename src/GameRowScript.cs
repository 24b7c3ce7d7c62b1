/*
 * Drives one row of the online games list. Setting gameItem turns the game's state into two text
 * lines and an optional button caption, and Setup shows them, hiding the row when all three are
 * null. The button's PerformGo hands the stored item to ExecGameItem, which starts a new game,
 * opens the challenge answer screen, or fetches and loads a game. Fetching goes through
 * PerformNetworkScript, whose callback builds the game and returns the level to go to.
 */
using UnityEngine;

public class GameRowScript : MonoBehaviour
{
	public StartMenuScreen screen;

	public GuiImage bkgImage;
	public GuiLabel text1;
	public GuiLabel text2;
	public GuiButton goBtn;

	private GameItem mIt;
	
	/// <summary>
	/// The state checks run in order, so an item with several flags takes the first match; the
	/// button shows only on your turn, on ended games not won by timeout (as Watch), and on
	/// challenges you did not send.
	/// </summary>
	public GameItem gameItem {
		set
		{
			mIt = value;
			var it = value;
			if (it == null)
			{
				Setup(null, null, null);
			}
			else if (it.IsWaitJoin)
			{
				Setup("Game Started", it.Subtitle, null);
			}
			else if (it.IsWaitStart || it.IsInProgress || it.IsEnded)
			{
				string line1 = string.Format("{0}({1}) v {2}({3})", it.p1, it.p1auth, it.p2, it.p2auth);
				string line2 = string.Format("Turn {0}: {1}", it.GameTurn, it.Subtitle);
				string line3;
				
				if (it.IsEnded)
				{
					line3 = it.WinReason == "timeout" ? null : "Watch";
				}
				else
				{
					line3 = it.IsMyTurn ? "GO" : null;
				}
				
				Setup(line1, line2, line3);
			}
			else if (it.IsChallenge)
			{
				string line1 = string.Format("{0} v {1}", it.p1, it.p2);
				Setup(line1, it.Subtitle, it.IsChallenger ? null : "Challenge");
			}
			else if (it.IsChallengeRejected)
			{
				string line1 = string.Format("{0} v {1}", it.p1, it.p2);
				Setup(line1, it.Subtitle, null);
			}
			else
			{
				Setup(null, null, null);			
			}
			
		}
		
	}
	
	static void LoadInProgress(StartMenuScreen screen, GameItem mIt)
	{
		var www = OnlineInfoManager.Instance.GetFetchGameInfoWww(mIt.GameId);
		
		PerformNetworkScript.Init("Loading Game", "Loading...", www, delegate(PerformNetworkScript script, string wtext) 
			{
				GameDat dat = null;
				GameDat remote = GameDat.Deserialize(wtext); 
				AppUi.ReturnLevel = "OnlineMainMenu";
		
				// Ended games skip the local save and always load the server's copy.
				bool mustSync = !mIt.IsEnded;
				if (mustSync)
				{
					GameDat local = SaveGameManager.LoadOnlineGame(mIt.GameId, OnlineInfoManager.Instance.PlayerName);
				
					// The local save is used only when it is exactly one turn ahead of the server,
					// e.g. server turn 4 and local turn 5; any other gap loads the remote copy.
					if ( (local != null) && (remote.start.CurrentTurn == local.start.CurrentTurn-1) )
					{
						Debug.Log("Loading local dat");
						dat = local;
						AppUi.LoadOnlineGameLocal(mIt.GameId, OnlineInfoManager.Instance.PlayerName, dat);
					}
				}
				
				if (dat == null)
				{
					Debug.Log("Loading remote dat");
					dat = remote;
					AppUi.LoadOnlineGame(mIt.GameId, OnlineInfoManager.Instance.PlayerName, dat);
				}

				return "l:gameboard";
			}, false);
		
		screen.FadeOut();
		GuiNavManager.Instance.Go("s:PerformNetworkScreen");
	}

	static void StartNewOnline(StartMenuScreen screen, GameItem mIt)
	{
		// A local save for this game and player skips the network step and goes straight to the
		// board.
		var local = SaveGameManager.LoadOnlineGame(mIt.GameId, OnlineInfoManager.Instance.PlayerName);
	
		if (local != null)
		{
			AppUi.LoadOnlineGameLocal(mIt.GameId, OnlineInfoManager.Instance.PlayerName, local);
			AppUi.ReturnLevel = "OnlineMainMenu";
			screen.FadeOut();
			GuiNavManager.Instance.Go("l:gameboard");
		}
		else
		{
			// With no local save, the opponent's profile is fetched so the new game can use their
			// avatar.
			WWW www = OnlineInfoManager.Instance.GetUserInfoWww(mIt.p2);
			PerformNetworkScript.Init("Starting Game", "Starting...", www, delegate(PerformNetworkScript script, string wtext) 
				{
					var profile = new UserProfile(wtext);
					
					AppUi.StartNewOnline(mIt.GameId, new InitGamePlayerInfo(mIt.p1, OnlineInfoManager.Instance.PlayerAvatar.Value), new InitGamePlayerInfo(mIt.p2, profile.avatar));
					
					AppUi.ReturnLevel = "OnlineMainMenu";
					return "l:gameboard";
				}, false);

			screen.FadeOut();
			GuiNavManager.Instance.Go("s:PerformNetworkScreen");
		}
	}
	
	public static void ExecGameItem(StartMenuScreen screen, GameItem mIt)
	{
		// Only the first player starts a waiting game; for anyone else the later branches are
		// tried.
		if (mIt.IsWaitStart && (mIt.p1 == OnlineInfoManager.Instance.PlayerName))
		{
			StartNewOnline(screen, mIt);
		}
		else if (mIt.IsChallenge && (!mIt.IsChallenger))
		{
			// Respond to challenge
			OnlineAcceptChallengeScript.ChallengeGame = mIt;
			screen.FadeOut();
			GuiNavManager.Instance.Go("s:OnlineAcceptChallengeScreen");
		}
		else if (mIt.IsInProgress || mIt.IsEnded)
		{
			LoadInProgress(screen, mIt);
		}
	}
	
	public void PerformGo()
	{
		ExecGameItem(screen, mIt);
	}
	
	private void Setup(string s1, string s2, string gotxt)
	{
		if ((s1 == null) && (s2 == null) && (gotxt == null))
		{
			text1.text = string.Empty;
			text2.text = string.Empty;
			goBtn.enabled = false;
			bkgImage.enabled = false;
		}
		else
		{
			bkgImage.enabled = true;
			text1.text = s1;
			
			if (s2 == null)
			{
				text2.text = string.Empty;
			}
			else
			{
				text2.text = s2;
			}
			
			if (gotxt == null)
			{
				goBtn.enabled = false;
			}
			else
			{
				goBtn.enabled = true;
				goBtn.text = gotxt;
			}
		}
	}
}
