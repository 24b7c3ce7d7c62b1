/*
 * Defines the defaults every input handler inherits: each hook declines the action, draws nothing
 * or does nothing. Subclasses such as StandardInputHandler override only the hooks they need.
 */
using UnityEngine;

public class InputHandler
{
    // Is a card draggable
    public virtual bool IsDraggable(GameCard gc)
    {
        return false;
    }
    
    // Show '>>' play all cards button
    public virtual bool HasPlayAll()
    {
        return false;
    }

    // Show '>>' next game button
    public virtual bool HasNextGame()
    {
        return false;
    }
    
    public virtual bool AllowOnlineUpdate()
    {
        return false;
    }
    
    // Is a card zoomable
    public virtual bool IsZoomable(CardScript cs)
    {
        // A script with no card is never zoomable; while zoomed every other card is, otherwise
        // deck and discard cards, the remote player's hand and hidden cards are not.
        GameCard gc = cs.card;
        if(gc == null)
            return false;
        if(cs.ui.IsZoomed)
            return true;
        if(gc.loc == CardLoc.Deck)
            return false;
        if(gc.loc == CardLoc.Discard)
            return false;
        if(gc.loc == CardLoc.Hand && gc.owner == gc.game.remotePlayer)
            return false;
        return !cs.Hidden;
    }

    public virtual bool CardClicked(CardScript cs)
    {
        return false;
    }

    public virtual bool CardRightClicked(GameCard gc)
    {
        return false;
    }

    public virtual bool CardDragged(CardScript cs, Vector2 mouseDiff)
    {
        return false;
    }

    public virtual bool CardDoubleClicked(GameCard gc)
    {
        return false;
    }

    public virtual void PlayerClicked(GamePlayer pl)
    {
    }

    public virtual void PlayerDoubleClicked(GamePlayer pl)
    {
    }


    // UI for just this input handler
    public virtual void OnGui()
    {
    }

    // UI for all input handlers
    public virtual void OnMainGui()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnPush()
    {
    }

    public virtual void OnPop()
    {
    }

    public virtual void OnResume()
    {
    }

    public virtual void OnSuspend()
    {
    }
        
    /// <summary>
    /// Default tint is none; subclasses return Selectable, Selected and similar styles to mark
    /// cards.
    /// </summary>
    public virtual CardTintStyle CardTint(CardScript cs)
    {
        return CardTintStyle.None;
    }

    public virtual bool ZoomTint(CardScript cs)
    {
        // Card tint on zoom card.
        return false;
    }
}
