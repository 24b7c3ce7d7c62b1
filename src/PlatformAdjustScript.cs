using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Adjusts input to the screen: the drag threshold grows with the screen's density.</summary>
public class PlatformAdjustScript : MonoBehaviour
{
    public const int DefaultDragThreshold = 5;

    public static void AdjustDragThreshold()
    {
        EventSystem es = EventSystem.current;
        if (es != null)
        {
            es.pixelDragThreshold = Mathf.Max(DefaultDragThreshold, (int)(DefaultDragThreshold * Screen.dpi / 160.0f));
        }
    }

    void Start()
    {
        AdjustDragThreshold();
    }
}
