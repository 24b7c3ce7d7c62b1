using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using com.belvaro;

/// <summary>
/// The three challenges of the mission at hand. ParseAchievements reads them from a level's
/// &lt;achievements&gt; (the mission screens do so for the mission shown); TrackAchievements
/// re-reads them from the game's own level, evaluates them on the finished game, merges the stars
/// earned into DataManager "&lt;level&gt;_achievement" (saved) and returns the stars of this game.
/// </summary>
public class Achievements
{
    public const int Count = 3;

    private static Achievements mInstance;

    public List<AchievementData> achievementDatas = Blank();

    public static Achievements Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new Achievements();
            }
            return mInstance;
        }
    }

    private static List<AchievementData> Blank()
    {
        List<AchievementData> l = new List<AchievementData>();
        for (int i = 0; i < Count; i++)
        {
            l.Add(new AchievementData());
        }
        return l;
    }

    public void ParseAchievements(XmlElement levelAchievementsNode)
    {
        List<AchievementData> list = new List<AchievementData>();
        if (levelAchievementsNode != null)
        {
            foreach (XmlNode n in levelAchievementsNode.SelectNodes("achievement"))
            {
                list.Add(AchievementData.Parse(n));
            }
        }
        while (list.Count < Count)
        {
            list.Add(new AchievementData());
        }
        achievementDatas = list;
    }

    public int TrackAchievements(GameState game)
    {
        string level = game.LevelStr;
        if (!string.IsNullOrEmpty(level))
        {
            TextAsset ta = Resources.Load(level) as TextAsset;
            if (ta != null)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(ta.text);
                ParseAchievements(doc.SelectSingleNode("level/achievements") as XmlElement);
            }
        }

        int earned = 0;
        for (int i = 0; i < Count; i++)
        {
            if (achievementDatas[i].IsEarned(game))
            {
                earned |= 1 << i;
            }
        }
        QualeniaLogger.Log("[Achievements] " + level + " earned " + earned);

        if (!string.IsNullOrEmpty(level))
        {
            string key = level + "_achievement";
            int stored = DataManager.Instance.GetData(key, 0);
            DataManager.Instance.SetData(key, AchievementData.MergeStarInts(stored, earned));
            DataManager.Instance.SaveData();
        }
        return earned;
    }
}
