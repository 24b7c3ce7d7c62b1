namespace qualenia.mhuie
{
    /// <summary>
    /// UxmlBuyButtonProcessor imports this namespace but uses nothing from it; a namespace exists
    /// only with a type in it.
    /// </summary>
    internal static class Placeholder
    {
    }
}
