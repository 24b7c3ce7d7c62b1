/// <summary>
/// The moments a card ability can fire, checked by CardAbilityHolder.IsUsable.
/// </summary>
public enum CardAbilityTrigger
{
    Play,
    Ally,
    Scrap,
    Action,
    PrePlay
}
