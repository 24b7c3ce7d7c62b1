/*
 * Defines serializable messages for online play. Each subclass's HandleMessage hands its fields to
 * one GameState call, with cards and players carried as integer ids and resolved against the game
 * on arrival. The base message never merges with others; only a card-moved message for a draw
 * reports that a following draw can be coalesced with it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Scene
{
    public int page;
    public int subpage;
}

[Serializable]
public class StringValuePair
{
    public string Key;
    public object Value;

    public StringValuePair()
    {
    }
    public StringValuePair(string akey, object aval)
    {
        Key = akey;
        Value = aval;
    }
}

[Serializable]
public class NetworkMessage
{
    public virtual void HandleMessage(GameState game) { }

    /// <summary>
    /// Default refuses to merge, so messages stay separate unless a subclass says otherwise.
    /// </summary>
    public virtual bool CanCoalesce(NetworkMessage msg)
    {
        return false;
    }
}

// Rec: All clients - end turn
[Serializable]
public class EndTurnNetworkMessage : NetworkMessage
{
    public override void HandleMessage(GameState game)
    {
        game.RcvEndTurn();
    }
}

// Generic message box handler
[Serializable]
public class ShowTitleNetworkMessage : NetworkMessage
{
    public string title;
    public int ctxCardId;
    public string ctxSrc;
    public override void HandleMessage(GameState game)
    {
        GameContext ctx = null;
        // A negative card id means no context card, and the message is shown with a null context.
        if(ctxCardId >= 0)
        {
            ctx = new GameContext(game.FindCard(ctxCardId), ctxSrc, null);
        }
        game.RcvShowMessage(title, ctx);
    }
}

// Rec: Client 1 - load the game board
[Serializable]
public class ClientReadyNetworkMessage : NetworkMessage
{
    public override void HandleMessage(GameState game)
    {
        Application.LoadLevel("gameboard");
    }
}

// Rec: Client 2 - Set variable in game
[Serializable]
public class SetPlayerVarNetworkMessage : NetworkMessage
{
    public int ctxCardId;
    public string ctxSrc;
    public int playerId;
    public PlayerVar pv;
    public int v;
    public override void HandleMessage(GameState game)
    {
        GameContext ctx = null;
        // Same convention as the title message: a negative id sends no context.
        if (ctxCardId >= 0)
        {
            ctx = new GameContext(game.FindCard(ctxCardId), ctxSrc, null);
        }
        game.RcvSetPlayerVar(playerId, pv, v, ctx);
    }
}

// Rec: Client 1 - Shuffle discard pile
[Serializable]
public class ShuffleDiscardNetworkMessage : NetworkMessage
{
    public int playerId;

    public List<int> order;

    public override void HandleMessage(GameState game)
    {
        game.RcvShuffleDiscard(playerId, order);
    }
}

// Rec: Clients - Start the game
[Serializable]
public class StartGameNetworkMessage : NetworkMessage
{
    public StartGameInfo info;
    
    public override void HandleMessage(GameState game)
    {
        game.StartGame(info);
    }
}

// Rec: Client 1 - Discard a player initial cards. Give them new initial cards (redraw).
[Serializable]
public class DiscardPlayerCardsNetworkMessage : NetworkMessage
{
    public int playerId;

    public int redraw;

    public override void HandleMessage(GameState game)
    {
        game.RcvDiscardPlayerCards(playerId, redraw);
    }
}

// Rec: Client 1 - Card Created Event
[Serializable]
public class CardCreatedNetworkMessage : NetworkMessage
{
    public int ownerId;
    public int cardId;
    public string cardName;

    public CardLoc loc;

    public override void HandleMessage(GameState game)
    {
        // This message is handled by the StartGameNetworkMessage
        if (loc == CardLoc.ExplorerRow)
        {
            List<GameCard> loclist = game.explorerRow;
            GameCard gc = game.CreateCard(ownerId < 0 ? null : game.players[ownerId], cardId, loclist, cardName, loc);
            game.Ui.CardCreated(gc);
        }
    }
}

// Rec: Client 2 - Card Move Event
[Serializable]
public class CardMovedNetworkMessage : NetworkMessage
{
    public int cardId;
    public CardMovedReason reason;
    public CardLoc prevLoc;
    public int prevIdx;
    
    public override void HandleMessage(GameState game)
    {
        game.ReceiveCardMoved(cardId, reason, prevLoc, prevIdx);
    }

    public override string ToString()
    {
        return string.Format("[CardMovedNetworkMessage cardid:{0} reason:{1} prevloc:{2} previdx:{3}]", cardId, reason, prevLoc, prevIdx);
    }

    public override bool CanCoalesce(NetworkMessage msg)
    {
        // True only when both messages are draws, so two draw moves in a row merge, but a draw
        // followed by a discard move does not.
        if (reason == CardMovedReason.Draw && msg is CardMovedNetworkMessage)
        {
            // Coalesce multiple successive draw commands
            CardMovedNetworkMessage cmm = msg as CardMovedNetworkMessage;
            return cmm.reason == CardMovedReason.Draw;
        }
        return false;
    }
}
