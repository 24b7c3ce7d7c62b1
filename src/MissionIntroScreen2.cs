/*
 * Drives a chapter's mission-select screen. Start reads the chapter description from an XML
 * resource, and SetHardMode chooses its normal or hard level list and rebuilds one mission button
 * per level. Selecting a mission parses that level's XML into story paragraphs, rules paragraphs,
 * a synopsis, two player decks and achievements, and rebuilds mScenes as an ordered list of (page,
 * subpage) pairs. Next and Prev walk that list cyclically, and SelectScene shows the matching page
 * and subpage. The call order is SetHardMode, LoadChapter, SelectMissionLevel, LoadMissionLevel,
 * then SelectScene.
 */
using System.Xml;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using com.belvaro;
using UnityExtensions;

public class MissionIntroScreen2 : StartMenuScreen
{
	/// <summary>
	/// Start builds both the resource path "chapters/&lt;name&gt;" and the hard-mode preference key
	/// from this, so it has to be set before Start runs.
	/// </summary>
	public static string ChapterName = "chapterone";
	private ChapterInfo mChapterInfo;
	private LevelInfo[] mLevels;

	public MissionButtonInfo[] buttonInfo;
	public GameObject missionButtonPrefab;
	public GuiElement missionButtonRow;
	public Color selectedButtonTint = Color.white;

	int mSelPageIdx, mSelSceneIdx;
	/// <summary>
	/// mSelSceneIdx indexes this list, and LoadMissionLevel replaces the list for each mission.
	/// </summary>
	List<MissionIntroScene> mScenes = new List<MissionIntroScene>();

	string[] mStoryText;
	int mSelStoryIdx;

	string[] mRulesText;
	int mSelRulesIdx;

	public GuiElement[] pages;
	
	public MissionIntroPlayerScreen playerScreen;
	public MissionIntroPlayerScreen aiScreen;
	public GuiElement mainBox;
	
	public GuiLabel chatperTitleLabel;
	public GuiLabel headerLabel, header2Label, screen2SubHeader, synopsisLabel;
	
	public GuiLabel storyLabel;
	public GuiLabel rulesLabel;
	public GuiLabel aiLabel;
	
	public GuiButton rulesScroller;
		
	public GameObject nextButton, prevButton;
	public GuiButton acceptButton;
	public GuiImage lockIcon;
	public GuiLabel lockLabel;

	public GuiButton difficultyButton;
	public GuiElement[] coloredElements;
	public string normalModeText, hardModeText, normalModeStyle, hardModeStyle;
	public Color normalColor = Color.blue, hardColor = Color.red;

	public GuiLabel achievementsHeader;
	public AchievementLine[] achievementLines;

	/// <summary>
	/// Hard mode is forced off unless the main package is purchased. The value is persisted through
	/// mHardMode and sets the colours, and LoadChapter then rebuilds the buttons for the chosen
	/// difficulty.
	/// </summary>
	void SetHardMode(bool v, bool selectHighest)
	{
		if(v && !Registration.Instance.IsPurchase(PackageNames.MainPackage))
		{
			v = false;
		}
		
		mHardMode.Value = v;
		if (mHardMode.Value)
		{
			difficultyButton.text = hardModeText;
			difficultyButton.guiStyleName = hardModeStyle;
			subheadText.OverrideColor = hardColor;
			System.Array.ForEach(coloredElements, c => c.GuiColor = hardColor);
		}
		else
		{
			difficultyButton.text = normalModeText;
			difficultyButton.guiStyleName = normalModeStyle;
			subheadText.OverrideColor = normalColor;
			System.Array.ForEach(coloredElements, c => c.GuiColor = normalColor);
		}
		LoadChapter(selectHighest);
	}

	void ToggleDifficulty()
	{
		// Passes false so the current mission index carries over to the other difficulty instead
		// of jumping to the highest accessible one.
		SetHardMode(!mHardMode.Value, false);
	}
	
	// Begin functions to handle 'page' switching
	void SelectPage(int idx)
	{
		// Disable all pages
		for(int i = 0; i < pages.Length; i++)
		{
			pages[i].gameObject.SetActive(false);
		}
		mSelPageIdx = idx;
		pages[mSelPageIdx].gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Handles the next and previous scene
	/// </summary>
	/// <param name="idx">Index.</param>
	void SelectScene(int idx)
	{
		// Prev
		if(idx < 0)
		{
			// With 5 scenes, -1 becomes 4, and the modulo below turns 5 back into 0, so stepping
			// past either end wraps around.
			idx = mScenes.Count + idx;
		}
		// next
		idx %= mScenes.Count;
		mSelSceneIdx = idx;
		var scene = mScenes[mSelSceneIdx];

		// Switch the page
		SelectPage(scene.page);

		// Make sure the subpage was fully initialized
		switch(scene.page)
		{
		// Page 4 has no subpages, so for it only SelectPage runs.
		case 0:
			SelectStoryPage(scene.subpage);
			break;
		case 1:
			SelectRulesPage(scene.subpage);
			break;
		case 2:
			playerScreen.SelectPage(scene.subpage);
			break;
		case 3:
			aiScreen.SelectPage(scene.subpage);
			break;
		}
	}
	
	/// <summary>
	/// A string that is not a number is ignored and leaves the current scene shown.
	/// </summary>
	void SelectScene(string idx)
	{
		int i;
		if(int.TryParse(idx, out i))
		{
			SelectScene(i);
		}
	}

	public void NextPage()
	{
		SelectScene(mSelSceneIdx + 1);
	}

	public void PrevPage()
	{
		SelectScene(mSelSceneIdx - 1);
	}
	
	// Story, Rules Scene Handling
	// End functions to handle 'page' switching

	string catstr(XmlNodeList l)
	{
		// Joins the node texts with newlines between them and none at the start; an empty list
		// gives an empty string.
		string result = string.Empty;
		foreach(XmlNode n in l)
		{
			if(result.Length > 0)
				result += "\n";
			result += n.InnerText;
		}
		return result;
	}

	/// <summary>
	/// Keeps one entry per node, in document order, so each index is a subpage.
	/// </summary>
	string[] strarr(XmlNodeList l)
	{
		List<string> result = new List<string>();
		foreach(XmlNode n in l)
		{
			result.Add(n.InnerText);
		}
		return result.ToArray();
	}

	void SelectStoryPage(int idx)
	{
		mSelStoryIdx = idx;
		storyLabel.text = mStoryText[mSelStoryIdx];
	}
	
	void NextStory()
	{
		// Wraps from the last paragraph back to 0, while HasMoreStory reports whether the current
		// paragraph is not the last.
		SelectStoryPage((mSelStoryIdx + 1) % mStoryText.Length);
	}

	bool HasMoreStory()
	{
		return mSelStoryIdx < mStoryText.Length - 1;
	}

	void SelectRulesPage(int idx)
	{
		mSelRulesIdx = idx;
		rulesLabel.text = mRulesText[mSelRulesIdx];
		// The scroller is disabled each time a rules page is shown.
		rulesScroller.enabled = false;
	}
	
	void NextRules()
	{
		SelectRulesPage((mSelRulesIdx + 1) % mRulesText.Length);
	}
	
	bool HasMoreRules()
	{
		return mSelRulesIdx < mRulesText.Length - 1;
	}
	
	// Begin functions to handle mission level loading
	private MissionButtonInfo GetBtnInfo(string s)
	{
		// Returns the first entry whose name matches; when none matches it logs a warning and
		// returns null.
		foreach(var info in buttonInfo)
		{
			if(info.buttonName == s)
				return info;
		}

		// Should never happen
		QualeniaLogger.LogWarning("Unable to find btninfo=" + s);
		return null;
	}

	/// <summary>
	/// Every card node needs "qty" and "name" attributes, and Convert.ToInt32 throws if qty is not
	/// numeric.
	/// </summary>
	private CardPage LoadCardPage(string name, XmlNodeList nodes)
	{
		var cards = new List<CardQty>();

		foreach(XmlNode card in nodes)
		{
			cards.Add(new CardQty()
			          {
				qty = System.Convert.ToInt32(card.Attributes["qty"].Value),
				card = card.Attributes["name"].Value
			});
		}
		
		return new CardPage()
		{
			pageName = name,
			cards = cards.ToArray()
		};
	}
	
	private void SetupPlayerScreen(XmlElement player, MissionIntroPlayerScreen screen, int pagenum)
	{
		// Falls back to GameStateInitializer.StartAuthority when the player has no authority
		// attribute.
		screen.authLabel.text = XmlUtils.GetIntAttr(player, "authority", GameStateInitializer.StartAuthority).ToString();
		// Use the name of the chapter
		var chapterTitle = headerLabel.text.Split(':')[0];
		screen.playerNameLabel.text = string.Format("{0}: {1} Starting Deck", chapterTitle, player.Attributes["name"].Value);

		var avatarName = XmlUtils.GetXmlAttr(player, "avatar", "Brain World");
		// Avatars are loaded from Resources under "avatar/", with "Brain World" used when none is
		// given.
		var tex = Resources.Load("avatar/" + avatarName) as Texture2D;
		screen.avatarImage.texture = tex.ToGuiTexture();

		var pages = new List<CardPage>();
		// if no deck is specified, default to starter deck
		if(player.SelectSingleNode("deck") == null)
		{
			// Default deck
			pages.Add(new CardPage()
			{
				pageName = "Starting Deck",
				cards = new CardQty[]
				{
					new CardQty() { qty = 2, card = "Viper" },
					new CardQty() { qty = 8, card = "Scout" }
				}
			});
		}
		else
		{
			// A deck with cards gives "Starting Deck", an empty deck gives "Special Deck" with no
			// cards, and no deck at all (above) gives 2 Viper and 8 Scout.
			var cardlist = player.SelectNodes("deck/card");
			if(cardlist.Count > 0)
			{
				pages.Add(LoadCardPage("Starting Deck", player.SelectNodes("deck/card")));
			}
			else
			{
				pages.Add(new CardPage()
				          {
					pageName = "Special Deck",
					cards = new CardQty[]{ }
				});
			}
			
		}

		// For single player-screen levels, there will be no base pages.
		if(player.SelectSingleNode("bases") != null)
		{
			var bases = player.SelectNodes("bases/card");
			pages.Add(LoadCardPage("Cards in Play", bases));
		}

		// pagenum (2 or 3) tells the screen which page it belongs to, and the current mScenes list
		// is handed over along with the pages.
		screen.SetPages(pages.ToArray(), mScenes, pagenum);
	}

	private void LoadMissionLevel(string level, bool accessible)
	{
		QualeniaLogger.Log("Loading mission level " + level);

		// A fresh list drops the previous mission's scenes, and the list built below is the one
		// later passed to both player screens.
		mScenes = new List<MissionIntroScene>();

		string xmlTxt = AppUtils.LoadTextResource(level, "xml");
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xmlTxt);
		doc.Normalize();
	
		// Load page 0, story, one scene per page
		mStoryText = strarr(doc.SelectNodes("level/cutscene/story/p"));

		// Each story paragraph becomes one page-0 scene whose subpage is its paragraph index.
		for(int i = 0; i < mStoryText.Length; i++)
		{
			mScenes.Add(new MissionIntroScene()
			{
				page = 0,
				subpage = i
			});
		}
		SelectStoryPage(0);
		// End story scene stuff

		// Page 1 - rules page
		mRulesText = strarr(doc.SelectNodes("level/cutscene/rules/p"));
		// A level without rules paragraphs still gets a single rules scene with this default text.
		if(mRulesText.Length == 0)
		{
			mRulesText = new string[] { "Standard Star Realms rules apply. Defeat your opponent to advance."};
		}

		for(int i = 0; i < mRulesText.Length; i++)
		{
			mScenes.Add(new MissionIntroScene()
			          {
				page = 1,
				subpage = i
			});
		}
		SelectRulesPage(0);
		// End rules scene stuff
		
		// Load page 2, synopsis
		synopsisLabel.text = catstr(doc.SelectNodes("level/cutscene/synopsis/li"));
		// The header must contain a colon. For "Chapter 1: The Fall", header2 becomes "Chapter 1:
		// MISSON BRIEFING" (Format takes the first split element as {0}) and the subheader becomes
		// " The Fall". Without a colon, Split(':')[1] throws.
		headerLabel.text = doc.SelectSingleNode("level/cutscene").Attributes["header"].Value;
		header2Label.text = string.Format("{0}: MISSON BRIEFING", headerLabel.text.Split(':'));
		screen2SubHeader.text = headerLabel.text.Split(':')[1];
		
		// Load page 2,3 -- self, ai pages
		var ai = doc.SelectSingleNode("level/player[@ai]");
		aiLabel.text = ai.Attributes["name"].Value;

		SetupPlayerScreen(doc.SelectSingleNode("level/player[not(@ai)]") as XmlElement, playerScreen, 2);
		SetupPlayerScreen(ai as XmlElement, aiScreen, 3);
		
		string narclip = XmlUtils.GetXmlAttr(doc.SelectSingleNode("level/cutscene"), "narrator", null);
		QualeniaLogger.Log("Playing narclip " + narclip);
		// Narration plays only for accessible missions, and it restarts only when the clip name
		// differs, so reselecting the same mission lets playback continue.
		if(narclip != null && accessible)
		{
			var clip = Resources.Load(narclip) as AudioClip;
			if(clip == null)
			{
				QualeniaLogger.LogWarning("Unable to load " + narclip);
			}
			else if(narratorAudio.clip == null || narratorAudio.clip.name != clip.name)
			{
				narratorAudio.Stop();
				narratorAudio.clip = clip;
				narratorAudio.Play();
			}
		}
		
		// Load page 4 - achievements
		var achievements = doc.SelectSingleNode("level/achievements");
		// Achievement definitions for this level are parsed into the shared Achievements instance.
		Achievements.Instance.ParseAchievements(achievements as XmlElement);
		achievementsHeader.text = headerLabel.text.Split(':')[0] + ": CHALLENGES";
		
		int achievementBits = 0;
		if(DataManager.Instance.HasData(level + "_achievement"))
		{
			achievementBits = DataManager.Instance.GetData<int>(level + "_achievement");
		}
		
		// Page 4 is always the last scene.
		mScenes.Add(new MissionIntroScene()
		            {
			page = 4,
			subpage = 0
		});

		mainBox.gameObject.SetActive(true);
		// Shows the first scene, which is the first story paragraph, or the first rules paragraph
		// when the story is empty.
		SelectScene(0);
	}
	
	bool IsLevelAccessible(int i)
	{
		// A level is open when it has no prerequisite or its prerequisite level is complete.
		return mLevels[i].prereq == null || LevelManager.IsLevelComplete(mLevels[i].prereq);
	}
	
	private void SelectMissionLevel(string istr)
	{
		// Convert.ToInt32 throws on non-numeric input, and the stored index is reused by
		// LoadChapter and AcceptMission.
		mSelLevelIdx = System.Convert.ToInt32(istr);

		string level = mLevels[mSelLevelIdx].level;
		
		bool accessible = IsLevelAccessible(mSelLevelIdx);
		
		LoadMissionLevel(level, accessible);

		if(accessible)
		{
			lockIcon.enabled = lockLabel.enabled = false;
			acceptButton.enabled = true;
			storyLabel.OverrideColor = Color.white;
			nextButton.SetActive(true);
			prevButton.SetActive(true);
		}
		else
		{
			lockIcon.enabled = lockLabel.enabled = true;
			// A locked level at index 0 gets the normal-mode message, and any other locked level
			// is told to finish the previous mission.
			if(mSelLevelIdx == 0)
			{
				lockLabel.text = "Complete normal mode to unlock.";
			}
			else
			{
				lockLabel.text = "Complete the previous mission to unlock.";
			}
			nextButton.SetActive(false);
			prevButton.SetActive(false);

			acceptButton.enabled = false;
			storyLabel.OverrideColor = Color.gray;
		}

		// Every button is reset to white before the selected one is tinted, so only one stays
		// highlighted.
		foreach(var button in mMissionButtons)
		{
			button.GetComponent<GuiImage>().GuiColor = Color.white;
		}
		mMissionButtons[mSelLevelIdx].GetComponent<GuiImage>().GuiColor = selectedButtonTint;
	}

	GameObject[] mMissionButtons;
	public GuiLabel subheadText;

	private void LoadChapter(bool selectHighest)
	{
		// A copy of the list for the current difficulty becomes the level set that every index
		// refers to.
		mLevels = (mHardMode.Value ? mChapterInfo.HardLevels : mChapterInfo.NormalLevels).ToArray();
		
		// Old buttons are destroyed before rebuilding; on the first call there are none yet.
		if(mMissionButtons != null)
		{
			foreach(var button in mMissionButtons)
			{
				Destroy(button);
			}
		}
		mMissionButtons = new GameObject[mLevels.Length];
		
		// Ends as the last accessible index. For example, if levels 0 and 1 are open and 2 is
		// locked, this is 1; if none are open it stays -1 and selection falls back to "0".
		int highestAccessible = -1;
		
		for(int i = 0; i < mLevels.Length; i++)
		{
			var btn = Instantiate(missionButtonPrefab);
			btn.transform.parent = missionButtonRow.gameObject.transform;
			
			var buttonScript = btn.GetComponent<MissionButtonScript>();
			
			// Stars come from the saved achievement bits. Missions with none saved show no star.
			if(DataManager.Instance.HasData(mLevels[i].level + "_achievement"))
			{
				buttonScript.SetStars(DataManager.Instance.GetData<int>(mLevels[i].level + "_achievement"));
			}
			else
			{
				buttonScript.SetStars(0);
			}
			
			mMissionButtons[i] = btn;
			
			var btninfo = GetBtnInfo(mLevels[i].buttonName);
			if(IsLevelAccessible(i))
			{
				highestAccessible = i;
			}
		}
		
		if(selectHighest)
		{
			SelectMissionLevel(highestAccessible < 0 ? "0" : highestAccessible.ToString());
		}
		else
		{
			// Keeps the current mission index across a difficulty toggle, within the new level count.
			SelectMissionLevel(Mathf.Min(mSelLevelIdx, mLevels.Length - 1).ToString());
		}
	}

	private void AcceptMission()
	{
		var level = mLevels[mSelLevelIdx].level;
		
		// Starts the chosen level under the chapter title and then loads the game board.
		AppUi.StartNewSinglePlayerLevel(level, mChapterInfo.title);
		LoadGameboard();
	}

	public override void GoBack()
	{
		base.GoBack();
	}

	private bool IsGambitsSelectableFor(string chapter)
	{
		// Only these two chapter names allow gambit selection.
		return chapter.Equals("chapterthree") || chapter.Equals("chapterfour");
	}
	
	void Start()
	{
		base.Start();

		string path = "chapters/" + ChapterName;
		QualeniaLogger.Log("Loading " + path);
		var txtasset = Resources.Load<TextAsset>(path);
		
		var serializer = new XmlSerializer(typeof(ChapterInfo));
		var reader = new StringReader(txtasset.text);
		// The chapter resource must exist and deserialize to ChapterInfo, because its title and
		// level lists are used immediately.
		mChapterInfo = serializer.Deserialize(reader) as ChapterInfo;
		
		chatperTitleLabel.text = mChapterInfo.title;

		// mHardMode must exist before SetHardMode reads it, and it defaults to normal mode under
		// the key "<chapter>.hardmode".
		mHardMode = new BoolPrefBackedVar(ChapterName  + ".hardmode", false);

		SetHardMode(mHardMode.Value, true);
	}

	public void UnlockAll()
	{
		// Marks every level in the current difficulty's list complete, then reloads so the highest
		// one is selected.
		foreach(var levelInfo in mLevels)
		{
			LevelManager.Instance.MarkComplete(levelInfo.level);
		}

		// Reload
		SetHardMode(mHardMode.Value, true);
	}

	public UnityEngine.AudioSource narratorAudio;
	
	/// <summary>
	/// Kept across LoadChapter calls so that a difficulty toggle can clamp and reuse it.
	/// </summary>
	private int mSelLevelIdx;
	private BoolPrefBackedVar mHardMode;
}
