/*
 * Notification settings screen: it binds toggles to a GcmManager's notification flags and disables
 * the sound, vibration and light toggles while notifications are off.
 */
using UnityEngine;
using com.belvaro;

public class PushNotifSettingsScreen : StartMenuScreen
{
	public GuiElement notif_vibrationToggle;
	public GuiElement notif_soundToggle;
	public GuiElement notif_lightToggle;
	public IGcmManager gcm;

	public void Start()
	{
		// In the editor a new GcmManager is added to a fresh GameObject; on device an existing one
		// is looked up in the scene.
		if (Application.isEditor)
		{
			QualeniaLogger.Log("Creating GcmDebug");
			GameObject go = new GameObject("GcmEditor");
			this.gcm = go.AddComponent<GcmManager>();
		}
		else
		{
			gcm = GameObject.FindObjectOfType<GcmManager>();
		}

		this.UpdateMenu();
	}
	
	public void UpdateMenu()
	{
		// The three detail toggles follow the master switch, so they cannot be changed while
		// notifications are off.
		var notificationsOn = gcm.Notification;
		notif_soundToggle.enabled = notificationsOn;
		notif_vibrationToggle.enabled = notificationsOn;
		notif_lightToggle.enabled = notificationsOn;
	}
	
	public bool IsNotify
	{
		get { return gcm.Notification; }
		// Setting the master flag refreshes the toggle states; the other three setters only write
		// through to the manager.
		set
		{
			gcm.Notification = value;
			this.UpdateMenu();
		}
	}
	
	public bool IsNotifySound
	{
		get { return gcm.NotificationSound; }
		set { gcm.NotificationSound = value; }
	}
	
	public bool IsNotifyVibration
	{
		get { return gcm.NotificationVibrate; }
		set { gcm.NotificationVibrate = value; }
	}
	
	public bool IsNotifyLights
	{
		get { return gcm.NotificationLight; }
		set { gcm.NotificationLight = value; }
	}
}
