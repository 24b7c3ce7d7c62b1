using UnityEngine;

/// <summary>
/// Marks a screen's root (the board has one); its navManager is the menus' navigation.
/// </summary>
public class UiScreen : MonoBehaviour
{
    public UiNavManager navManager
    {
        get { return UiNavManager.Instance; }
    }
}
