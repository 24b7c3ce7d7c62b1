using UnityEngine;

/// <summary>
/// A message box placed in a scene ("MsgBox1", "MsgBox2" on the old board): ShowMessage shows a
/// text, with an OK button when okText is given; the button sends its message to its target
/// (by default Hide to this box).
/// </summary>
public class MessageBoxScript : GuiElement
{
    public string message = string.Empty;
    public GuiButton okBtn;

    private bool mShowing;

    public bool IsShowing
    {
        get { return mShowing; }
    }

    void Awake()
    {
        if (okBtn == null)
        {
            okBtn = gameObject.AddComponent<GuiButton>();
        }
        okBtn.enabled = mShowing;
    }

    public void ShowMessage(string msg, string okText)
    {
        message = msg;
        mShowing = true;
        okBtn.text = okText;
        okBtn.target = gameObject;
        okBtn.targetMessage = "Hide";
        okBtn.enabled = okText != null;
    }

    public void Hide()
    {
        mShowing = false;
        okBtn.enabled = false;
    }

    void OnGUI()
    {
        if (!mShowing || !IsVisible)
        {
            return;
        }
        Rect r = BaseDraw();
        GUI.Label(r, message, skin.box);
    }
}
