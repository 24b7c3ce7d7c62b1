/*
 * Card animations that a queue advances by reading IsEnded, so each read is also the step that
 * starts or drives the animation. Tween kinds build their HOTween tweener lazily on the first read
 * and then report its completion. One-shot kinds do their work during the read and report true at
 * once. SeqAnim staggers other animations, and CoroutineAnim hands its work to a Unity coroutine
 * on AppUi and waits for it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Runs an arbitrary action as a queue step. The handler runs on every read of IsEnded, so a queue
/// that reads it once runs it exactly once.
/// </summary>
public class DelegateAnim : ICardAnim {
    DelegateAnimHandler mHandler;
    object mData;

    public DelegateAnim(DelegateAnimHandler handler, object data) {
        mHandler = handler;
        mData = data;
    }

    /// <summary>
    /// Wraps a parameterless action in the same handler shape; the data passed to it stays null.
    /// </summary>
    public DelegateAnim(DelegateAnimEmptyHandler d) {
        mHandler = delegate(object data) { d(); };
        mData = null;
    }

    public IHOTweenComponent CreateTweener() { return null; }
    public bool IsEnded {
        get {
            mHandler(mData);
            return true;
        }
    }

}
public class ScoreFlashAnim : ICardAnim {
    public GameObject target;
    string mText;
    public ScoreFlash flash;
    GUIStyle mStyle;

    public ScoreFlashAnim(ScoreFlash aflash,GameObject atgt, string text, GUIStyle astyle) {
        flash = aflash;
        target = atgt;
        mText = text;
        mStyle = astyle;
    }
    public IHOTweenComponent CreateTweener() { return null; }
    /// <summary>
    /// The flash is pushed during the read and true is returned in every case; an exception, for
    /// example from a destroyed target, is only logged so the queue keeps moving.
    /// </summary>
    public bool IsEnded {
        get {
            try {
                flash.PushWorld(target.transform.position,new Vector2(0,-50*GuiSetup.Scale()),mText,mStyle);
            }
            catch (Exception e) {
                Debug.LogWarning(e);
            }
            return true;
        }
    }
}

public class CardAnim : ICardAnim {
    public SaveTransform transform;
    public GameCard card;
    public GameObject target;
    public float time;
    public IHOTweenComponent tweener;

    public CardAnim(SaveTransform tr, GameCard acard,float atime) {
        // Copies the transform so later changes to the caller's SaveTransform do not move this
        // destination.
        transform = new SaveTransform(tr);
        card = acard;
        target = acard.gameObject;
        time = atime;
    }
    public IHOTweenComponent CreateTweener() {
        TweenParms parms = new TweenParms();
        parms.Prop("position", transform.position);
        parms.Prop("rotation",transform.rotation.eulerAngles);
        parms.Prop("localScale", transform.localScale);
        if (target == null) {
            return null;
        }
        // Marks the card as moving and records the destination in DestLoc, which other code reads
        // as the card's resting place (DiscardPlane saves it before zooming).
        CardScript.Get(card).HandleBeginAnimation();
        CardScript.Get(card).DestLoc = transform;
        return HOTween.To(target.transform, time, parms);        
    }
    public bool IsEnded {
        get {
            // The first read creates the tweener; if the card object is gone it reports ended at
            // once so the queue is not blocked.
            if (tweener == null) {
                tweener = CreateTweener();
                if (tweener == null) {
                    return true;
                }
            }
            return tweener.isComplete;
        }
    }
}
public class RelCardAnim : ICardAnim {
    public IHOTweenComponent tweener;
    GameCard card;
    float time;
    ComputeTransformDelegate ComputeTransform;

    public RelCardAnim(GameCard acard, float atime, ComputeTransformDelegate dlg) {
        card = acard;
        time = atime;
        ComputeTransform = dlg;
    }
    public IHOTweenComponent CreateTweener() {
        GameObject target = card.gameObject;
        if (target == null) {
            return null;
        }
        // The destination is computed from the card's transform when the tween starts, not at
        // construction, so it builds on wherever earlier animations left the card.
        SaveTransform dest = ComputeTransform(new SaveTransform(AppUi.Find(),target.transform));
        TweenParms parms = new TweenParms();
        parms.Prop("position", dest.position);
        parms.Prop("rotation", dest.rotation.eulerAngles);
        parms.Prop("localScale", dest.localScale);
        CardScript.Get(card).HandleBeginAnimation();
        CardScript.Get(card).DestLoc = dest;
        return HOTween.To(target.transform, time, parms);        
    }
    public bool IsEnded {
        get {
            if (tweener == null) {
                tweener = CreateTweener();
                if (tweener == null) {
                    return true;
                }
            }
            return tweener.isComplete;
        }
    }
}

/// <summary>
/// Wraps a tweener that already exists; it must be non-null because IsEnded reads it directly.
/// </summary>
public class TweenAnim : ICardAnim {
    public IHOTweenComponent tweener;
    public TweenAnim(IHOTweenComponent atweener) {
        tweener = atweener;
    }
    public bool IsEnded {    
        get {
            return tweener.isComplete;
        }
    }
}
/// <summary>
/// Starts its children in order but staggered: the next child starts when the current one has ended
/// or interval seconds have passed since it started. Only the newest child is polled, and the
/// sequence ends when the list is empty and that child has ended. With interval 0.1 and children A,
/// B: the first read starts A, a read 0.1 s later starts B even if A is still moving, and a read
/// after B ends returns true.
/// </summary>
public class SeqAnim : ICardAnim {
    List<ICardAnim> mSeq = new List<ICardAnim>();
    ICardAnim mPlayingAnim;
    float mPlayingStartTime;
    public IHOTweenComponent tweener;

    public float interval = 0.1f;

    public SeqAnim() {
    }

    public void AddAnim(ICardAnim anim) {
        mSeq.Add(anim);
    }

    void StartNextAnim() {
        mPlayingAnim = mSeq[0];
        mSeq.RemoveAt(0);
        mPlayingStartTime = Time.time;
    }

    public bool IsEnded {
        get {
            if (mPlayingAnim == null || mPlayingAnim.IsEnded) {
                if (mSeq.Count == 0) {
                    return true;
                }
                StartNextAnim();
            }
            else if (mSeq.Count > 0 && Time.time - mPlayingStartTime >= interval) {
                StartNextAnim();
            }
            return false;
        }
    }
}

/// <summary>
/// Subclasses override Animate. The first read starts BeginAnimate on AppUi and returns false;
/// later reads stay false until Animate's enumerator finishes and the state becomes Ended.
/// </summary>
public class CoroutineAnim : ICardAnim {
    AppUi mUi;
    CoroutineAnimState mState;

    public CoroutineAnim(AppUi aui) {
        mUi = aui;
    }
    public IHOTweenComponent CreateTweener() { return null; }
    public virtual IEnumerator Animate() {
        yield break;
    }
    IEnumerator BeginAnimate() {
        yield return Animate();
        mState = CoroutineAnimState.Ended;
    }
    public bool IsEnded {
        get {
            if (mState == CoroutineAnimState.NoState) {
                mState = CoroutineAnimState.Started;
                mUi.StartCoroutine(BeginAnimate());
                return false;
            }
            else if (mState == CoroutineAnimState.Started) {
                return false;
            }
            return true;
        }
    }
}
