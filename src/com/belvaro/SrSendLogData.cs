namespace com.belvaro
{
    /// <summary>
    /// The log lines sent with a move: the move's description and what it showed.
    /// </summary>
    public class SrSendLogData
    {
        public string moveLog;
        public string[] viewLog;
    }
}
