using UnityEngine;

/// <summary>
/// The board's card actions for a person: a pending effect is answered through the input mode
/// that asks for it.
/// </summary>
public class AppUiCardActions : MonoBehaviour
{
    private static AppUiCardActions mInstance;

    public static AppUiCardActions Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<AppUiCardActions>();
            }
            return mInstance;
        }
    }

    public void ResolveEffect(AbilityEffect eff)
    {
        AppUi.Instance.StandardInput();
    }
}
