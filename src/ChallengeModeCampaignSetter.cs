/*
 * A campaign variant that swaps certain card abilities on every card definition.
 */
using UnityEngine;

public class ChallengeModeCampaignSetter : CampaignSetter {
    public ChallengeModeCampaignSetter() : base() {
    }
    public override void SetupCardDefs() {
        base.SetupCardDefs();
        // Runs after the base setup so substitution sees the finished definitions.
        foreach (GameCardDef def in CardDefs.Instance.cardDefs.Values) {
            SubstituteDef(def);
        }
    }
    public override CardAbility SubstituteCardAbility(GameCardDef def, CardAbility ab) {
        // Exact type checks, so subclasses of these abilities fall through to the base
        // substitution.
        if (ab.GetType() == typeof(DestroyTargetBaseAbility)) {
            return new AddCombatAbility(3);
        }
        if (ab.GetType() == typeof(DiscardCardAbility)) {
            DiscardCardAbility ca = (DiscardCardAbility)ab;
            return new DrawAndDiscardAbility(ca.value, false);
        }
        return base.SubstituteCardAbility(def, ab);
    }
    public override void EndTurn(GameState game) {
        // The base end-of-turn logic runs only when the current player is not AI.
        if (game.currentPlayer.IsAi) {
        }
        else {
            base.EndTurn(game);
        }
    }
}
