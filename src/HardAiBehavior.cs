/*
 * Picks one of two ranking behaviors on its first turn, then forwards every decision to it. While
 * InnerBehavior is null, StartTurnCoroutine builds a ControlAiBehavior and an AggroAiBehavior,
 * gives each this AI, sums each one's BuyCardRating over the current trade row and keeps the
 * higher scorer. Every other override passes its arguments straight to InnerBehavior, so that
 * property must be set, by the first StartTurnCoroutine or from outside, before any of them runs.
 */
using System.Collections;

public class HardAiBehavior : AiBehavior
{
    public AiBehavior InnerBehavior { get; set; }

    /// <summary>
    /// Sums b's rating of every trade-row card; unranked cards add 0 and cards under their minimum
    /// add -1.
    /// </summary>
    float TotalRank(RankingAiBehavior b)
    {
        float total = 0;
        foreach (var gc in ai.game.CenterRowCardList)
        {
            float rank = b.BuyCardRating(gc);
            total += rank;
            UnityEngine.Debug.Log(b.GetType().Name + " rating for " + gc.def.name + " = " + rank);
        }
        return total;
    }

    public override System.Collections.IEnumerator StartTurnCoroutine()
    {
        if (InnerBehavior == null)
        {
            UnityEngine.Debug.Log("========= Computing Initial AI =================");
            // Counts are set up once here, before either behavior rates a card, since the ally and
            // card adjustments read ai.GetCount.
            ai.SetupCounts();
            RankingAiBehavior control = new ControlAiBehavior();
            control.ai = ai;
            float cscore = TotalRank(control);

            RankingAiBehavior aggro = new AggroAiBehavior();
            aggro.ai = ai;
            float ascore = TotalRank(aggro);

            UnityEngine.Debug.Log("Control=" + cscore + " aggro=" + ascore);
            // Ties go to aggro: totals of 40 and 40 select AggroAiBehavior.
            if (cscore > ascore)
            {
                UnityEngine.Debug.Log("==== Selecting Control ====");
                InnerBehavior = control;
            }
            else
            {
                UnityEngine.Debug.Log("==== Selecting Aggro ====");
                InnerBehavior = aggro;
            }
            
        }
        // Runs on every turn, including the first, so the chosen behavior's own start-of-turn work
        // follows the selection.
        return InnerBehavior.StartTurnCoroutine();
    }

    public override bool TryPlayCard()
    {
        return InnerBehavior.TryPlayCard();
    }

    public override bool OverrideEndTurn()
    {
        return InnerBehavior.OverrideEndTurn();
    }

    public override void EndTurn()
    {
        InnerBehavior.EndTurn();
    }

    public override GameCard  ChooseDiscardFromHand()
    {
        return InnerBehavior.ChooseDiscardFromHand(); 
    }

    public override GameCard ChooseScrapFromHand(GameContext ctx)
    {
        return InnerBehavior.ChooseScrapFromHand(ctx);
    }

    public override GameCard TryScrapRedraw(GameContext ctx, System.Collections.Generic.List<GameCard> cards, int count)
    {
        return InnerBehavior.TryScrapRedraw(ctx, cards, count);
    }
    
    public override GameCard TryAcquire(int trade)
    {
        return InnerBehavior.TryAcquire(trade);   
    }

    public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx)
    {
        return InnerBehavior.SelectChoice(choices, ctx);
    }

    public override GameCard TryScrapHandDiscard(GameContext ctx)
    {
        return InnerBehavior.TryScrapHandDiscard(ctx);
    }

    public override GameCard TryScrapTradeRow(GameContext ctx)
    {
        return InnerBehavior.TryScrapTradeRow(ctx);
    }

    public override GameCard TryRecycleCard(GameContext ctx, int count)
    {
        return InnerBehavior.TryRecycleCard(ctx, count);
    }

    public override CardAbility SubstituteCardAbility(GameCard gc, CardAbility ab)
    {
        return InnerBehavior.SubstituteCardAbility(gc, ab);
    }

    public override bool TrySpendCombat(int attackThreshold)
    {
        return InnerBehavior.TrySpendCombat(attackThreshold);
    }

    public override bool TrySpendCombat()
    {
        return InnerBehavior.TrySpendCombat();
    }
}
