using System.Collections.Generic;

namespace starrealms.ai {

	/// <summary>
	/// A table of evaluators by card name.
	/// </summary>
	public class CardEvaluator {
		public Dictionary<string, AiEvaluator> cards = new Dictionary<string, AiEvaluator>();
	}
}
