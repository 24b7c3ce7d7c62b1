using UnityEngine;

/// <summary>
/// A button. A click (while ControlEnabled) runs HandleButtonClick, which sends targetMessage to
/// target (this object when none is set), with targetParam as its argument when one is given.
/// Switching the component off hides the button. A pointer released on the button's own object
/// (OnMouseUp) counts as a click too.
/// </summary>
public class GuiButton : GuiElement
{
    public string text = string.Empty;
    public string guiStyleName = "button";
    public GameObject target;
    public string targetMessage;
    public string targetParam;

    /// <summary>What the button shows (and the device clicks it by).</summary>
    public virtual string Caption
    {
        get { return string.IsNullOrEmpty(text) ? gameObject.name : text; }
    }

    protected virtual void OnGUI()
    {
        if (!IsVisible)
        {
            return;
        }
        Rect r = BaseDraw();
        if (GUI.Button(r, Caption) && ControlEnabled)
        {
            HandleButtonClick();
        }
    }

    void OnMouseUp()
    {
        if (isActiveAndEnabled && IsVisible && ControlEnabled)
        {
            HandleButtonClick();
        }
    }

    protected virtual void HandleButtonClick()
    {
        if (string.IsNullOrEmpty(targetMessage))
        {
            return;
        }
        GameObject to = target != null ? target : gameObject;
        if (string.IsNullOrEmpty(targetParam))
        {
            to.SendMessage(targetMessage);
        }
        else
        {
            to.SendMessage(targetMessage, targetParam);
        }
    }
}
