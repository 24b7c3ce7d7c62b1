using UnityEngine;

/// <summary>
/// A one-line text entry. Its text is remembered under prefName (default "GuiTextField." and the
/// object's name): read when it wakes, written by SavePrefs.
/// </summary>
public class GuiTextField : GuiElement
{
    public string text = string.Empty;
    public string prefName;
    public int maxLength;

    public string PrefKey
    {
        get { return string.IsNullOrEmpty(prefName) ? "GuiTextField." + gameObject.name : prefName; }
    }

    protected virtual void Awake()
    {
        if (PlayerPrefs.HasKey(PrefKey))
        {
            text = PlayerPrefs.GetString(PrefKey);
        }
    }

    public void SavePrefs()
    {
        PlayerPrefs.SetString(PrefKey, text ?? string.Empty);
        PlayerPrefs.Save();
    }

    /// <summary>Draws the entry and returns what it holds after this pass's typing.</summary>
    protected virtual string DrawField(string current)
    {
        return GUILayout.TextField(current);
    }

    protected virtual void OnGUI()
    {
        if (!IsVisible)
        {
            return;
        }
        GUILayout.BeginArea(BaseDraw());
        string typed = DrawField(text ?? string.Empty);
        GUILayout.EndArea();
        if (ControlEnabled && typed != text)
        {
            text = maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
        }
    }
}
