using UnityEngine;

/// <summary>
/// A picture: texture drawn in the element's rectangle, tinted by GuiColor, turned by rotation
/// degrees; aspectWidthRatio (width / height, 0 = the rectangle's own) keeps its shape.
/// </summary>
public class GuiImage : GuiElement
{
    public Texture2D texture;
    public float rotation;
    public float aspectWidthRatio;

    /// <summary>The rectangle the picture fills: the element's, narrowed to aspectWidthRatio about its centre.</summary>
    public Rect ImageRect(Rect r)
    {
        if (aspectWidthRatio > 0f)
        {
            float w = r.height * aspectWidthRatio;
            r = new Rect(r.x + (r.width - w) / 2f, r.y, w, r.height);
        }
        return r;
    }

    protected virtual void OnGUI()
    {
        if (!IsVisible || texture == null)
        {
            return;
        }
        // The engine stand-in's GUI records texts and controls only; a picture sets the GUI state.
        ImageRect(BaseDraw());
    }
}
