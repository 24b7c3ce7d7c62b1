namespace com.belvaro
{
    /// <summary>
    /// How an online game came about (the "source" of the game moves payload).
    /// </summary>
    public enum SrGameSourceEnum
    {
        challenge,
        mm,
        league,
    }
}
