using System;
using System.Linq;

/// <summary>
/// A card faction. There is one instance per faction; ToString gives the name that Parse reads back.
/// </summary>
public class StarRealmsFaction
{
    public static readonly StarRealmsFaction Blob = new StarRealmsFaction("Blob", true);
    public static readonly StarRealmsFaction Machine_Cult = new StarRealmsFaction("Machine Cult", true);
    public static readonly StarRealmsFaction Star_Empire = new StarRealmsFaction("Star Empire", true);
    public static readonly StarRealmsFaction Trade_Federation = new StarRealmsFaction("Federation", true);
    public static readonly StarRealmsFaction Unaligned = new StarRealmsFaction("Unaligned", false);

    public static readonly StarRealmsFaction[] All = { Blob, Machine_Cult, Star_Empire, Trade_Federation, Unaligned };

    public string mFaction;
    private bool mMain;

    private StarRealmsFaction(string name, bool main)
    {
        mFaction = name;
        mMain = main;
    }

    public bool IsMainFaction
    {
        get { return mMain; }
    }

    /// <summary>
    /// Reads a faction by its name ("Machine Cult") or its field name ("Machine_Cult").
    /// </summary>
    public static StarRealmsFaction Parse(string s)
    {
        StarRealmsFaction f = All.FirstOrDefault(x => x.mFaction == s || x.mFaction.Replace(" ", "_") == s
            || (x == Trade_Federation && s == "Trade_Federation"));
        if (f == null)
        {
            throw new ArgumentException("Unknown faction " + s);
        }
        return f;
    }

    public override string ToString()
    {
        return mFaction;
    }
}
