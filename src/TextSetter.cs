using UnityEngine;

/// <summary>
/// A label of the board (trade, combat, deck counters).
/// </summary>
public class TextSetter : MonoBehaviour, IDescribed
{
    public string text = "";

    public void SetText(string value)
    {
        text = value;
    }

    public string Describe()
    {
        return "\"" + text + "\"";
    }
}
