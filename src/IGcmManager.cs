/// <summary>The push-notification settings of the device.</summary>
public interface IGcmManager
{
    bool Notification { get; set; }
    bool NotificationSound { get; set; }
    bool NotificationVibrate { get; set; }
    bool NotificationLight { get; set; }
}
