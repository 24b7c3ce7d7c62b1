/*
 * Scores a card by scanning the center row, adding Adjustment once per card costing at least
 * mincost and once more per card costing at most maxcost. It returns zero from turn beforeturn
 * onward when that value is positive.
 */
using System.Xml;
using UnityEngine;

class PertraderowAdjustment : CardRankingAdjustment
{
	int mMinCost;
	int mMaxCost;
	int mBeforeTurn;
	
	public PertraderowAdjustment()
	{
	}
	
	public override void ParseNode(XmlNode node)
	{
		base.ParseNode(node);
		mMinCost = int.Parse(node.GetAttr("mincost", "9999"));
		mMaxCost = int.Parse(node.GetAttr("maxcost", "-1"));
		mBeforeTurn = int.Parse(node.GetAttr("beforeturn", "-1"));
	}
	
	public override float CalcAdjustment(GameCard gc, GameAI ai)
	{
		if (mBeforeTurn > 0 && gc.game.Turn >= mBeforeTurn)
		{
			return 0;
		}
		 
		float ret = 0;
		
		foreach(var others in gc.game.CenterRowCardList)
		{
			if (others.def.tradeCost >= mMinCost)
			{
				ret += Adjustment;
			}
			if (others.def.tradeCost <= mMaxCost)
			{
				ret += Adjustment;
			}
		}
		
		return ret;
	}
}
