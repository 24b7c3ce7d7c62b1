/*
 * Runs a single-player game against an AI and keeps it resumable in a save file, following the
 * pass-and-play pattern. A new game writes its start record as line one, and a loaded game is
 * rebuilt from that record before the later lines are replayed as moves. Moves are appended
 * through the AI controller's SaveMoveFunc. Ending the game deletes the file and sends a win or
 * loss telemetry event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.belvaro;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Start record stored as the first line of a save file.
/// </summary>
public class VsAiStartRec {
   public InitGamePlayerInfo[] start;
   public SelectedExpansions exp;
   public int seed;
}

public class BattleboardVsAiHandler : BattleBoardEventHandler {
   private static byte[] encbytes = new byte[16];
   
   private System.Action<string> mSaveMoveFunc = s=>{};
   private System.Action<AppUi> mStartGameFunc = ui=>{};
   private System.Action         mEndGameFunc = ()=>{};

   public BattleboardVsAiHandler(InitGamePlayerInfo aiInfo, SelectedExpansions exp, SaveGameManagerFile file) {
      GameLogScript.Clear();
      
      var localInfo = new InitGamePlayerInfo("Player", "Fleet HQ", OnlineInfoManager.Instance.GetCosmetics());
      
      // Random.Range with ints excludes 2, so the local player takes either seat with even odds.
      var gameInfo = Random.Range(0, 2) == 0 ? 
         new[] { localInfo, aiInfo } :
         new[] { aiInfo, localInfo };

      GameState game = new GameState();
      int seed = QualeniaRandom.GenerateRandomSeed();
      GameStateInitializer.StartGame(game, GameMode.SinglePlayer, gameInfo, exp, seed);
      
      var rec = new VsAiStartRec {
         start = gameInfo,
         exp = exp,
         seed = seed
      };

      var filename = file.Filename;
      setupFuncs(filename, CreateEncrypter());
      // Clears any earlier save before the start record is written as line one.
      File.WriteAllText(filename, string.Empty);
      
      mSaveMoveFunc(JsonConvert.SerializeObject(rec));

      mStartGameFunc = ui=>StartGame(ui, game, rec.seed, mSaveMoveFunc, true, null); // Don't replay because we start at the beginning
   }

   public BattleboardVsAiHandler(SaveGameManagerFile file, bool replay = false) {
      if(UnityEngine.Application.isEditor) QualeniaLogger.Log("Loading vsai from " + file.Filename);
      
      GameLogScript.Clear();

      var encrypter = CreateEncrypter();
      
      setupFuncs(file.Filename, encrypter);
      
      var lines = File.ReadAllLines(file.Filename);
      var rec = JsonConvert.DeserializeObject<VsAiStartRec>(encrypter.Decrypt(lines[0]));

      GameState game = new GameState();
      GameStateInitializer.StartGame(game, GameMode.SinglePlayer, rec.start, rec.exp, rec.seed);
      game.StartGameEvents();

      var serializer = new GameMoveJsonSerializer();
      
      // Deferred query that is decrypted and deserialized each time it is enumerated; blank lines
      // are skipped.
      var moves = lines.Skip(1).Where(l=>!string.IsNullOrEmpty(l)).Select(l=>serializer.Deserialize(encrypter.Decrypt(l)));

      mStartGameFunc = ui=>StartGame(ui, game, rec.seed, mSaveMoveFunc, false, replay ? moves : null);
      // Without replay, the moves run now without a UI; with replay, StartGame animates them.
      // Start events already fired, so StartGame is passed false.
      if(!replay) {
         ReplayMoves(moves, game, null);
      }
   }

   static QualeniaEncrypter CreateEncrypter() {
      return PlatformSpecificObject.IsDevBuild ? (QualeniaEncrypter)(new QualeniaNullEncrypter()) : (QualeniaEncrypter)(new QualeniaAesEncrypter(encbytes, "VSAI_SAVE_PASSWORD", 1000));
   }

   /// <summary>
   /// Shared ended flag: after the game ends, the file is deleted and any later save is ignored
   /// instead of recreating it.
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

   private static void StartGame(AppUi ui, GameState game, int seed, System.Action<string> saveFunc, bool startEvents, IEnumerable<GameMove> replayMoves) {
      // The human seat is always shown as local, whichever seat it drew.
      ui.SetupGame(game, game.HumanPlayer, seed);
      var controller = ui.GetComponent<AiGameController>();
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

   public override void StartGame(AppUi ui) {
      base.StartGame(ui);
      mStartGameFunc(ui);
   }

   public override void EndGame(AppUi ui, GamePlayer winner, EndGameReason reason) {
      mEndGameFunc();

      // The result is decided by comparing the winner with the local player, read before the base
      // end-game handling runs.
      var localWin = winner == ui.LocalPlayer;
         
      var game = ui.game;

      base.EndGame(ui, winner, reason);
      
      var dict = new Dictionary<string, object>();
      dict.Add("name", "vsairesult");
      var prop = new Dictionary<string, object>();
      // The event records the AI type and the starting expansions, with either a win or a loss
      // metric of 1.
      prop.Add("aidifficulty", ui.RemotePlayer.aiType);
      prop.Add("aiexpansions", game.StartExpansions.ToString());
      dict.Add("properties", prop);
      var met = new Dictionary<string, object>();
      if(localWin) {
         met.Add("win", 1);
      } else {
         met.Add("loss", 1);
      }
      dict.Add("metrics", met);

      TelemetrySaver.SaveEventOnServer(dict, true);
   }
}
