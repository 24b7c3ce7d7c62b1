using UnityEngine;

/// <summary>
/// The IMGUI layout of the board's prompts: rectangles on a 1024x768 screen.
/// </summary>
public static class GuiSetup
{
    public static Rect CenterRect(float w, float h)
    {
        return new Rect((1024f - w) / 2f, (768f - h) / 2f, w, h);
    }
}
