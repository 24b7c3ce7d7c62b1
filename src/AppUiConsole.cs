/*
 * Runs developer console commands against the live game and its UI. ConsoleInput splits the input
 * on ';' and hands each piece to HandleConsoleCommand in turn, waiting for AppUi's animations to
 * finish before the next one. HandleConsoleCommand splits off the command word, refuses everything
 * outside dev builds, then either acts on the GameState directly or plays an animation, and
 * finally applies the view actions that work produced. The public one-line methods mostly wrap a
 * CreateCardMove or SetPlayerVarMove and send it through ui.gameController.ExecuteMove.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.belvaro;

/// <summary>
/// Wraps any action on the game state as a GameMove, so console code can be run like a move; its
/// description is always the same fixed text.
/// </summary>
public class DelegateGameMove : GameMove {
    private System.Action<IGameState> mDelegate;

    public DelegateGameMove(System.Action<IGameState> dlg) {
        mDelegate = dlg;
    }

    public override void Execute(IGameState state) {
        mDelegate(state);
    }

    public override string GetDescription(IGameState state) {
        return "Console command executed.";
    }
}

public class AppUiConsole : MonoBehaviour {

    /// <summary>
    /// Both references must be assigned before use; every command reads ui, and WSOn/WSOff write to
    /// srReceiver.
    /// </summary>
    public AppUi ui;
    public SrReceiver srReceiver;

    public void ConsoleInput(string input)
    {
        // A coroutine is used so a later command starts only after the animations of the earlier
        // one; "shake;msg" runs shake, waits, then runs msg.
        StartCoroutine(ProcessConsoleCommands(input));
    }

    public void CreateCard(string args)
    {
        ui.gameController.ExecuteMove(new CreateCardMove(args, ui.game.CurrentPlayer.PlayerId, CardLoc.Hand));
    }

    public void CreateFoilCard(string args)
    {
        // The player gets the whole argument, but only the text before the first ':' is used as
        // the card name; "Scout:x" creates a Scout in hand.
        ui.game.currentPlayer.AddNewFoilCard(args);
        string cardName = args.Split(':').First();
        ui.gameController.ExecuteMove(new CreateCardMove(cardName, ui.game.CurrentPlayer.PlayerId, CardLoc.Hand));
    }

    public void CreateAllFoilCards()
    {
        // Calls CreateFoilCard once for each material string the cosmetics map returns.
        foreach(string foil in ui.cosmeticsMap.GetAllMaterialStrings())
        {
            CreateFoilCard(foil);
        }
    }

    public void ReplaceMission(string args)
    {
        // Does nothing at all when the game is not using missions; no warning is logged.
        if (ui.game.usingMissions) {
            ReplaceMission(ui.game.currentPlayer, args);
        }
    }

    public void ReplaceOppMission(string args)
    {
        if (ui.game.usingMissions) {
            ReplaceMission(ui.game.OppPlayer(ui.game.currentPlayer), args);
        }
    }

    public void ReplaceMission(GamePlayer pl, string args)
    {
        // The argument must be exactly two words, so "Foo 1" works, while a card name with a space
        // or an extra space between the words is rejected.
        string[] parts = args.Split(' ');
        if (parts.Length != 2) {
            QualeniaLogger.LogWarning("proper usage is m [cardName] [index]");
            return;
        }
        if (CardDefs.Instance.GetDef(parts[0]) == null || CardDefs.Instance.GetDef(parts[0]).cardType != CardType.Mission) {
            QualeniaLogger.LogWarning("card '" + parts[0] + "' is not a mission");
            return;
        }

        int index;
        if (!int.TryParse(parts[1], out index)) {
            QualeniaLogger.LogWarning("improper index '" + parts[1] + "'");
            return;
        }
        // Only indices 0 to 2 are accepted, which is the range of mission slots this method
        // assumes pl.mMissions holds.
        if (index < 0 || index > 2) {
            QualeniaLogger.LogWarning("improper index '" + index + "'");
            return;
        }

        // The old mission is moved out of play before it leaves the list, and the view actions
        // from that move are applied before the new card is created.
        ui.game.MoveCard(pl.mMissions[index], CardLoc.Null, CardMovedReason.Cleanup, null, false);
        pl.mMissions.RemoveAt(index);
        foreach (var action in ui.game.RetrieveViewActions()) {
            action.TakeAction(ui);
        }

        // CreateCard gets pl.mMissions, so the new card is first removed from wherever it landed
        // and then inserted at index; the replacement keeps the slot of the mission it replaced.
        var card = ui.game.CreateCard(pl, -1, pl.mMissions, parts[0], CardLoc.Missions);
        pl.mMissions.Remove(card);
        pl.mMissions.Insert(index, card);

        var missionScroller = ((pl == ui.LocalPlayer) ? ui.localMissionScroller : ui.remoteMissionScroller);
        // The scroller's existing objects are destroyed before ResetScroller rebuilds it from the
        // updated mission list.
        foreach (GameObject go in missionScroller.elements) {
            Destroy(go);
        }

        ui.ResetScroller(pl.mMissions, (pl == ui.LocalPlayer) ? ui.localMissionScroller : ui.remoteMissionScroller);
        ui.SetMissionStars(ui.game.usingMissions);
    }


    public void CreateDiscardPile()
    {
        ui.gameController.ExecuteMove(new CreateCardMove("Scout", ui.game.CurrentPlayer.PlayerId, CardLoc.Discard));
    }

    public void CreateCardMainDeck(string args)
    {
        // Owner -1 places the card in the shared main deck, not with a player; CreateTradeRow does
        // the same thing.
        ui.gameController.ExecuteMove(new CreateCardMove(args, -1, CardLoc.MainDeck));
    }

    public void SetCombat(string args)
    {
        // int.Parse throws on text that is not a number, so "abc" fails before any move is built;
        // SetAuthority and SetTrade behave the same way.
        ui.gameController.ExecuteMove(new SetPlayerVarMove(ui.game.CurrentPlayer.PlayerId, PlayerVar.Combat, int.Parse(args)));
    }

    public void SetAuthority(string args)
    {
        ui.gameController.ExecuteMove(new SetPlayerVarMove(ui.game.CurrentPlayer.PlayerId, PlayerVar.Authority, int.Parse(args)));
    }

    public void SetTrade(string args)
    {
        ui.gameController.ExecuteMove(new SetPlayerVarMove(ui.game.CurrentPlayer.PlayerId, PlayerVar.Trade, int.Parse(args)));
    }

    public void CreateOpponentBase(string args)
    {
        ui.gameController.ExecuteMove(new CreateCardMove(args, ui.game.NextPlayer.PlayerId, CardLoc.Base));
    }

    public void CreateOpponent(string args)
    {
        ui.gameController.ExecuteMove(new CreateCardMove(args, ui.game.NextPlayer.PlayerId, CardLoc.Hand));
    }

    public void CreateTradeRow(string args)
    {
        ui.gameController.ExecuteMove(new CreateCardMove(args, -1, CardLoc.MainDeck));
    }

    public void NoTradeDeck()
    {
        // Empties the main deck directly, with no move and no view actions.
        ui.game.mainDeck.Clear();
    }

    private IEnumerator ProcessConsoleCommands(string input)
    {
        // Each piece after a split on ';' becomes its own command, including empty pieces.
        foreach (string s in input.Split(';')) {
            HandleConsoleCommand(s);
            yield return StartCoroutine(AppUi.Instance.WaitAnim());
        }
    }

    public void Lose()
    {
        // Ends the game with the next player as winner, so the player whose turn it is loses.
        ui.EndGame(ui.game.NextPlayer, EndGameReason.AuthorityWin);
    }

    public void SelfDamage(string input)
    {
        // Only reports the change to the UI: it passes oldAuth - damage, then oldAuth. With
        // authority 50 and input "7" the values are 43 and 50.
        int damage = int.Parse(input);
        int oldAuth = ui.LocalPlayer.authority;
        ui.PlayerVarChanged(ui.LocalPlayer, PlayerVar.Authority,
                            oldAuth - damage,
                            oldAuth, null);
    }

    public void InitStarfield()
    {
        // Seeds the starfield with a fresh random int each call.
        AppUi.Instance.InitStarfield(UnityEngine.Random.Range(int.MinValue, int.MaxValue));
    }

    public void DebugDumpGameState()
    {
        string str = GameStateDebug.Serialize(AppUi.Instance.game);
        // Each dump overwrites the previous gamestate.yml in the persistent data folder.
        string filename = Application.persistentDataPath + "/gamestate.yml";
        File.WriteAllText(filename, str);
    }

    public void WSOff()
    {
        // Only sets the receiver's console flag; WSOn sets it back.
        srReceiver.IsEnabledByConsole = false;
    }

    public void WSOn()
    {
        srReceiver.IsEnabledByConsole = true;
    }

    public void Error()
    {
        // Choosing Restart moves on to the next game using the current network game's id.
        ui.Prompt("Fatal network error!", "Restart", delegate {
            ui.GoNextGame(NetworkBattleBoard.Instance.GameItem.GameId);
        });
    }

    void HandleConsoleCommand(string input)
    {
        // parse it into 2 words, the command, and the args
        int spaceIndex = input.IndexOf(' ');
        // "createbase Scout" gives command "createbase" with args "Scout"; "shake" gives args
        // empty; with a leading space the command is empty and nothing matches.
        string command, args;
        if (spaceIndex < 0) {
            command = input;
            args = string.Empty;
        } else {
            command = input.Substring(0, spaceIndex);
            args = input.Substring(spaceIndex + 1);
        }

        QualeniaLogger.Log("cmd=" + command + " args=" + args + ".");

        // The command is logged even in builds where it is then rejected.
        if (!PlatformSpecificObject.IsDevBuild) {
            QualeniaLogger.LogWarning("Console commands are not allowed in production release.");
            return;
        }
        GameState game = AppUi.Instance.game;

        // Deprecated commands return before the view actions below are applied.
        if (command == "auth") {
            QualeniaLogger.LogWarning("command \"" + command + "\" is deprecated.");
            return;
        } else if (command == "createbase") {
            game.ActionTaker.ShowMessage("Adding " + args, null, GameMessageType.Normal);
            game.CreateCardIntoGame(args, game.currentPlayer, game.currentPlayer.mPermanents, CardLoc.Base);
        } else if (command == "createplayed") {
            game.ActionTaker.ShowMessage("Adding " + args, null, GameMessageType.Normal);
            game.CreateCardIntoGame(args, game.currentPlayer, game.currentPlayer.played, CardLoc.Played);
        } else if (command == "status") {
            QualeniaLogger.Log("blobsPlayedThisTurn=" + game.GetPlayedFactionCountThisTurn(StarRealmsFaction.Blob));
            QualeniaLogger.Log("basesPlayedThisTurn="+game.Tracker.BasesPlayedInThisTurn);
        } else if (command == "draw") {
            QualeniaLogger.LogWarning("command \"" + command + "\" is deprecated.");
            return;
        } else if (command == "shake") {
            AppUi.Instance.ShakeCamera();
        } else if (command == "pexplode") {
            AppUi.Instance.animController.Add(AppUi.Instance.animator.lossAnim.CreateAnim());
        } else if (command == "oexplode") {
            AppUi.Instance.animController.Add(AppUi.Instance.animator.winAnim.CreateAnim());
        } else if (command == "odet") {
            AppUi.Instance.animController.Add(AppUi.Instance.animator.smallHitOppAvatarAnim.CreateAnim());
        } else if (command == "odet2") {
            AppUi.Instance.animController.Add(AppUi.Instance.animator.largeHitOppAvatarAnim.CreateAnim());
        } else if (command == "pdet") {
            AppUi.Instance.animController.Add(AppUi.Instance.animator.smallHitSelfAvatarAnim.CreateAnim());
        } else if (command == "pdet2") {
            AppUi.Instance.animController.Add(AppUi.Instance.animator.largeHitSelfAvatarAnim.CreateAnim());
        } else if (command == "save") {
            AppUi.Instance.SaveGame();
        } else if (command == "cleartraderow") {
            // The main deck is cleared first; then each center row slot is scrapped by index.
            game.mainDeck.Clear();
            for (int i = 0; i < game.centerRow.Length; i++) {
                game.ScrapCard(game.centerRow[i]);
            }
            // This loop ends only because ScrapCard removes the card from explorerRow; it takes
            // cards from the end.
            while (game.explorerRow.Count > 0) {
                game.ScrapCard(game.explorerRow[game.explorerRow.Count - 1]);
            }
        } else if (command == "scrapdeck") {
            // Like the explorer loop, this depends on ScrapCard taking deck[0] out of the deck.
            while (game.currentPlayer.deck.Count > 0) {
                game.ScrapCard(game.currentPlayer.deck[0]);
            }
        } else if (command == "?achieve") {
            QualeniaLogger.Log("gambitTurn=" + game.Tracker.TurnThatPlayedGambit);

        } else if (command == "achieve2")
        {
            // test achievement panel 
            Achievements.Instance.TrackAchievements(game);
            // Requires an AchievementPanel in the scene; it is shown with a count of 2 and a
            // callback that does nothing.
            AchievementPanel achievementPanel = FindObjectOfType<AchievementPanel>();
            achievementPanel.Show(2,true,delegate {});
        } else if (command =="msg")
        {
            AppUi.Instance.ShowMessage("This is a test message");
        }
        // What a command changed on the game shows at once, as a move's changes do.
        foreach (var action in game.RetrieveViewActions()) {
            // Unknown commands and every command that does not return early reach this step.
            action.TakeAction(ui);
        }
    }
}
