using System;

namespace starrealms.ai {

	/// <summary>
	/// &lt;Lua&gt;code&lt;/Lua&gt;: a term written in Lua. This build has no Lua engine, so such a term
	/// fails when it is evaluated; the shipped scripts use none.
	/// </summary>
	public class LuaScriptlet : AiEvaluatorScriptlet {
		public string code;

		public override float Evaluate(AiRunContext ctx, GameCard card) {
			throw new NotSupportedException("Lua evaluators are not supported in this build: " + code);
		}
	}
}
