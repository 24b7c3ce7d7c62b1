/*
 * Saved game records. GameDat holds a starting state, the network messages that followed and a
 * final state. StartGameInfo is a snapshot of a GameState built from its decks, rows and both
 * players. Both classes use MySerializer and MyDeserializer for text, and both Deserialize methods
 * run SanityCheck before returning, so a record with a card id repeated across lists throws
 * instead of loading. The StartGameInfo constructor checks itself the same way after copying.
 */
using System;
using System.Collections.Generic;

public class GameDat {
	public StartGameInfo start;
	public List<NetworkMessage> messages;
	public StartGameInfo end;

	public GameDat() {
	}
	public GameDat(StartGameInfo astart,List<NetworkMessage> amessages,StartGameInfo aend)
	{
		start=astart;
		messages=amessages;
		end=aend;
	}
	public static GameDat Deserialize(string txt)
	{
		GameDat dat=MyDeserializer.DeserializeObject<GameDat>(txt);
		dat.SanityCheck();
		return dat;
	}
	public string Serialize()
	{
		return MySerializer.SerializeObject(this);
	}
	/// <summary>
	/// Either state may be null, for example a record without an end state, and is then skipped.
	/// </summary>
	public void SanityCheck()
	{
		if(start!=null)
			start.SanityCheck();
		if(end!=null)
			end.SanityCheck();
	}
}

public class StartGameInfo {
	public int NextAcquireTopDeck;
	public int CurrentPlayerIndex;
	public int CurrentTurn;
	public string Campaign;
	public string Level;
	public List<StartGameCardInfo> MainDeck=new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Explorers=new List<StartGameCardInfo>();
	public List<StartGameCardInfo> CenterRow=new List<StartGameCardInfo>();
	/// <summary>
	/// Two slots, filled by the GameState constructor from players[0] and players[1].
	/// </summary>
	public StartGamePlayerInfo[] Players=new StartGamePlayerInfo[2];
	public int OnlineGameId=-1;

	public StartGameInfo() {
	}
	public StartGameInfo(GameState game)
	{
		CurrentTurn=game.Turn;
		StartGameCardInfo.FillCardInfo(MainDeck,game.mainDeck);
		StartGameCardInfo.FillCardInfo(Explorers,game.explorerRow);
		foreach(GameCard gc in game.CenterRowCardList) {
			CenterRow.Add(new StartGameCardInfo(gc));
		}
		Players[0]=new StartGamePlayerInfo(game.players[0]);
		Players[1]=new StartGamePlayerInfo(game.players[1]);
		NextAcquireTopDeck=game.NextAcquireTopDeck;
		// Any current player other than players[0] is stored as index 1.
		CurrentPlayerIndex=game.currentPlayer==game.players[0]?0:1;
		// The campaign is stored by its runtime class name, not as an object.
		Campaign=game.Campaign.GetType().Name;
		Level=game.LevelStr;
		OnlineGameId=game.OnlineGameId;
		SanityCheck();
	}
	public static StartGameInfo Deserialize(string txt)
	{
		StartGameInfo info=MyDeserializer.DeserializeObject<StartGameInfo>(txt);
		info.SanityCheck();
		return info;
	}
	/// <summary>
	/// The id set is shared across all lists, so an id already seen in any earlier list throws: for
	/// example, id 7 in MainDeck and again in a player's Hand.
	/// </summary>
	void CheckCardIds(HashSet<int> ids,List<StartGameCardInfo> cards)
	{
		foreach(StartGameCardInfo ci in cards) {
			if(ids.Contains(ci.CardId))
				throw new Exception("Inconsistent GameState: "+ci.CardId+" already exists");
			ids.Add(ci.CardId);
		}
	}
	/// <summary>
	/// CenterRow is not among the checked lists. The order is main deck, explorers, then each
	/// player's hand, played, bases, discard and deck.
	/// </summary>
	public void SanityCheck()
	{
		HashSet<int> ids=new HashSet<int>();
		CheckCardIds(ids,MainDeck);
		CheckCardIds(ids,Explorers);
		for(int i=0;i<2;i++) {
			StartGamePlayerInfo pl=Players[i];
			CheckCardIds(ids,pl.Hand);
			CheckCardIds(ids,pl.Played);
			CheckCardIds(ids,pl.Bases);
			CheckCardIds(ids,pl.Discard);
			CheckCardIds(ids,pl.Deck);
		}
	}
}
