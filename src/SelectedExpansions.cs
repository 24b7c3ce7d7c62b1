/*
 * Keeps which expansions a game uses as one bool field each, reached through reflection. FieldName
 * turns an expansion into a field name, and HasExpansion and SetExpansion read and write that
 * field. The server-name constructor and ExpansionsArray translate to and from
 * StarRealmsExpansionNames.ServerNames.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The expansions a game is played with.
/// </summary>
public class SelectedExpansions
{
    public bool CoreSet;
    public bool ColonyWars;
    public bool GambitsCardsOnly;
    public bool GambitsShipsOnly;
    public bool CrisisBasesAndShips;
    public bool CrisisEvents;
    public bool CrisisHeroes;
    public bool CrisisFleets;
    public bool CosmicGambitsOnly;
    public bool CosmicShipsOnly;
    public bool UnitedCommand;
    public bool UnitedHeroes;
    public bool UnitedAssault;
    public bool UnitedMissions;

    public SelectedExpansions()
    {
    }

    /// <summary>
    /// From the server's expansion names.
    /// </summary>
    public SelectedExpansions(string[] serverNames)
    {
        foreach (var pair in StarRealmsExpansionNames.ServerNames)
        {
            if (serverNames.Contains(pair.Value))
            {
                SetExpansion(pair.Key, true);
            }
        }
    }

    private static string FieldName(StarRealmsExpansion e)
    {
        switch (e)
        {
            // Gambits and GambitCardsOnly share the GambitsCardsOnly field, so setting either one
            // makes HasExpansion true for both.
            case StarRealmsExpansion.Gambits:
            case StarRealmsExpansion.GambitCardsOnly:
                return "GambitsCardsOnly";
            case StarRealmsExpansion.GambitShipsOnly:
                return "GambitsShipsOnly";
            default:
                // Every other value needs a field named exactly like the enum member. Otherwise
                // GetField returns null, and the GetValue or SetValue call on it throws.
                return e.ToString();
        }
    }

    public bool HasExpansion(StarRealmsExpansion e)
    {
        return (bool)typeof(SelectedExpansions).GetField(FieldName(e)).GetValue(this);
    }

    public void SetExpansion(StarRealmsExpansion e, bool on)
    {
        typeof(SelectedExpansions).GetField(FieldName(e)).SetValue(this, on);
    }

    public string[] ExpansionsArray
    {
        get
        {
            // Order follows the enumeration of ServerNames. An expansion with no server name never
            // appears, even when its field is set.
            return StarRealmsExpansionNames.ServerNames.Where(p => HasExpansion(p.Key)).Select(p => p.Value).ToArray();
        }
    }

    public override string ToString()
    {
        return String.Join(",", ExpansionsArray);
    }
}
