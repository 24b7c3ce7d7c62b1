/*
 * Defines player effects with default behavior, plus snapshots of players and their cards used to
 * set up a game. StartGamePlayerInfo copies a GamePlayer's stats and each card zone into
 * StartGameCardInfo lists. FillGameCard turns such a list back into cards through
 * GameState.CreateCard and reapplies any added factions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;



public abstract class GamePlayerEffect {
	 /// <summary>
	 /// The defaults do nothing, and Execute reports true.
	 /// </summary>
	 public virtual bool Execute(AppUi ui) { return true; }
    
	 public virtual void AI_Process(GameState game) {
	 }
}

public class StartTurnEffect : GamePlayerEffect {
    
    public override bool Execute(AppUi ui) {
		return true;
    }

}

// for starting game
public class StartGameCardInfo {
	public int CardId;
	public string CardName;
	public bool ActionActivated;
	public bool AllyActivated;
	public bool AllyAvailable;
	public string Effect;
	public string[] addFactions;

	public StartGameCardInfo() {
	}
	public StartGameCardInfo(GameCard gc) {
		CardId = gc.CardId;
		CardName = gc.def.name;
		// addFactions stays null when the card has none, which is why FillGameCard checks it for
		// null.
		if (gc.addFactions.Count > 0) {
			addFactions = gc.addFactions.Select(x => x.ToString()).ToArray();
		}

		// A card that has an origDef is marked with a fixed effect name.
		if (gc.origDef != null) {
			this.Effect = "stealthneedle";
		}
	
	}

	public static void FillCardInfo(List<StartGameCardInfo> dest, List<GameCard> src) {
		foreach (var card in src) {
			dest.Add(new StartGameCardInfo(card));
		}
	}

	public static void FillGameCard(GameState game, GamePlayer owner, List<GameCard> dest, List<StartGameCardInfo> src, CardLoc loc) {
		foreach (var card in src) {
			// Each card is created into dest at loc from its saved id and name, and factions saved
			// as strings are parsed back.
			var gc = game.CreateCard(owner, card.CardId, dest, card.CardName, loc);
			if (card.addFactions != null) {
				foreach (var fac in card.addFactions) {
					gc.addFactions.Add(StarRealmsFaction.Parse(fac));
				}
			}
		}
	}

}

public class StartGamePlayerInfo {
	public List<StartGameCardInfo> Deck = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Hand = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Bases = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Discard = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Played = new List<StartGameCardInfo>();

	public List<GamePlayerEffect> gameEffects = new List<GamePlayerEffect>();
	public string Name;
	public int Authority;
	public int Trade;
	public int Combat;

	public int DiscardAtStart;
	public string aiType;
	public string Avatar;

	public StartGamePlayerInfo() {
	}

	public StartGamePlayerInfo(GamePlayer gp) {
		Name = gp.name;
		Authority = gp.authority;
		Trade = gp.trade;
		Combat = gp.combat;
		DiscardAtStart = gp.discardAtStart;
		Avatar = gp.avatar;
		StartGameCardInfo.FillCardInfo(Deck, gp.deck);
		StartGameCardInfo.FillCardInfo(Hand, gp.hand);
		StartGameCardInfo.FillCardInfo(Bases, gp.mPermanents);
		StartGameCardInfo.FillCardInfo(Discard, gp.discard);
		StartGameCardInfo.FillCardInfo(Played, gp.played);
		// The effect objects themselves are added, so the snapshot shares them with the player
		// rather than cloning them.
		foreach(var effect in gp.effects) {
			gameEffects.Add(effect);
		}
	}
	
}
