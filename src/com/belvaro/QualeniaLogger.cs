/*
 * Sends all game logging to Unity's Debug log at three levels, plus exceptions. It also caches one
 * QualeniaLog per channel name, so repeated GetLog calls for a name share one instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.belvaro
{
    /// <summary>
    /// The game's logging front: every line goes to Debug.Log, named logs prefix their channel.
    /// </summary>
    public static class QualeniaLogger
    {
        private static Dictionary<string, QualeniaLog> mLogs = new Dictionary<string, QualeniaLog>();

        public static QualeniaLog GetLog(string channel)
        {
            QualeniaLog log;
            // The first call for a name creates and stores the log, and later calls return that
            // same object. A null channel makes the dictionary throw.
            if (!mLogs.TryGetValue(channel, out log))
            {
                log = new QualeniaLog(channel);
                mLogs[channel] = log;
            }
            return log;
        }

        public static void Log(string msg)
        {
            Debug.Log(msg);
        }

        public static void LogWarning(string msg)
        {
            Debug.LogWarning(msg);
        }

        public static void LogError(string msg)
        {
            Debug.LogError(msg);
        }

        public static void LogException(Exception ex)
        {
            Debug.LogException(ex);
        }
    }
}
