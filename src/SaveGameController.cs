/*
 * After each move executes, its JSON form is passed to SaveMoveFunc, which does nothing until a
 * handler sets it.
 */
using System;

public class SaveGameController : BaseGameController {
   [NonSerialized] public System.Action<string>      SaveMoveFunc = s => {};

   private GameMoveJsonSerializer mSerializer = new GameMoveJsonSerializer();
   
   public override void ExecuteMove(GameMove move) {
      base.ExecuteMove(move);
      SaveMoveFunc(mSerializer.Serialize(move));
   }
}
