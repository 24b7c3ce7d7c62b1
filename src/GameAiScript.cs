/*
 * Runs one AI step as a coroutine. On the first call it loads the XML script for the current
 * player's AI type, then runs it through BackgroundFunc and stores the move in moveResult, or None
 * if running it threw an exception.
 */
using UnityEngine;
using System;
using System.Collections;

using qualenia.Functional;
using qualenia;

using com.belvaro;

public class GameAiScript : MonoBehaviour {

	private starrealms.ai.ScriptedAi2 ai;

	public Option<GameMove> moveResult;
	
	public IEnumerator StepAi(IGameState gameState, IGameController controller) {

		// Load the AI script we are using
		if (ai == null) {
			// The script is cached after the first load, so later calls reuse it even if the
			// current player's aiType differs. For example, aiType "Hard" loads "ai/hard_ai".
			ai = new starrealms.ai.ScriptedAi2();
			string resName = string.Format("ai/{0}_ai", gameState.CurrentPlayer.aiType.ToLower());
			var aiScriptResource = Resources.Load(resName) as TextAsset;
			if (aiScriptResource == null) {
				throw new NullReferenceException("Unable to load " + resName);
			}
			ai.LoadFromXml(aiScriptResource.text);
		}

		var ctx = new starrealms.ai.AiRunContext(
			ai: ai,
			player: gameState.CurrentPlayer, 
			gameState: gameState,
			random: null);

		var bf = new BackgroundFunc<Option<GameMove>>();
		yield return StartCoroutine(bf.InvokeCoroutine(delegate {
			return Option.Return(ai.RunOnce(ctx));
		}));
		// Callers read moveResult after this coroutine finishes. An exception is logged and sent
		// to telemetry instead of propagating.
		this.moveResult = bf.Result.Match(
			delegate(Option<GameMove> v) {
				return v;
			},
			delegate(Exception ex) {
				Debug.LogException(ex);
				TelemetrySaver.SaveTraceOnServer(ex.Message, ex.StackTrace, "GameAiScript.StepAi", true);
				return Option<GameMove>.None;
			});
		yield break;
	}

}
