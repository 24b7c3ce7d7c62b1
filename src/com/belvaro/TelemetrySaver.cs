using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.belvaro
{
    /// <summary>
    /// Telemetry. This build has no telemetry server: what would be sent is written to the log.
    /// </summary>
    public static class TelemetrySaver
    {
        /// <summary>
        /// An error's message and stack trace, with where it was caught.
        /// </summary>
        public static void SaveTraceOnServer(string message, string stackTrace, string where, bool immediate)
        {
            QualeniaLogger.LogWarning("Telemetry trace from " + where + ": " + message + "\n" + stackTrace);
        }

        /// <summary>
        /// A game event (name, properties, metrics).
        /// </summary>
        public static void SaveEventOnServer(Dictionary<string, object> eventData, bool immediate)
        {
            QualeniaLogger.Log("Telemetry event: " + JsonConvert.SerializeObject(eventData));
        }

        public static void SaveException(Exception ex, string where)
        {
            SaveTraceOnServer(ex.Message, ex.StackTrace, where, true);
        }
    }
}
