/// <summary>
/// Uses one ability of a card. Execute finds the card by CardId and passes HolderId, an index into
/// its Abilities, together with the inputs to GameState.UseAbility. GetDescription names the
/// ability's trigger only when the card is found and HolderId is in range; otherwise it leaves the
/// trigger blank.
/// </summary>
public class UseAbilityMove : GameMove
{
    public int CardId;
    public int HolderId;
    public CardAbilityInputMap Inputs = CardAbilityInputMap.Empty;

    public UseAbilityMove()
    {
    }

    public UseAbilityMove(GameCard card, CardAbilityInputMap inputs, int cardAbilityHolderId)
    {
        CardId = card.CardId;
        Inputs = inputs;
        HolderId = cardAbilityHolderId;
    }

    public override void Execute(IGameState state)
    {
        GameState game = (GameState)state;
        game.UseAbility(game.FindCard(CardId), HolderId, Inputs);
    }

    public override string GetDescription(IGameState state)
    {
        GameCard gc = ((GameState)state).FindCard(CardId);
        string trigger = gc != null && HolderId >= 0 && HolderId < gc.Abilities.Length ? gc.Abilities[HolderId].trigger.ToString() : "";
        return "Use " + trigger + " ability of " + CardName(state, CardId);
    }
}
