/// <summary>
/// The expansions a game may use; SelectedExpansions keeps a bool field for each, and Gambits
/// shares the GambitsCardsOnly field.
/// </summary>
public enum StarRealmsExpansion
{
    CoreSet,
    Gambits,
    GambitCardsOnly,
    GambitShipsOnly,
    CrisisBasesAndShips,
    CrisisEvents,
    CrisisHeroes,
    CrisisFleets,
    ColonyWars,
    CosmicGambitsOnly,
    CosmicShipsOnly,
    UnitedCommand,
    UnitedHeroes,
    UnitedAssault,
    UnitedMissions
}
