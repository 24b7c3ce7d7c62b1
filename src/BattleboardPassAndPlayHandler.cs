/*
 * Runs a two-player game on one device and keeps it resumable in a save file. A new game writes
 * its start record as the file's first line. A loaded game is rebuilt from that record's players,
 * expansions and seed, and each later line is executed as a move, either before the board opens or
 * animated on it. At each turn change the outgoing hand is hidden and the UI swaps which player it
 * treats as local.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using com.belvaro;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Start record stored as the first line of a save file.
/// </summary>
public class PassPlayStartRec {
   public InitGamePlayerInfo[] start;
   public SelectedExpansions exp;
   public int seed;
}

public class BattleboardPassAndPlayHandler : BattleBoardEventHandler {
   private static byte[] encbytes = new byte[16];
   
   private System.Action<string> mSaveMoveFunc = s=>{};
   private System.Action<AppUi> mStartGameFunc = ui=>{};
   private System.Action         mEndGameFunc = ()=>{};
   private GameState mGame;

   public BattleboardPassAndPlayHandler(string p1, string p2, SelectedExpansions exp, SaveGameManagerFile file) {
      mGame = new GameState();
      int seed = QualeniaRandom.GenerateRandomSeed();
      // Both seats get the local player's cosmetics; only the name and avatar differ.
      var p1info = new InitGamePlayerInfo(p1, "Trade Wheel", OnlineInfoManager.Instance.GetCosmetics());
      var p2info = new InitGamePlayerInfo(p2, "Brain World", OnlineInfoManager.Instance.GetCosmetics());
      InitGamePlayerInfo[] gameInfo = {p1info, p2info};
      GameStateInitializer.StartGame(mGame, GameMode.PassAndPlay, gameInfo, exp, seed);
      
      Dictionary<string, object> event_map = new Dictionary<string, object>();
      event_map.Add("name", "passandplay");
      Dictionary<string, object> event_prop_map = new Dictionary<string, object>();
      event_prop_map.Add("aiexpansions", exp.ToString());
      event_map.Add("properties", event_prop_map);
      Dictionary<string, object> event_metric_map = new Dictionary<string, object>();
      event_metric_map.Add("started", 1);
      event_map.Add("metrics", event_metric_map);

      TelemetrySaver.SaveEventOnServer(event_map, true);
      
      var rec = new PassPlayStartRec {
         start = gameInfo,
         exp = exp,
         seed = seed
      };

      var filename = file.Filename;
      setupFuncs(filename, CreateEncrypter());
      // Truncates any earlier save so that the start record becomes line one.
      File.WriteAllText(filename, string.Empty);
      
      mSaveMoveFunc(JsonConvert.SerializeObject(rec));

      mStartGameFunc = ui=>StartGame(ui, mGame, rec.seed, mSaveMoveFunc, true, null);
   }

   public BattleboardPassAndPlayHandler(SaveGameManagerFile file, bool replay = false) {
      if(UnityEngine.Application.isEditor) QualeniaLogger.Log("Loading passplay from " + file.Filename);
      
      GameLogScript.Clear();

      var encrypter = CreateEncrypter();
      
      setupFuncs(file.Filename, encrypter);
      
      var lines = File.ReadAllLines(file.Filename);
      // Line one must hold the start record; a file with no lines fails here.
      var rec = JsonConvert.DeserializeObject<PassPlayStartRec>(encrypter.Decrypt(lines[0]));

      GameState game = new GameState();
      GameStateInitializer.StartGame(game, GameMode.PassAndPlay, rec.start, rec.exp, rec.seed);
      game.StartGameEvents();

      var serializer = new GameMoveJsonSerializer();
      
      // Deferred query: the lines are decrypted and deserialized only when enumerated, and again
      // on every enumeration; blank lines are skipped.
      var moves = lines.Skip(1).Where(l=>!string.IsNullOrEmpty(l)).Select(l=>serializer.Deserialize(encrypter.Decrypt(l)));

      mStartGameFunc = ui=>StartGame(ui, game, rec.seed, mSaveMoveFunc, false, replay ? moves : null);
      // Without replay, the moves run now with no UI, so the board opens at the saved position;
      // with replay, StartGame animates them. Start events already fired above, so StartGame is
      // told not to fire them.
      if(!replay) {
         ReplayMoves(moves, game, null);
      }
   }

   static QualeniaEncrypter CreateEncrypter() {
      // Dev builds store plain text; all other builds go through the AES encrypter.
      return PlatformSpecificObject.IsDevBuild ? (QualeniaEncrypter)(new QualeniaNullEncrypter()) : (QualeniaEncrypter)(new QualeniaAesEncrypter(encbytes, "PASSPLAY_SAVE_PASSWORD", 1000));
   }
   
   public override void StartGame(AppUi ui) {
      base.StartGame(ui);
      mStartGameFunc(ui);
   }

   private static void ReplayMoves(IEnumerable<GameMove> moves, GameState game, AppUi ui) {
      foreach(var move in moves) {
         GameLogScript.LogMove(move, game);
         move.Execute(game);
         var viewActions = game.RetrieveViewActions();
         foreach(var act in viewActions) {
            GameLogScript.LogViewAction(act);
            if(ui != null) {
               act.TakeAction(ui);
            }
         }
      }
   }

   /// <summary>
   /// Left empty because every move is already appended to the file as it executes.
   /// </summary>
   public override void SaveGame(AppUi ui) {
   }
   
   public override void EndGame(AppUi ui, GamePlayer winner, EndGameReason reason) {
      // Deletes the save before the base end-game handling runs.
      mEndGameFunc();
      base.EndGame(ui, winner, reason);
   }
   
   public override void PreEndTurn(AppUi ui) {
      // Hides every card of the player whose turn is ending before the device is handed over.
      foreach(var card in ui.LocalPlayer.AllCards) {
         CardScript.Get(card).SetHidden();
      }
   }
   
   public override void PostEndTurn(AppUi ui) {
      // Queued on the animation controller, so the swap waits for pending animations. Swapping
      // local and remote makes the next player's side the local view.
      ui.animController.Add(()=>{
         var orig = ui.LocalPlayer;
         ui.LocalPlayer = ui.RemotePlayer;
         ui.RemotePlayer = orig;
      
         ui.ResetUi(true);
         ui.GetComponent<PassAndPlayGameController>().PostEndTurnEvents();
         ui.game.UpdateCardMaterials();
         var viewActions = ui.game.RetrieveViewActions();
         foreach(var act in viewActions) {
            if(ui != null) {
               act.TakeAction(ui);
            }
         }
      });
   }

   private static void StartGame(AppUi ui, GameState game, int seed, System.Action<string> saveFunc, bool startEvents, IEnumerable<GameMove> replayMoves) {
      // The current player is shown as the local player at the start.
      ui.SetupGame(game, game.currentPlayer, seed);
      var controller = ui.GetComponent<PassAndPlayGameController>();
      controller.SaveMoveFunc = s=>saveFunc(s);
      controller.Setup(game, ui);
      ui.gameController = controller;
      
      ui.ResetUi(true);
      
      if(startEvents) {
         game.StartGameEvents();
      }

      if(replayMoves != null) {
         ReplayMoves(replayMoves, game, ui);
      }
      
      ui.gameController.StartGame();
   }

   /// <summary>
   /// Both closures share the captured ended flag, so once the game ends the file is deleted and
   /// later saves are dropped rather than appended, since appending would recreate the file.
   /// </summary>
   void setupFuncs(string filename, QualeniaEncrypter encrypter) {
      var ended = false;
      mSaveMoveFunc = s=>{
         if(!ended) {
            File.AppendAllText(filename, encrypter.Encrypt(s) + "\n");
         }
      };

      mEndGameFunc = ()=>{
         ended = true;
         File.Delete(filename);
      };
   }
}
