using System.Collections.Generic;

/// <summary>
/// What moves and the AI read of a game.
/// </summary>
public interface IGameState
{
    GamePlayer CurrentPlayer { get; }
    GamePlayer NextPlayer { get; }
    IEnumerable<GameCard> ExplorerRow { get; }
    IEnumerable<GameCard> GetCenterRowCardList { get; }
    int GetAcquireCost(GameCard gc);
    List<GameCard> GetAttackableCards(GamePlayer target, int combat);
    bool IsPlayerAttackable(GamePlayer target);
}
