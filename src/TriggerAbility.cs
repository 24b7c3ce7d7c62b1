/// <summary>
/// An ability that answers to other cards being played while its card is in play.
/// </summary>
public class TriggerAbility : CardAbility
{
    public virtual void CardPlayed(GameCard gc)
    {
    }
}
