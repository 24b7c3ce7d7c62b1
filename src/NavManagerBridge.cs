using UnityEngine;

/// <summary>
/// On each screen's root, beside the screen script: hands the screen the navigation, which lives
/// on across the screens' scenes.
/// </summary>
public class NavManagerBridge : MonoBehaviour
{
    public UiNavManager navManager
    {
        get { return UiNavManager.Instance; }
    }
}
