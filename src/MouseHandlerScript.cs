/*
 * Turns Unity mouse events into click, double-click, long-press and drag callbacks for subclasses.
 * A press records time and position, and Update then promotes it to Drag or LongPress. OnMouseUp
 * finishes a click or a drag.
 */
using UnityEngine;
using Holoville.HOTween;

public class MouseHandlerScript : MonoBehaviour {
    
    float mLastDownTime;
    /// <summary>
    /// Starts far in the past so the first click can never count as a double click.
    /// </summary>
    float mLastUpTime = -100;    
    Vector3 mMouseDownPos;
    MouseState mMouseState;

    public bool CardEnabled = true;

    public Vector3 MouseDownPos { get { return mMouseDownPos; } }

    public virtual bool IsDraggable() {
        if (!CardEnabled) {
            return false;
        }
        return true;
    }

    public virtual void OnBeginDrag() {}
    public virtual void OnDrag() {}
    public virtual void OnEndDrag() {}
    public virtual void OnLongPress() {}
    public virtual void OnClick() {}
    public virtual void OnRightClick() {}
    public virtual void OnDoubleClick() {}
    public virtual void HandleMouseEnter() {}
    public virtual void HandleMouseExit() {}

    public void OnMouseDown() {
        if (!CardEnabled) {
            return;
        }
        mMouseState = MouseState.MouseDown;
        mLastDownTime = Time.time;
        mMouseDownPos = Input.mousePosition;
    }
    public virtual void Update2() {}

    public bool IsDragging { get { return mMouseState == MouseState.Drag; } }

    public void Update() {
        if (CardEnabled) {
            if (mMouseState == MouseState.MouseDown) {
                Vector3 mousePos = Input.mousePosition;
                // The drag threshold is 2% of screen height, for example 21.6 pixels at 1080.
                // Movement is checked before time, so a press that moves far enough becomes a drag
                // even after 0.5 s.
                if ((mousePos - mMouseDownPos).magnitude >= 0.02f*Screen.height && IsDraggable()) {
                    mMouseState = MouseState.Drag;
                    OnBeginDrag();
                }
                else if (Time.time - mLastDownTime > 0.5f) {
                    mMouseState = MouseState.LongPress;
                    OnLongPress();
                }
            }
            else if (mMouseState == MouseState.Drag) {
                OnDrag();
            }
        }
        // Runs every frame, even while CardEnabled is false.
        Update2();
    }
    public void OnMouseUp() {        
        if (!CardEnabled) {
            return;
        }
        // A release after a long press fires nothing; the state stays LongPress until the next
        // press resets it.
        if (mMouseState == MouseState.MouseDown) {
            mMouseState = MouseState.NoState;
            // A release within 0.5 s of the previous click's release is a double click and
            // replaces the single click.
            if (Time.time - mLastUpTime < 0.5f) {
                OnDoubleClick();
            }
            else {
                OnClick();
            }
            mLastUpTime = Time.time;
        }
        else if (mMouseState == MouseState.Drag) {
            mMouseState = MouseState.NoState;
            OnEndDrag();
        }
    }
}
