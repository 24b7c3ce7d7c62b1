using System;
using System.Reflection;
using System.Xml;
using com.belvaro;

/// <summary>
/// One challenge of a mission, from an &lt;achievement&gt; of the level's &lt;achievements&gt;:
///   &lt;achievement exp="Win by turn 12" value="Turn" max="12"/&gt;
///   &lt;achievement exp="Gain 10 trade in one turn" value="MaxTradeGainedInOneTurn" min="10"/&gt;
///   &lt;achievement exp="Have bases of three factions in play" tracker="DiffFactionBasesInPlayTracker" min="3"/&gt;
///   &lt;achievement exp="Win the mission"/&gt;
/// exp is the text shown. The measured value is an int property of the game's GameTracker (value)
/// or what a ValueTracker class returns (tracker); it must lie within min..max (both inclusive,
/// either may be left out). One without value or tracker is earned by winning the mission.
/// A mission's stars are bits: 1, 2 and 4 for its first, second and third challenge.
/// </summary>
public class AchievementData
{
    public string exp = string.Empty;
    public string value;
    public string tracker;
    public int min = int.MinValue;
    public int max = int.MaxValue;

    public static bool star1(int bits) { return (bits & 1) != 0; }
    public static bool star2(int bits) { return (bits & 2) != 0; }
    public static bool star3(int bits) { return (bits & 4) != 0; }

    /// <summary>The stars of both (a star earned once stays earned).</summary>
    public static int MergeStarInts(int a, int b)
    {
        return a | b;
    }

    public static AchievementData Parse(XmlNode node)
    {
        AchievementData d = new AchievementData();
        d.exp = XmlUtils.GetXmlAttr(node, "exp", string.Empty);
        d.value = XmlUtils.GetXmlAttr(node, "value", null);
        d.tracker = XmlUtils.GetXmlAttr(node, "tracker", null);
        d.min = XmlUtils.GetIntAttr(node, "min", int.MinValue);
        d.max = XmlUtils.GetIntAttr(node, "max", int.MaxValue);
        return d;
    }

    /// <summary>The measured value in this game (0 when the achievement measures nothing).</summary>
    public int GetTrackedValue(GameState game)
    {
        if (!string.IsNullOrEmpty(tracker))
        {
            Type t = Type.GetType(tracker);
            if (t == null || !typeof(ValueTracker).IsAssignableFrom(t))
            {
                throw new ArgumentException("no ValueTracker named " + tracker);
            }
            return ((ValueTracker)Activator.CreateInstance(t)).GetTrackedValue(game);
        }
        if (!string.IsNullOrEmpty(value))
        {
            PropertyInfo p = typeof(GameTracker).GetProperty(value);
            if (p == null || p.PropertyType != typeof(int))
            {
                throw new ArgumentException("GameTracker has no int value " + value);
            }
            return (int)p.GetValue(game.Tracker, null);
        }
        return 0;
    }

    /// <summary>Whether the game (a won mission) earns this challenge; one without a text is never earned.</summary>
    public bool IsEarned(GameState game)
    {
        if (string.IsNullOrEmpty(exp))
        {
            return false;
        }
        try
        {
            int v = GetTrackedValue(game);
            return v >= min && v <= max;
        }
        catch (Exception e)
        {
            QualeniaLogger.LogError("[Achievement] " + exp + ": " + e.Message);
            return false;
        }
    }
}
