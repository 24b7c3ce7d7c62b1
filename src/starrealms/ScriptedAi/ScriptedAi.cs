/*
 * Interprets an XML AI script. LoadFromXml turns each child of the playLoop element into an
 * AiScriptPlayItem chosen by element name, and TryPlayCard runs those items in order, stopping at
 * the first whose Execute returns true. Items can nest conditions, test the player's cards or
 * authority, or defer to the caller's DefaultLogic delegate carried in ScriptedAiContext.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using System;
using System.Xml;

using Qualenia.Xml;
using Qualenia.Object;

namespace StarRealms.ScriptedAi {
	/// <summary>
	/// Carries the GameAI and the fallback decision delegate to every item that executes.
	/// </summary>
	public class ScriptedAiContext {
		public GameAI ai;
		public Func<bool> DefaultLogic;
		public ScriptedAiContext(GameAI ai,
			Func<bool> playLogic) {
			this.ai = ai;
			DefaultLogic = playLogic;
		}
	}

	public class ScriptedAi {

		public List<AiScriptPlayItem> PlayCardScript = new List<AiScriptPlayItem>();

		public ScriptedAi() {
		}

		// returns false if current cards should be still played
		// returns true if we should go to next stage (end turn)
		public bool TryPlayCard(ScriptedAiContext ctx) {
			// Order matters because an earlier item that returns true stops the loop; an empty
			// script returns false.
			foreach (var item in PlayCardScript) {
				if (item.Execute(ctx)) {
					return true;
				}
			}
			return false;
		}

		public void LoadFromXml(string xmldoc) {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xmldoc);

			var el_script = doc.DocumentElement.GetRequiredElement("playLoop");

			// Each child element becomes one item, kept in document order.
			foreach (XmlElement item in el_script.GetElements()) {
				var action_item = AiScriptPlayItem.Create(item);
				PlayCardScript.Add(action_item);
			}
		}
	}

	public class AiScriptPlayItem {
		public AiScriptPlayItem() {
		}

		public virtual bool Execute(ScriptedAiContext ctx) {
			return false;
		}

		public virtual void Parse(XmlElement e) {
		}

		public static AiScriptPlayItem Create(XmlElement e) {
			// Capitalises the first letter and appends "Logic", so "haveCard" maps to
			// HaveCardLogic and "defaultLogic" maps to DefaultLogicLogic. If the created object is
			// not an AiScriptPlayItem, the as-cast yields null and the Parse call throws
			// NullReferenceException.
			string classname = e.Name[0].ToString().ToUpper() + e.Name.Substring(1);
			var item = ObjectExtensions.CreateFromString("StarRealms.ScriptedAi." + classname + "Logic") as AiScriptPlayItem;
			item.Parse(e);
			return item;
		}

	}

	public class ActivateBaseLogic : AiScriptPlayItem {
		private string mCard;

		public ActivateBaseLogic() {

		}

		public override bool Execute(ScriptedAiContext ctx) {
			return false;
		}
		public override void Parse(XmlElement e) {
			mCard = e.GetRequiredAttribute("card");
		}
	}
	public class PlayLogic : AiScriptPlayItem {
		private string mCard;
		/// <summary>
		/// With no condition element, the condition stays TrueLogic.
		/// </summary>
		private AiScriptPlayItem mCondition = new TrueLogic();

		public PlayLogic() {

		}

		public override bool Execute(ScriptedAiContext ctx) {
			return false;
		}
		public override void Parse(XmlElement e) {
			mCard = e.GetRequiredAttribute("card");
			if (e.HasElement("condition")) {
				mCondition = AiScriptPlayItem.Create(e.GetRequiredElement("condition").OnlyChildElement());
			}
		}
	}
	public class TrueLogic : AiScriptPlayItem {
		public TrueLogic() {
		}

		public override bool Execute(ScriptedAiContext ctx) {
			return true;
		}
	}
	public class ScrapLogic : AiScriptPlayItem {
		private string mCard;
		private AiScriptPlayItem mCondition;

		public ScrapLogic() {

		}

		public override bool Execute(ScriptedAiContext ctx) {
			return false;
		}
		public override void Parse(XmlElement e) {
			mCard = e.GetRequiredAttribute("card");
			// Unlike PlayLogic, a condition element is required here.
			mCondition = AiScriptPlayItem.Create(e.GetRequiredElement("condition").OnlyChildElement());
		}
	}
	public class OrLogic : AiScriptPlayItem {
		private List<AiScriptPlayItem> mChecks = new List<AiScriptPlayItem>();
		
		public OrLogic() {
		}

		public override bool Execute(ScriptedAiContext ctx) {
			// Short-circuits on the first true check; with no children it returns false.
			foreach (var check in mChecks) {
				if (check.Execute(ctx)) {
					return true;
				}
			}
			return false;
		}

		public override void Parse(XmlElement e) {
			foreach (XmlElement item in e.GetElements()) {
				mChecks.Add(AiScriptPlayItem.Create(item));
			}
		}
	}
	public class HaveCardLogic : AiScriptPlayItem {
		private string mCard;
		private CardLoc mLoc;
		public HaveCardLogic() {
		}

		public override bool Execute(ScriptedAiContext ctx) {
			// Matches on the exact card definition name within the chosen location.
			return ctx.ai.player.GetCards(mLoc).FirstOrDefault(c => c.def.name == mCard) != null;
		}
		public override void Parse(XmlElement e) {
			mCard = e.GetRequiredAttribute("card");
			// Enum.Parse ignores case here; an unrecognised location name throws
			// ArgumentException.
			mLoc = (CardLoc)Enum.Parse(typeof(CardLoc), e.GetRequiredAttribute("loc"), true);
		}
	}

	/// <summary>
	/// Checks a value against inclusive bounds. With gte 10 and lte 20, 15 passes and 25 fails.
	/// With only lte 5, 3 passes.
	/// </summary>
	public class NumberCompare {
		private bool haveGte = false;
		private bool haveLte = false;
		private int gte, lte;

		public NumberCompare() {
		}

		public void Parse(XmlElement e) {
			if (e.HasAttribute("gte")) {
				haveGte = true;
				gte = e.GetIntAttribute("gte");
			}
			if (e.HasAttribute("lte")) {
				haveLte = true;
				lte = e.GetIntAttribute("lte");
			}
			if (!haveGte && !haveLte) {
				// At least one bound must be present, otherwise Compare could never succeed.
				throw new ArgumentException("lte or gte not found on " + e.Name);
			}
		}

		public bool Compare(int v) {
			if (haveGte && haveLte) {
				return v >= gte && v <= lte;
			}
			if (haveGte && v >= gte) {
				return true;
			}
			if (haveLte && v <= lte) {
				return true;
			}
			return false;
		}

	}

	public class HaveAuthorityLogic : AiScriptPlayItem {
		private NumberCompare mCompare = new NumberCompare();

		public HaveAuthorityLogic() : base() {

		}

		public override bool Execute(ScriptedAiContext ctx) {
			// Tests the player's current authority against the parsed bounds.
			return mCompare.Compare(ctx.ai.player.authority);
		}

		public override void Parse(XmlElement e) {
			mCompare.Parse(e);
		}
	}

	public class CanActivateAllyLogic : AiScriptPlayItem {

		private StarRealmsFaction mFaction;
		public CanActivateAllyLogic() {
		}

		public override bool Execute(ScriptedAiContext ctx) {
			// An ally faction that is already active globally makes the check false.
			foreach (var faction in ctx.ai.game.GlobalAlly) {
				if (mFaction.Equals(faction)) {
					return false;
				}
			}

			// Look for a card to ally
			var pl = ctx.ai.player;
			var cards = pl.Permanents.Concat(pl.played).Concat(pl.hand);
			int ally_players = 0;
			int cnt = 0;
			foreach (var card in cards) {
			}
			return ally_players < 2 && cnt > 0; 
		}

		public override void Parse(XmlElement e) {
			mFaction = StarRealmsFaction.Parse(e.GetRequiredAttribute("faction"));
		}

	}

	public class DefaultLogicLogic : AiScriptPlayItem {
		public DefaultLogicLogic() : base() {

		}

		public override bool Execute(ScriptedAiContext ctx) {
			// The delegate's result passes straight up, so a true result makes TryPlayCard stop.
			return ctx.DefaultLogic();
		}
	}


}
