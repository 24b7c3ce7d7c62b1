using UnityEngine;

/// <summary>
/// The Steam sign-in screen ("SteamLoginScreen"): where to go after signing in, and whether only
/// to authenticate. Reached only in a Steam build.
/// </summary>
public class SteamLoginScript : MonoBehaviour
{
    public static string pushScreen;
    public static bool authenticateOnly;
}
