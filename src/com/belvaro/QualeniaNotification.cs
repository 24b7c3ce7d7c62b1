using System.Collections.Generic;

namespace com.belvaro
{
    /// <summary>
    /// A notification for the player: its text, whether to show it, and extra data by key
    /// (e.g. "IsPopup").
    /// </summary>
    public class QualeniaNotification
    {
        public string message;
        public bool ShowAlert = true;
        public Dictionary<string, string> userData = new Dictionary<string, string>();

        public QualeniaNotification()
        {
        }

        public QualeniaNotification(string message, bool showAlert)
        {
            this.message = message;
            ShowAlert = showAlert;
        }

        /// <summary>
        /// The value for the key, or null.
        /// </summary>
        public string GetUserData(string key)
        {
            string v;
            return userData != null && userData.TryGetValue(key, out v) ? v : null;
        }
    }
}
