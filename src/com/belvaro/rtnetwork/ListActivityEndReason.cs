namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// How a listed game ended; none (or progress) while it runs.
    /// </summary>
    public enum ListActivityEndReason
    {
        none,
        progress,
        defeat,
        concede,
        timeout,
    }
}
