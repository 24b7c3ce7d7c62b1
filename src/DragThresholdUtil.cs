/*
 * Scales the EventSystem's pixel drag threshold with screen DPI relative to 160, never below
 * defaultValue. For example, 320 dpi gives 10.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragThresholdUtil : MonoBehaviour
{
    public EventSystem eventSystem;
    public Int32 defaultValue = 5;

    private void Start()
    {
        eventSystem.pixelDragThreshold = Mathf.Max(defaultValue, (int)(defaultValue * Screen.dpi / 160.0f));
    }

}
