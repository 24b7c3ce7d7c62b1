/// <summary>
/// The Steam plug-in's wrapper. This is not a Steam build.
/// </summary>
public class SteamInterface
{
    public static bool IsSteamBuild
    {
        get { return false; }
    }
}
