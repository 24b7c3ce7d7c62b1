using UnityEngine;

namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// Listens on the raid websocket (the server's base URL with ws:// and the wired path) and
    /// passes each message on to wsRaids; the lobby flashes its Raids button for each one.
    /// </summary>
    public class RaidRadar : MonoBehaviour
    {
        public WwwCallSettings settings;
        public string path = "/ws/raids";

        public MessageSubject<string> wsRaids = new MessageSubject<string>();

        private SrWebSocket mSocket;

        void Start()
        {
            string root = (settings != null ? settings : WwwCallSettings.GetDefault()).GetServerUrl();
            if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(path) || OnlineInfoManager.Instance == null || !OnlineInfoManager.Instance.IsLoggedIn)
            {
                return;
            }
            string url = SrReceiver.ToWebSocketUrl(root) + path;
            url += (url.Contains("?") ? "&" : "?") + "token=" + System.Uri.EscapeDataString(OnlineInfoManager.Instance.SecondaryToken ?? string.Empty);
            mSocket = new SrWebSocket(url);
        }

        void Update()
        {
            string message;
            while (mSocket != null && mSocket.TryReceive(out message))
            {
                wsRaids.OnNext(message);
            }
        }

        void OnDestroy()
        {
            if (mSocket != null)
            {
                mSocket.Close();
                mSocket = null;
            }
        }
    }
}
