namespace starrealms.ai {

	/// <summary>
	/// &lt;Random/&gt;: a random value above 0 and at most 1, for any card or none.
	/// </summary>
	class RandomScriptlet : AiEvaluatorScriptlet {
		public override float Evaluate(AiRunContext ctx, GameCard card) {
			return (float)(1.0 - ctx.Random.NextDouble());
		}
	}
}
