/*
 * Toggles the in-game menu panel and fills its labels by mode. Single-player reads the level XML's
 * cutscene header and in-game paragraphs, online shows the opponent's name and starts a profile
 * request, and any other mode shows a plain turn line. Update polls that request each frame,
 * writes the opponent's level and wins when it succeeds, then disposes it, and keeps the concede
 * button in step while the panel is open.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;

public class GameMenu : MonoBehaviour 
{
    public AppUi	Ui;
    public GuiLabel TurnLabel;
    public GuiLabel MainLabel;
    public GuiElement UiParent;
    WWW mFetchOppInfo;
    string mOppInfo;
    public GuiButton concedeButton;
    
    public static GameMenu Find()
    {
        return (GameMenu)FindObjectOfType(typeof(GameMenu));    
    }

    public void CloseMenu()
    {
        UiParent.gameObject.SetActive(false);
    }

    void ShowConcedeButton()
    {
        concedeButton.enabled = Ui.CanConcede;
    }
    
    public void ShowMenu()
    {
        // Flips visibility, so calling it while the panel is open closes it.
        UiParent.gameObject.SetActive(!UiParent.gameObject.activeSelf);
        if(UiParent.gameObject.activeSelf)
        {
            ShowConcedeButton();
            if(Ui.UiMode == AppUiMode.SinglePlayer)
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(AppUtils.LoadTextResource(Ui.game.LevelStr, "xml"));
                TurnLabel.text = string.Format("Turn {0} - {1}", Ui.game.Turn, xmldoc.SelectSingleNode("level/cutscene/@header").Value);
                string desc = string.Empty;
                foreach(XmlNode pNode in xmldoc.SelectNodes("level/ingametext/p"))
                    desc += pNode.InnerText + "\n";
                // Fallback for levels whose XML has no ingametext paragraphs.
                if(desc.Length == 0) desc = "Objective: Defeat your opponent!";
                MainLabel.text = desc;
            }
            else if(Ui.UiMode == AppUiMode.Online)
            {
                string oppName = Ui.game.remotePlayer.name;
                TurnLabel.text = string.Format("Turn {0} vs {1}", Ui.game.Turn, oppName);
                if(mOppInfo != null)
                    MainLabel.text = "Objective: Defeat " + oppName + "\n\n" + mOppInfo;
                else
                    MainLabel.text = "Objective: Defeat " + oppName + "\n\nFetching Details...";
                // Starts a request only if none is pending; once Update finishes one, the next
                // open starts another.
                if(mFetchOppInfo == null)
                    mFetchOppInfo = OnlineInfoManager.Instance.GetUserInfoWww(oppName);
            }
            else
            {
                TurnLabel.text = string.Format("Turn {0}", Ui.game.Turn);
                MainLabel.text = "Objective: Defeat your opponent!";
            }
        }
    }

    public void Update()
    {
        if(mFetchOppInfo != null && mFetchOppInfo.isDone)
        {
            if(mFetchOppInfo.error == null)
            {
                UserProfile info = new UserProfile(mFetchOppInfo.text);
                string oppName = Ui.game.remotePlayer.name;
                mOppInfo = string.Format("{0} is Level <b>{1}</b>  {2} / {3} Wins.", oppName, info.level, info.currentStars, info.totalStars);
                MainLabel.text = "Objective: Defeat " + oppName + "\n\n" + mOppInfo;
            }
            // Disposed whether or not it failed; on error mOppInfo keeps its previous value and
            // the label keeps its last text.
            mFetchOppInfo.Dispose();
            mFetchOppInfo = null;
        }
        if(UiParent.gameObject.activeSelf)
            ShowConcedeButton();
    }

}
