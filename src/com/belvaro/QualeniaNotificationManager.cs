using System;
using UnityEngine;

namespace com.belvaro
{
    /// <summary>
    /// Delivers notifications to the handlers on screen and reports clicks on them: a click on a
    /// notification whose user data names a "screen" pushes that screen through onClickScreen.
    /// </summary>
    public class QualeniaNotificationManager : MonoBehaviour
    {
        public Action<string> onClickScreen;

        public bool Notify(QualeniaNotification notify)
        {
            bool handled = false;
            foreach (QualeniaNotificationHandler h in FindObjectsOfType<QualeniaNotificationHandler>())
            {
                handled |= h.ReceiveNotification(notify);
            }
            return handled;
        }

        public void ClickNotification(QualeniaNotification notify)
        {
            QualeniaLogger.Log("[Notification] clicked: " + notify.message);
            string screen = notify.GetUserData("screen");
            if (!string.IsNullOrEmpty(screen) && onClickScreen != null)
            {
                onClickScreen(screen);
            }
        }
    }
}
