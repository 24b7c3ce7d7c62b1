/*
 * The input mode while the card menu is open. Only menu cards can be zoomed, clicks are passed to
 * CardClicked, and a cancellable menu shows a Cancel button that closes it and pops this handler.
 */
using UnityEngine;

public class PromptCardChoiceInputHandler : InputHandler {
    AppUi ui;
    bool mCancellable;

    public PromptCardChoiceInputHandler(AppUi aui, object data, PromptCallback callback,bool cancellable) {
        ui = aui;
        mCancellable = cancellable;
    }

    public override bool IsZoomable(CardScript cs) {
        return ui.cardMenuSystem.IsSelectableGameObject(cs.gameObject);
    }    
    public override bool CardClicked(CardScript cs) {
        return ui.cardMenuSystem.CardClicked(cs);
    }
    public override void OnGui() {
        Rect r = GuiSetup.CenterRect(200, 75);
        r.y = 625;
        if (mCancellable) {
	        if (GUI.Button(r, "Cancel")) {
	            ui.cardMenuSystem.HideMenu();
	            ui.PopInputHandler();
	        }
        }
    }
    public override void OnPush() {
    }
    public override void OnPop() {
    }
}
