namespace starrealms.ai {

	/// <summary>
	/// One term of an evaluator; the element &lt;Name .../&gt; makes a starrealms.ai.NameScriptlet,
	/// its attributes filling the [FromXmlAttribute] fields.
	/// </summary>
	public abstract class AiEvaluatorScriptlet {
		public abstract float Evaluate(AiRunContext ctx, GameCard card);
	}
}
