/// <summary>
/// Where an ability runs: its game, its card, the source ("play", "ally", "scrap", "action") and,
/// for the older AI, the AI behaviour.
/// </summary>
public class GameContext
{
    public GameState game;
    public GameCard card;
    public string source;
    public CardAbility ability;
    public AiBehavior ai;

    public GameContext()
    {
    }

    public GameContext(GameCard card, string source)
    {
        this.card = card;
        this.source = source;
        game = card != null ? card.game : null;
    }

    public GameContext(GameCard card, string source, AiBehavior ai) : this(card, source)
    {
        this.ai = ai;
    }

    public GameContext(GameState game, GameCard card)
    {
        this.game = game;
        this.card = card;
    }

    /// <summary>
    /// The game, also for a context made with only a card.
    /// </summary>
    public GameState Game
    {
        get { return game ?? card.game; }
    }
}
