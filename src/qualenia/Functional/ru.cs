namespace qualenia.Functional
{
    /// <summary>
    /// A parsed answer together with its text.
    /// </summary>
    public class ru<A, B>
    {
        public A parsed;
        public B text;

        public ru(A parsed, B text)
        {
            this.parsed = parsed;
            this.text = text;
        }
    }
}
