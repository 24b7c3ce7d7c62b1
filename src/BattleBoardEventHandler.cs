/*
 * Hooks that let each kind of match decide what happens when the battle board starts, saves, ends
 * a turn or ends the game. The base class shows win and lose screens and default battle info.
 * AiVsAiHandler plays AI-vs-AI games and restarts them forever. BattleboardCampaignHandler keeps a
 * campaign match in a file: line one is the encrypted start record, and each later line is one
 * encrypted move. Resuming rebuilds the game from the same level and seed, then replays those
 * moves. The file is deleted when the game ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Newtonsoft.Json;
using com.belvaro;

public class AiVsAiHandler : BattleBoardEventHandler {
    private GameState mGame;
    private InitGamePlayerInfo[] mStart;
    private SelectedExpansions mExp;

    public AiVsAiHandler(InitGamePlayerInfo ai1, InitGamePlayerInfo ai2, SelectedExpansions exp)
    {
        // The start infos are kept so RestartCoroutine can start the next game; only the first
        // player's AI type is reused.
        mStart = new InitGamePlayerInfo[] { ai1, ai2 };
        mExp = exp;
        mGame = new GameState();
        GameStateInitializer.StartGame(mGame, GameMode.AiVsAi, mStart, mExp, QualeniaRandom.GenerateRandomSeed());
    }


    public override void StartGame(AppUi ui)
    {
        base.StartGame(ui);
        // Order matters: the UI gets the game before the controller is set up, the UI is reset,
        // game events start, and only then does the controller start play.
        ui.SetupGame(mGame, mGame.players[0], UnityEngine.Random.Range(int.MinValue, int.MaxValue));
        ui.gameController = ui.GetComponent<AiGameController>();
        ui.gameController.Setup(mGame, ui);
        ui.ResetUi(true);
        mGame.StartGameEvents();
        ui.gameController.StartGame();
    }

    public override void EndGame(AppUi ui, GamePlayer winner, EndGameReason reason)
    {
        ui.StartCoroutine(RestartCoroutine());
    }

    private IEnumerator RestartCoroutine()
    {
        // Waits two seconds, then queues a new AI-vs-AI game and reloads the board scene.
        yield return new WaitForSeconds(2);
        AppUi.StartAiVsAi(mStart[0].aiType, mExp);
        UnityEngine.SceneManagement.SceneManager.LoadScene("gameboard2");
    }
}

/// <summary>
/// Serialized to JSON as the first line of a campaign file; level, info, seed and chapter are
/// enough to rebuild the same starting game.
/// </summary>
internal class CampaignStartRec {
    public string level;
    public SinglePlayerNewGameInfo info;
    public int seed;
    public string chapter;
}

internal class BattleboardCampaignHandler : BattleBoardEventHandler {
    /// <summary>
    /// These start as no-ops, so calls made before setupFuncs or before a constructor assigns them
    /// do nothing.
    /// </summary>
    private System.Action<string> mSaveMoveFunc = delegate (string s) { };
    private System.Action<AppUi> mStartGameFunc = delegate (AppUi ui) { };
    private System.Action mEndGameFunc = delegate() { };

    public BattleboardCampaignHandler(string level, string chapter, SinglePlayerNewGameInfo info, SaveGameManagerFile file)
    {
        GameLogScript.Clear();

        var rec = new CampaignStartRec() {
            level = level, info = info, seed = QualeniaRandom.GenerateRandomSeed(), chapter = chapter
        };

        var game = new GameState();
        GameStateInitializer.StartSinglePlayerLevel(game, rec.level, rec.info, rec.seed, chapter);

        string fullFilename = file.Filename;
        setupFuncs(fullFilename, CreateEncrypter());
        // The file is emptied before the start record is written, so any earlier save at that path
        // is lost.
        File.WriteAllText(fullFilename, string.Empty);

        mSaveMoveFunc(JsonConvert.SerializeObject(rec));

        // Game events are not started here; StartGame starts them after the UI exists (startEvents
        // true).
        mStartGameFunc = delegate (AppUi ui) {
            StartGame(ui, game, rec, mSaveMoveFunc, true, null);
        };
    }

    public BattleboardCampaignHandler(SaveGameManagerFile file, bool replay = false) {
        string fullFilename = file.Filename;
        string[] lines = File.ReadAllLines(fullFilename);
        var encrypter = CreateEncrypter();

        setupFuncs(fullFilename, encrypter);

        // Only the first line is the start record; decrypting it yields the CampaignStartRec JSON.
        var rec = JsonConvert.DeserializeObject<CampaignStartRec>(encrypter.Decrypt(lines[0]));

        GameLogScript.Clear();

        var game = new GameState();
        GameStateInitializer.StartSinglePlayerLevel(game, rec.level, rec.info, rec.seed, rec.chapter);
        // Events start here, so StartGame is told not to start them again.
        game.StartGameEvents();

        var serializer = new GameMoveJsonSerializer();
        // Empty lines are skipped; the decrypt and deserialize run lazily each time moves is
        // enumerated.
        var moves = lines.Skip(1).Where(l => !string.IsNullOrEmpty(l)).Select(l => serializer.Deserialize(encrypter.Decrypt(l)));

        mStartGameFunc = delegate(AppUi ui) {
            StartGame(ui, game, rec, mSaveMoveFunc, false, replay ? moves : null);
        };

        // On a plain resume, moves are applied now with no UI, so the board opens on the final
        // state; with replay they run after UI setup and their view actions are shown.
        if (!replay) {
            ReplayMoves(moves, game, null);
        }
    }

    private static QualeniaEncrypter CreateEncrypter()
    {
        QualeniaEncrypter encryter;
        if (PlatformSpecificObject.IsDevBuild) {
            encryter = new QualeniaNullEncrypter();
        } else {
            // Non-dev builds encrypt with the class's key bytes and a passphrase; dev builds store
            // plain text.
            encryter = new QualeniaAesEncrypter(encbytes, "CAMPAIGN_PASSPHRASE", 1000);
        }
        return encryter;
    }


    private void setupFuncs(string filename, QualeniaEncrypter encrypter) {
        // The flag is shared by both closures: once mEndGameFunc runs, later saves are dropped and
        // the file is deleted.
        bool ended = false;
        mSaveMoveFunc = delegate(string s) {
            if (!ended) {
                File.AppendAllText(filename, encrypter.Encrypt(s) + "\n");
            }
        };
        mEndGameFunc = delegate () {
            ended = true;
            File.Delete(filename);
        };
    }

    private static void ReplayMoves(IEnumerable<GameMove> moves, GameState game, AppUi ui) {
        foreach (var move in moves) {
            // Each move is logged, run, and its view actions are drained; the drain happens even
            // with no UI, and the actions are only applied when ui is not null.
            GameLogScript.LogMove(move, game);
            move.Execute(game);
            var viewActions = game.RetrieveViewActions();
            foreach (var v in viewActions) {
                GameLogScript.LogViewAction(v);
                if (ui != null) {
                    v.TakeAction(ui);
                }
            }
        }
    }

    private static void StartGame(AppUi ui, GameState game, CampaignStartRec rec, System.Action<string> saveFunc, bool startEvents, IEnumerable<GameMove> replayMoves) {
        // Builds a number from the level name by weighting each char by its position; "ab" gives
        // 1*97 + 2*98 = 293. It goes where AiVsAiHandler passes a random int.
        int levelCode = 0;
        for (int i = 0; i < rec.level.Length; i++) {
            levelCode += (i + 1)*rec.level[i];
        }
        ui.SetupGame(game, game.HumanPlayer, levelCode);
        var controller = ui.GetComponent<AiGameController>();
        // The controller gets the save function before Setup, so moves made from the start are
        // appended to the file.
        controller.SaveMoveFunc = delegate(string s) { saveFunc(s); };
        controller.Setup(game, ui);
        ui.gameController = controller;
        ui.achievementButton.gameObject.SetActive(true);
        ui.ResetUi(true);
        if (startEvents) {
            game.StartGameEvents();
        }
        // Replayed moves run after events start but before the controller starts play.
        if (replayMoves != null) {
            ReplayMoves(replayMoves, game, ui);
        }
        ui.gameController.StartGame( );
        ui.SetLoyaltyImages();

    }

    public override void StartGame(AppUi ui) {
        base.StartGame(ui);
        mStartGameFunc(ui);
    }

    public override void EndGame(AppUi ui, GamePlayer winner, EndGameReason reason)
    {
        // Runs first, so the save file is gone and further saves are ignored before anything else
        // happens.
        mEndGameFunc();
        var victory = (winner == ui.LocalPlayer);
        var game = ui.game;
        if (victory) {
            // A win goes through CompleteSinglePlayer and never shows the base win screen; a loss
            // uses the base lose screen.
            CompleteSinglePlayer(ui, game.LevelStr);
        } else {
            base.EndGame(ui, winner, reason);
        }
        // telemetry
        var eventData = new Dictionary<string, object>();
        // The event holds a name, a properties dictionary with level and chapter, and a metrics
        // dictionary with either win or loss set to 1.
        eventData.Add("name", "campaignresult");
        var propData = new Dictionary<string, object>();
        propData.Add("level", game.StartLevel);
        propData.Add("chapter", game.StartChapter);
        eventData.Add("properties", propData);
        var metricsData = new Dictionary<string, object>();
        if (victory) {
            metricsData.Add("win", 1);
        } else {
            metricsData.Add("loss", 1);
        }
        eventData.Add("metrics", metricsData);
        TelemetrySaver.SaveEventOnServer(eventData,true);
    }

    public void RepresentEarnedCard(LevelReward reward)
    {
        // Needs an EndGameScreen in the scene; it shows the reward's card name and count.
        EndGameScreen endgameScreen = UnityEngine.Object.FindObjectOfType<EndGameScreen>();
        endgameScreen.SetWonCard(reward.RewardedCardName, reward.count);
        endgameScreen.gameObject.SetActive(true);
    }

    private void CompleteSinglePlayer(AppUi ui, string level) {
        // Achievements are counted and the level is marked complete before input is disabled;
        // closing the panel returns to the main menu.
        int achievementsEarned = Achievements.Instance.TrackAchievements(ui.game);
        var reward = LevelManager.Instance.MarkComplete(level);

        ui.NullInput();
        AchievementPanel achievementPanel = UnityEngine.Object.FindObjectOfType<AchievementPanel>();
        achievementPanel.Show(achievementsEarned,true,
            delegate () {
                ui.BackToMainMenu();
            });
    }

    public override BattleInfo GetBattleInfo(AppUi ui)
    {
        var game = ui.game;
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, the XML loader does not fetch external resources.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(AppUtils.LoadTextResource(game.LevelStr, "xml"));

        // parse description
        string desc = string.Empty;
        // Each level/ingametext/p becomes one line of the description; two paragraphs give
        // "A\nB\n".
        foreach (XmlNode pNode in xmlDoc.SelectNodes("level/ingametext/p")) {
            desc += pNode.InnerText + "\n";
        }
        if (desc.Length == 0) {
            desc = "Objective: Defeat your opponent!";
        }
        // The level XML must have a header attribute on level/cutscene, or reading Value throws.
        string header = xmlDoc.SelectSingleNode("level/cutscene/@header").Value;
        return new BattleInfo {
            TurnLabel = string.Format("TURN {0} - {1}", ui.game.Tracker.Turn, header),
            MainLabel = desc,
            isMission = true,
            selexpPref = string.Empty
        };
    }

  /// <summary>
  /// Key bytes handed to the AES encrypter in non-dev builds.
  /// </summary>
  private static byte[] encbytes = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
}

/// <summary>
/// Plain data for the battle info display: labels, the starting expansions, whether it is a
/// mission, and a preference key prefix.
/// </summary>
public class BattleInfo
{
    public string MainLabel {
        get;
        set;
    }

    public string TurnLabel {
        get;
        set;
    }

    public SelectedExpansions Expansions {
        get;
        set;
    }

    public bool isMission
    {
        get;
        set;
    }

    public string selexpPref
    {
        get;
        set;
    }
}

public class BattleBoardEventHandler
{

    public virtual void StartGame(AppUi ui) {
    }


    public virtual void SaveGame(AppUi ui) {
    }

    public virtual void PreEndTurn(AppUi ui) {
    }

    public virtual void PostEndTurn(AppUi ui) {
    }

    public virtual void EndGame(AppUi ui, GamePlayer winner, EndGameReason reason)
    {
        if (winner == ui.LocalPlayer) {
            // The screens are queued on the animation controller instead of being shown at once.
            ui.animController.Add(() => {
                ui.wonScreen.SetActive(true);
            });
        } else {
            ui.animController.Add(() => {
                ui.lostScreen.SetActive(true);
            });
        }
    }

    // used by local multiplayer or skirmish (non-mission)
    public virtual BattleInfo GetBattleInfo(AppUi ui)
    {
        // The preference prefix depends on whether the game is pass-and-play or against the AI.
        return new BattleInfo {
            MainLabel = "Objective: Defeat your opponent!",
            TurnLabel = string.Format("TURN {0}", ui.game.Tracker.Turn),
            Expansions = ui.game.StartExpansions,   // must mark it the beginning on match, because if game goes down before progress is saved, it will ruin it
            isMission = false,
            selexpPref = ((ui.game.IsPassAndPlay) ? "selexp.passplay." : "selexp.vsai.")
        };
    }
}
