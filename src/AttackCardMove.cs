/// <summary>
/// Attacks a base, or the opponent when there is no target (CardId -1).
/// </summary>
public class AttackCardMove : GameMove
{
    public int CardId = -1;

    public AttackCardMove()
    {
    }

    public AttackCardMove(GameCard target)
    {
        CardId = target != null ? target.CardId : -1;
    }

    public override void Execute(IGameState state)
    {
        GameState game = (GameState)state;
        game.AttackCard(CardId < 0 ? null : game.FindCard(CardId));
    }

    public override string GetDescription(IGameState state)
    {
        return "Attack " + (CardId < 0 ? state.NextPlayer.name : CardName(state, CardId));
    }
}
