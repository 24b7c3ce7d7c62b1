using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;

namespace starrealms.ai {

	/// <summary>
	/// &lt;Lua&gt;code&lt;/Lua&gt;: a term written in Lua, run by MoonSharp with the card ("card", nil
	/// without one) and the run context ("ctx") as globals; the number the chunk returns is its value.
	/// </summary>
	public class LuaScriptlet : AiEvaluatorScriptlet {
		public string code;

		private Script mScript;
		private DynValue mChunk;

		static LuaScriptlet() {
			UserData.RegistrationPolicy = InteropRegistrationPolicy.Automatic;
		}

		public override float Evaluate(AiRunContext ctx, GameCard card) {
			if (mScript == null) {
				mScript = new Script();
				mChunk = mScript.LoadString(code);
			}
			mScript.Globals["card"] = card;
			mScript.Globals["ctx"] = ctx;
			return (float)mScript.Call(mChunk).Number;
		}
	}
}
