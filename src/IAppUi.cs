/*
 * Callbacks the rules use to tell the board about changes: card moves, player values and turns,
 * effects, the game's end, messages and card appearance.
 */
using System.Collections.Generic;

/// <summary>
/// What the rules tell the board (through ViewActions).
/// </summary>
public interface IAppUi
{
    void CardsMoved(List<CardMovedRecord> moveRecords, CardMovedReason reason);
    /// <summary>
    /// Both the new and the old value are passed, so the board can show the difference.
    /// </summary>
    void PlayerVarChanged(GamePlayer player, PlayerVar pv, int newVal, int old, GameContext ctx);
    void PlayerTurnChanged(GamePlayer pl);
    void PlayerEffectChanged(GamePlayer pl);
    void EndGame(GamePlayer winner, EndGameReason reason);
    void ShowMessage(string title, GameContext ctx, GameMessageType msgType);
    void RevealMission(GameCard target);
    void SetCardFoilOrDefault(GameCard target);
    void ChangeCardOnTable(GameCard target, bool showFlip);
    void CopyCardImage(GameCard target, GameCard copyTarget);
}
