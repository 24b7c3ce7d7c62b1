using UnityEngine;

/// <summary>
/// A picture button: shows image (HoverImage under the pointer) once ApplyImage has taken them.
/// Without a text it is clicked by its picture's name.
/// </summary>
public class GuiImageButton : GuiButton
{
    public Texture2D image;
    public Texture2D HoverImage;

    private Texture2D mShown;
    private Texture2D mHover;

    public void ApplyImage()
    {
        mShown = image;
        mHover = HoverImage;
    }

    public override string Caption
    {
        get
        {
            if (!string.IsNullOrEmpty(text)) return text;
            if (mShown != null && !string.IsNullOrEmpty(mShown.name)) return mShown.name;
            return gameObject.name;
        }
    }

    void Awake()
    {
        ApplyImage();
    }
}
