using UnityEngine;

namespace com.belvaro
{
    /// <summary>
    /// Something on screen that shows notifications; the manager hands each one to every handler.
    /// </summary>
    public class QualeniaNotificationHandler : MonoBehaviour
    {
        /// <summary>
        /// True when the notification was handled.
        /// </summary>
        public virtual bool ReceiveNotification(QualeniaNotification notify)
        {
            QualeniaLogger.Log("[Notification] " + notify.message);
            return true;
        }
    }
}
