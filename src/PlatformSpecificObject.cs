/// <summary>
/// Build settings. A dev build (built with -p:DevBuild=true) keeps saves in plain text and opens
/// the board console.
/// </summary>
public class PlatformSpecificObject
{
#if DEV_BUILD
    public static bool IsDevBuild = true;
#else
    public static bool IsDevBuild = false;
#endif

    public static bool IsAndroidPlatform
    {
        get { return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android; }
    }

    public static bool IsSteamBuild
    {
        get { return SteamInterface.IsSteamBuild; }
    }
}
