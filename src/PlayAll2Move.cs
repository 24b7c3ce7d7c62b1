/*
 * A move that plays hand cards by stored id, in list order, each with no ability inputs, looking
 * each card up in the state it executes against.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Plays several hand cards in order.
/// </summary>
public class PlayAll2Move : GameMove
{
    public List<int> CardIds = new List<int>();

    public PlayAll2Move()
    {
    }

    public PlayAll2Move(List<GameCard> cards)
    {
        CardIds = cards.Select(c => c.CardId).ToList();
    }

    public override void Execute(IGameState state)
    {
        GameState game = (GameState)state;
        foreach (int id in CardIds)
        {
            // Each card is looked up just before it is played, after the earlier cards in the
            // list.
            game.PlayCard(game.FindCard(id), CardAbilityInputMap.Empty);
        }
    }

    public override string GetDescription(IGameState state)
    {
        return "Play all";
    }
}
