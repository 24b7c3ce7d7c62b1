/*
 * Campaign rule under which an acquired card goes to hand only when it is a base.
 */
using UnityEngine;

public class CampaignAcquireBasesToHand : CampaignSetter {
   public override bool AcquireToHand(GameState gs, GameCard gc) {
      return gc.def.cardType == CardType.Base;
   }
}
