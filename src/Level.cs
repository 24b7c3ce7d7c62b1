/*
 * Tracks level completion and owned gambit counts as integer entries in DataManager, keyed by
 * level or card name. MarkComplete is the main path: it flags the level, reads that level's XML
 * resource, grants each gambit reward the player owns none of, awards avatars and then saves. The
 * other methods read and write the same entries, and only MarkComplete calls SaveData.
 */
using System;
using System.Collections.Generic;

public class Level
{
    public string Name { get; set; }
    public string Script { get; set; }
}

public class LevelReward
{
    public string RewardedCardName = null;
    public int count = 0;
}

public class LevelManager
{
    public List<Level> Levels = new List<Level>();
    private static LevelManager mGlobalInstance = null;

    /// <summary>
    /// Created on first access and shared by every later caller.
    /// </summary>
    public static LevelManager Instance
    {
        get
        {
            if (mGlobalInstance == null)
                mGlobalInstance = new LevelManager();

            return mGlobalInstance;
        }
    }

    /// <summary>
    /// A name with no stored value reads as zero.
    /// </summary>
    public int GetOwnedGambitCount(string gambitName)
    {
        return DataManager.Instance.GetData(gambitName, 0);
    }

    public void EarnGambit(string cardName, int addition)
    {
        // Adds to the stored count, so earning 2 of a card already held at 1 stores 3.
        var count = GetOwnedGambitCount(cardName) + addition;
        DataManager.Instance.SetData(cardName, count);

        com.belvaro.QualeniaLogger.Log(cardName + " = " + count);
    }

    public void UnearnGambit(string cardName)
    {
        DataManager.Instance.RemoveData(cardName);

        com.belvaro.QualeniaLogger.Log(cardName + " = 0");
    }

    /// <summary>
    /// Each listed name drops by one, so a name listed twice drops by two.
    /// </summary>
    public void RemoveGambits(List<string> gambits)
    {
        foreach (var g in gambits)
        {
            var value = DataManager.Instance.GetData<int>(g);
            DataManager.Instance.SetData(g, value - 1);
        }
    }

    private string GetXmlAttr(System.Xml.XmlNode node, string attr, string def)
    {

        if (node.Attributes[attr] != null)
        {
            return node.Attributes[attr].Value;
        }

        return def;
    }

    /// <summary>
    /// Returns the reward for the last gambit granted, or null when none is listed or every listed
    /// one was already owned.
    /// </summary>
    public LevelReward MarkComplete(string level)
    {
        LevelReward reward = null;

        // For level "intro" the key is "levelcomplete.intro", the same key that MarkIncomplete
        // removes and IsLevelComplete reads.
        var key = "levelcomplete." + level;

        com.belvaro.QualeniaLogger.Log("Setting " + key + " = complete");

        DataManager.Instance.SetData(key, 1);

        // The level name is also the Resources path of a text asset holding XML with
        // level/rewards/reward elements.
        var ta = (UnityEngine.TextAsset)UnityEngine.Resources.Load(level);
        System.Xml.XmlDocument ScenarioDoc = new System.Xml.XmlDocument();
        ScenarioDoc.XmlResolver = null;
        ScenarioDoc.LoadXml(ta.text);
        ScenarioDoc.Normalize();
        
        var rewards = ScenarioDoc.SelectSingleNode("level/rewards");
        if (rewards != null)
        {
            foreach (System.Xml.XmlNode rewardNode in rewards.SelectNodes("reward"))
            {
                if (Instance.GetXmlAttr(rewardNode, "type", string.Empty).Equals("gambit"))
                {
                    var name = Instance.GetXmlAttr(rewardNode, "name", string.Empty);
                    // A missing qty gives 0; a non-numeric qty makes Int32.Parse throw after the
                    // completion flag is set but before anything is saved.
                    var count = Int32.Parse(Instance.GetXmlAttr(rewardNode, "qty", "0"));

                    // Only gambits the player holds none of are granted, so replaying a level
                    // grants nothing new.
                    if (GetOwnedGambitCount(name) == 0)
                    {
                        EarnGambit(name, count);
                        reward = new LevelReward() { RewardedCardName = name, count = count };
                    }
                }
            }
        }

        OnlineInfoManager.Instance.AwardAvatars();

        DataManager.Instance.SaveData();

        return reward;
    }

    public static void MarkIncomplete(string level)
    {
        var key = "levelcomplete." + level;

        com.belvaro.QualeniaLogger.Log("Setting " + key + " = incomplete");

        DataManager.Instance.RemoveData(key);
    }

    public static bool IsLevelComplete(string level)
    {
        var value = DataManager.Instance.GetData("levelcomplete." + level, 0);

		return value > 0;
    }
}
