using System.Linq;

public static class PlayAllLogic
{
    /// <summary>
    /// "Play all" plays the cards whose play ability asks nothing; the others wait for the player.
    /// </summary>
    public static PlayAllBehavior GetPlayAllBehavior(GameCard gc)
    {
        return gc.Abilities.Where(h => h.trigger == CardAbilityTrigger.Play).All(h => h.effect.IsSimple()) ? PlayAllBehavior.Play : PlayAllBehavior.Skip;
    }

    public static PlayAllResult GetPlayAllCards(IGameState g)
    {
        PlayAllResult res = new PlayAllResult();
        res.cards = g.CurrentPlayer.hand.Where(gc => GetPlayAllBehavior(gc) == PlayAllBehavior.Play).ToList();
        if (res.cards.Count == 0)
        {
            res.error = "No cards to play";
        }
        return res;
    }
}
