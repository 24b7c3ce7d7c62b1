namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// A lobby entry's timing: rt for a live game on the clock, async for a turn at a time.
    /// </summary>
    public enum ListActivityTiming
    {
        rt,
        async,
    }
}
