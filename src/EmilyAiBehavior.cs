/*
 * Fixed-rule AI that plays by a priority list, buys by a computed rating and gets rid of Vipers
 * and Scouts. Scrap and recycle picks rank Vipers above Scouts, and discards take Viper, Scout and
 * Explorer before anything else. TryAcquire calls ai.SetupCounts, rates trade-row candidates with
 * BuyCardRating, then takes the cheapest selected card with Explorer last. IsEndGame compares the
 * opponent's authority with current combat and gates the combat-scrap steps at the end of
 * TryPlayCard.
 */
using System.Collections.Generic;

public class EmilyAiBehavior : AiBehavior
{
    public int DirectAttackAuthorityThreshold = 9;
    public int ScrapCardAuthorityThreshold = 19;

    public override GameCard ChooseScrapFromHand(GameContext ctx)
    {
        GameCard c = ctx.card;
        List<GameCard> candidates = new List<GameCard>();
        candidates.AddRange(c.owner.hand);
        // Vipers rate above Scouts, and a copy in the discard pile above one in hand: Viper in
        // discard 5, Scout in discard 4, Viper in hand 3, Scout in hand 2, anything else -1.
        GameCard best = GameCardConsiderRec.Consider(candidates, delegate(GameCard gc)
        {
            if (gc.def.name == "Viper" && gc.loc == CardLoc.Discard)
                return 5;
            if (gc.def.name == "Viper" && gc.loc == CardLoc.Hand)
                return 3;
            if (gc.def.name == "Scout" && gc.loc == CardLoc.Discard)
                return 4;
            if (gc.def.name == "Scout" && gc.loc == CardLoc.Hand)
                return 2;
            return -1;
        });
        return best;
    }

    public override GameCard TryScrapRedraw(GameContext ctx, List<GameCard> cards, int count)
    {
        // Same ratings as ChooseScrapFromHand, applied to the cards the caller passes.
        GameCard best = GameCardConsiderRec.Consider(cards, delegate(GameCard gc)
        {
            if (gc.def.name == "Viper" && gc.loc == CardLoc.Discard)
                return 5;
            if (gc.def.name == "Viper" && gc.loc == CardLoc.Hand)
                return 3;
            if (gc.def.name == "Scout" && gc.loc == CardLoc.Discard)
                return 4;
            if (gc.def.name == "Scout" && gc.loc == CardLoc.Hand)
                return 2;
            return -1;
        });
        return best;
    }
    public override GameCard TryRecycleCard(GameContext ctx, int count)
    {
        List<GameCard> candidates = new List<GameCard>();
        candidates.AddRange(ctx.card.owner.hand);
        // Location is ignored here: Viper 5, Scout 2, anything else -1.
        GameCard best = GameCardConsiderRec.Consider(candidates, delegate(GameCard gc)
        {
            if (gc.def.name == "Viper")
                return 5;
            if (gc.def.name == "Scout")
                return 2;
            return -1;
        });
        return best;
    }

    public override GameCard TryScrapHandDiscard(GameContext ctx)
    {
        GameCard c = ctx.card;
        List<GameCard> candidates = new List<GameCard>();
        candidates.AddRange(c.owner.hand);
        candidates.AddRange(c.owner.discard);
        // Returns null without rating when hand and discard are both empty.
        if (candidates.Count == 0) 
            return null;
        GameCard best = GameCardConsiderRec.Consider(candidates, delegate(GameCard gc)
        {
            if (gc.def.name == "Viper" && gc.loc == CardLoc.Discard)
                return 5;
            if (gc.def.name == "Viper" && gc.loc == CardLoc.Hand)
                return 3;
            if (gc.def.name == "Scout" && gc.loc == CardLoc.Discard)
                return 4;
            if (gc.def.name == "Scout" && gc.loc == CardLoc.Hand)
                return 2;
            return -1;
        });
        return best;
    }

    public override GameCard ChooseDiscardFromHand()
    {
        // Basic cards outrank everything else, then the lowest buy rating: a cost-3 unaligned card
        // with 8 basics counted rates 30 + 5 = 35 as a buy, so 965 here.
        return GameCardConsiderRec.Consider(ai.game.currentPlayer.hand, delegate(GameCard gc)
        {
            if (gc.def.name == "Viper")
                return 1500;
            if (gc.def.name == "Scout")
                return 1499;
            if (gc.def.name == "Explorer")
                return 1498;
            return 1000 - BuyCardRating(gc);
        });
    }

    public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx)
    {
        List<object> items = new List<object>(choices);
        return (ChoiceItem)ObjectConsiderRec.ConsiderObjects(items, delegate(object obj)
        {
            ChoiceItem item = (ChoiceItem)obj;
            var mytype = item.Ability.GetType();
            // A redraw rates 10 when the hand holds any Scout or Viper and 2 otherwise; combat
            // rates 5, trade 3, authority 4 below 20 authority and 2 from 20 up, any other ability
            // 1.
            if (mytype == typeof(DiscardHandAndRedrawAbility))
            {
                foreach (GameCard gc in ai.game.currentPlayer.hand)
                {
                    if (gc.def.name == "Scout" || gc.def.name == "Viper")
                        return 10f;
                }
                return 2f;
            }
            else if (mytype == typeof(AddAuthorityAbility))
            {
                return ai.game.currentPlayer.authority >= 20 ? 2f : 4f;
            }
            else if (mytype == typeof(AddTradeAbility))
            {
                return 3f;
            }
            else if (mytype == typeof(AddCombatAbility))
            {
                return 5f;
            }
            else
            {
                return 1f;
            }
        });
    }

    public bool IsEndGame()
    {
        if (ai.game.otherPlayer.HasOutposts())
            return false;
        // With no opponent outposts, true once the opponent's authority minus current combat is at
        // most 19: 25 authority against 8 combat leaves 17, so true.
        return (ai.game.otherPlayer.authority - ai.game.currentPlayer.combat) <= ScrapCardAuthorityThreshold;
    }

    /// <summary>
    /// Stops at the first step that reports true; false means no step acted. Bases are played
    /// first, then card-draw ships, then base actions, with discard-and-redraw bases ahead of the
    /// rest.
    /// </summary>
    public override bool TryPlayCard()
    {
        if (ai.PlayCards(gc => gc.def.cardType == CardType.Base)) return true;
        if (ai.PlayCards(gc => gc.def.HasPlayAbility(typeof(DrawCardAbility)))) return true;
        if (ai.ActivateBases(gc => gc.def.actionAbility.GetType() == typeof(DiscardHandAndRedrawAbility))) return true;
        if (ai.ActivateBases(gc => true)) return true;
        if (ai.PlayCards(gc => gc.def.HasPlayAbility(typeof(ScrapHandDiscardAbility)))) return true;
        // Stealth Needle is held back until everything else, Embassy Yacht included, has been
        // tried.
        if (ai.PlayCards(gc => gc.def.name != "Stealth Needle" && gc.def.name != "Embassy Yacht")) return true;
        if (ai.PlayCards(gc => gc.def.name == "Embassy Yacht")) return true;
        if (ai.PlayCards(gc => true)) return true;
        if (ai.ActivateAlly(gc => true)) return true;

        // Explorers are scrapped only once the TradeCard count reaches 4.
        if (ai.ScrapCards(delegate(GameCard gc)
        {
            return gc.def.name == "Explorer" && ai.GetCount("TradeCard") >= 4;
        })) return true;

        // Scrapping cards for combat is attempted only in the end game as IsEndGame defines it.
        if (IsEndGame())
        {
            if (ai.ScrapCards(delegate(GameCard gc)
            {
                return gc.def.HasScrapAbility(typeof(AddCombatAbility));
            })) return true;
            if (ai.ScrapCards(delegate(GameCard gc)
            {
                if (gc.def.HasScrapAbility(typeof(AddCombatAbility)) && !ai.game.otherPlayer.HasOutposts() && ai.game.otherPlayer.authority - ai.game.currentPlayer.combat < 10)
                {
                    ai.game.ScrapCardAction(gc, null);
                        return true;
                }
                return false;
            })) return true;
        }
        return false;
    }

    /// <summary>
    /// Explorer sorts as cost 100, so an ascending sort puts it after every other card.
    /// </summary>
    private int SortTradeCost(GameCard x)
    {
        if (x.def.name == "Explorer")
            return 100;
        return x.def.tradeCost;
    }

    public float BuyCardRating(GameCard c)
    {
        // Explorer has a flat rating of 9.
        if (c.def.name == "Explorer")
            return 9;
        int basicCount = ai.GetCount("Basic");
        // Ten per trade cost, plus basics minus cost, plus 5 per counted card of its faction: a
        // cost-3 Blob card with 8 basics and 2 Blob cards counted gives 30 + 5 + 10 = 45 before
        // the penalties below.
        float rating = c.def.tradeCost * 10;
        rating += (basicCount - c.def.tradeCost);
        if (c.def.faction != "Unaligned")
            rating += ai.GetCount(c.def.faction) * 5;
        if (c.def.name == "Mech World")
            rating += 20;
        if (c.def.name == "Stealth Needle")
            rating += 20;

        // later in game
        if (c.game.Turn > 6 && c.def.name == "Freighter")
            rating -= 20;

        // Each TradeCard beyond the first costs trade cards 5 points: a count of 3 takes off 10.
        if (ai.GetCount("TradeCard") > 1 && c.def.IsTradeCard())
            rating -= (ai.GetCount("TradeCard") - 1) * 5;
        // Bases that are not outposts lose 10.
        if (c.def.cardType == CardType.Base && !c.def.isOutpost)
            rating -= 10;

        // Cards that scrap from hand or discard gain 2 per counted basic card.
        if (c.def.HasPlayAbility(typeof(ScrapHandDiscardAbility)) || c.def.HasActionAbility(typeof(ScrapHandDiscardAbility)))
        {
            rating += ai.GetCount("Basic") * 2;
        }
        UnityEngine.Debug.Log("Considering " + c.def.name + " total=" + rating);
        return rating;
    }
    public override GameCard TryAcquire(int trade)
    {
        GameState game = ai.game;
        UnityEngine.Debug.Log("TryAcquire() trade=" + trade);
        List<GameCard> candidates = AiLib.BuildConsiders(game, 0, trade, true);
        if (candidates.Count == 0)
            return null;
        // Counts are set up before rating, since BuyCardRating reads ai.GetCount.
        ai.SetupCounts();
        List<GameCard> sel = GameAI.Consider(trade, candidates, BuyCardRating);
        if (sel.Count > 0)
        {
            // Ascending by SortTradeCost, so the cheapest selected card is bought, and an Explorer
            // only when nothing else was selected.
            sel.Sort(delegate(GameCard x, GameCard y) { 
                return SortTradeCost(x).CompareTo(SortTradeCost(y)); 
            });
            return sel[0];
        }
        return null;
    }

    public override bool TrySpendCombat()
    {
        // Calls the base overload with 10 as its threshold.
        return base.TrySpendCombat(10);
    }

    public override GameCard TryScrapTradeRow(GameContext ctx)
    {
        List<GameCard> candidates = ai.game.CenterRowCardList;
        // Rates by trade cost first, then by the count kept under opp: plus the faction, then by
        // 1000 minus the AI's own count of that faction, so fewer own cards rates higher.
        GameCard best = GameCardConsiderRec.ConsiderTies(candidates, new GameCardRatingDelegate(delegate(GameCard gc)
        {
            return gc.def.tradeCost;
        }), new GameCardRatingDelegate(delegate(GameCard gc)
        {
            return ai.GetCount("opp:" + gc.def.faction);
        }), new GameCardRatingDelegate(delegate(GameCard gc)
        {
            return 1000 - ai.GetCount(gc.def.faction);
        }));
        return best;
    }
}
