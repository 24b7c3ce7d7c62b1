using System.Collections.Generic;

namespace starrealms.ai {

	/// <summary>
	/// A term made of other terms: the parser fills children with the element's child elements.
	/// </summary>
	public abstract class AiEvaluatorCompoundScriptlet : AiEvaluatorScriptlet {
		public List<AiEvaluatorScriptlet> children = new List<AiEvaluatorScriptlet>();
	}
}
