/*
 * Base for card input handlers: stores the UI and consumes right-clicks.
 */
using UnityEngine;

public class CardInputHandler : InputHandler
{
    protected AppUi ui;

    public CardInputHandler(AppUi aui)
    {
        ui = aui;
    }

    public override bool CardRightClicked(GameCard gc)
    {
        return true;
    }
}
