using UnityEngine;

/// <summary>
/// Turns the pointer's gestures on a card into events for the board's input mode; off while
/// eventsEnabled is false.
/// </summary>
public class FlexEventTrigger : MonoBehaviour
{
    public bool eventsEnabled = true;
}
