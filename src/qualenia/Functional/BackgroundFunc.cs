using System;
using System.Collections;

namespace qualenia.Functional
{
    /// <summary>
    /// Runs a function for a coroutine and keeps its value or its exception in Result. It runs
    /// on the coroutine's own thread, within the first step, so it may read the game freely.
    /// </summary>
    public class BackgroundFunc<T>
    {
        public Exceptional<T> Result;

        public IEnumerator InvokeCoroutine(Func<T> func)
        {
            try
            {
                Result = new Exceptional<T>(func());
            }
            catch (Exception ex)
            {
                Result = new Exceptional<T>(ex);
            }
            yield break;
        }
    }
}
