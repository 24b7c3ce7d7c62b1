namespace com.belvaro
{
    /// <summary>
    /// The "timing" of a game as the server sends it: rt/quick for a live game on the clock,
    /// async for a game played a turn at a time.
    /// </summary>
    public enum SrNetworkTimingEnum
    {
        quick,
        rt,
        async,
    }
}
