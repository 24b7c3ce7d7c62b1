/*
 * Runs an AI driven by an XML script. LoadFromXml turns the script into named evaluators, target
 * and choice evaluators, card evaluators and an ordered play loop of scriptlets, each scriptlet
 * class created from its element name. RunOnce returns one move per call: it resolves a pending
 * ability effect first, otherwise it asks each play scriptlet in loop order and returns the first
 * move produced, or null. The scriptlet classes each gather candidate cards (trade rows,
 * attackable bases, hand, cards with usable abilities) and turn the selected card into a move.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.belvaro;
using Qualenia.Object;
using Qualenia.Xml;

namespace starrealms.ai {
	
	public class ScriptedAi2 {
		public bool VerboseDebug = false;
		private List<TargetEvaluator> TargetScripts = new List<TargetEvaluator>();
		private Dictionary<string, ChoiceEvaluator> ChoiceScripts = new Dictionary<string, ChoiceEvaluator>();
		private List<AiPlayScriptlet> PlayScripts = new List<AiPlayScriptlet>();
		public Dictionary<string, AiEvaluator> Evaluators = new Dictionary<string,AiEvaluator>();
		/// <summary>
		/// Cleared at the start of every RunOnce, so stored values last for one move decision only.
		/// </summary>
		public Dictionary<object, object> RunProperties = new Dictionary<object, object>();

		public QualeniaLog Logger = QualeniaLogger.GetLog ("ai");
		
		public ScriptedAi2(){
		}
		
		public GameMove RunOnce(AiRunContext ctx){
			Logger.Log("RunOnce()");

			RunProperties.Clear();
			
			
			// Check if we have any abilities to run
			if (ctx.Ai.abilityEffects.Count > 0) {
				// Pending effects come before the play loop. Only the first is resolved per call,
				// and the rest wait for later calls.
				AbilityEffect ability = ctx.Ai.abilityEffects [0];
				var filled = ctx.FillInputs(new GameContext(ctx.GameState as GameState, ability.Source), ability.Effect, CardAbilityInputMap.Empty);
				return new ResolveEffectMove(filled);
			}
			
			// Scriptlets run in the order of the PlayLoop element, and the first one that returns
			// a move wins.
			foreach(AiPlayScriptlet s in PlayScripts){
				if (VerboseDebug)
					Logger.Log("Evaluating "+s);
				GameMove m = s.Execute(ctx);
				if (m!=null)
					return m;
			}
			
			return null;
		}

		private AiEvaluatorScriptlet ParseEvaluatorScriptlet(System.Xml.XmlElement root){
			
			// The type name is built from the element name. For example, an element named Foo
			// becomes starrealms.ai.FooScriptlet. Compound scriptlets then parse their child
			// elements recursively, and Lua scriptlets take the element's text as code.
			AiEvaluatorScriptlet script = ("starrealms.ai."+root.Name+"Scriptlet").CreateFromString<AiEvaluatorScriptlet>();
			script.SetAttributesFromXml (root);
			if (script is AiEvaluatorCompoundScriptlet){
				IEnumerable<AiEvaluatorScriptlet> children = from e in root.GetElements () select ParseEvaluatorScriptlet (e);
				((AiEvaluatorCompoundScriptlet)script).children = children.ToList ();	
			} else if (script is LuaScriptlet){
				((LuaScriptlet)script).code = root.InnerText;
			}
			return script;
		}

		private AiEvaluator ParseAiEvaluator(System.Xml.XmlElement root) {
			// A ref resolves only against evaluators already added. Evaluator elements are loaded
			// in document order and card evaluators after targets and choices, so a ref to a later
			// id throws ArgumentException. The play loop, parsed last, can refer to any id.
			if(root.HasAttribute("ref")) {
				string evalid = root.GetAttribute("ref");
				AiEvaluator existingEvaluator;
				if(Evaluators.TryGetValue(evalid, out existingEvaluator)) {
					return existingEvaluator;
				} else {
					throw new System.ArgumentException("No such evaluator '" + evalid + "'");
				}
			}
			// Without a ref, every child element becomes one scriptlet of the new evaluator.
			return new AiEvaluator {
				Evaluators = (from e in root.GetElements() select ParseEvaluatorScriptlet(e)).ToList()
			};
		}

		private TargetEvaluator ParseTarget(System.Xml.XmlElement root){
			TargetEvaluator te = new TargetEvaluator();
			te.SetAttributesFromXml (root);
			te.Evaluator = ParseAiEvaluator(root);
			return te;
		}

		private ChoiceEvaluatorItem ParseChoiceEvaluatorItem(System.Xml.XmlElement root){
			ChoiceEvaluatorItem item = new ChoiceEvaluatorItem();
			item.SetAttributesFromXml(root);
			item.Evaluator = ParseAiEvaluator(root);
			return item;
		}

		private ChoiceEvaluator ParseChoiceEvaluator(System.Xml.XmlElement root){
			ChoiceEvaluator ce = new ChoiceEvaluator();
			ce.SetAttributesFromXml(root);
			// Only Choice children are read. Any other child element is ignored.
			ce.ChoiceEvaluators = (from e in root.GetElements("Choice") select ParseChoiceEvaluatorItem(e)).ToList();
			return ce;
		}

		private CardEvaluator ParseCardEvaluator(System.Xml.XmlElement root) {
			var ce = new CardEvaluator();
			foreach(var e in root.GetElements("card")) {
				// Each card element is keyed by its required name attribute and carries its own
				// evaluator.
				ce.cards.Add(e.GetRequiredAttribute("name"), ParseAiEvaluator(e));
			}
			return ce;
		}
		
		public void LoadFromXml(string xmldoc){
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			// With no resolver, the document is parsed without fetching external resources.
			doc.XmlResolver = null;
			doc.LoadXml (xmldoc);
			
			foreach(System.Xml.XmlElement e in doc.DocumentElement.GetElements ("Evaluator")) {
				AiEvaluator evaluator = ParseAiEvaluator(e);
				// Dictionary.Add throws if two evaluators share an id.
				Evaluators.Add(e.GetRequiredAttribute("id"),evaluator);
			}
			
			foreach(System.Xml.XmlElement e in doc.DocumentElement.GetElements ("Target")){
				TargetScripts.Add(ParseTarget(e));
			}
			foreach(System.Xml.XmlElement e in doc.DocumentElement.GetElements ("ChoiceEvaluator")){
				ChoiceEvaluator ce = ParseChoiceEvaluator(e);
				// A later ChoiceEvaluator for the same card replaces the earlier one.
				ChoiceScripts[ce.Card]=ce;
			}

			foreach(System.Xml.XmlElement e in doc.DocumentElement.GetElements ("CardEvaluator")){
				var ce = ParseCardEvaluator(e);
				Logger.Log ("Parsed Card Evaluator {0}:{1}", e.GetRequiredAttribute ("id"),ce.cards.Count);
				
				Evaluators.Add(e.GetRequiredAttribute("id"),new AiEvaluator (ce));
			}
			
			// The PlayLoop element is required. A scriptlet with no Evaluator child gets the
			// random evaluator.
			foreach(System.Xml.XmlElement e in doc.DocumentElement.GetRequiredElement ("PlayLoop").GetElements ()){
				AiPlayScriptlet s = ("starrealms.ai."+e.Name+"Scriptlet").CreateFromString<AiPlayScriptlet>();
				s.SetAttributesFromXml(e);
				if (e.HasElement ("Evaluator")){
					s.Evaluator = ParseAiEvaluator(e.GetChildElement("Evaluator"));
				} else {
					s.Evaluator = AiEvaluator.RANDOM_EVALUATOR;
				}
				PlayScripts.Add(s);
			}

			Logger.Log ("Script compiled {0} Play {1} Targets {2} Choices",PlayScripts.Count,TargetScripts.Count,ChoiceScripts.Count);
		}
		
		public TargetEvaluator GetTargetEvaluator(CardAbility ab){
			// The first target script whose filter matches the ability wins, in document order.
			TargetEvaluator te = TargetScripts.FirstOrDefault(s=>s.appliesTo.AppliesTo(ab));
			if (te==null)
				return new TargetEvaluator() { appliesTo = CardAbilityString.Parse (ab.GetType().Name), Evaluator=AiEvaluator.RANDOM_EVALUATOR };
			return te;
		}
		public ChoiceEvaluator GetChoiceEvaluator(string name){
			ChoiceEvaluator ce = null;
			// Falls back to the global entry. If neither name is present, TryGetValue leaves the
			// result null.
			if (!ChoiceScripts.TryGetValue(name,out ce))
				ChoiceScripts.TryGetValue("global",out ce);
			return ce;
		}
	}
	
	
	class AcquireScriptlet : AiPlayScriptlet {
		public AcquireScriptlet() {
		}

		public override List<GameCard> GetEvaluateCards(AiRunContext ctx) {
			// Candidates are the explorer row plus the center row, kept only if their acquire cost
			// fits the AI's current trade.
			var cardsToConsider = ctx.GameState.ExplorerRow.Concat(ctx.GameState.GetCenterRowCardList);

			return (from c in cardsToConsider
					where ctx.GameState.GetAcquireCost(c) <= ctx.Ai.trade
					select c).ToList();
		}

		public override GameMove Execute(AiRunContext ctx) {
			GameCard card = SelectCard(ctx);
			if (card == null) {
				return null;
			}
			ctx.Script.Logger.Log("Acquring {0}", card.def.name);
			return new AcquireCardMove(card);
		}
	}
	
	class AttackBasesScriptlet : AiPlayScriptlet {
		public AttackBasesScriptlet() {
		}

		public override List<GameCard> GetEvaluateCards(AiRunContext ctx) {
			// Candidates are the next player's cards that the AI's current combat total can
			// attack.
			return ctx.GameState.GetAttackableCards(ctx.GameState.NextPlayer, ctx.Ai.combat);
		}

		public override GameMove Execute(AiRunContext ctx) {
			GameCard card = SelectCard(ctx);
			if (card != null)
				return new AttackCardMove(card);
			return null;
		}
	}
	
	class AttackPlayerScriptlet : AiPlayScriptlet {
		public AttackPlayerScriptlet() {
		}

		#region implemented abstract members of AiPlayScriptlet

		public override GameMove Execute(AiRunContext ctx) {

			// Attacks only when the AI has combat, the next player can be attacked, and the
			// evaluator scores with no card above zero. The move is then issued with a null card.
			if (ctx.Ai.combat > 0 && ctx.GameState.IsPlayerAttackable(ctx.GameState.NextPlayer) && Evaluator.Evaluate(ctx,null)>0)
				return new AttackCardMove(null);

			return null;
			
		}

		#endregion
	}
	
	class PlayAllScriptlet : AiPlayScriptlet {
		public PlayAllScriptlet() {
		}
		
		public override GameMove Execute(AiRunContext ctx) {
			
			if (ctx.Ai.hand.Count > 0) {
				var res = PlayAllLogic.GetPlayAllCards (ctx.GameState);
				// If play-all logic reports no error, the whole set is played in one move.
				// Otherwise the first hand card marked Play is played alone, and null is returned
				// if there is none.
				if (res.error == null) {
					return new PlayAll2Move (res.cards);
				} else {
					var gc = ctx.Ai.hand.FirstOrDefault (c => PlayAllLogic.GetPlayAllBehavior (c) == PlayAllBehavior.Play);
					if(gc != null) {
						return new PlayCardMove(gc, CardAbilityInputMap.Empty);
					}	
				}
			}

			return null;
		}
	}
	
	class PlayCardScriptlet : AiPlayScriptlet {

		public PlayCardScriptlet() {
		}

		public override List<GameCard> GetEvaluateCards(AiRunContext ctx) {
			return ctx.Ai.hand;
		}
		
		public override GameMove Execute(AiRunContext ctx) {
			GameCard gc = SelectCard(ctx);
			if (gc != null) {
				ctx.Script.Logger.Log("Playing card " + gc.def.name);
				// If the card has a play ability, its inputs are filled from that effect.
				// Otherwise the card is played with empty inputs.
				return gc.PlayAbilityHolderSafe.Match (
					eff => new PlayCardMove(gc,ctx.FillInputs(gc,eff.effect)),
					( ) => new PlayCardMove(gc, CardAbilityInputMap.Empty)
					);
			}
			
			return null;
		}
	}
	
	class UseAbilityScriptlet : AiPlayScriptlet {
		[FromXmlAttribute]
		public CardAbilityTrigger Trigger;
		[FromXmlAttribute]
		public CardAbilityString ability;


		public UseAbilityScriptlet() {
		}

		private bool IsValidAbility(CardAbilityHolder holder, IGameState gameState) {
			// A holder qualifies when it has the configured trigger and is usable now. A null
			// ability filter accepts any effect.
			return holder.trigger == Trigger && holder.IsUsable(gameState) && (ability == null || ability.HasAbility(holder.effect));
		}
		
		public override List<GameCard> GetEvaluateCards(AiRunContext ctx) {
			// Pre-play abilities come from the hand. Every other trigger is searched on played
			// cards, permanents and missions.
			if (Trigger == CardAbilityTrigger.PrePlay)
				return (from gc in ctx.Ai.hand where gc.Abilities.Any (h => IsValidAbility(h,ctx.GameState)) select gc).ToList ();
			
			var allCards = ctx.Ai.played.Concat(ctx.Ai.mPermanents).Concat (ctx.Ai.mMissions);
			return (from gc in allCards where gc.Abilities.Any (h => IsValidAbility (h, ctx.GameState)) select gc).ToList();
		}
		
		public override GameMove Execute(AiRunContext ctx) {
			
			GameCard gc = SelectCard(ctx);
			
			if (gc != null) {
				// Only the first qualifying holder on the selected card is used in one move.
				var h = gc.Abilities.FirstOrDefault (x => IsValidAbility (x, ctx.GameState));
				if (h != null){
					ctx.Script.Logger.Log("Using {0} on {1}",h.trigger,gc.def.name);
					return new UseAbilityMove(gc, ctx.FillInputs(gc, h.effect), h.CardAbilityHolderId);
				} else {
					return null;
				}
			}
			
			return null;
		}
	}
	
	
	/// <summary>
	/// Holds the ability filter read from the appliesTo attribute and the evaluator used to score
	/// targets for matching abilities.
	/// </summary>
	public class TargetEvaluator {
		[FromXmlAttribute]
		public CardAbilityString appliesTo;

		
		public AiEvaluator Evaluator;

		public TargetEvaluator() {
		}
	}
}
