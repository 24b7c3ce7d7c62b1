/*
 * Holds commands that carry one game event to the user interface. Each subclass stores the event
 * data when built and, in TakeAction, passes it to the matching IAppUi method. Description, also
 * returned by ToString, holds the log text. PlayerVarChangedAction also runs the game's registered
 * gain callbacks in its constructor, so building one has effects even if TakeAction never runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ViewAction
{
	public string Description;

	public ViewAction(string description)
	{
		Description = description;
	}

    /// <summary>
    /// Does nothing by default, so a plain ViewAction only carries its description.
    /// </summary>
    public virtual void TakeAction(IAppUi ui)
    {
    }

	public override string ToString()
	{
		return this.Description;
	}
}

public class CardsMovedAction : ViewAction
{
	public CardsMovedAction(List<CardMovedRecord> cards, CardMovedReason reason)
		: base("Move cards")
	{
		this.MoveRecords = cards;
		Reason = reason;
	}

	public CardsMovedAction(CardMovedRecord card, CardMovedReason reason)
		: base("Move cards")
	{
		this.MoveRecords = new List<CardMovedRecord>();
		this.MoveRecords.Add(card);
		Reason = reason;
	}

	public List<CardMovedRecord> MoveRecords { get; set; }

	public CardMovedReason Reason { get; set; }

	public override void TakeAction(IAppUi ui)
	{
        ui.CardsMoved(MoveRecords, Reason);
	}
}

/// <summary>
/// Wraps any delegate; a null delegate throws NullReferenceException only when TakeAction runs.
/// </summary>
public class IAppUiViewAction : ViewAction
{
	private Action<IAppUi> act;
	public IAppUiViewAction(string description, Action<IAppUi> a)
		: base(description)
	{
		act = a;
	}

    public override void TakeAction(IAppUi ui)
    {
        act(ui);
    }
}

public class PlayerVarChangedAction : ViewAction
{
	public PlayerVarChangedAction(GamePlayer player, PlayerVar pv, int newVal, int old, GameContext ctx)
		: base("Player variable changed")
	{
		Player = player;
		CurrentPlayerVar = pv;
		Old = old;
		NewVal = newVal;
		Context = ctx;
		// Cleared first; each case below sets it, or the default case throws.
		Description = String.Empty;
		switch (CurrentPlayerVar)
		{
			case PlayerVar.Trade:
				Description = GetDescription(DeltaString(old, newVal, "Trade"));
				// Callbacks receive the change, not the new total: old 3 and new 1 pass -2.
				if (ctx != null && ctx.game != null)
				{
					foreach(Action<int> act in ctx.game.TradeGainedActions)
					{
						act(newVal - old);
					}
				}
				break;

			case PlayerVar.Combat:
				Description = GetDescription(DeltaString(old, newVal, "Combat"));
				if (ctx != null && ctx.game != null)
				{
					foreach(Action<int> act in ctx.game.CombatGainedActions)
					{
						act(newVal - old);
					}
				}
				break;

			case PlayerVar.Authority:
				// When the player is stealthed, the log shows "?" instead of the new authority
				// total.
				Description = GetDescription(DeltaString(old, newVal, "Authority", Player.stealth));
				if (ctx != null && ctx.game != null)
				{
					foreach(Action<int> act in ctx.game.AuthGainedActions)
					{
						act(newVal - old);
					}
				}
				break;

			case PlayerVar.DiscardAtStart:
				// Old 0 and new 2 give "+2 Discard (Discarding: 2)"; no change or a drop gives
				// fixed text without the player name.
				Description = (newVal > old) ? GetDescription("+" + (newVal - old) + " Discard (Discarding: " + newVal + ")") : "no more cards to discard";
				break;

			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	public GamePlayer Player { get; set; }

	public PlayerVar CurrentPlayerVar { get; set; }

	public int Old { get; set; }

	public int NewVal { get; set; }

	public GameContext Context { get; set; }

	public override void TakeAction(IAppUi ui)
	{
		ui.PlayerVarChanged(Player, CurrentPlayerVar, NewVal, Old, Context);
	}

	/// <summary>
	/// With no context card, the text is only the player name and message. Otherwise it adds an
	/// Ally or Scrap label, then "&gt;" if the player is the current player and "&lt;" if not, then
	/// the card name. The card's original definition is preferred when present.
	/// </summary>
	private string GetDescription(string message)
	{
		if (Context == null || Context.card == null) return (Player.name + " - " + message);

		string ctxtInfo = string.Empty;
		if (Context.source == "ally")
		{
			ctxtInfo = "Ally: ";
		}
		else if (Context.source == "scrap")
		{
			ctxtInfo = "Scrap: ";
		}
		ctxtInfo += Player.name + (Player == Context.game.currentPlayer ? "  >  " : "  <  ");
		return String.Format("{2}{0} {1}", GameLogScript.ColorCardString(Context.card.origDef ?? Context.card.def), message, ctxtInfo);
	}

	/// <summary>
	/// Old 3 and new 5 give "+2 Trade (Trade:5)"; old 5 and new 3 give "-2 Trade (Trade:3)"; equal
	/// values give a "0" delta.
	/// </summary>
	protected string DeltaString(int old, int v, string msg, bool hideV = false)
	{
		if (v > old)
		{
			return "+" + (v - old) + " " + msg + " (" + msg + ":" + ((hideV) ? "?" : v.ToString()) + ")";
		}
		return (v - old) + " " + msg + " (" + msg + ":" + ((hideV) ? "?" : v.ToString()) + ")";
	}
}

public class PlayerTurnChangedAction : ViewAction
{
	public PlayerTurnChangedAction(GamePlayer player)
		: base(string.Format("It is now {0}'s turn {1}", player.name, player.game.Tracker.Turn))
	{
		TurnPlayer = player;
	}

	public GamePlayer TurnPlayer { get; set; }

    public override void TakeAction(IAppUi ui)
    {
       ui.PlayerTurnChanged(TurnPlayer);
    }
}

public class PlayerEffectChangedAction : ViewAction
{
	public PlayerEffectChangedAction(GamePlayer player)
		: base("Player effect changed")
	{
		Player = player;
	}

	public GamePlayer Player { get; set; }

    public override void TakeAction(IAppUi ui)
    {
        ui.PlayerEffectChanged(Player);
    }
}

public class EndGameAction : ViewAction
{
	public EndGameAction(GamePlayer winner, EndGameReason reason)
		: base("Ending game")
	{
		Winner = winner;
		Reason = reason;
		// Replaces the base text, and dereferences winner, so a null winner throws here.
		Description = string.Format("=== {0} has won the game. ===", winner.name);
	}

	public GamePlayer Winner { get; set; }

	public EndGameReason Reason { get; set; }

    public override void TakeAction(IAppUi ui)
    {
        ui.EndGame(Winner, Reason);
    }

}
          

public class ShowMessageAction : ViewAction
{
	public ShowMessageAction(string title, GameContext ctx, GameMessageType msgType)
		: base("ShowMessageAction")
	{
		Title = title;
		Context = ctx;
		this.msgType = msgType;
		Description = title;
	}

	public string Title { get; set; }

	public GameMessageType msgType { get; set; }

	public GameContext Context { get; set; }

	public override void TakeAction(IAppUi ui)
	{
		ui.ShowMessage(Title, Context, msgType);
	}
}
