/*
 * Fills the cutscene labels from the level XML named by the static InitLevel, which has to be set
 * before Start runs. The buttons cross-fade between story and synopsis, start a transition to the
 * gameboard screen, or return to the main menu.
 */
using System.Xml;
using com.belvaro;
using Holoville.HOTween;
using UnityEngine;
using Object = UnityEngine.Object;

public class CutsceneScript : MonoBehaviour {
    public static string InitLevel;
    public GuiLabel storyLabel;
    public GuiLabel synopsisLabel;
    public GuiLabel headerLabel;
    public GuiBackgroundImage bkgImage;

    public GameObject transitionPrefab;

    public bool StoryVisible;

    /// <summary>
    /// Joins the inner text of each matching node with a blank line between them, and returns an
    /// empty string when none match.
    /// </summary>
    private string TextNodes(XmlNode node, string select) {
        string result = string.Empty;
        foreach (XmlNode p in node.SelectNodes(select)) {
            result += (result.Length == 0 ? string.Empty : "\n\n") + p.InnerText;
        }
        return result;
    }

    public void Start() {
        if (InitLevel != null) {
            TextAsset ta = (TextAsset)Resources.Load(InitLevel);
            XmlDocument doc = new XmlDocument();
            // Without a resolver, external resources referenced by the XML are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(ta.text);
            doc.Normalize();

            XmlNode cutsceneNode = doc.SelectSingleNode("level/cutscene");
            if (cutsceneNode != null) {
                storyLabel.text = TextNodes(cutsceneNode, "story/p");
                synopsisLabel.text = TextNodes(cutsceneNode, "synopsis/li");
                // The cutscene element must carry a header attribute.
                headerLabel.text = cutsceneNode.Attributes["header"].Value;
            }
            else {
                QualeniaLogger.Log("Unable to load cutscene " + InitLevel + ".");
            }
        }
    }

    public void OnReadStoryClick() {
        // Each click swaps which label fades to white and which fades to clear, over one second.
        StoryVisible = !StoryVisible;
        HOTween.To(storyLabel, 1f, "guiColor", StoryVisible ? Color.white : Color.clear);
        HOTween.To(synopsisLabel, 1f, "guiColor", StoryVisible ? Color.clear : Color.white);
    }

    public void OnBeginClick() {
        // start Gameboard
        GameObject transition = Object.Instantiate(transitionPrefab);
        // The new transition object is told which screen to open.
        SMTransition transScreen = transition.GetComponent<SMTransition>();
        transScreen.screenId = "gameboard";
    }

    public void OnBackClick() {
        // Go back to main menu
        AppUtils.LoadLevelFade("MainMenu");
    }
}
