/*
 * Keeps one selection flag per buttonInfo entry. Awake loads each flag from PlayerPrefs, and OnGUI
 * draws a toggle or a locked label per entry, sending changes through Select. Select stores the
 * flag and saves the prefs, and GetSelectedExpansions copies the flags into a SelectedExpansions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The old expansion picker: a toggle per expansion in buttonInfo, remembered in PlayerPrefs under
/// prefPrefix + expansion (1 = chosen). An expansion whose package is not owned stays off.
/// </summary>
public class SelectedExpansionsScript2 : GuiElement
{
    public string prefPrefix = "selexp.passplay.";
    public ExpansionButtonInfo[] buttonInfo = new ExpansionButtonInfo[0];
    public string toggleStyle = "toggle";

    private bool[] mSelected = new bool[0];

    void Awake()
    {
        mSelected = new bool[buttonInfo.Length];
        for (int i = 0; i < buttonInfo.Length; i++)
        {
            // Only the core set counts as chosen while no pref is stored yet. An unowned expansion
            // starts off whatever its stored value is.
            int def = buttonInfo[i].expansion == StarRealmsExpansion.CoreSet ? 1 : 0;
            mSelected[i] = IsOwned(i) && PlayerPrefs.GetInt(prefPrefix + buttonInfo[i].expansion, def) > 0;
        }
    }

    private bool IsOwned(int i)
    {
        return Registration.Instance.IsPurchase(buttonInfo[i].lockType);
    }

    private string Name(int i)
    {
        string name;
        return StarRealmsExpansionNames.Names.TryGetValue(buttonInfo[i].expansion, out name) ? name : buttonInfo[i].expansion.ToString();
    }

    public void Select(StarRealmsExpansion e, bool on)
    {
        for (int i = 0; i < buttonInfo.Length; i++)
        {
            if (buttonInfo[i].expansion != e) continue;
            // Every entry for e is updated. An unowned one is stored as 0 even when on is true, so
            // a later purchase does not turn it on by itself.
            mSelected[i] = on && IsOwned(i);
            PlayerPrefs.SetInt(prefPrefix + e, mSelected[i] ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public SelectedExpansions GetSelectedExpansions()
    {
        SelectedExpansions ret = new SelectedExpansions();
        for (int i = 0; i < buttonInfo.Length; i++)
        {
            // Entries are written in array order, so when two entries share a field, such as
            // Gambits and GambitCardsOnly, the later one wins. Expansions with no entry stay
            // false.
            ret.SetExpansion(buttonInfo[i].expansion, mSelected[i]);
        }
        return ret;
    }

    void OnGUI()
    {
        if (!IsVisible)
        {
            return;
        }
        GUILayout.BeginArea(BaseDraw());
        for (int i = 0; i < buttonInfo.Length; i++)
        {
            if (!IsOwned(i))
            {
                GUILayout.Label(Name(i) + " (locked)", skin.label);
                continue;
            }
            bool on = GUILayout.Toggle(mSelected[i], Name(i), skin.GetStyle(toggleStyle));
            // While ControlEnabled is false the click is dropped: mSelected keeps its value, so
            // the toggle is drawn with the old state on the next frame.
            if (on != mSelected[i] && ControlEnabled)
            {
                Select(buttonInfo[i].expansion, on);
            }
        }
        GUILayout.EndArea();
    }
}
