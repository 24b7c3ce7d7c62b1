/*
 * Wraps QualeniaLogger so that each message carries a bracketed channel prefix. For example,
 * channel "Net" with message "hi" logs "[Net] hi".
 */
using System;

namespace com.belvaro
{
    /// <summary>
    /// A named log channel; QualeniaLogger.GetLog hands out one per name.
    /// </summary>
    public class QualeniaLog
    {
        private string mChannel;

        public QualeniaLog(string channel)
        {
            mChannel = channel;
        }

        public void Log(string msg)
        {
            QualeniaLogger.Log("[" + mChannel + "] " + msg);
        }

        /// <summary>
        /// The message is formatted before the prefix is added, so the channel name never passes
        /// through String.Format.
        /// </summary>
        public void Log(string fmt, params object[] args)
        {
            Log(String.Format(fmt, args));
        }

        public void LogWarning(string msg)
        {
            QualeniaLogger.LogWarning("[" + mChannel + "] " + msg);
        }

        public void LogError(string msg)
        {
            QualeniaLogger.LogError("[" + mChannel + "] " + msg);
        }
    }
}
