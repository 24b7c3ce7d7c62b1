using UnityEngine;

/// <summary>
/// The base of the IMGUI screens and widgets. Layout is in GUI units: the GUI is GuiScaleH units
/// high and as wide as the screen's aspect gives. location.x and location.width are fractions of
/// that width, location.y and location.height fractions of GuiScaleH. BaseDraw sets up the GUI
/// state (depth, skin, scale, colour) for a draw and returns the element's rectangle.
/// </summary>
public class GuiElement : MonoBehaviour
{
    public Rect location = new Rect(0f, 0f, 1f, 1f);
    public float GuiScaleH = 768f;
    public GUISkin skin;
    public int guiDepth;
    /// <summary>The element's tint (tweened by name as "guiColor" or "GuiColor").</summary>
    public Color guiColor = Color.white;

    private bool mControlEnabled = true;

    public Color GuiColor
    {
        get { return guiColor; }
        set { guiColor = value; }
    }

    /// <summary>Whether the element takes input: false while switched off or while a message box is up.</summary>
    public bool ControlEnabled
    {
        get { return mControlEnabled && !MsgBoxScript.IsShowing; }
        set { mControlEnabled = value; }
    }

    /// <summary>Visible: enabled and not fully transparent.</summary>
    public bool IsVisible
    {
        get { return enabled && guiColor.a > 0f; }
    }

    public float FullScale
    {
        get { return (float)Screen.height / GuiScaleH; }
    }

    public Rect BaseDraw()
    {
        if (skin == null)
        {
            skin = GUI.skin;
        }
        GUI.depth = guiDepth;
        GUI.skin = skin;
        float fullScale = FullScale;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(fullScale, fullScale, 1f));
        GUI.color = guiColor;
        return new Rect(location.x * Screen.width / fullScale,
                        location.y * GuiScaleH,
                        location.width * Screen.width / fullScale,
                        location.height * GuiScaleH);
    }
}
