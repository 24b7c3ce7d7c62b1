/// <summary>
/// One answer to a pre-input: a chosen card.
/// </summary>
public class CardAbilityInput
{
    public GameCard SelectedCard;

    public CardAbilityInput()
    {
    }

    public CardAbilityInput(GameCard card)
    {
        SelectedCard = card;
    }
}
