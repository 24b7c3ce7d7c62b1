using System;
using System.Collections.Generic;
using System.Linq;

namespace starrealms.ai {

	/// <summary>
	/// One step of a scripted AI: the script, the player it plays for, the game, and the AI's own
	/// random numbers (never the game's: a saved game replays moves, not the AI).
	/// </summary>
	public class AiRunContext {
		public ScriptedAi2 Script;
		public GamePlayer Ai;
		public IGameState GameState;
		public Random Random;

		public AiRunContext(ScriptedAi2 ai, GamePlayer player, IGameState gameState, Random random) {
			Script = ai;
			Ai = player;
			GameState = gameState;
			Random = random ?? new Random(PositionSeed(player, gameState));
		}

		// Without random numbers of its own the AI seeds them from the position, so that a game
		// between AIs plays out the same way again.
		private static int PositionSeed(GamePlayer p, IGameState gs) {
			GameState game = gs as GameState;
			int turn = game != null ? game.Turn : 0;
			return turn * 7919 + p.PlayerId * 1009 + p.hand.Count * 211 + p.played.Count * 97 + p.mPermanents.Count * 53
				+ p.trade * 31 + p.combat * 17 + p.authority * 7 + gs.NextPlayer.authority * 3 + p.abilityEffects.Count;
		}

		/// <summary>
		/// The answers for an ability of card, run in a new context.
		/// </summary>
		public CardAbilityInputMap FillInputs(GameCard card, CardAbility effect) {
			return FillInputs(new GameContext(GameState as GameState, card), effect, CardAbilityInputMap.Empty);
		}

		/// <summary>
		/// Adds to existing the answers effect asks for, in the order the rules take them: the parts
		/// of a sequence in turn; for a choice the index of the best choice by the script's choice
		/// evaluator, then the answers of that choice; for a card selection the best cards by the
		/// script's target evaluator (those valued above 0, up to the count, at least the minimum).
		/// </summary>
		public CardAbilityInputMap FillInputs(GameContext ctx, CardAbility effect, CardAbilityInputMap existing) {
			if (effect is SeqAbility) {
				foreach (CardAbility a in ((SeqAbility)effect).Abilities)
					FillInputs(ctx, a, existing);
			} else if (effect is ChoiceAbility) {
				ChoiceAbility choice = (ChoiceAbility)effect;
				int i = SelectChoice(ctx, choice);
				existing.Add(i);
				FillInputs(ctx, choice.Choices[i].Ability, existing);
			} else {
				SelectCardPreInput pre = effect.GetPreInputs(ctx) as SelectCardPreInput;
				if (pre != null)
					existing.AddCards(SelectTargets(ctx, effect, pre));
			}
			return existing;
		}

		private int SelectChoice(GameContext ctx, ChoiceAbility choice) {
			ChoiceEvaluator ce = Script.GetChoiceEvaluator(ctx.card != null ? ctx.card.def.name : "global");
			int best = 0;
			float bestValue = float.MinValue;
			for (int i = 0; i < choice.Choices.Length; i++) {
				CardAbility ab = choice.Choices[i].Ability;
				ChoiceEvaluatorItem item = ce == null ? null : ce.ChoiceEvaluators.FirstOrDefault(x => x.ability == null || x.ability.HasAbility(ab));
				float v = (item != null ? item.Evaluator : AiEvaluator.RANDOM_EVALUATOR).Evaluate(this, ctx.card);
				if (v > bestValue) {
					best = i;
					bestValue = v;
				}
			}
			return best;
		}

		// The card whose ability asks is never its own target unless the minimum needs it (a played
		// card leaves the hand before its ability runs).
		private List<GameCard> SelectTargets(GameContext ctx, CardAbility ab, SelectCardPreInput pre) {
			AiEvaluator ev = Script.GetTargetEvaluator(ab).Evaluator;
			var ranked = (from c in pre.Candidates(ctx.Game)
						  select new { card = c, value = c == ctx.card ? float.MinValue : ev.Evaluate(this, c) })
						 .OrderByDescending(x => x.value).ToList();
			int min = Math.Min(pre.MinCount, ranked.Count);
			return ranked.Where((x, i) => i < pre.Count && (x.value > 0 || i < min)).Select(x => x.card).ToList();
		}
	}
}
