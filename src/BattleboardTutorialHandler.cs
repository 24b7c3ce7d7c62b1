/*
 * Sets up a scripted tutorial level by loading its game state and its script from resources, then
 * hands both to the scene's tutorial controller when the game starts.
 */
using com.belvaro;
using Newtonsoft.Json;
using UnityEngine;

public class BattleboardTutorialHandler : BattleBoardEventHandler {
   private GameState mGame;
   private TutorialScript mScript;
   int uiSeed = 0;

   public BattleboardTutorialHandler(string level) {
      int seed = 0;
      // The UI seed is a position-weighted sum of character codes; for example, "ab" gives 1×97 +
      // 2×98 = 293.
      for(int i = 0; i < level.Length; i++) {
         seed += ((i+1) * level[i]);
      }
      uiSeed = seed;
      
      mGame = new GameState();
      GameStateInitializer.StartSinglePlayerLevel(mGame, "tutorial/level_" + level, new SinglePlayerNewGameInfo(), 0, string.Empty);
      
      var scriptAsset = Resources.Load<TextAsset>("tutorial/" + level);
      mScript = TutorialScript.Parse(scriptAsset.text);
   }

   public override void StartGame(AppUi ui) {
      base.StartGame(ui);
      BattleboardUIController.Instance.panels.gameMenu.SetMenuButtons(true, false, false);
      ui.SetupGame(mGame, mGame.HumanPlayer, uiSeed);
      // The controller is looked up in the scene rather than on the ui object.
      var controller = (TutorialGameController)Object.FindObjectOfType(typeof(TutorialGameController));

      controller.Setup(mGame, ui);
      controller.tutorialScript = mScript;
      ui.gameController = controller;

      ui.ResetUi(true);
      
      ui.gameController.StartGame();
   }
}
