using System.Linq;

/// <summary>
/// One ability slot of a card: when it fires (trigger) and what it does (effect). A card
/// definition holds the templates; each card has its own holders, used once a turn.
/// </summary>
public class CardAbilityHolder
{
    public CardAbilityTrigger trigger;
    public CardAbility effect;
    public bool IsUsed;
    public int CardAbilityHolderId;
    public GameCard card;

    public CardAbilityHolder(CardAbilityTrigger trigger, CardAbility effect)
    {
        this.trigger = trigger;
        this.effect = effect;
    }

    /// <summary>
    /// Whether the current player may use this ability now.
    /// </summary>
    public bool IsUsable(IGameState gs)
    {
        GameState game = (GameState)gs;
        if (card == null || IsUsed || game.IsEnded || card.owner != game.currentPlayer)
        {
            return false;
        }
        bool inPlay = card.loc == CardLoc.Played || card.loc == CardLoc.Base;
        switch (trigger)
        {
            case CardAbilityTrigger.PrePlay:
                return card.loc == CardLoc.Hand;
            case CardAbilityTrigger.Action:
                return card.loc == CardLoc.Base;
            case CardAbilityTrigger.Scrap:
                return inPlay;
            case CardAbilityTrigger.Ally:
                return inPlay && game.HasAlly(card);
            default:
                return false;
        }
    }
}
