/*
 * Draws a text in the element's rectangle with a named style from the skin, and can replace that
 * style's text colour.
 */
using UnityEngine;

/// <summary>A text. OverrideColor, once set, replaces the skin's text colour.</summary>
public class GuiLabel : GuiElement
{
    public string text = string.Empty;
    public string guiStyleName = "label";

    private bool mOverride;
    private Color mOverrideColor = Color.white;

    public Color OverrideColor
    {
        get { return mOverrideColor; }
        set
        {
            mOverrideColor = value;
            // Setting the colour also switches the override on, and nothing in this class switches
            // it off.
            mOverride = true;
        }
    }

    protected virtual void OnGUI()
    {
        // An empty text draws nothing.
        if (!IsVisible || string.IsNullOrEmpty(text))
        {
            return;
        }
        Rect r = BaseDraw();
        GUIStyle style = skin.GetStyle(guiStyleName);
        if (mOverride)
        {
            // The style is copied so the new colour doesn't alter the skin's shared style.
            style = new GUIStyle(style);
            style.normal.textColor = mOverrideColor;
        }
        GUI.Label(r, text, style);
    }
}
