using UnityEngine;

/// <summary>
/// One ad: a url ("#&lt;package&gt;" opens its store page, "#&lt;screen&gt;" a screen), its picture
/// and texts. The ad handler's FilterAds decides IsEnabled.
/// </summary>
public class AdData
{
    public string url;
    public Texture2D image;
    public string title;
    public string description;
    public bool IsEnabled = true;
}
