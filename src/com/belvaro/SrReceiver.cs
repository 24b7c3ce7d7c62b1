using System;
using System.Collections.Generic;
using UnityEngine;
using com.belvaro.rtnetwork;

namespace com.belvaro
{
    /// <summary>
    /// The game's websocket: connects to a URL and hands each text message, in order and on the
    /// main thread, to the listener. The board console can hold delivery (WSOff) and release it
    /// (WSOn); held messages are delivered then.
    /// </summary>
    public class SrReceiver : MonoBehaviour
    {
        private bool mEnabledByConsole = true;
        private SrWebSocket mSocket;
        private Action<string> mListener;

        public bool IsEnabledByConsole
        {
            get { return mEnabledByConsole; }
            set
            {
                mEnabledByConsole = value;
                QualeniaLogger.Log("[SrReceiver] " + (value ? "on" : "off"));
            }
        }

        public bool IsConnected
        {
            get { return mSocket != null && mSocket.IsConnected; }
        }

        public void Connect(string url, Action<string> listener)
        {
            Disconnect();
            mListener = listener;
            mSocket = new SrWebSocket(ToWebSocketUrl(url));
        }

        public void Disconnect()
        {
            if (mSocket != null)
            {
                mSocket.Close();
                mSocket = null;
            }
        }

        void Update()
        {
            if (!mEnabledByConsole || mSocket == null)
            {
                return;
            }
            string message;
            while (mSocket != null && mSocket.TryReceive(out message))
            {
                if (mListener != null)
                {
                    mListener(message);
                }
            }
        }

        void OnDestroy()
        {
            Disconnect();
        }

        /// <summary>
        /// http(s)://... becomes ws(s)://...; a ws URL stays as it is.
        /// </summary>
        public static string ToWebSocketUrl(string url)
        {
            if (url == null)
            {
                return null;
            }
            if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return "wss://" + url.Substring(8);
            }
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                return "ws://" + url.Substring(7);
            }
            return url;
        }
    }
}
