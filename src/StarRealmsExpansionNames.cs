/*
 * Maps expansion enum values to two kinds of strings: readable names for display and short
 * identifiers for the server. Both tables are public static fields shared by every user of the
 * class and can be changed at run time.
 */
using System.Collections.Generic;

public class StarRealmsExpansionNames
{
	/// <summary>
	/// Gambits and GambitCardsOnly share the display name "Gambits", so looking up an expansion by
	/// its name does not give one answer.
	/// </summary>
	public static Dictionary<StarRealmsExpansion, string> Names = new Dictionary<StarRealmsExpansion, string>
	{
		{ StarRealmsExpansion.CoreSet,"Core Set" },
		{ StarRealmsExpansion.Gambits,"Gambits" },
		{ StarRealmsExpansion.GambitCardsOnly, "Gambits" },
		{ StarRealmsExpansion.GambitShipsOnly ,"Year One Promos" },
		{ StarRealmsExpansion.CrisisBasesAndShips , "Bases & Battleships" },
		{ StarRealmsExpansion.CrisisEvents , "Events" },
		{ StarRealmsExpansion.CrisisHeroes , "Heroes" },
		{ StarRealmsExpansion.CrisisFleets , "Fleets & Fortresses" },
		{ StarRealmsExpansion.ColonyWars , "Colony Wars"},
		{ StarRealmsExpansion.CosmicGambitsOnly , "Cosmic Gambits"},
		{ StarRealmsExpansion.CosmicShipsOnly, "Year Two Promos"},
		{ StarRealmsExpansion.UnitedCommand , "United: Command"},
		{ StarRealmsExpansion.UnitedHeroes , "United: Heroes"},
		{ StarRealmsExpansion.UnitedAssault , "United: Assault"},
		{ StarRealmsExpansion.UnitedMissions, "United: Missions"}
	};

	/// <summary>
	/// Holds every key of Names except Gambits. Reading a key with no entry through the indexer
	/// throws KeyNotFoundException.
	/// </summary>
	public static Dictionary <StarRealmsExpansion, string> ServerNames = new Dictionary <StarRealmsExpansion, string>
	{
		{StarRealmsExpansion.CoreSet, "coreset"},
		{StarRealmsExpansion.GambitCardsOnly, "gambits_cards"},
		{StarRealmsExpansion.GambitShipsOnly, "gambits_ships"},
		{StarRealmsExpansion.CrisisBasesAndShips, "crisis_bnb"},
		{StarRealmsExpansion.CrisisEvents, "events"},
		{StarRealmsExpansion.CrisisHeroes, "heroes"},
		{StarRealmsExpansion.CrisisFleets, "fleets"},
		{StarRealmsExpansion.ColonyWars, "colonywars"},
		{StarRealmsExpansion.UnitedCommand, "united_command"},
		{StarRealmsExpansion.UnitedHeroes, "united_heroes"},
		{StarRealmsExpansion.UnitedAssault, "united_assault"},
		{StarRealmsExpansion.UnitedMissions, "united_missions"},
		{StarRealmsExpansion.CosmicGambitsOnly, "cosmic_gambits"},
		{StarRealmsExpansion.CosmicShipsOnly, "cosmic_ships"}
	};

}
