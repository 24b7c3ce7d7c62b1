namespace qualenia.Wrappers
{
    /// <summary>
    /// The online files import this namespace but use nothing from it; a namespace exists only
    /// with a type in it.
    /// </summary>
    internal static class Placeholder
    {
    }
}
