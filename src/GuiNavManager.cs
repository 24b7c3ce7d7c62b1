/*
 * Keeps a back stack of level names with the newest at index 0. Each name carries a two-character
 * prefix, "s:" for a screen, which is stripped before loading. A screen-to-screen move loads
 * additively in the background, and every other move loads with a fade. One lazily created
 * instance survives level loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiNavManager : MonoBehaviour
{
	private static GuiNavManager MainInstance;
	
	public static GuiNavManager Instance
	{
		get
		{
			if (MainInstance == null)
			{
				MainInstance = new GameObject("GuiNavManager").AddComponent<GuiNavManager>();
			}
			return MainInstance;
		}
	}

	public void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
		
	public List<string> mBackStack = new List<string>();
	public int backStackCount;

	public bool IsScreen
	{
		get 
		{
			if (mBackStack.Count == 0) return false;
			return mBackStack[0].StartsWith("s:");
		}
	}
	
	void GoInternal(string level, string prev)
	{
		if ( (prev.StartsWith("s:")) && (level.StartsWith("s:")) )
		{
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			Application.LoadLevelAdditiveAsync(level.Substring(2));
		}
		else
		{
			AppUtils.LoadLevelFade(level.Substring(2));
		}
	}
	
	public void Go(string level)
	{
		if (mBackStack.Count == 0)
		{
			GoInternal(level, string.Empty);
		}
		else
		{
			GoInternal(level, mBackStack[0]);
		}
		
		mBackStack.Insert(0, level);
		Debug.Log("GuiNavManager Go(" + level + ") stack=" + mBackStack.Count);
		backStackCount = mBackStack.Count;
	}
	
	public void PopNoGo()
	{
		if (mBackStack.Count > 0)
		{
			mBackStack.RemoveAt(0);
		}
	}

	public void Pop(string level)
	{
		// Replaces the top entry instead of pushing, so the depth stays the same; the stack must
		// not be empty.
		string prev = mBackStack[0];
		mBackStack[0] = level;
		GoInternal(level, prev);
	}

	public void ResetNav(string level)
	{
		if (mBackStack.Count > 0 && mBackStack[0] == level)
		{
			return;
		}		
		
		mBackStack.Clear();
		// MainMenu sits below the new level so that one GoBack returns to it.
		mBackStack.Add(level);
		mBackStack.Add("s:MainMenu");
		AppUtils.LoadLevelFade(level.Substring(2));
	}

	public void GoBack()
	{
		GoBackBy(1);
	}
	
	public void GoBackBy(int delta)
	{
		Debug.Log("GuiNavManager GoBackBy " + delta + " stack=" + mBackStack.Count);
		// Going back by the whole depth or more resets to MainMenu; e.g. with 3 entries,
		// GoBackBy(3) resets while GoBackBy(2) loads entry 2 and removes two.
		if (mBackStack.Count <= delta)
		{
			GoToStart(false);
		}
		else
		{
			GoInternal(mBackStack[delta], mBackStack[0]);
			for(int i = 0; i < delta; i++)
			{
				mBackStack.RemoveAt(0);
			}
			backStackCount = mBackStack.Count;
		}
	}
	
	public void GoToStart(bool add)
	{
		mBackStack.Clear();
		mBackStack.Add("s:MainMenu");
		
		if (add)
		{
			Application.LoadLevelAdditive("MainMenu");
		}
		else
		{
			Application.LoadLevel("MainMenu");
		}
		backStackCount = mBackStack.Count;
	}
}
