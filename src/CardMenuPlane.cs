/*
 * A click on the cancel plane closes the card menu.
 */
using UnityEngine;

public class CardMenuPlane : MonoBehaviour {
    public AppUi ui;

    void OnMouseDown() {
        ui.cardMenuSystem.HideMenu();
        ui.PopInputHandler();
    }
}
