using Qualenia.Xml;

namespace starrealms.ai {

	/// <summary>
	/// &lt;Cost factor="F"/&gt;: the card's printed trade cost times F (default 1); 0 without a card.
	/// </summary>
	class CostScriptlet : AiEvaluatorScriptlet {
		[FromXmlAttribute]
		public float factor = 1;

		public override float Evaluate(AiRunContext ctx, GameCard card) {
			return card != null ? card.def.tradeCost * factor : 0;
		}
	}
}
