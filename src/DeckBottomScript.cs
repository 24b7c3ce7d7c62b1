/*
 * A click on the bottom of the deck zooms the remote player's deck.
 */
using UnityEngine;

public class DeckBottomScript : MonoBehaviour {
    public AppUi ui;
    void OnMouseDown() {
        Debug.Log("Deck Bottom Click!");
        ui.ZoomDeck(ui.game.remotePlayer);
    }
}
