/// <summary>
/// The kind of a card; IsBase in GameCardDef checks for Base, and IsLandscape follows IsBase.
/// </summary>
public enum CardType
{
    Ship,
    Base,
    Mission
}
