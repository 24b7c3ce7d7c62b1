/*
 * Boss rules: a human's combat damage applies only when it is lethal, and any change leaving the
 * AI with positive authority is reported as not applicable.
 */
using UnityEngine;

public class CampaignC6Boss : CampaignSetter {
   public override bool IsCombatApplicable(GameState gs, int damage) {
      if(gs.currentPlayer.IsAi) {
         return true;
      }
      
      // For example, with authority 10, damage 9 is rejected and 10 is accepted.
      return damage >= gs.NextPlayer.authority;
   }
   
   public override bool IsChangeApplicable(GamePlayer p, PlayerVar pv, ref int newValue) {
      if(p.IsAi && pv == PlayerVar.Authority && newValue > 0) {
         return false;
      }
      
      return true;
   }
}
