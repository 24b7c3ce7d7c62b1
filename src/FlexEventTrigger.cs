using UnityEngine;

/// <summary>
/// Turns the pointer's gestures on a card (or a player's panel) into the calls of the top input
/// mode's InputHandler; MouseHandlerScript tells the gestures apart. Off while eventsEnabled is false.
/// </summary>
public class FlexEventTrigger : MouseHandlerScript
{
    public bool eventsEnabled = true;

    private InputHandler Handler
    {
        get { return eventsEnabled && AppUi.Instance != null ? AppUi.Instance.TopInputHandler : null; }
    }

    private CardScript Card
    {
        get { return GetComponent<CardScript>(); }
    }

    // The player of a panel: the board's local or remote player.
    private GamePlayer Player
    {
        get
        {
            PlayerClick pc = GetComponent<PlayerClick>();
            AppUi ui = AppUi.Instance;
            return pc == null ? null : pc == ui.LocalPlayerScript ? ui.LocalPlayer : ui.RemotePlayer;
        }
    }

    public override bool IsDraggable()
    {
        return base.IsDraggable() && Handler != null && Card != null && Card.card != null && Handler.IsDraggable(Card.card);
    }

    public override void OnClick()
    {
        if (Handler == null) return;
        if (Card != null) Handler.CardClicked(Card);
        else if (Player != null) Handler.PlayerClicked(Player);
    }

    public override void OnDoubleClick()
    {
        if (Handler == null) return;
        if (Card != null) { if (Card.card != null) Handler.CardDoubleClicked(Card.card); }
        else if (Player != null) Handler.PlayerDoubleClicked(Player);
    }

    public override void OnEndDrag()
    {
        if (Handler != null && Card != null) Handler.CardDragged(Card, Input.mousePosition - MouseDownPos);
    }

    public override void OnLongPress()
    {
        if (Handler != null && Card != null && Card.card != null && Handler.IsZoomable(Card)) AppUi.Instance.ZoomCard(Card.card);
    }

    public override void OnRightClick()
    {
        if (Handler != null && Card != null && Card.card != null && Handler.IsZoomable(Card) && Handler.CardRightClicked(Card.card)) AppUi.Instance.ZoomCard(Card.card);
    }
}
