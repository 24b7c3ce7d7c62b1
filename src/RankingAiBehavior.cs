/*
 * Ranking-driven AI: card values come from an XML resource and drive buying. The constructor reads
 * each card entry under rankings into a CardRanking keyed by card name, with a base value, an
 * optional minimum and adjustments built by reflection from element names. BuyCardRating returns
 * base plus the sum of the adjustments, which read the AI's counts, the turn, authority and the
 * top-deck flag. TryAcquire, IsTradeUsefulMinAcquire and AcquireShipToTop all rate candidates with
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static class XmlNodeExtensions
{
    /// <summary>
    /// Returns def when the node has no attribute of that name, otherwise the attribute's value.
    /// </summary>
    public static String GetAttr(this System.Xml.XmlNode node, String attr, String def)
    {
        if (node.Attributes[attr] == null)
            return def;
        return node.Attributes[attr].Value;
    }
}

public class RankingAiBehavior : DarwinAiBehavior
{
    protected Dictionary<String, CardRanking> mRankings;
    public RankingAiBehavior()
    {
        mRankings = new Dictionary<string, CardRanking>();
        // This is a virtual call from the constructor, so a subclass override picks the file
        // before that subclass's own constructor body runs.
        String fn = GetRankingXmlFilename();
        UnityEngine.Debug.Log("Loading ranking xml " +fn);

        var xml = AppUtils.LoadTextResource(fn,"xml");
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.LoadXml(xml);
        // Each card needs name and base attributes and an adjustments child; minvalue defaults to
        // 0. A later entry with the same name replaces an earlier one.
        foreach (System.Xml.XmlNode n in doc.SelectNodes("//rankings/card"))
        {
            try
            {
                CardRanking r = new CardRanking()
                {
                    Card = n.Attributes["name"].Value,
                    BaseValue = float.Parse(n.Attributes["base"].Value),
                    MinValue = int.Parse(n.GetAttr("minvalue", "0"))
                };
                foreach (System.Xml.XmlNode adjn in n.SelectSingleNode("adjustments").ChildNodes)
                {
                    // Only elements become adjustments; text and comment nodes between them are
                    // skipped.
                    if (adjn.GetType() == typeof(System.Xml.XmlElement))
                        r.Adjustments.Add(ParseAdjustment(adjn as System.Xml.XmlElement));
                }
                mRankings[r.Card] = r;
            }
            catch (Exception e)
            {
                // Logs which card failed and rethrows, so one bad entry aborts construction.
                UnityEngine.Debug.Log("Error parsing " + n.Attributes["name"].Value + " ex:" + e);
                throw e;
            }
        }
        // Cards missing from the file only log a warning; BuyCardRating rates them 0.
        foreach (String s in CardDefs.Instance.cardDefs.Keys)
        {
            if (!mRankings.ContainsKey(s))
            {
                UnityEngine.Debug.LogWarning(s + " not found in " + fn);
            }
        }
    }

    public virtual String GetRankingXmlFilename()
    {
        return "hard_ai_ranking";
    }

    public bool IsKillMode { get; set; }

    public override System.Collections.IEnumerator StartTurnCoroutine()
    {
        // Recomputed at the start of every turn.
        IsKillMode = ai.CanKillPeek(ai.player, 10, 0, ai.opponent);
        UnityEngine.Debug.Log("IsKillMode=" + IsKillMode);
        yield break;
    }

    private CardRankingAdjustment ParseAdjustment(System.Xml.XmlElement n)
    {
        // Upper-cases the element name's first letter and appends Adjustment: ally becomes
        // AllyAdjustment, totop becomes TotopAdjustment. A null assembly name makes CreateInstance
        // search the executing assembly, and a name with no matching type throws.
        String ty = Char.ToUpper(n.Name[0]) + n.Name.Substring(1) + "Adjustment";
        CardRankingAdjustment adj = System.Activator.CreateInstance(null, ty).Unwrap() as CardRankingAdjustment;
        adj.ParseNode(n);
        return adj;
    }


    private int SortTradeCost(GameCard x, bool explorercheapest)
    {
        if (x.def.name == "Explorer")
            return explorercheapest ? 0 : 100;
        return x.def.tradeCost;
    }

    public float BuyCardRating(GameCard gc)
    {
        CardRanking ranking;
        if (!this.mRankings.TryGetValue(gc.def.name, out ranking))
            return 0;  // not in the ranking file: the constructor warned of it

        float val = ranking.CalcValue(gc, ai);
        UnityEngine.Debug.Log("Ranking AI score for " + gc.def.name + " = " + val);
        return val;
    }

    public List<GameCard> BuildAcquireList(int trade)
    {
        List<GameCard> candidates = AiLib.BuildConsiders(ai.game, 0, trade, true);
        if (candidates.Count == 0)
            return candidates;
        ai.SetupCounts();
        return GameAI.Consider(trade, candidates, BuyCardRating);
    }

    public override GameCard TryAcquire(int trade)
    {
        List<GameCard> sel = BuildAcquireList(trade);
        if (sel.Count > 0)
        {
            // When the next buy goes on top of the deck, sorts by cost descending with Explorer at
            // 0, so the dearest card comes first; otherwise ascending with Explorer at 100, so the
            // cheapest comes first. Either way an Explorer is taken only when nothing else was
            // selected.
            if (ai.game.NextAcquireTopDeck > 0)
            {
                sel.Sort(delegate(GameCard x, GameCard y)
                {
                    return SortTradeCost(y, true).CompareTo(SortTradeCost(x, true));
                });
            }
            else
            {
                sel.Sort(delegate(GameCard x, GameCard y)
                {
                    return SortTradeCost(x, false).CompareTo(SortTradeCost(y, false));
                });
            }
            return sel[0];
        }
        return null;
    }
	/// <summary>
	/// False when the current trade already yields a selection with a card costing min or more;
	/// true only if the extra trade would. Example: min 5, trade 3 and extra 2 test a selection at
	/// 3 and then at 5.
	/// </summary>
	public bool IsTradeUsefulMinAcquire(int min, GamePlayer pl, int extra) {
        List<GameCard> sel = BuildAcquireList(pl.trade);
		if(GameAI.AnyCards(sel, delegate(GameCard gc) {return gc.def.tradeCost >= min; })) {
			return false;
		}
		sel = BuildAcquireList(pl.trade+extra);
		if(GameAI.AnyCards(sel, delegate(GameCard gc) {return gc.def.tradeCost >= min; })) {
			return true;
		}
		return false;
	}

    public override GameCard AcquireShipToTop(GameContext ctx)
    {
        ai.SetupCounts();
        return GameCardConsiderRec.Consider(ctx.card.game.CenterRowCardList, delegate(GameCard c)
                                               {
                                                   // Bases rate -1, below any ship with a non-negative
                                                   // rating.
                                                   if (c.def.cardType == CardType.Base)
                                                       return -1;
                                                   
                                                   return this.BuyCardRating(c);
                                               });
    }
}
public class CardRanking
{
    public IList<CardRankingAdjustment> Adjustments = new List<CardRankingAdjustment>();
    public String Card { get; set; }
    public float BaseValue { get; set; }
    public float MinValue { get; set; }
    /// <summary>
    /// Example: base 10 with adjustments +4 and -3 gives 11; with MinValue 12 the result is -1
    /// instead.
    /// </summary>
    public float CalcValue(GameCard gc, GameAI ai)
    {
        float val = BaseValue;
        foreach (CardRankingAdjustment ad in Adjustments)
        {
            val += ad.CalcAdjustment(gc, ai);
        }
        if (val < MinValue)
            return -1;
        return val;
    }
}



public class CardRankingAdjustment
{
    public float Adjustment { get; set; }
    public virtual void ParseNode(System.Xml.XmlNode node)
    {
        // Every adjustment element needs an adjust attribute.
        Adjustment = float.Parse(node.Attributes["adjust"].Value);
    }

    public virtual float CalcAdjustment(GameCard gc, GameAI ai)
    {
        return 0;
    }
}
class AllyAdjustment : CardRankingAdjustment
{
    public override float CalcAdjustment(GameCard gc, GameAI ai)
    {
        // Faction count times adjust, less half a point per deck card above 16, floored at 0: 3
        // cards at adjust 2 give 6, and a 22-card deck takes off 3, leaving 3.
        float allyadj = ai.GetCount(gc.def.faction) * this.Adjustment;
        float allylimiter = UnityEngine.Mathf.Max(0, (ai.player.TotalDeckCount - 16) * 0.5f);
        return UnityEngine.Mathf.Max(0, allyadj - allylimiter);
    }
}

class CardAdjustment : CardRankingAdjustment
{
    String mName;
    public override void ParseNode(System.Xml.XmlNode node)
    {
        base.ParseNode(node);
        mName = node.Attributes["name"].Value;
    }
    public override float CalcAdjustment(GameCard gc, GameAI ai)
    {
        // Adds adjust once for each count the AI keeps under the name attribute.
        int count = ai.GetCount(mName);
        return count * this.Adjustment;
    }
}

class TotopAdjustment : CardRankingAdjustment
{
    public override float CalcAdjustment(GameCard gc, GameAI ai)
    {
        // Applies adjust only while the next acquisition goes to the top of the deck.
        if (gc.game.NextAcquireTopDeck > 0)
            return Adjustment;
        return 0;
    }
}

class TurnAdjustment : CardRankingAdjustment
{
    int mLessThan;
    public override void ParseNode(System.Xml.XmlNode node)
    {
        base.ParseNode(node);
        mLessThan = int.Parse(node.Attributes["lessthan"].Value);
    }

    public override float CalcAdjustment(GameCard gc, GameAI ai)
    {
        // Inclusive despite the attribute name: lessthan set to 4 still applies on turn 4.
        if (gc.game.Turn <= mLessThan)
        {
            return Adjustment;
        }
        return 0;
    }
}

class AuthAdjustment : CardRankingAdjustment
{
    int mLessThan;
    bool opp;
    public override void ParseNode(System.Xml.XmlNode node)
    {
        base.ParseNode(node);
        mLessThan = int.Parse(node.Attributes["lessthan"].Value);
        // A src of opponent reads the opponent's authority, and any other value reads the AI's
        // own; the bound is inclusive.
        opp = node.Attributes["src"].Value == "opponent";
    }

    public override float CalcAdjustment(GameCard gc, GameAI ai)
    {
        GamePlayer pl = opp ? ai.opponent : ai.player;
        if (pl.authority <= mLessThan)
        {
            return Adjustment;
        }
        return 0;
    }
}
