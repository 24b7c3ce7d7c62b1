/*
 * Toggles the game log by its alpha: a hidden log is scrolled to the end, made visible and the
 * menu is closed, while a visible one is hidden.
 */
using UnityEngine;

public class GameLogScriptButton : GuiButton {
    
    public GameLogScript targetLog;
    public GameMenu menu;

    protected override void HandleButtonClick() {
        if (targetLog.GuiColor.a == 0) {
            targetLog.ScrollToEnd();
            targetLog.GuiColor = Color.white;
            menu.CloseMenu();
        }
        else {
            targetLog.GuiColor = Color.clear;
        }            
    }
}
