/// <summary>
/// How an input handler tints a card: what it lets the player pick.
/// </summary>
public enum CardTintStyle
{
    None,
    Selectable,
    Selected,
    Special,
    Gray,
    Red,
    Playable
}
