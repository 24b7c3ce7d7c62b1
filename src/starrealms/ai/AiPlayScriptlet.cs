using System.Collections.Generic;

namespace starrealms.ai {

	/// <summary>
	/// One entry of a script's PlayLoop: proposes a move, or null to let the next entry try.
	/// </summary>
	public abstract class AiPlayScriptlet {
		public AiEvaluator Evaluator;

		/// <summary>
		/// The cards the entry chooses among.
		/// </summary>
		public virtual List<GameCard> GetEvaluateCards(AiRunContext ctx) {
			return new List<GameCard>();
		}

		public abstract GameMove Execute(AiRunContext ctx);

		/// <summary>
		/// The card the evaluator values most, if that is above 0; otherwise null.
		/// </summary>
		protected GameCard SelectCard(AiRunContext ctx) {
			GameCard best = null;
			float bestValue = 0;
			foreach (GameCard gc in GetEvaluateCards(ctx)) {
				float v = Evaluator.Evaluate(ctx, gc);
				if (v > bestValue) {
					best = gc;
					bestValue = v;
				}
			}
			return best;
		}
	}
}
