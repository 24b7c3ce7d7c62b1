using UnityEngine;

/// <summary>A text entry that shows maskChar for each character of its text.</summary>
public class GuiPasswordField : GuiTextField
{
    public char maskChar = '*';

    protected override string DrawField(string current)
    {
        string masked = new string(maskChar, current.Length);
        string typed = GUILayout.TextField(masked);
        return typed == masked ? current : typed;
    }
}
