/*
 * A backdrop plane that lays cards out in a grid for viewing and returns them afterwards. Zooming
 * saves each card's DestLoc and tweens the cards into rows of NumCols. Scrolling shifts the whole
 * grid, and Unzoom tweens each card back to its saved place. In modal mode the cards are destroyed
 * once they are back. All moves are queued between BeginAnim and CommitAnim.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiscardPlane : MonoBehaviour {

    public AppUi Ui;
    SaveTransform mZoomDiscard0;
    List<SaveTransform> mOldLocs;
    List<GameCard> mZoomCards;
    public ButtonScript UpScroller;
	public ButtonScript DownScroller;

    int mScrollPos;
    public static int NumRows = 2; 
    public static int NumCols = 5;
    public float xSpace=0.5f;
    public float ySpace=1.5f;
    public GuiLabel Label;

    public bool ModalMode;

	void Start() {
        mZoomDiscard0 = SaveTransform.SaveLoc(Ui, "ZoomDiscard0");
        UpScroller.Visible = false;
        DownScroller.Visible = false;
		Visible = false;
        Label.text = string.Empty;
    }
    void ShowScrollers() {
        UpScroller.Visible = (mScrollPos > 0);
        // totalRows is the index of the last row. With 12 cards it is 11/5 = 2, so at scroll 0 the
        // down button shows (2 >= 2) and at scroll 1 it hides. With no cards it is -1/5 = 0 in C#,
        // so the button hides.
        int totalRows = (mZoomCards.Count-1) / NumCols;
        DownScroller.Visible = (totalRows - mScrollPos) >= NumRows;
    }
    public void ScrollUp() {
        ScrollBy(-1);
    }
    public void ScrollDown() {
        ScrollBy(1);
    }
    private void ScrollBy(int delta) {
        mScrollPos += delta;
        Ui.BeginAnim(0);
        for (int i = 0; i < mZoomCards.Count; i++) {
            GameCard c = mZoomCards[i];
            // Each scroll step moves the whole grid 1.5 along z from its unscrolled spot.
            GetZoomDiscardLoc(i).Offset(0,0,1.5f*mScrollPos).TweenTo(c,0.5f);
        }
        Ui.CommitAnim();
        ShowScrollers();
    }

    void Update() {
        
    }
    public void OnMouseDown() {
        Unzoom();
    }    
    /// <summary>
    /// The collider is toggled too, so the plane takes clicks (and unzooms) only while shown.
    /// </summary>
    public bool Visible {
        get {
            return gameObject.renderer.enabled;
        }
        set {
            gameObject.renderer.enabled = value;
            gameObject.collider.enabled = value;
        }
    }

    /// <summary>
    /// Card i fills columns left to right, then rows downward in z. For i = 7 with 5 columns: x =
    /// 0.5 * 2 = 1.0 and z = -1 * 1.5 = -1.5.
    /// </summary>
    public SaveTransform GetZoomDiscardLoc(int i) {        
        float x = xSpace*(i % NumCols);
        float z = -(i / NumCols) * ySpace;
        return mZoomDiscard0.Offset(x,0,z);
    }

    void ZoomCardsImpl(string alabel, List<GameCard> cards) {
        mScrollPos = 0;
        Visible = true;
        mOldLocs = new List<SaveTransform>();                
        // Copies the list so the caller's later changes do not touch the grid; mOldLocs keeps the
        // same indices as mZoomCards.
        mZoomCards = new List<GameCard>(cards);
        Ui.BeginAnim(0);
        for (int i = 0; i < cards.Count; i++) {
            GameCard c = cards[i];
            mOldLocs.Add(CardScript.Get(c).DestLoc);
            GetZoomDiscardLoc(i).TweenTo(c,0.5f);
        }
        Ui.CommitAnim();
        ShowScrollers();
        Label.text = alabel;

    }
    public void ZoomCards(string alabel,List<GameCard> cards) {
        // A zoom request is ignored while a zoom is shown or any animation is running.
        if (Visible || Ui.IsAnimating()) {
            return;
        }
        ModalMode = false;
        Debug.Log("ZoomCards() called");
        ZoomCardsImpl(alabel,cards);
    }
    public void ZoomCardsModal(string alabel,List<GameCard> cards) {
        if (Visible || Ui.IsAnimating()) {
            return;
        }
        ModalMode = true;
        Debug.Log("ZoomCardsModal() called");
        ZoomCardsImpl(alabel,cards);
    }
    public void Unzoom() {
        if (!Visible) {
            return;
        }
        Ui.BeginAnim(0);
        for (int i = 0; i < mZoomCards.Count; i++) {
            GameCard c = mZoomCards[i];
            mOldLocs[i].TweenTo(c,0.5f);
        }
        Ui.CommitAnim();
        if (ModalMode) {
            // Queued after the return tweens, so the cards are destroyed only after the queue has
            // moved them back.
            Ui.AddAnim(new DelegateAnim(delegate() {
                Debug.Log("DESTROYING UnzoomModal! " + mZoomCards.Count);
                foreach (GameCard gc in mZoomCards) {
                    Destroy(gc.gameObject);
                }
            }));
        }
        Visible = false;
        UpScroller.Visible = false;
        DownScroller.Visible = false;
        Label.text = string.Empty;
    }
}
