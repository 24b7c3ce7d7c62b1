using System.Collections.Generic;
using System.Linq;

namespace starrealms.ai {

	/// <summary>
	/// Values a card (or, with no card, the step itself): the sum of its scriptlets, or for a card
	/// table the evaluator of the card's name (0 for a card not in the table).
	/// </summary>
	public class AiEvaluator {
		public static AiEvaluator RANDOM_EVALUATOR = new AiEvaluator { Evaluators = new List<AiEvaluatorScriptlet> { new RandomScriptlet() } };

		public List<AiEvaluatorScriptlet> Evaluators = new List<AiEvaluatorScriptlet>();
		private CardEvaluator mCards;

		public AiEvaluator() {
		}

		public AiEvaluator(CardEvaluator ce) {
			mCards = ce;
		}

		public float Evaluate(AiRunContext ctx, GameCard card) {
			if (mCards != null) {
				AiEvaluator ev;
				return card != null && mCards.cards.TryGetValue(card.def.name, out ev) ? ev.Evaluate(ctx, card) : 0;
			}
			return Evaluators.Sum(e => e.Evaluate(ctx, card));
		}
	}
}
