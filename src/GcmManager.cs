using UnityEngine;

/// <summary>
/// The push-notification service's plain stand-in: it keeps the settings in PlayerPrefs
/// ("gcm.notification", "gcm.sound", "gcm.vibrate", "gcm.light"; notifications on by default) and
/// sends nothing.
/// </summary>
public class GcmManager : MonoBehaviour, IGcmManager
{
    private static bool Get(string key, bool def)
    {
        return PlayerPrefs.GetInt(key, def ? 1 : 0) > 0;
    }

    private static void Set(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    public bool Notification
    {
        get { return Get("gcm.notification", true); }
        set { Set("gcm.notification", value); }
    }

    public bool NotificationSound
    {
        get { return Get("gcm.sound", true); }
        set { Set("gcm.sound", value); }
    }

    public bool NotificationVibrate
    {
        get { return Get("gcm.vibrate", true); }
        set { Set("gcm.vibrate", value); }
    }

    public bool NotificationLight
    {
        get { return Get("gcm.light", true); }
        set { Set("gcm.light", value); }
    }
}
