// File: NetworkManager.cs
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
/// <summary>
/// The entry point to sending messages, regardless of the network mode
/// </summary>
public class NetworkManager {
	/// <summary>
	/// When true, SendRpcMsg logs the type of each queued message.
	/// </summary>
	public bool DebugNetworkMessages=false;

	/// <summary>
	/// Created lazily by Instance on first access.
	/// </summary>
	static NetworkManager GlobalInstance=null;
	public NetworkManagerMode Mode;
	public INetworkInterface Interface { get; set; }
	public GameState Game=null;
	public string LocalPlayerName;
	public string RemotePlayerName;
	public string StatusMessage;
	/// <summary>
	/// Outgoing messages build up here until SendEndTurn clears them. In online non-replay mode the
	/// queue is first handed to OnlineInfoManager.
	/// </summary>
	public List<NetworkMessage> MessageQueue=new List<NetworkMessage>();

	public NetworkManager() {
		Interface=new NullInterface();
	}

	/// <summary>
	/// Extra message types given to the deserializer, so that ReceiveGameMsg can read any of these
	/// subclasses as a NetworkMessage.
	/// </summary>
	static Type[] addTypes=new[] {
			typeof(CardCreatedNetworkMessage),
			typeof(CardMovedNetworkMessage),
			typeof(ClientReadyNetworkMessage),
			typeof(DiscardPlayerCardsNetworkMessage),
			typeof(EndTurnNetworkMessage),
			typeof(SetPlayerVarNetworkMessage),
			typeof(ShowTitleNetworkMessage),
			typeof(ShuffleDiscardNetworkMessage),
			typeof(StartGameNetworkMessage)};

	/// <summary>
	/// While set, SendRpcMsg drops every message, so replayed messages are not queued again, and
	/// the online EndTurn upload is skipped.
	/// </summary>
	public bool ReplayMode {
		get { return mReplayMode; }
		set { Debug.Log("NetworkManager.ReplyMode="+value);mReplayMode=value; }
	}

	bool mReplayMode=false;
	public static NetworkManager Instance {
		get {
			if(GlobalInstance==null)
				GlobalInstance=new NetworkManager();
			return GlobalInstance;
		}
	}



	public void SendStartGame(StartGameInfo info)
	{
		if(Mode==NetworkManagerMode.Online)  {
			// in online mode, a new StartGameInfo is sent after each turn
		} else {
			SendRpcMsg(new StartGameNetworkMessage() { info=info });
		}
	}
	public void SendClientReady()
	{
		SendRpcMsg(new ClientReadyNetworkMessage())  ;
	}
	/// <summary>
	/// The message records the card id, the reason, and the location and index the card left.
	/// </summary>
	public void SendCardMoved(GameCard c,CardMovedReason reason,CardLoc prevloc,int previdx,GameContext ctx)
	{
		SendRpcMsg(new CardMovedNetworkMessage () {
			cardId=c.CardId,reason=reason,prevLoc=prevloc,prevIdx=previdx
		})  ;
	}
	/// <summary>
	/// Only logs; nothing is queued.
	/// </summary>
	public void SendSetCardDamage(GameCard c,int newdmg)
	{
		Debug.Log("SendSetCardDamage: "+c.def.name+"("+c.CardId+") "+newdmg);
	}
	/// <summary>
	/// Carries the player's current deck order as card ids, front to back.
	/// </summary>
	public void SendShuffleDiscard(GamePlayer pl)
	{
		List<int> order=new List<int>();
		foreach(GameCard c in pl.deck) {
			order.Add(c.CardId);
		}
		SendRpcMsg(new ShuffleDiscardNetworkMessage() {
			playerId=pl.PlayerId,order=order
		});
	}
	/// <summary>
	/// Without a context, the card id is -1 and the source is empty; SendShowMessage does the same.
	/// </summary>
	public void SendSetPlayerVar(GamePlayer pl,PlayerVar pv,int v,GameContext ctx)
	{
		int ctxCardId=-1;
		string ctxSrc=string.Empty;
		if(ctx!=null) {
			ctxCardId=ctx.card.CardId;
			ctxSrc=ctx.source;
		}
		SendRpcMsg(new SetPlayerVarNetworkMessage() {
			playerId=pl.PlayerId,pv=pv,v=v,ctxCardId=ctxCardId,ctxSrc=ctxSrc
		});
	}
	public void SendShowMessage(string msg,GameContext ctx)
	{
		int ctxCardId=-1;
		string ctxSrc=string.Empty;
		if(ctx!=null) {
			ctxCardId=ctx.card.CardId;
			ctxSrc=ctx.source;
		}
		SendRpcMsg(new ShowTitleNetworkMessage() {
			title=msg,ctxCardId=ctxCardId,ctxSrc=ctxSrc
		});
	}
	/// <summary>
	/// The end-turn message is queued before the upload, so it is part of what is handed over. The
	/// queue is then cleared in every mode.
	/// </summary>
	public void SendEndTurn()
	{
		SendRpcMsg(new EndTurnNetworkMessage());
		if(Mode==NetworkManagerMode.Online && !ReplayMode) {
			OnlineInfoManager.Instance.EndTurn(Game.OnlineGameId,Game.StartTurnState,MessageQueue,Game);
		}
		MessageQueue.Clear();
	}
	/// <summary>
	/// Unlike SendEndTurn, no end message is queued and the queue is not cleared.
	/// </summary>
	public void SendEndGame()
	{
		if(Mode==NetworkManagerMode.Online && !ReplayMode) {
			OnlineInfoManager.Instance.EndTurn(Game.OnlineGameId,Game.StartTurnState,MessageQueue,Game);
		}
	}
	public void SendDiscardPlayerCards(GamePlayer pl,int redraw)
	{
		SendRpcMsg(new DiscardPlayerCardsNetworkMessage() {
			playerId=pl.PlayerId,redraw=redraw
		});
	}
	public void SendCardCreated(GameCard gc)
	{
		int ownerId=gc.owner==null?-1:gc.owner.PlayerId;
		SendRpcMsg(new CardCreatedNetworkMessage() {
			cardId=gc.CardId,
			cardName=gc.def.name,
			ownerId=ownerId,
			loc=gc.loc
		});
	}

	/// <summary>
	/// Deserializes using addTypes and lets the resulting message apply itself to Game.
	/// </summary>
	public void ReceiveGameMsg(string msgxml)
	{
		Debug.Log ("Received "+msgxml);
		NetworkMessage msg=MyDeserializer.DeserializeObject<NetworkMessage>(msgxml,addTypes);
		msg.HandleMessage(Game);
	}
	/// <summary>
	/// The bytes are decoded as UTF-8 text.
	/// </summary>
	void ReceiveRpcMsg(byte[] msgbytes)
	{
		string msgbytestr=Encoding.UTF8.GetString(msgbytes);
		ReceiveGameMsg(msgbytestr);
	}
	public void SendRpcMsg(NetworkMessage msg)
	{
		if(ReplayMode)
			return;
		if(DebugNetworkMessages) {
			Debug.Log("Sending "+msg.GetType().FullName+" on "+Interface);
		}
		MessageQueue.Add(msg);
	}
	/// <summary>
	/// A NullInterface replaces the old interface, so later Send and Disconnect calls do nothing.
	/// </summary>
	public void Disconnect()
	{
		Interface.Disconnect();
		Interface=new NullInterface();
	}
}

public class NullInterface:INetworkInterface {
	public void Send (string xml)
	{
	}
	public void Disconnect ()
	{
	}
}
