using Qualenia.Xml;

namespace starrealms.ai {

	/// <summary>
	/// The value of the choices that have (or contain) ability; without ability, of every choice.
	/// </summary>
	public class ChoiceEvaluatorItem {
		[FromXmlAttribute]
		public CardAbilityString ability;

		public AiEvaluator Evaluator;
	}
}
