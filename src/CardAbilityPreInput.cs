/// <summary>
/// What an ability asks of the player before it runs.
/// </summary>
public class CardAbilityPreInput
{
}
