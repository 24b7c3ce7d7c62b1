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
    }
}
