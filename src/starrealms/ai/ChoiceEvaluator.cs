using System.Collections.Generic;
using Qualenia.Xml;

namespace starrealms.ai {

	/// <summary>
	/// How to answer the choice abilities of a card (Card is its name, or "global" for every card
	/// without its own).
	/// </summary>
	public class ChoiceEvaluator {
		[FromXmlAttribute]
		public string Card;

		public List<ChoiceEvaluatorItem> ChoiceEvaluators = new List<ChoiceEvaluatorItem>();
	}
}
