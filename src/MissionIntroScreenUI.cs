/*
 * Drives the mission selection screen for one campaign chapter. Start deserializes the chapter
 * resource named by ChapterName and reads the persisted hard-mode flag. It then calls
 * SetDifficultyMode, which picks the normal or hard level list and hands off to LoadChapter.
 * LoadChapter rebuilds one button per level and selects a level through SelectMissionLevel. That
 * method parses the level XML in LoadMissionLevel and fills the story, rules, player and
 * achievement panels. mLevels, mMissionButtons and mSelLevelIdx share one index space.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;
using com.belvaro;

public class MissionIntroScreenUI : ScreenHelper
{
	public int bottomPanelPadding = 120;
	public MissionButtonInfo[] buttonInfo;
	public GameObject missionButtonPrefab;
	public GameObject missionButtonsHolder;
	public GuiElement[] pages;
	public MissionIntroPlayerInfoManager playerScreen;
	public MissionIntroPlayerInfoManager aiScreen;

	public TMPro.TextMeshProUGUI chapterTitleLabel;

	public GameObject storyPopup;
	public TMPro.TextMeshProUGUI storyTitle;
	public TMPro.TextMeshProUGUI storyText;

	public GameObject rulesPopup;
	public TMPro.TextMeshProUGUI missionTitle;
	public TMPro.TextMeshProUGUI missionRulesTitle;
	public TMPro.TextMeshProUGUI missionRulesSubHeader;
	public TMPro.TextMeshProUGUI missionRulesText;

	public Color acceptButtonColorNormal;
	public Color acceptButtonColorHard;
	public Button acceptButton;
	public TMPro.TextMeshProUGUI acceptButtonText;
	public Image lockIcon;
	public GuiLabel lockLabel;

	public TMPro.TextMeshProUGUI difficultyButtonText;
	public Image difficultyButtonImage;

	public Graphic[] coloredElements;

	/// <summary>
	/// Start reads this to load "chapters/&lt;name&gt;" and to build the key for the hard-mode
	/// preference, so it must be set before the screen starts.
	/// </summary>
	public static string ChapterName = "chapterone";

	public string normalModeText;
	public string hardModeText;
	public string normalModeStyle;
	public string hardModeStyle;

	public TMPro.TextMeshProUGUI achievementsTitle;
	public AchievementLine[] achievementLines;

	/// <summary>
	/// These arrays run parallel to mLevels: button i belongs to level i.
	/// </summary>
	GameObject[] mMissionButtons;
	private ChapterInfo mChapterInfo;
	private LevelInfo[] mLevels;
	public TMPro.TextMeshProUGUI subheadText;
	private string[] mStoryText;
	private string[] mRulesText;
	/// <summary>
	/// Index into mLevels that SelectMissionLevel sets and AcceptMission reads.
	/// </summary>
	private int mSelLevelIdx;

	public Color selectedButtonTint = Color.white;
	public Color normalColor = Color.blue;
	public Color hardColor = Color.red;

	/// <summary>
	/// Persisted per chapter under "&lt;ChapterName&gt;.hardmode".
	/// </summary>
	BoolPrefBackedVar isHardMode;

	public AudioSource narratorAudio;

	public void AcceptMission()
	{
		SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
		// This uses the level most recently chosen through SelectMissionLevel.
		string level = mLevels[mSelLevelIdx].level;
		AppUi.StartNewSinglePlayerLevel(level, mChapterInfo.title);
		LoadGameboard();
	}

	public void ToggleDifficulty()
	{
		SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
		SetDifficultyMode(!isHardMode.Value);
	}

	public void ShowStory()
	{
		SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
		storyPopup.SetActive(true);
		// LoadMissionLevel only assigns the narrator clip; playback starts here and stops in
		// HideStory.
		narratorAudio.Play();
	}

	public void HideStory()
	{
		SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
		storyPopup.SetActive(false);
		narratorAudio.Stop();
	}

	public void ShowRules()
	{
		SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
		rulesPopup.SetActive(true);
	}

	public void HideRules()
	{
		SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
		rulesPopup.SetActive(false);
	}

	/// <summary>
	/// Linear search by button name that returns null when nothing matches. LoadChapter
	/// dereferences the result, so every level's buttonName needs an entry in buttonInfo.
	/// </summary>
	MissionButtonInfo GetBtnInfo(string s)
	{
		foreach (MissionButtonInfo mi in buttonInfo)
		{
			if (mi.buttonName == s)
			{
				return mi;
			}
		}
		QualeniaLogger.LogWarning("Unable to find btninfo=" + s);
		return null;

	}

	CardPage LoadCardPage(string name, XmlNodeList nodes)
	{
		List<CardQty> cardDefs = new List<CardQty>();
		foreach (XmlNode n in nodes)
		{
			// Each card node needs qty and name attributes. Convert.ToInt32 throws on a
			// non-numeric qty.
			cardDefs.Add(new CardQty { qty = Convert.ToInt32(n.Attributes["qty"].Value), card = n.Attributes["name"].Value });
		}
		return new CardPage { pageName = name, cards = cardDefs.ToArray() };
	}

	void SetupPlayerData(XmlElement player, MissionIntroPlayerInfoManager infoManager)
	{
		// A stealth player shows "?" instead of authority. Otherwise the authority attribute is
		// shown, defaulting to the game's starting authority.
		infoManager.authLabel.text = XmlUtils.GetBoolAttr(player, "stealth", false) ? "?" : XmlUtils.GetIntAttr(player, "authority", GameStateInitializer.StartAuthority).ToString();
		string chapterTitle = missionTitle.text.Split(':')[0];
		string avatarName = XmlUtils.GetXmlAttr(player, "avatar", "Brain World");
		Texture2D t = Resources.Load("avatar/" + avatarName) as Texture2D;
		infoManager.avatarImage.texture = t.ToGuiTexture();

		List<CardPage> pages = new List<CardPage>();
		// Three cases apply. With no deck element, a fixed default deck of 2 Viper and 8 Scout is
		// used. A deck element with cards loads those cards. An empty deck element yields an empty
		// "Special Deck" page.
		if (player.SelectSingleNode("deck") == null)
		{
			pages.Add(new CardPage { pageName = "Starting Deck", cards = new CardQty[] {
	new CardQty{qty=2, card = "Viper"},
	new CardQty{qty=8, card = "Scout"}
	} });
		}
		else if (player.SelectNodes("deck/card").Count > 0)
		{
			XmlNodeList cardNodes = player.SelectNodes("deck/card");
			pages.Add(LoadCardPage("Starting Deck", cardNodes));
		}
		else
			pages.Add(new CardPage { pageName = "Special Deck", cards = new CardQty[] { } });

		if (player.SelectSingleNode("bases") != null)
		{
			XmlNodeList baseNodes = player.SelectNodes("bases/card");
			pages.Add(LoadCardPage("Cards in Play", baseNodes));
		}



	}

	void LoadMissionLevel(string level, bool accessible)
	{
		QualeniaLogger.Log("Loading mission level " + level);
		string levelXml = AppUtils.LoadTextResource(level, "xml");

		XmlDocument doc = new XmlDocument();
		// With a null resolver, external DTDs and entities referenced by the XML are not fetched.
		doc.XmlResolver = null;
		doc.LoadXml(levelXml);
		doc.Normalize();

		string narrator = XmlUtils.GetXmlAttr(doc.SelectSingleNode("level/cutscene"), "narrator", null);
		QualeniaLogger.Log("Playing narclip " + narrator);
		if (narrator != null)
		{
			AudioClip c = Resources.Load(narrator) as AudioClip;

			if (c == null)
			{
				QualeniaLogger.LogWarning("Unable to load " + narrator);
			}
			else
			{
				// If the same clip is already assigned, it is left untouched. A different clip
				// stops playback before the swap.
				if (narratorAudio.clip != null && narratorAudio.clip.name == c.name)
				{
					//nothing to do
				}
				else
				{
					narratorAudio.Stop();
					narratorAudio.clip = c;
				}
			}
		}
		else
		{
			narratorAudio.Stop();
			narratorAudio.clip = null;
		}

		// The header is expected in "A: B" form. Both title lines below split it on ':', and
		// indexing [1] throws when there is no colon.
		missionTitle.text = doc.SelectSingleNode("level/cutscene").Attributes["header"].Value;
		mStoryText = strarr(doc.SelectNodes("level/cutscene/story/p"));
		storyText.text = string.Join("\n\n", mStoryText);
		storyTitle.text = catstr(doc.SelectNodes("level/cutscene/synopsis/li"));

		// The Split array becomes string.Format's argument array, so {0} is the text before the
		// first colon.
		missionRulesTitle.text = string.Format("{0}: MISSON BRIEFING", missionTitle.text.Split(':'));
		missionRulesSubHeader.text = missionTitle.text.Split(':')[1];
		mRulesText = strarr(doc.SelectNodes("level/cutscene/rules/p"));
		// A level with no rules paragraphs gets a single generic rules line instead.
		if (mRulesText.Length == 0)
		{
			mRulesText = new string[] { "Standard Star Realms rules apply. Defeat your opponent to advance." };
		}
		missionRulesText.text = string.Join("\n", mRulesText);

		// The AI player is the player element carrying an ai attribute; the human is the one
		// without it.
		XmlNode aiNode = doc.SelectSingleNode("level/player[@ai]");

		aiScreen.playerNameLabel.text = aiNode.Attributes["name"].Value;
		SetupPlayerData(doc.SelectSingleNode("level/player[not(@ai)]") as XmlElement, playerScreen);
		SetupPlayerData(aiNode as XmlElement, aiScreen);

		XmlNode achNode = doc.SelectSingleNode("level/achievements");


		// The parsed achievements supply Achievements.Count and the description texts used in the
		// loop below.
		Achievements.Instance.ParseAchievements(achNode as XmlElement);

		//Achievements

		achievementsTitle.text = "ACHIEVEMENTS";

		int achievementBits = 0;

		// The saved value is a bit set of earned stars, stored under "<level>_achievement". It
		// stays 0 when nothing has been saved, which leaves every star gray.
		if (DataManager.Instance.HasData(level + "_achievement"))
		{
			achievementBits = DataManager.Instance.GetData<int>(level + "_achievement");
		}

		// Each line is reset to the gray star first, then lit if its bit is set. Only indices 0 to
		// 2 can light. achievementLines needs at least Achievements.Count entries.
		for (int c = 0; c < Achievements.Count; c++)
		{
			achievementLines[c].icon.sprite = achievementLines[c].grayStar;
			achievementLines[c].description.text = Achievements.Instance.achievementDatas[c].exp;

			switch (c)
			{
				case 0:
					{
						if (AchievementData.star1(achievementBits))
						{
							achievementLines[c].icon.sprite = achievementLines[c].activeStar;
						}
					}
					break;
				case 1:
					{
						if (AchievementData.star2(achievementBits))
						{
							achievementLines[c].icon.sprite = achievementLines[c].activeStar;
						}
					}
					break;
				case 2:
					{
						if (AchievementData.star3(achievementBits))
						{
							achievementLines[c].icon.sprite = achievementLines[c].activeStar;
						}
					}
					break;
				default:
					{

					}
					break;
			}
		}
	}

	/// <summary>
	/// The index arrives as a string because the button listeners pass idx.ToString().
	/// </summary>
	void SelectMissionLevel(string istr)
	{
		SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
		QualeniaLogger.Log("[SelectMissionLevel] " + istr);
		mSelLevelIdx = Convert.ToInt32(istr);
		string level = mLevels[mSelLevelIdx].level;
		bool accessible = IsLevelAccessible(mSelLevelIdx);

		LoadMissionLevel(level, accessible);
		if (accessible)
		{
			acceptButton.interactable = true;
			// The accept text takes the current difficulty's color when the level is open and gray
			// when it is locked.
			acceptButtonText.color = isHardMode.Value ? acceptButtonColorHard : acceptButtonColorNormal;
		}
		else
		{
			acceptButton.interactable = false;
			acceptButtonText.color = Color.gray;
		}

		// Every tint is cleared before the chosen button is highlighted, so only one button stays
		// tinted.
		foreach (GameObject go in mMissionButtons)
		{
			go.GetComponent<MissionButtonScript>().icon.color = Color.white;
		}

		mMissionButtons[mSelLevelIdx].GetComponent<MissionButtonScript>().icon.color = selectedButtonTint;
	}

	void LoadChapter(bool selectHighest)
	{
		// The level list comes from whichever difficulty is active, so toggling difficulty changes
		// both the buttons and the level indices.
		mLevels = (isHardMode.Value ? mChapterInfo.HardLevels : mChapterInfo.NormalLevels).ToArray();
		QualeniaLogger.Log("[LoadChapter] mLevels count = " + mLevels.Length);

		// Buttons from the previous build are destroyed before new ones are created, so buttons
		// never pile up when difficulty changes.
		if (mMissionButtons != null)
		{
			foreach (GameObject go in mMissionButtons)
			{
				Destroy(go);
			}
		}

		mMissionButtons = new GameObject[mLevels.Length];
		int highestUnlocked = -1;

		HorizontalLayoutGroup spaceSetter = missionButtonsHolder.GetComponent<HorizontalLayoutGroup>();
		// With the default padding of 120, the spacing is capped at 70.
		spaceSetter.spacing = Mathf.Min(bottomPanelPadding, 70);

		for (int i = 0; i < mLevels.Length; i++)
		{
			GameObject go = Instantiate(missionButtonPrefab);

			go.transform.SetParent(missionButtonsHolder.transform);
			go.transform.localScale = Vector3.one;
			go.SetActive(true);
			mMissionButtons[i] = go;

			MissionButtonScript script = go.GetComponent<MissionButtonScript>();

			if (DataManager.Instance.HasData(mLevels[i].level + "_achievement"))
			{
				script.SetStars(DataManager.Instance.GetData<int>(mLevels[i].level + "_achievement"));
			}
			else
			{
				script.SetStars(0);
			}


			MissionButtonInfo bi = GetBtnInfo(mLevels[i].buttonName);
			Button btn = go.GetComponent<Button>();

			// highestUnlocked ends as the last accessible index. For example, if levels 0 and 1
			// are open and 2 is locked, it is 1.
			if (IsLevelAccessible(i))
			{
				script.icon.sprite = bi.normalSprite;
				highestUnlocked = i;
			}
			else
			{
				script.icon.sprite = bi.lockedSprite;
			}

			AddButtonListener(btn, i);
		}

		if (selectHighest)
		{
			// When no level is accessible, level 0 is selected anyway and its accept button is
			// disabled.
			SelectMissionLevel(highestUnlocked < 0 ? "0" : highestUnlocked.ToString());
		}
		else
		{
			// The previous selection is clamped to the new list. For example, index 5 with 4
			// levels becomes 3.
			SelectMissionLevel(Mathf.Min(mSelLevelIdx, mLevels.Length - 1).ToString());
		}
	}

	/// <summary>
	/// A separate method gives each delegate its own copy of idx. A lambda inside the for loop
	/// would capture the shared loop variable, and every button would select the final index.
	/// </summary>
	void AddButtonListener(Button b, int idx)
	{
		b.onClick.AddListener(delegate
		{
			SelectMissionLevel(idx.ToString());
		});
	}

	/// <summary>
	/// Returns true only for the names "chapterthree" and "chapterfour".
	/// </summary>
	bool IsGambitsSelectableFor(string chapter)
	{
		//only Chapter3 and Chapter4
		return chapter.Equals("chapterthree") || chapter.Equals("chapterfour");
	}

	// Use this for initialization
	new void Start()
	{
		// Start hides the base method with new, so the base setup must be called explicitly.
		base.Start();

		string chapterRes = "chapters/" + ChapterName;
		QualeniaLogger.Log("Loading " + chapterRes);

		string chapterText = Resources.Load<TextAsset>(chapterRes).text;
		XmlSerializer s = new XmlSerializer(typeof(ChapterInfo));
		mChapterInfo = s.Deserialize(new System.IO.StringReader(chapterText)) as ChapterInfo;
		chapterTitleLabel.text = mChapterInfo.title;

		isHardMode = new BoolPrefBackedVar(ChapterName + ".hardmode", false);

		// The prefab acts as a hidden template under this screen; each clone is activated in
		// LoadChapter.
		missionButtonPrefab.transform.SetParent(transform);
		missionButtonPrefab.SetActive(false);

		// This must come last because LoadChapter reads mChapterInfo and isHardMode.
		SetDifficultyMode(isHardMode.Value, true);
	}

	/// <summary>
	/// Marks every level of the current difficulty complete, then rebuilds the buttons and selects
	/// the highest unlocked level.
	/// </summary>
	public void UnlockAll()
	{
		foreach (var li in mLevels)
		{
			LevelManager.Instance.MarkComplete(li.level);
		}
		SetDifficultyMode(isHardMode.Value, true);
	}

	void SetDifficultyMode(bool isHard, bool selectHighest = false)
	{
		// Hard mode requires the main package purchase. Without it, the request is forced to
		// normal, and normal is also saved.
		if (isHard && !Registration.Instance.IsPurchase(PackageNames.MainPackage))
		{
			isHard = false;
		}
		isHardMode.Value = isHard;
		if (isHardMode.Value)
		{
			difficultyButtonText.text = hardModeText;
			difficultyButtonImage.color = hardColor;
			achievementsTitle.color = hardColor;

			Array.ForEach(coloredElements, c => c.color = hardColor);
		}
		else
		{
			difficultyButtonText.text = normalModeText;
			difficultyButtonImage.color = normalColor;
			achievementsTitle.color = normalColor;

			Array.ForEach(coloredElements, c => c.color = normalColor);
		}

		LoadChapter(selectHighest);
	}

	/// <summary>
	/// A null prereq means the level is always open. Otherwise, the prerequisite level must be
	/// complete.
	/// </summary>
	private bool IsLevelAccessible(int i)
	{
		return mLevels[i].prereq == null || LevelManager.IsLevelComplete(mLevels[i].prereq);
	}

	/// <summary>
	/// Joins node texts with newlines and adds no leading or trailing separator; an empty list
	/// gives an empty string.
	/// </summary>
	private string catstr(XmlNodeList l)
	{
		string ret = string.Empty;
		foreach (XmlNode n in l)
		{
			if (ret.Length > 0)
			{
				ret += "\n";
			}
			ret += n.InnerText;
		}


		return ret;
	}

	private string[] strarr(XmlNodeList l)
	{
		List<string> ret = new List<string>();
		foreach (XmlNode n in l)
		{
			ret.Add(n.InnerText);
		}

		return ret.ToArray();
	}
}
