using Qualenia.Xml;

namespace starrealms.ai {

	/// <summary>
	/// &lt;Const value="N"/&gt;: the value N.
	/// </summary>
	class ConstScriptlet : AiEvaluatorScriptlet {
		[FromXmlAttribute]
		public float value;

		public override float Evaluate(AiRunContext ctx, GameCard card) {
			return value;
		}
	}
}
