/*
 * While enabled, tints the GuiElement on this object between flashColor and white on every frame,
 * and sets it back to white when disabled.
 */
using UnityEngine;

/// <summary>
/// Makes a GuiElement on the same object flash while enabled.
/// </summary>
public class FlashingGuiElementScript : MonoBehaviour
{
    public float flashTime = 0.5f;
    public Color flashColor = Color.yellow;

    void Update()
    {
        GuiElement element = GetComponent<GuiElement>();
        if (element != null)
        {
            // PingPong rises to twice flashTime and falls back, so it stays below flashTime for
            // half of each cycle; with 0.5 that gives 1 s of flashColor, then 1 s of white.
            element.GuiColor = Mathf.PingPong(Time.time, flashTime * 2) < flashTime ? flashColor : Color.white;
        }
    }

    void OnDisable()
    {
        GuiElement element = GetComponent<GuiElement>();
        if (element != null)
        {
            element.GuiColor = Color.white;
        }
    }
}
