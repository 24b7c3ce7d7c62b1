/*
 * Scrolls a Scrollbar in fixed steps from up and down buttons, and can disable each button at its
 * end of the range.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewWithButtons : MonoBehaviour 
{
    public Scrollbar scrollbar;
    public bool disableButtons = false;
    public Button upButton;
    public Button downButton;
    public float buttonSensitivity = 0.05f;

	public void OnUpClick()
    {
        scrollbar.value += buttonSensitivity;
    }

    public void OnDownClick()
    {
        scrollbar.value -= buttonSensitivity;
    }

    public void CheckScrollPosition()
    {
        // Buttons are toggled only when disableButtons is set: up is disabled at value 1, down at
        // value 0.
        if( !disableButtons ) return;

        if( upButton != null )
            upButton.interactable = scrollbar.value < 1f;

        if( downButton != null )
            downButton.interactable = scrollbar.value > 0f;
    }
}
