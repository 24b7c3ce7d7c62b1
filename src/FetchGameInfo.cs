/*
 * Wraps an asynchronous request for one online game's data, polled through Complete, Error and
 * Response, each of which first checks whether the request has finished. When it has, the error
 * text or a GameDat is stored and the request is disposed. The locally saved game wins over the
 * download only when local use was asked for and both are at the same turn.
 */
using UnityEngine;

public class FetchGameInfo
{
	private WWW mWww;
	private string mError;
	private GameDat mDat;
	private int mGameId;
	private bool mUseLocal;

	public FetchGameInfo(int gameid, bool uselocal)
	{
		mGameId = gameid;
		mUseLocal = uselocal;
		
		Debug.Log("Fetching game info for g" + gameid);
		mWww = OnlineInfoManager.Instance.GetFetchGameInfoWww(gameid);
	}
	
	private void CheckComplete()
	{
		if (mWww == null) return;
		
		if (mWww.isDone)
		{
			if (mWww.error != null)
			{
				Debug.Log("Fetching error fetching game info " + mWww.error);
				mError = mWww.error;
			}
			else 
			{
				var remote = GameDat.Deserialize(mWww.text);
				
				GameDat local = SaveGameManager.LoadOnlineGame(mGameId, OnlineInfoManager.Instance.PlayerName);
				
				if ( (local != null) && (mUseLocal) && (remote.start.CurrentTurn == local.start.CurrentTurn) )
				{
					Debug.Log("Loading local dat");
					mDat = local;
				}
				else
				{
					Debug.Log("Loading remote dat");
					mDat = remote;
				}
			}
			
			mWww.Dispose();
			// Clearing the request is what Complete reports as done, and it makes later checks
			// return at once.
			mWww = null;
		}
	}
		
	public bool Complete
	{
		get
		{
			CheckComplete();
			return mWww == null;
		}
	}
	
	public string Error
	{
		get
		{
			CheckComplete();
			return mError;
		}
	}
	
	public GameDat Response
	{
		get
		{
			CheckComplete();
			return mDat;
		}
	}	
}
