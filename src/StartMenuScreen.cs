/*
 * Holds menu behaviour shared by screens. Navigation goes through the NavManagerBridge on the same
 * GameObject, and Escape triggers the overridable GoBack. Helpers start tutorials, levels and a
 * two-step online sync before pushing the next screen. ConsoleInput parses space-separated text
 * commands that change tokens, level completion, purchases, gambits and achievement data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.belvaro;

using Types = System.Collections.Generic.List<PersonalityType>;

public class StartMenuScreen : GuiElement
{
  public float fadeTime = 0.2f;

  /// <summary>
  /// Parses without regard to case. Any failure, including null, empty or unknown names, yields
  /// PackageNames.None instead of an exception.
  /// </summary>
  PackageNames ParsePackage(string s)
  {
    try
    {
      return (PackageNames)Enum.Parse(typeof(PackageNames), s, true);
    }
    catch
    {
      return PackageNames.None;
    }
  }

  public void Start()
  {
  }

  public void ConsoleInput(String s)
  {
    QualeniaLogger.Log("Handling Input " + s);
    // Splits on single spaces, so the first word is the command. A command missing its arguments
    // throws IndexOutOfRangeException, and unknown commands do nothing.
    string[] strings = s.Split(' ');
    if (strings[0] == "token")
    {
      // The form is token, then player name, then token value.
      OnlineInfoManager.Instance.Token = strings[2];
      OnlineInfoManager.Instance.PlayerName = strings[1];
    }
    else if (strings[0] == "completelevel")
    {
      LevelManager.Instance.MarkComplete(strings[1]);
    }
    else if (strings[0] == "uncompletelevel")
    {
      LevelManager.MarkIncomplete(strings[1]);
    }
    else if (strings[0] == "exp")
    {
      Registration.Instance.SetPurchased(ParsePackage(strings[1]), true);
    }
    else if (strings[0] == "allexp")
    {
      QualeniaLogger.Log("Unlocking allexp");
      // Enum.GetValues covers every member, PackageNames.None included.
      foreach (PackageNames pkg in Enum.GetValues(typeof(PackageNames)))
      {
        Registration.Instance.SetPurchased(pkg, true);
      }
    }
    else if (strings[0] == "unallexp")
    {
      foreach (PackageNames pkg in Enum.GetValues(typeof(PackageNames)))
      {
        Registration.Instance.SetPurchased(pkg, false);
      }
    }
    else if (strings[0] == "earngambit")
    {
      // Substring(10) drops the ten letters of earngambit and Trim removes the space, so a name
      // with spaces stays whole: earngambit Card Name gives Card Name.
      string cardName = s.Substring(10).Trim();
      LevelManager.Instance.EarnGambit(cardName, 1);
    }
    else if (strings[0] == "unearngambit")
    {
      // Same approach, using the twelve letters of unearngambit.
      string cardName = s.Substring(12).Trim();
      LevelManager.Instance.UnearnGambit(cardName);
    }
    else if (strings[0] == "setAchievement")
    {
      string achievementName = strings[1];
      string achievementValue = strings[2];
      // The value is stored as text under the name plus _achievement and saved right away.
      DataManager.Instance.SetData(achievementName + "_achievement", achievementValue);
      DataManager.Instance.SaveData();
    }
    else if (strings[0] == "ClearSecondaryToken")
    {
      OnlineInfoManager.Instance.SecondaryToken = null;
    }
  }

  public void FadeOut()
  {
    GuiElementFader.FadeOutAndDestroy(gameObject, fadeTime);
  }

  /// <summary>
  /// Looked up with GetComponent on each access. Every navigation helper below needs this component
  /// on the same GameObject.
  /// </summary>
  public NavManagerBridge Bridge { get { return gameObject.GetComponent<NavManagerBridge>(); } }

  public void LoadMenu(String script)
  {
    Bridge.navManager.PushScreen(script);
  }

  public void LoadGameboard()
  {
    Bridge.navManager.PushScreen("gameboard2");
  }

  public void Pop(int count = 1)
  {
    Bridge.navManager.PopScreen(count);
  }

  public void PopAndPush(String level)
  {
    Bridge.navManager.PopAndPushScreen(level, new Hashtable(), 1);
  }

  public void OpenUrl(String arg)
  {
    Application.OpenURL(arg);
  }

  public void Quit()
  {
    Application.Quit();
  }

  public void ReadRules()
  {
    Application.OpenURL("http://game-site.example/learn-to-play/");
  }

  public virtual void GoBack()
  {
    SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
    Bridge.navManager.PopScreen();
  }

  public void Update()
  {
    // Escape is ignored while ControlEnabled is false. Subclasses change what happens by
    // overriding GoBack.
    if (Input.GetKeyDown(KeyCode.Escape) && ControlEnabled)
    {
      GoBack();
    }
  }

  public void LoadTutorial(String tutorial)
  {
    // Game state is set up before the gameboard screen is pushed.
    AppUi.StartTutorial(tutorial);
    LoadGameboard();
  }

  public void LoadLevel(String level)
  {
    AppUi.StartNewSinglePlayerLevel(level, string.Empty);
    LoadGameboard();
  }

  public void OnSyncGameData()
  {
    if (!OnlineInfoManager.Instance.IsLoggedIn)
    {
      MsgBoxScript.Show("To Sync from your other devices, log in from Play Online.");
      return;
    }
    // Past the early return the user is logged in, so www is the fetch request and the prompt
    // names the player.
    WWW www = OnlineInfoManager.Instance.IsLoggedIn ? OnlineInfoManager.Instance.FetchSyncData() : null;
    String prompt = OnlineInfoManager.Instance.IsLoggedIn
      ? String.Format("Syncing completion status for {0}", OnlineInfoManager.Instance.PlayerName)
      : "Please login";
    // The first handler merges the fetched text through DataManager, then swaps in the push
    // request and a new completion handler. Only the second handler writes the merged data and the
    // campaign_synced flag to prefs.
    PerformNetworkScript.Init("Online Sync", prompt, www, (script, txt) => {
      string mergedData = DataManager.Instance.ProcessFetchedData(txt);
      PerformNetworkScript.Www = OnlineInfoManager.Instance.PushSyncedData(mergedData);
      PerformNetworkScript.CompletionHandler = (script2, txt2) => {
        PlayerPrefs.SetString("SyncedData", mergedData);
        PlayerPrefs.SetInt("campaign_synced", 1);
        return "b:1";
      };
      return String.Empty;
    }, false);
    // Init runs before the network screen is pushed.
    LoadMenu("PerformNetworkScreen");
  }
}
