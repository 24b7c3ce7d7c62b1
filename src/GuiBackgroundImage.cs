using UnityEngine;

/// <summary>A picture behind the whole screen: it fills the GUI and draws under the other elements.</summary>
public class GuiBackgroundImage : GuiImage
{
    void Awake()
    {
        location = new Rect(0f, 0f, 1f, 1f);
        guiDepth = 100;
    }
}
