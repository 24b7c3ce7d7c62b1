/// <summary>
/// A move that plays one card, found by id in the given state, with its ability inputs; the
/// parameterless constructor leaves the inputs empty.
/// </summary>
public class PlayCardMove : GameMove
{
    public int CardId;
    public CardAbilityInputMap Inputs = CardAbilityInputMap.Empty;

    public PlayCardMove()
    {
    }

    public PlayCardMove(GameCard card, CardAbilityInputMap inputs)
    {
        CardId = card.CardId;
        Inputs = inputs;
    }

    public override void Execute(IGameState state)
    {
        GameState game = (GameState)state;
        game.PlayCard(game.FindCard(CardId), Inputs);
    }

    public override string GetDescription(IGameState state)
    {
        return "Play " + CardName(state, CardId);
    }
}
