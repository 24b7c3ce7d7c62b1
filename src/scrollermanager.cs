/*
 * Lays out a list of card objects over the fixed slot transforms added with AddLoc. In scrolling
 * mode, mScrollIdx picks the card shown in the first slot; cards outside that window are placed at
 * offsets beyond the end slots and disabled. The up and down buttons show only when more cards lie
 * in that direction. In stacked mode every card is shown, spread evenly between the first and last
 * slot when there are more cards than slots. Each scroll call changes mScrollIdx and then calls
 * Refresh, which creates missing card objects or tweens existing ones inside a
 * BeginAnim/CommitAnim pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollerManager : MonoBehaviour
{

	public float AnimTime=.5f;
    /// <summary>
    /// Per-step offset for positions past the last slot; LeftOffset does the same before the first
    /// slot.
    /// </summary>
    public Vector3 RightOffset=new Vector3(0.1f, -0.1f, 0.0f);
    public Vector3 LeftOffset=new Vector3(-0.1f, -0.1f, 0.0f); 
	public bool StackedMode;

	int mScrollIdx = 0;
	List<SaveTransform> mLocs = new List<SaveTransform>();
	List<GameCard> mCards = new List<GameCard>();

	
	public ScrollerManager() {
	}

	public ButtonScript upScroller;
	public ButtonScript downScroller;

	public AppUi Ui;

	/// <summary>
	/// The buttons send ScrollUp and ScrollDown messages to this object.
	/// </summary>
	public void Start()
	{
		if(upScroller!=null) { 
			upScroller.target = gameObject;
			upScroller.targetMessage="ScrollUp";
		}
		if(downScroller!=null) { 
			downScroller.target = gameObject;
			downScroller.targetMessage="ScrollDown";
		}
	}

	/// <summary>
	/// The previous cards' objects are destroyed before the list is replaced, and scrolling resets
	/// to the start.
	/// </summary>
	public void SetCards(List<GameCard> cards) {
		if(mCards!=null) {
			foreach(GameCard gc in mCards) {
				if(gc.gameObject!=null) {
					Destroy(gc.gameObject);
					gc.gameObject=null;
				}
			}
		}
		mCards=cards;
		mScrollIdx=0;
		Refresh();
	}


	public void AddLoc(SaveTransform tr)
	{
		mLocs.Add(tr);
	}



	/// <summary>
	/// An index inside the slot range returns that slot. With 4 slots, -2 gives slot 0 plus twice
	/// LeftOffset, and 5 gives slot 3 plus twice RightOffset. At least one slot must exist.
	/// </summary>
	SaveTransform GetLoc(int i)
	{
		if(i>=0 && i<mLocs.Count) {
			return mLocs[i];
		}
		if(i<0) {
			Vector3 leftPos=mLocs[0].position+LeftOffset*(-i);
			return new SaveTransform(mLocs[0].ui,leftPos,mLocs[0].rotation,mLocs[0].localScale);
		}
		int j=mLocs.Count-1;
		Vector3 rightPos=mLocs[j].position+RightOffset*(i-j);
		return new SaveTransform(mLocs[0].ui,rightPos,mLocs[j].rotation,mLocs[j].localScale);
	}

	public void Refresh()
	{
		if(!StackedMode) {
			// With 10 cards and 4 slots the index is capped at 7. When maxidx is negative no cap
			// applies. It never goes below 0.
			int maxidx=mCards.Count-mLocs.Count+1;
			if(mScrollIdx>maxidx && maxidx>=0) {
				mScrollIdx=maxidx;
			}
			if(mScrollIdx<0) {
				mScrollIdx=0;
			}

			Ui.BeginAnim(0.01f);
			for(int i=0;i<mCards.Count;i++) {
				GameCard gc=mCards[i];
				if(i<mScrollIdx || i>=mScrollIdx+mLocs.Count) {
					// scrolled out of sight
					if(gc.gameObject==null) {
						Ui.CreateCard(gc, GetLoc(i-mScrollIdx));
					} else {
						GetLoc(i-mScrollIdx).TweenTo(gc,AnimTime);
					}
					CardScript.Get(gc).CardEnabled=false;
					continue;
				} else if(gc.gameObject==null) {
					// scrolled into view
					Ui.CreateCard(gc, GetLoc(i-mScrollIdx));
				} else {
					CardScript.Get(gc).CardEnabled=true;
					GetLoc(i-mScrollIdx).TweenTo(gc,AnimTime);
				}
			}
			Ui.CommitAnim();

			if(upScroller!=null) {
				upScroller.renderer.enabled=mScrollIdx>0;
				upScroller.collider.enabled=upScroller.renderer.enabled;
			}
			if(downScroller!=null) {
				downScroller.renderer.enabled=mCards.Count>(mScrollIdx+mLocs.Count);
				downScroller.collider.enabled=downScroller.renderer.enabled;
			}
		} else {
			Ui.BeginAnim(0.01f);
			// With 5 cards over 3 slots, card i sits i/4 of the way from the first slot to the
			// last.
			SaveTransform lefttr=mLocs[0];
			SaveTransform rghttr=mLocs[mLocs.Count-1];
			for(int i=0;i<mCards.Count;i++) {
				GameCard gc=mCards[i];
				SaveTransform tr;
				if(mCards.Count<=mLocs.Count) {
					tr=mLocs[i];
				} else {
					tr=new SaveTransform(lefttr.ui,
					                     Vector3.Lerp(lefttr.position,rghttr.position,((float) i)/(mCards.Count-1)),
					                     lefttr.rotation,lefttr.localScale);
				}
				if(gc.gameObject==null) {
					Ui.CreateCard(gc,tr);
				} else {
					tr.TweenTo(gc,AnimTime);
				}
			}
			Ui.CommitAnim();
		}
	}

	public void ScrollVisible(int pos)
	{
		// Puts card pos in the last slot when it lies past the first window: with 4 slots, pos 6
		// gives index 3.
		int idx=pos<mLocs.Count?0:(pos-mLocs.Count+1);
		if(mScrollIdx!=idx) {
			mScrollIdx=idx;
		}
		Refresh();
	}
	public void ScrollVisible(GameCard gc)
	{
		int pos=mCards.IndexOf(gc);
		if(pos<0) {
			// unknown card: ignored
		} else if(pos<mScrollIdx) {
			// Scrolls only as far as needed: back until the card is first, or forward until it is
			// last.
			mScrollIdx=pos;
		} else if(pos>=mScrollIdx+mLocs.Count) {
			mScrollIdx=pos-mLocs.Count+1;
		}
		Refresh();
	}
	/// <summary>
	/// No clamping here; Refresh clamps the index.
	/// </summary>
	public void ScrollBy(int dx)
	{
		Debug.Log (name+" ScrollManager scrollBy "+dx);
		mScrollIdx+=dx;
		Refresh();
	}
	public void ScrollUp()
	{
		ScrollBy(-1);
	}
	public void ScrollDown()
	{
		ScrollBy(1);
	}

	public void OnScroll(ScrollerScript script)
	{
		ScrollBy(script.Delta);
	}
}
