/*
 * Loads a level's cutscene from its XML resource when the screen starts, filling the header,
 * background and synopsis labels and collecting the story paragraphs. ReadStory pages through
 * those paragraphs, swapping the synopsis labels for the story label, and wraps back to the
 * synopsis after the last one. StartMission loads the same level; the static InitLevel picks it
 * and defaults to the first level.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class MissionIntroScreen : StartMenuScreen
{
	public GuiLabel headerLabel;
	public GuiLabel[] synopsisLabels;
    public GuiLabel storyLabel;
	public GuiImage bkgImage;
	int mPage;
	public bool StoryVisible;
    public static string InitLevel;
    List<string> mStoryText = new List<string>();

	string TextNodes(XmlNode node, string select)
	{
		string s = string.Empty;
		foreach(XmlNode x in node.SelectNodes(select))
		{
			s += (s.Length == 0 ? string.Empty : "\n\n") + x.InnerText;
		}
		return s;
	}

	public void Start()
	{
		base.Start();

        if (InitLevel == null)
        {
            InitLevel = "levels/level1";
        }
        if (InitLevel != null)
        {
            TextAsset textAsset = (TextAsset)Resources.Load(InitLevel);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(textAsset.text);
            doc.Normalize();
            XmlNode cutscene = doc.SelectSingleNode("level/cutscene");

            if (cutscene != null)
            {
                foreach (XmlNode node in cutscene.SelectNodes("story/p"))
                {
                    mStoryText.Add(node.InnerText);
                }

                int synopsisIdx = 0;
                // Cleared first so slots without a synopsis item show nothing.
                foreach (GuiLabel l in synopsisLabels)
                {
                    l.text = string.Empty;
                }

                foreach (XmlNode node in cutscene.SelectNodes("synopsis/li"))
                {
                    synopsisLabels[synopsisIdx].text = node.InnerText;
                    ++synopsisIdx;
                }

                // The cutscene element must carry bkg and header attributes; the background is
                // loaded as a texture resource.
                string bkg = cutscene.Attributes["bkg"].Value;
                bkgImage.texture = (Texture2D)Resources.Load(bkg);
                headerLabel.text = cutscene.Attributes["header"].Value;
            }
            else
            {
                Debug.Log("Unable to load cutscene " + InitLevel + ".");
            }
        }
	}

    public void ReadStory()
    {
        // Page 0 is the synopsis and page n shows paragraph n-1; with two paragraphs, repeated
        // calls go 1, 2, then back to 0.
        mPage++;

        if (mPage - 1 >= mStoryText.Count)
        {
            mPage = 0;
        }
        if (mPage == 0)
        {
            storyLabel.enabled = false;
            foreach (GuiLabel l in synopsisLabels)
            {
                l.enabled = true;
            }
        }
        else
        {
            storyLabel.text = mStoryText[mPage - 1];
            storyLabel.enabled = true;

            foreach (GuiLabel l in synopsisLabels)
            {
                l.enabled = false;
            }
        }
    }
	
	public void StartMission()
	{
        LoadLevel(InitLevel);
	}
}
