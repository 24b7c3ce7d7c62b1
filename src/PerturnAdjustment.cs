/*
 * Scores a card in proportion to the turns past the required after attribute: with turn 7 and
 * after 4 it returns 3 × Adjustment plus flatadjust, and zero up to that turn.
 */
using System.Xml;
using UnityEngine;

class PerturnAdjustment : CardRankingAdjustment
{
	int mAfter = 0;
	float mFlatAdjustment = 0;
	
	public PerturnAdjustment()
	{
	}
	
	public override void ParseNode(XmlNode node)
	{
		base.ParseNode(node);
		mAfter = int.Parse(node.Attributes["after"].Value);
		mFlatAdjustment = float.Parse(node.GetAttr("flatadjust", "0"));
	}
	
	public override float CalcAdjustment(GameCard gc, GameAI ai)
	{
		if (gc.game.Turn > mAfter)
		{
			return (gc.game.Turn - mAfter) * Adjustment + mFlatAdjustment;
		}
		return 0;
	}
}
