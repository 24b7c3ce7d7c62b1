/*
 * Scores a card for the AI by counting the player's own cards of one type (ship or base) whose
 * trade cost lies in an inclusive range, across bases, hand, deck and played cards, then
 * multiplying that count by the inherited Adjustment. ParseNode must run first to set the range
 * and the type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

class CountcardsAdjustment : CardRankingAdjustment
{
	int mMinCost;
	int mMaxCost;
	CardType mCardType;
	
	public CountcardsAdjustment()
	{
	}
	
	public override void ParseNode(XmlNode node)
	{
		base.ParseNode(node);
		// The defaults make the range span every cost from 1 to 9999.
		mMinCost = int.Parse(node.GetAttr("mincost", "1"));
		mMaxCost = int.Parse(node.GetAttr("maxcost", "9999"));
		var t = node.GetAttr("type", "ship");
		switch(t)
		{
			case "ship": mCardType = CardType.Ship; break;
			case "base": mCardType = CardType.Base; break;
			default: throw new Exception("Error parsing " + t);
		}
	}
	
	int CountCards(List<GameCard> cards)
	{
		int ret = 0;
		
		foreach(var x in cards)
		{
			ret += (x.def.tradeCost >= mMinCost && x.def.tradeCost <= mMaxCost && x.def.cardType == mCardType) ? 1 : 0;
		}
		
		return ret;
	}
	
	public override float CalcAdjustment(GameCard gc, GameAI ai)
	{
		return Adjustment * (CountCards(ai.player.bases) + CountCards(ai.player.hand) + CountCards(ai.player.deck) + CountCards(ai.player.played));
	}
}
