/*
 * Drives an aggressive computer player through two decisions: which card to play or scrap next,
 * and which option to take when a card offers a choice. TryPlayCard first tries the inherited
 * basic play, then checks a fixed list of scrap rules, one per card name, and stops at the first
 * that acts. SelectChoice checks kill mode first, then applies rules for specific card names. Any
 * other choice falls back to a weighted score that prefers trade, then combat, then anything else.
 */
using UnityEngine;

public class AggroAiBehavior : RankingAiBehavior
{
   /// <summary>
   /// Supplies the ranking resource name that the inherited ranking behaviour asks for.
   /// </summary>
   public override string GetRankingXmlFilename() {
      return "aggro_ai_ranking";
   }

   /// <summary>
   /// Every step returns true as soon as it has acted, so one call performs at most one play or
   /// scrap, and false means no rule here found anything to do.
   /// </summary>
   public override bool TryPlayCard ()
   {
      if (BasicTryPlayCard ())
         return true;

      // The predicate ignores the card passed in and depends only on IsTradeUsefulMinAcquire(7,
      // player, 3), so Ram, Blob Wheel and Space Station are scrapped under the same trade
      // condition.
      if (ai.ScrapCards ("Ram", delegate(GameCard gc) {
         return IsTradeUsefulMinAcquire (7, ai.player, 3);
      })) {
         return true;
      }

      if (ai.ScrapCards ("Blob Wheel", delegate(GameCard gc) {
         return IsTradeUsefulMinAcquire (7, ai.player, 3);
      })) {
         return true;
      }

      if (ai.ScrapCards ("Space Station", delegate(GameCard gc) {
         return IsTradeUsefulMinAcquire (7, ai.player, 3);
      })) {
         return true;
      }

      // The count of played Explorers is taken once and reused below; the second argument to the
      // base-kill test grows by two per Explorer, so 3 Explorers pass 6.
      int explorerCount = GameAI.FilterCards (ai.player.played, delegate(GameCard gc) {
         return gc.def.name == "Explorer";
            }).Count;
      if (explorerCount > 0) {
         Debug.Log ("Consider scrapping explorers=" + explorerCount);
         if (ai.ScrapCards ("Explorer", delegate(GameCard gc) {
            // Order matters: a trade row whose minimum is 5 or more blocks the scrap before the
            // base-kill test or the turn check is reached; otherwise Explorers are scrapped from
            // turn 12 on.
            if (ai.MinTradeRow () >= 5)
               return false;
            if (IsCombatUsefulToKillBases (ai.player.combat, explorerCount*2))
               return true;
            if (ai.game.Turn >= 12)
               return true;
            return false;
         })) {
            return true;
         }
      }

      if (ai.ScrapCards ("Battlecruiser", delegate(GameCard cc) {
         // A kill-authority value of 25 or more keeps the Battlecruiser; below that it is scrapped
         // only if the opponent has an outpost with health 5 or more.
         if (ai.GetKillAuthority (ai.opponent) >= 25)
            return false;
         return GameAI.AnyCards (ai.opponent.bases, delegate(GameCard gc) {
            return gc.def.isOutpost && !(gc.def.health < 5);
         });
      })) {
         return true;
      }

      if (ai.ScrapCards ("Port of Call", delegate(GameCard cc) {
         // Same outpost test as the Battlecruiser, but with no authority check.
         return GameAI.AnyCards (ai.opponent.bases, delegate(GameCard gc) {
            return gc.def.isOutpost && !(gc.def.health < 5);
         });
      })) {
         return true;
      }

      if (ai.ScrapCards ("Survey Ship", delegate(GameCard gc) {
         // Either condition is enough: the opponent had at least one discard pending at turn
         // start, or their authority is below 20.
         if (ai.opponent.discardAtStart >= 1)
            return true;
         if (ai.opponent.authority < 20)
            return true;
         return false;
      })) {
         return true;
      }

      if (IsKillMode) {
         // In kill mode the predicate accepts every card, so any remaining scrap is taken.
         if (ai.ScrapCards (delegate(GameCard gc) {
            return true;
         })) {
            return true;
         }
      }

      return false;
   }

   public override ChoiceItem SelectChoice (ChoiceItem[] choices, GameContext ctx)
   {
      // Exact type comparison means subclasses of AddCombatAbility are not matched; with no match,
      // the normal rules below still run.
      if (IsKillMode) {
         foreach (ChoiceItem ci in choices) {
            if (ci.Ability.GetType() == typeof(AddCombatAbility))
               return ci;
         }
      }

      // Copied into an object list for the generic scorer at the end.
      System.Collections.Generic.List<object> options = new System.Collections.Generic.List<object>(choices);

      // At opponent authority 30 or below, combat wins outright; otherwise trade is taken only
      // when the acquire test passes.
      if (ctx.card.def.name == "Patrol Mech") {
         if (ai.opponent.authority <= 30)
            return ChoiceItem.SelectChoice1 (choices, typeof(AddCombatAbility));
         if (IsTradeUsefulMinAcquire(6, ai.player, 3))
            return ChoiceItem.SelectChoice1 (choices, typeof(AddTradeAbility));
         return ChoiceItem.SelectChoice1 (choices, typeof(AddCombatAbility));
      }

      if (ctx.card.def.name == "Defense Center") {
         // If 5 more combat changes neither the number of bases attacked nor the authority damage,
         // the combat would be wasted, so authority is taken instead.
         CalcBestAttackResults r1 = CalcBestAttackBases (ai.player.combat);
         CalcBestAttackResults r2 = CalcBestAttackBases (ai.player.combat + 5);
         if (r1.AttackBases.Count == r2.AttackBases.Count && r1.AuthDamage == r2.AuthDamage) {
            return ChoiceItem.SelectChoice1 (choices, typeof(AddAuthorityAbility));
         }
         return ChoiceItem.SelectChoice1 (choices, typeof(AddCombatAbility));
      }

      if (ctx.card.def.name == "Recycling Station") {
         // Redraw only with at least two cards in hand and a Scout or Viper among them; otherwise
         // trade.
         if (ai.game.currentPlayer.hand.Count >= 2) {
            if (GameAI.AnyCards (ai.player.hand, delegate(GameCard c) {
               return c.def.name == "Scout" || c.def.name == "Viper";
            })) {
               return ChoiceItem.SelectChoice1 (choices, typeof(DiscardHandAndRedrawAbility));
            }
         }

         return ChoiceItem.SelectChoice1 (choices, typeof(AddTradeAbility));
      }

      if (ctx.card.def.name == "Blob World") {
         // Two or more Blob cards played this turn make the draw option worth it; one or none
         // falls back to combat.
         if (GameAI.FilterCards (ctx.card.game.playedThisTurn, delegate(GameCard gc) {
            return gc.def.IsBlob;
         }).Count >= 2) {
            return ChoiceItem.SelectChoice1 (choices, typeof(DrawForEachBlobPlayedAbility));
         }

         return ChoiceItem.SelectChoice1 (choices, typeof(AddCombatAbility));
      }

      // Scores each choice as trade 3, combat 2 and any other ability 1.
      return (ChoiceItem)ObjectConsiderRec.ConsiderObjects (options, delegate (object obj) {
         ChoiceItem ci = (ChoiceItem)obj;
         System.Type t = ci.Ability.GetType();
         if (t == typeof(AddTradeAbility))
            return 3.0f;
         if (t == typeof(AddCombatAbility))
            return 2.0f;
         return 1.0f;
      });
   }

}
