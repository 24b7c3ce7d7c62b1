/*
 * Rebuilds an online game from the moves received so far and then connects the board to the
 * network for further play. The constructor starts a seeded MultiHost game, and PostStartGameInit
 * silently replays the older moves. PostStartGameInit also stores closures that the StartGame and
 * PostEndTurn overrides later run with the AppUi. In StartGame, the remaining moves are animated,
 * local moves are executed, logged, sent with their log text and played, and remote moves come
 * back through the network board into the controller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.belvaro;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleboardOnlineHandler : BattleBoardEventHandler {
   /// <summary>
   /// Time units per point of a move's BonusTime added to the turn timer; it is also copied into
   /// every started game's baseActionTime.
   /// </summary>
   public static int base_action_time = 3;
   private static QualeniaLog mLog = QualeniaLogger.GetLog("BattleboardOnlineHandler");

   /// <summary>
   /// Set only in PostStartGameInit, so the StartGame and PostEndTurn overrides rely on the
   /// constructor having run it.
   /// </summary>
   private System.Action<AppUi> mStartGameFunc;
   private System.Action<AppUi> mPostEndTurnFunc;
   private GameItem _gameItem;
   
   public BattleboardOnlineHandler(GameItem gameItem, SrNetworkMoveInfo[] initialMoveInfos, bool replayAll = false, GameState startState = null) {
      _gameItem = gameItem;
      List<GameMove> initialMoves = initialMoveInfos.Select(m=>m.movedata).ToList();

      // Dev builds dump the received move infos as one JSON object per line under the persistent
      // data path.
      if(PlatformSpecificObject.IsDevBuild) {
         var path = Application.persistentDataPath + "/online.savedat";
         mLog.Log("Wrote " + path);
         File.WriteAllLines(path, initialMoveInfos.Select(JsonConvert.SerializeObject).ToArray());
      }

      // The local player's cosmetics are taken from whichever seat's name matches; any
      // non-matching name falls to p2.
      OnlineInfoManager.Instance.CacheCosmetics(gameItem.p1 == OnlineInfoManager.Instance.PlayerName ? gameItem.p1cosmetics  : gameItem.p2cosmetics);
      
      var gameInfo = new[] {
         new InitGamePlayerInfo(gameItem.p1, gameItem.p1avatar, gameItem.p1cosmetics),
         new InitGamePlayerInfo(gameItem.p2, gameItem.p2avatar, gameItem.p2cosmetics)
      };

      var game = startState ?? new GameState();
      game.IsRaidGame = gameItem.IsRaidGame;
      GameStateInitializer.StartGame(game, GameMode.MultiHost, gameInfo, gameItem.Expansions, gameItem.Seed);
      
      PostStartGameInit(gameItem, game, initialMoves, replayAll);
   }
   
   void PostStartGameInit(GameItem gameItem, GameState game, List<GameMove> initialMoves, bool replayAll) {
      var replayMoves = initialMoves;
      var startEvents = true;
      
      if(!replayAll) {
         GameLogScript.Clear();   
         // Positions of every EndTurnMove; for example, moves [A, End, B, End, C] give [1, 3].
         var indexes = initialMoves.Select((m,index)=>m is EndTurnMove ? index : -1).Where(idx=>idx >= 0).ToList();
         
         // With at least two turn ends, timed games cut at the second-to-last end turn (1 in the
         // example), leaving the final two turns to animate. Untimed games cut after all moves, so
         // nothing animates. Fewer than two turn ends gives -1 and no silent replay.
         var last = indexes.Count > 1 
            ? gameItem.TurnTime == OnlineGameTurnTime.None ? initialMoves.Count : indexes[indexes.Count - 2]
            : -1;

         // An ended untimed game uses the second-to-last end turn instead, so its closing turns
         // are still shown.
         if(gameItem.TurnTime == OnlineGameTurnTime.None && gameItem.IsEnded && last > -1) {
            last = indexes.Count > 1 ? indexes[indexes.Count - 2] : -1;
         }
         
         // Cut 1 runs [A] silently and leaves [End, B, End, C] for StartGame, so the EndTurnMove
         // at the cut belongs to the animated part. Start events fire here, and clearing
         // startEvents stops StartGame firing them a second time.
         if(last > 0) {
            game.StartGameEvents();
            startEvents = false;
            ReplayMoves(game, initialMoves.GetRange(0, last), null);
            replayMoves = initialMoves.GetRange(last, initialMoves.Count - last);
            game.UpdateCardMaterials();
            game.UpdateOnTableOverrides();
         }
      }
      
      mStartGameFunc = ui => StartGame(ui, gameItem, game, replayAll, startEvents, replayMoves);
      // After each turn end the network board is told to move on, with true only in long-turn
      // games when the turn now belongs to the opponent.
      mPostEndTurnFunc = ui => {
         NetworkBattleBoard.Instance.HandleNextGame(gameItem.TurnTime == OnlineGameTurnTime.Long && game.CurrentPlayer.PlayerId != ui.LocalPlayer.PlayerId);
      };
   }

   /// <summary>
   /// Drains the view actions the game has queued and logs each one; they are played on the UI only
   /// when one is given, so a null ui updates the log alone.
   /// </summary>
   private static void ReplayActions(GameState game, IAppUi ui) {
      var viewActions = game.RetrieveViewActions();
      foreach(var act in viewActions) {
         GameLogScript.LogViewAction(act);
         if(ui != null) {
            act.TakeAction(ui);
         }
      }
   }
   
   private static void ReplayMoves(GameState game, IEnumerable<GameMove> moves, IAppUi ui) {
      var serializer = new GameMoveJsonSerializer();
      
      // Flushes actions already queued, such as those from start events, before the first move
      // runs.
      ReplayActions(game, ui);

      foreach(var move in moves) {
         mLog.Log("Replaying " + serializer.Serialize(move));
         GameLogScript.LogMove(move, game);
         move.Execute(game);
         ReplayActions(game, ui);
      }
   }

   /// <summary>
   /// Only Draw and FillCenterRow card movements count as new information; every other reason
   /// returns false.
   /// </summary>
   private static bool IsNewInformationCardsMoved(CardsMovedAction act) {
      return act.Reason == CardMovedReason.Draw ||
             act.Reason == CardMovedReason.FillCenterRow;
   }
   
   private static bool IsNewInformationAction(ViewAction act) {
      return (act is CardsMovedAction) && IsNewInformationCardsMoved(act as CardsMovedAction);
   }

   private static void StartGame(AppUi ui, GameItem gameItem, GameState game, bool replayAll, bool startEvents, IEnumerable<GameMove> replayMoves) {
      var networkBattleboard = NetworkBattleBoard.Instance;
      var controller = ui.GetComponent<NetworkGameController>();

      game.baseActionTime = base_action_time;
      // The local seat is chosen by name; any name that does not match seat 0 is taken as seat 1.
      var localPlayer = OnlineInfoManager.Instance.PlayerName == game.players[0].name ? game.players[0] : game.players[1];

      ui.SetupGame(game, localPlayer, gameItem.Seed);

      ui.gameController = controller;
      
      ui.ResetUi(true);

      controller.Setup(game, ui);
      controller.localPlayer = localPlayer;
      controller.OnLocalPlayerMove = move => {
         // The description is taken before Execute, so it reads the state in which the move was
         // made.
         var moveLog = move.GetDescription(game);
         GameLogScript.LogEntry(moveLog);
         move.Execute(game);
         // Turn ends add no time; any other move adds BonusTime times base_action_time, e.g. 2 × 3
         // = 6, while the local player still holds the turn.
         if (move is EndTurnMove == false && controller.localPlayer.name == controller.State.CurrentPlayer.name) {
            networkBattleboard.AddTimer(move.BonusTime*base_action_time, controller.localPlayer.name == controller.State.CurrentPlayer.name);
         }

         // View actions are collected before sending so their text travels with the move; they are
         // played locally only after the send.
         var viewActions = game.RetrieveViewActions();
         var viewLog = viewActions.SelectMany(GameLogScript.GetViewActionDescription).ToArray();
         var logData = new SrSendLogData {
            moveLog = moveLog,
            viewLog = viewLog
         };
         
         networkBattleboard.SendMove(move, logData);
         
         foreach(var act in viewActions) {
            // Actions carrying new information, and the game end, make the animation queue wait
            // until the network manager reports every pending send done.
            if(IsNewInformationAction(act) || act.GetType() == typeof(EndGameAction)) {
               ui.animController.Add(networkBattleboard.networkManager, networkBattleboard.networkManager.WaitForAllSent());
            }
            GameLogScript.LogViewAction(act);   
            act.TakeAction(ui);   
         }
         
         controller.HandleInputMode();
      };

      networkBattleboard.Setup(gameItem, m => {
         controller.ExecuteMoveLocally(m);
      });
      networkBattleboard.ReplayMode = replayAll || gameItem.IsEnded;
      
      if(startEvents) {
         game.StartGameEvents();
      }

      // If any exception is thrown while replaying, an incompatible-version box appears whose
      // button leaves the game, and the network is never started.
      try {
         ReplayMoves(game, replayMoves, ui);
      }
      catch(Exception) {
         var inputMode = ui.GetInputMode("MessageBoxInputMode") as MessageBoxInputMode;
         inputMode.Setup("Incompatible game version", "OK", null, ()=>BattleboardUIController.Instance.panels.gameMenu.LeaveGame(), MessageBoxInputPopupAnchor.CenterAnchor);
         ui.cardSystem.PushInputMode(inputMode);
         return;
      }

      networkBattleboard.StartNetwork();
      ui.gameController.StartGame();
      ui.SetLoyaltyImages();

      if(gameItem.TurnTime == OnlineGameTurnTime.None) {
         networkBattleboard.SetTimer(gameItem.PlayerTimerValue, gameItem.OppTimerValue, ui.game.CurrentPlayer.PlayerId == ui.LocalPlayer.PlayerId);
      }

      networkBattleboard.leaveButton.SetActive(replayAll || gameItem.TurnTime == OnlineGameTurnTime.Long);
      
      networkBattleboard.HandleNextGame(gameItem.TurnTime == OnlineGameTurnTime.Long && !gameItem.IsMyTurn);
   }

   public override void StartGame(AppUi ui) {
      base.StartGame(ui);
      mStartGameFunc(ui);
   }

   public override void EndGame(AppUi ui, GamePlayer winner, EndGameReason reason) {
      base.EndGame(ui, winner, reason);
      NetworkBattleBoard.Instance.Timer.gameObject.SetActive(false);
   }
   
   public override void PostEndTurn(AppUi ui) {
      mPostEndTurnFunc(ui);
   }

   public override BattleInfo GetBattleInfo(AppUi ui) {
      string description = "Objective: Defeat your opponent!";

      // Only the first matching case adds a line: challenge takes precedence over arena, and arena
      // over ranked.
      if(_gameItem.Source == SrGameSourceEnum.challenge) {
         description += "\nThis is a challenge.";
      }
      else if (_gameItem.IsRaidGame) {
         description += "\nThis is an arena game. " + ui.game.LevelStr;
      }
      else if (_gameItem.Source == SrGameSourceEnum.mm) {
         description += "\nThis is a ranked game.";
      }

      return new BattleInfo {
         MainLabel = description,
         TurnLabel = string.Format("TURN {0}", ui.game.Tracker.Turn),
         Expansions = ui.game.StartExpansions,
         isMission = false,
         selexpPref = _gameItem.Source == SrGameSourceEnum.challenge ? SelectedExpansionsScriptUI.prefPrefixChallenge : SelectedExpansionsScriptUI.prefPrefixOnline
      };
   }
}
