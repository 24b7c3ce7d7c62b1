/*
 * Provides a base MonoBehaviour for menu screens. It covers navigation through the
 * NavManagerBridge on the same GameObject, back handling on Escape, a text command console for
 * changing player data, and the two-step online sync of campaign progress.
 */
#region Using Directives
using UnityEngine;
using System;
using System.Collections;
using com.belvaro;
using System.Linq;
using rewired = Rewired;
#endregion

public class ScreenHelper : MonoBehaviour
{
    public float fadeTime = 0.2f;
    public bool ControlEnabled = true;

    /// <summary>
    /// Matching ignores case, and any unknown or malformed name yields PackageNames.None instead of
    /// throwing.
    /// </summary>
    private PackageNames ParsePackage(string s)
    {
        try
        {
            return (PackageNames)Enum.Parse(typeof(PackageNames), s, true);
        }
        catch { }

        return PackageNames.None;
    }


    /// <summary>
    /// Empty and virtual so subclasses can override it and call base.Start.
    /// </summary>
    public virtual void Start(){}

    public void ConsoleInput(string s)
    {
        QualeniaLogger.Log("Handling Input " + s);
        // Commands are split on spaces; the word after the command is its first argument, and a
        // missing argument throws an index error.
        string[] parts = s.Split(' ');
        if( parts[0] == "token" )
        {
            // Format is "token <name> <token>": the name is the second word and the token the
            // third.
            OnlineInfoManager.Instance.Token = parts[2];
            OnlineInfoManager.Instance.PlayerName = parts[1];
        }
        else if( parts[0] == "completelevel" )
        {
            LevelManager.Instance.MarkComplete(parts[1]);
        }
        else if (parts[0] == "uncompletelevel")
        {
            LevelManager.MarkIncomplete(parts[1]);
        }
        else if (parts[0] == "exp")
        {
            Registration.Instance.SetPurchased(ParsePackage(parts[1]), true);
        }
        else if (parts[0] == "allexp")
        {
            QualeniaLogger.Log("Unlocking allexp");
            var al = Enum.GetValues(typeof(PackageNames)).Cast<PackageNames>();
            foreach (PackageNames pk in al )
                Registration.Instance.SetPurchased(pk, true);
        }
        else if( parts[0] == "unallexp")
        {
            var al = Enum.GetValues(typeof(PackageNames)).Cast<PackageNames>();
            foreach (PackageNames pk in al)
                Registration.Instance.SetPurchased(pk, false);
        }
        else if (parts[0] == "earngambit")
        {
            // Skips the 10-character command word so card names containing spaces stay whole;
            // unearngambit below skips 12 for the same reason.
            string cardName = s.Substring(10).Trim();
            LevelManager.Instance.EarnGambit(cardName, 1);
        }
        else if (parts[0] == "unearngambit")
        {
            string cardName = s.Substring(12).Trim();
            LevelManager.Instance.UnearnGambit(cardName);
        }
        else if( parts[0] == "setAchievement" )
        {
            string level = parts[1];
            string stars = parts[2];
            // Stores the stars under "<level>_achievement" and saves at once.
            DataManager.Instance.SetData(level + "_achievement", stars);
            DataManager.Instance.SaveData();
        }
        else if( parts[0] == "ClearSecondaryToken")
        {
            OnlineInfoManager.Instance.SecondaryToken = null;
        }
    }

    public void FadeOut()
    {
        GuiElementFader.FadeOutAndDestroy(this.gameObject, fadeTime);
    }

    public NavManagerBridge Bridge
    {
        // Looked up with GetComponent on every access, so each navigation call depends on that
        // component being on this GameObject.
        get { return gameObject.GetComponent<NavManagerBridge>(); }
    }

    public void LoadMenu(string script)
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        Bridge.navManager.PushScreen(script);
    }

    public void LoadGameboard()
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        Bridge.navManager.PushScreen("gameboard2");
    }

    public void Pop(int count = 1)
    {
        Bridge.navManager.PopScreen(count);
    }

    public void PopAndPush(string level)
    {
        Bridge.navManager.PopAndPushScreen(level, new Hashtable(), 1);

    }

    public void OpenUrl(string arg){
        Application.OpenURL(arg);
    }

    public void Quit()
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        Application.Quit();
    }

    public void ReadRules()
    {
        Application.OpenURL("http://rules.example/learn-to-play/");
    }

    public virtual void GoBack()
    {
        // On Android, going back from an empty stack quits the app instead of popping.
        if (Application.platform == RuntimePlatform.Android && Bridge.navManager.ScreensInStack == 0)
        {
            Quit();
            return;
        }

        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        Bridge.navManager.PopScreen();

    }

    public virtual void Update()
    {
        // Escape also reports the Android back button, so both reach GoBack unless ControlEnabled
        // is off.
        if ( Input.GetKeyDown(KeyCode.Escape) && ControlEnabled )
        {
            GoBack();
        }
    }

    public void LoadTutorial(string tutorial)
    {
        AppUi.StartTutorial(tutorial);
        LoadGameboard();
    }

    public void OnSyncGameData()
    {
        if( !OnlineInfoManager.Instance.IsLoggedIn )
        {
            MsgBoxScript.Show("To Sync from your other devices, log in from Play Online.");
            return;
        }
        var getData = OnlineInfoManager.Instance.IsLoggedIn ? OnlineInfoManager.Instance.FetchSyncData() : null;
        string description = OnlineInfoManager.Instance.IsLoggedIn ? string.Format("Syncing completion status for {0}", OnlineInfoManager.Instance.PlayerName) : "Please login";
        // The first completion merges the fetched data, then swaps in the push request and a
        // second handler so the network screen sends the merged data next.
        PerformNetworkScript.Init("Online Sync", description, getData, (script, txt) =>
        {
            var mergedData = DataManager.Instance.ProcessFetchedData(txt);

            PerformNetworkScript.Www = OnlineInfoManager.Instance.PushSyncedData(mergedData);
            PerformNetworkScript.CompletionHandler = (script2, txt2) =>
            {
                // The merged data is stored and marked synced only after the push completes.
                PlayerPrefs.SetString("SyncedData", mergedData);
                PlayerPrefs.SetInt("campaign_synced", 1);
                return "b:1";
            };

            return string.Empty;
        }, false);

            LoadMenu("PerformNetworkScreen");
    }
}
