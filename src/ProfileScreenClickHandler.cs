/*
 * Routes text click commands of the form "profile:action" to the profile screen, logging an error
 * for an unknown action.
 */
using UnityEngine;
using com.belvaro;

public class ProfileScreenClickHandler : MonoBehaviour
{
    [SerializeField] private UserProfileScreenUxml profileScreen;

    public void HandleClicks(string s)
    {
        // Strings without the prefix are ignored silently; only prefixed strings with an unknown
        // action are logged.
        if (s.StartsWith("profile:"))
        {
            switch (s.Substring("profile:".Length))
            {
                case "syncpurchases":
                    profileScreen.SyncPurchases();
                    break;
                case "manageaccount":
                    profileScreen.ManageAccount();
                    break;
                case "logout":
                    profileScreen.Logout();
                    break;
                default:
                    QualeniaLogger.LogError(string.Format("Unknown onclick command {0}", s));
                    break;
            }
        }
    }
}
