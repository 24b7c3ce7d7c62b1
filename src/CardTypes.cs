/*
 * Card abilities for the CardAbility framework. An ability either acts at once in Process(ctx), or
 * returns a SelectCardPreInput whose filter says which cards may be picked and then receives the
 * picks in Process(ctx, inputs). AI_Process is the computer player's path: ctx.ai chooses the
 * cards directly instead of going through selection. Game changes go through the card's GameState
 * (DrawCard, DiscardCard, AcquireCard, SetTrade and so on). MinBasesAbility wraps another ability
 * and forwards to it, and the trigger ability reacts to cards being played rather than being
 * processed.
 */
using System.Collections.Generic;
public class NullAbility:CardAbility {
	/// <summary>
	/// The single shared instance; IsNull reports it as the empty ability and IsSimple says it
	/// needs no input.
	/// </summary>
	public static NullAbility Instance=new NullAbility();
	public override bool IsNull () { return true; }
	public override bool IsSimple ()
	{
		return true;
	}
}

public class MinBasesAbility:CardAbility {
	int mValue;
	CardAbility mAction;
	public MinBasesAbility(int v,CardAbility action)
	{
		mValue=v;
		mAction=action;
	}
	/// <summary>
	/// The wrapped action runs only when the owner's base count is at least mValue: with mValue 2,
	/// one base does nothing and two bases run it.
	/// </summary>
	public override void Process (GameContext ctx)
	{
		GameCard card=ctx.card;
		if(card.owner.bases.Count>=mValue) {
			mAction.Process(ctx);
		}
	}
	public override string GetDescription ()
	{
		return mAction.GetDescription()+" if you have more than "+mValue+" bases";
	}
	/// <summary>
	/// Simplicity is taken from the wrapped action, since this wrapper asks for no input of its
	/// own.
	/// </summary>
	public override bool IsSimple ()
	{
		return mAction.IsSimple();
	}
}

public class NextAcquireTopDeckAbility:CardAbility {
	public override void Process (GameContext ctx)
	{
		ctx.card.game.ShowMessage("Next Ship To Top", ctx);
		ctx.card.game.SetNextAcquireTopDeck();
	}
	public override string GetDescription ()
	{
		return "Put the next ship you acquire on top of your deck";
	}
	/// <summary>
	/// The AI path is the same as the player path because no choice is involved.
	/// </summary>
	public override void AI_Process (GameContext ctx)
	{
		Process(ctx);
	}
	public override bool IsSimple ()
	{
		return true;
	}
}

public class DrawAndDiscardAbility:CardAbility {
	int mValue;
	bool mScrap;
	public DrawAndDiscardAbility(int v,bool scrap)
	{
		mValue=v;
		mScrap=scrap;
	}
	/// <summary>
	/// Draws happen at once, one message per card, and then a single DiscardCardGameEffect with the
	/// same count is pushed, leaving the choice of cards to that effect. With mValue 2 and mScrap
	/// true, this gives two draws and then an effect asking to scrap two.
	/// </summary>
	public override void Process (GameContext ctx)
	{
		GameCard card=ctx.card;
		for(int i=0;i<mValue;i++) {
			card.game.ShowMessage("Draw Card",ctx);
			card.game.DrawCard(card.owner);
		}
		card.game.PushEffect(card.owner,
		                     new DiscardCardGameEffect {
								Value=mValue,ScrapCard=mScrap
							});
	}
	public override string GetDescription ()
	{
		return "Draw a card, then "+(mScrap?"scrap":"discard")+" a card";
	}
	/// <summary>
	/// False because the discard choice is made through the pushed effect.
	/// </summary>
	public override bool IsSimple ()
	{
		return false;
	}
	public override void AI_Process (GameContext ctx)
	{
		// The AI path picks the cards itself instead of pushing an effect: mValue draws, then as
		// many discards (scraps with mScrap). Nothing is removed when no card is chosen.
		GameCard card=ctx.card;
		for(int i=0;i<mValue;i++) {
			card.game.ShowMessage("Draw Card",ctx);
			card.game.DrawCard(card.owner);
		}
		for(int i=0;i<mValue;i++) {
			GameCard sc=mScrap?ctx.ai.ChooseScrapFromHand(ctx):ctx.ai.ChooseDiscardFromHand();
			if(sc!=null) {
				UnityEngine.Debug.Log("AI DrawAndDiscardAbility: "+(mScrap?"Scrapping ":"Discarding ")+sc);
				card.game.ShowMessage((mScrap?"Scrapping ":"Discarding ")+sc.def.name,ctx);
				if(mScrap)
					card.game.ScrapCard(sc);
				else
					card.game.DiscardCard(sc);
			}
		}
	}
}

public class AcquireShipToTopAbility:CardAbility {
	public override string GetDescription ()
	{
		return "Acquire ship and put it on top of your deck";
	}
	/// <summary>
	/// The current player's trade is first raised by the target's trade cost, then the top-deck
	/// flag is set, then AcquireCard runs. For example, a cost-4 ship with trade at 2 sets trade to
	/// 6 before acquiring. The input path in Process uses the same order.
	/// </summary>
	public override void AI_Process (GameContext ctx)
	{
		GameCard tgt=ctx.ai.AcquireShipToTop(ctx);
		if(tgt!=null) {
			tgt.game.SetTrade(tgt.game.currentPlayer, tgt.game.currentPlayer.trade+tgt.def.tradeCost, null);
			tgt.game.SetNextAcquireTopDeck();
			tgt.game.AcquireCard(tgt);
		}
	}
	public override CardAbilityPreInput GetPreInputs (GameContext ctx)
	{
		// Valid targets are unowned ships in the center or explorer row, other than this card; one
		// pick.
		return new SelectCardPreInput(this,"Acquire ship to your deck top.",1,delegate(GameCard gc) {
            return gc!=ctx.card && gc.owner==null&&(gc.loc==CardLoc.CenterRow||gc.loc==CardLoc.ExplorerRow)
                && gc.def.cardType==CardType.Ship;
        });
	}
	public override void Process (GameContext ctx, CardAbilityInput[] inputs)
	{
		// An empty input array leaves the game unchanged; only the first pick is used.
		if(inputs.Length>0) {
			GameState game=ctx.card.game;
			GameCard gc=inputs[0].SelectedCard;
			game.SetTrade(gc.game.currentPlayer, gc.game.currentPlayer.trade+gc.def.tradeCost, null);
			game.SetNextAcquireTopDeck();
			game.AcquireCard(gc);
		}
	}

}

public class DiscardHandAndRedrawAbility:CardAbility {
	int mCount;
	public DiscardHandAndRedrawAbility(string atitle,int count)
	{
		mCount=count;
	}
	public override string GetDescription ()
	{
		return "Discard and Redraw 0-"+mCount+" cards";
	}
	/// <summary>
	/// Asks the AI for a card to recycle, passing count. When it gets one, the card is discarded
	/// and true is returned so the caller can count it.
	/// </summary>
	bool AI_TryDiscard(GameContext ctx,int count)
	{
		GameCard gc=ctx.ai.TryRecycleCard(ctx,count);
		if(gc!=null) {
			ctx.card.game.ShowMessage("Recycling "+gc.def.name,ctx);
			ctx.card.game.DiscardCard(gc);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Both attempts run whatever the first one returns, first with 2 and then with 1. The current
	/// player then draws as many cards as were discarded, so one hit gives one draw.
	/// </summary>
	public override void AI_Process (GameContext ctx)
	{
		int cnt=0;
		if(AI_TryDiscard(ctx,2)) {
			cnt++;
		}
		if(AI_TryDiscard(ctx,1)) {
			cnt++;
		}
		for(int i=0;i<cnt;i++) {
			ctx.card.game.DrawCard(ctx.card.game.currentPlayer);
		}
	}
	public override CardAbilityPreInput GetPreInputs (GameContext ctx)
	{
		// Only cards in the current player's hand, other than this card, up to mCount picks.
		return new SelectCardPreInput(this,"Discard and Redraw up to two cards.",mCount,delegate(GameCard gc) {
            return gc!=ctx.card && gc.owner==gc.game.currentPlayer
                && gc.loc==CardLoc.Hand;
        });
	}
	/// <summary>
	/// Every pick is discarded before any draw, and then the owner draws one card per input; zero
	/// inputs does nothing.
	/// </summary>
	public override void Process (GameContext ctx, CardAbilityInput[] inputs)
	{
		GameState game=ctx.card.game;
		foreach(CardAbilityInput inp in inputs) {
			game.ShowMessage("Recycling "+inp.SelectedCard.def.name,ctx);
			game.DiscardCard( inp.SelectedCard );
		}
		for(int i=0;i<inputs.Length;i++) {
			game.DrawCard( ctx.card.owner );
		}
	}
}

public class AddCombatPerShipTriggerAbility:TriggerAbility {
	/// <summary>
	/// Called per played card; for ships only, it adds 1 combat to that card's owner, with a
	/// context naming this trigger and the played card.
	/// </summary>
	public override void CardPlayed (GameCard gc)
	{
		if(gc.def.cardType==CardType.Ship) {
			GameContext ctx=new GameContext();
			ctx.ability=this;ctx.card=gc;
			gc.game.SetCombat(gc.owner, gc.owner.combat+1,ctx);
		}
	}
}

public class StealthNeedleAbility:CardAbility {
	public override void Process (GameContext ctx)
	{
	}

	public override void AI_Process (GameContext ctx)
	{
		List<GameCard> tgts=ctx.card.game.currentPlayer.played;
		// Candidates are the current player's played cards rated by RateCopyTarget: trade cost, with
		// other Stealth Needles rated -1. Nothing happens when no card is returned.
		GameCard c=GameCardConsiderRec.Consider(tgts,RateCopyTarget);
		if(c==null)
			return;
		ctx.card.game.CopyCard_StealthNeedle(ctx.card,c,ctx);
		// CopyCard_StealthNeedle has already run the copy's play abilities, so this finds none unused.
		ctx.card.game.ForcePlayCard(ctx.card,null);
	}

	public override CardAbilityPreInput GetPreInputs (GameContext ctx)
	{
		// Targets are the current player's played ships, other than this card.
		return new SelectCardPreInput(this,"Select Card to Copy",1,delegate(GameCard gc) {
			return gc!=ctx.card && gc.loc==CardLoc.Played && gc.owner==gc.game.currentPlayer
				&& gc.def.cardType==CardType.Ship;
		}) { SelectFromHand=true };
	}
	/// <summary>
	/// Only the first pick is copied; an empty input array leaves the card as it is.
	/// </summary>
	public override void Process (GameContext ctx, CardAbilityInput[] inputs)
	{
		if(inputs.Length>0) {
			GameCard stealth=ctx.card, copy=inputs[0].SelectedCard;
			stealth.game.CopyCard_StealthNeedle(stealth, copy, ctx);
		}
	}

	/// <summary>
	/// A higher trade cost rates higher; a Stealth Needle gets -1, which ranks below any card whose
	/// cost is zero or more.
	/// </summary>
	static float RateCopyTarget(GameCard gc) {
		if(gc.def.name=="Stealth Needle")
			return -1f;
		return gc.def.tradeCost;
	}
}
