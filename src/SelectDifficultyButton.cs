using UnityEngine;

/// <summary>
/// The old mission map's normal/hard switch. A click flips normalMode (hard needs the main
/// package) and tells the mission buttons (DifficultyChanged).
/// </summary>
public class SelectDifficultyButton : GuiButton
{
    public bool normalMode = true;
    public string normalText = "Normal";
    public string hardText = "Hard";

    void Start()
    {
        text = normalMode ? normalText : hardText;
    }

    protected override void HandleButtonClick()
    {
        bool hard = normalMode;
        if (hard && !Registration.Instance.IsPurchase(PackageNames.MainPackage))
        {
            MsgBoxScript.Show("Hard mode needs the main package.");
            return;
        }
        normalMode = !hard;
        text = normalMode ? normalText : hardText;
        foreach (GuiImageButton b in FindObjectsOfType<GuiImageButton>())
        {
            b.SendMessage("DifficultyChanged", null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
