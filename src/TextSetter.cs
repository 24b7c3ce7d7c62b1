using UnityEngine;

/// <summary>
/// A label of the board (trade, combat, deck counters).
/// </summary>
public class TextSetter : MonoBehaviour
{
    public string text = "";

    public void SetText(string value)
    {
        text = value;
    }
}
