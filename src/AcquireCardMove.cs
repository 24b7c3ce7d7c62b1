/// <summary>
/// A move that acquires one card by id: Execute finds the card in the game state and acquires it.
/// The parameterless constructor leaves CardId at 0.
/// </summary>
public class AcquireCardMove : GameMove
{
    public int CardId;

    public AcquireCardMove()
    {
    }

    public AcquireCardMove(GameCard card)
    {
        CardId = card.CardId;
    }

    public override void Execute(IGameState state)
    {
        GameState game = (GameState)state;
        game.AcquireCard(game.FindCard(CardId));
    }

    public override string GetDescription(IGameState state)
    {
        return "Acquire " + CardName(state, CardId);
    }
}
